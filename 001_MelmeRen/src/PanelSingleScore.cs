/*
 * Single-player version of the three-line score board, driven for the local player only.
 */
using UnityEngine;
using MelmeRen;

public class PanelSingleScore : PanelScore3LineBase
{
	public PanelScore3LinePlayer panelScorePlayerMy;

	// 게임 시작!
	protected override void OnIn(bool isFirstCall)
	{
		// 게임 시작!
		int currentFrame = BowlingPlayerManager.Instance.CurrentPlayer.CurrentFrame;
		// Starts the player's line from the current player's frame.
		panelScorePlayerMy.Play(currentFrame);
	}
	
	public override void Init()
	{
		BowlingPlayer[] allPlayers = BowlingPlayerManager.Instance.AllPlayers;
		foreach(BowlingPlayer player in allPlayers)
		{
			// Only the first entry of AllPlayers is bound, and an empty array binds none.
			panelScorePlayerMy.Init(player);
			break;
		}
	}

	public override void Stop(bool isNow)
	{
		// Stop(false) leaves the panel shown.
		if(isNow)
		{
			Out();
		}
	}
}
