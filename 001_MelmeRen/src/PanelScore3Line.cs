/*
 * Drives a score popup that shows two players' recent frames side by side. Init binds the local
 * player's row and binds each other player to the rival row. OnIn plays both rows at the current
 * player's frame and starts a two-second minimum display. The panel closes itself once that time
 * has passed, Stop has cleared the play flag and no in/out animation is running.
 */
using UnityEngine;

public class PanelScore3Line : PanelScore3LineBase {
	private const float minPlayTime = 2f;
	
	public PanelScore3LinePlayer panelScorePlayerMy; 
	public PanelScore3LinePlayer panelScorePlayerRival;
	
	private bool m_isPlay;
	private float m_playEndTime;
	
	protected override void OnIn (bool isFirstCall)
	{
		int currentFrame = GetCurrentFrame();
		panelScorePlayerMy.Play(currentFrame);
		panelScorePlayerRival.Play(currentFrame);
		m_playEndTime = TimeHelper.time + minPlayTime;
		m_isPlay = true;
	}
	
	protected override void OnUpdate ()
	{
		if (TimeHelper.time > m_playEndTime && !m_isPlay && !IsInOrOutAnimationPlaying) {
			Out();
		}	
	}
	
	/// <summary>
	/// Returns 0 when no player in AllPlayers is the current player.
	/// </summary>
	private int GetCurrentFrame () 
	{
		BowlingPlayer [] vPlayers = BowlingPlayerManager.Instance.AllPlayers;
		int currentFrame = 0;
		foreach (BowlingPlayer player in vPlayers) {
			if (BowlingPlayerManager.Instance.CurrentPlayer == player) {
				currentFrame = player.CurrentFrame;
				break;
			}
		}
		
		return currentFrame;
	}
	
	public override void Init ()
	{
		BowlingPlayer [] vPlayers = BowlingPlayerManager.Instance.AllPlayers;
		foreach (BowlingPlayer player in vPlayers) {
			if (player.IsMine) {
				panelScorePlayerMy.Init(player);
			} else {
				panelScorePlayerRival.Init(player);
			}
		}
	}
	
	public override void Stop (bool isNow)
	{
		m_isPlay = false;		
		if (isNow) {
			Out();
		}
	}
}
