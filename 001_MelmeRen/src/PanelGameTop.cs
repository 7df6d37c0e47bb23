/*
 * Top bar for a multiplayer game. At game start it fills the local and rival player cards, the
 * mission box and the chip prize, and decides which in-game items the base class offers. On each
 * round it moves the turn marker, runs the tutorial on the local player's turn and refreshes
 * mission progress.
 */
using UnityEngine;

public class PanelGameTop : PanelGameTopBase
{
	public PanelGameTopPlayer panelGameTopPlayerMy;
	public PanelGameTopPlayer panelGameTopPlayerRival;
	
	public PanelGameTopTutorial panelGameTopTutorial;
	public PanelGameTopMission panelGameTopMission;
	
	public UILabel labelChip;

	public GameObject bonusChipEffectObject;
	
	// UpdatePlayer
	private void UpdatePlayer()
	{
		panelGameTopPlayerMy.ChangeTurn();
		panelGameTopPlayerRival.ChangeTurn();
	}

	private string GetChipText()
	{
		long chip = BowlingGameSystem.Instance.CurrentGameWinChip;
		return CommonDefine.NumberToString(chip);
	}

	protected override void OnPlayGame()
	{
		BowlingPlayer[] bowlingPlayers = BowlingPlayerManager.Instance.AllPlayers;
		// A player marked IsMine goes to the local card and every other player to the rival card,
		// so with several rivals the last one bound is the one shown.
		foreach (BowlingPlayer bowlingPlayer in bowlingPlayers) {
			if (bowlingPlayer.IsMine) {
				panelGameTopPlayerMy.Play(bowlingPlayer);
			} else {
				panelGameTopPlayerRival.Play(bowlingPlayer);
			}
		}
		
		panelGameTopMission.Play();
		
		labelChip.text = GetChipText();

		bonusChipEffectObject.SetActive(BowlingGameSystem.Instance.HasCurrentGameBonus);

		// Turn item0
		m_canUseItem[(int)GameItemType.SizeUp] = true;
		// Turn item1
		m_canUseItem[(int)GameItemType.Nogutter] = ShardConfigInfo.Instance.CanUseNogutterInMulti;
		// Turn item2
		m_canUseItem[(int)GameItemType.Rewind] = false;
	}

	protected override void OnStopGame()
	{
		panelGameTopPlayerMy.Stop();
		panelGameTopPlayerRival.Stop();
	}

	protected override void OnPlayRound()
	{
		// player
		UpdatePlayer();
		
		// tutorial

		// tutorial my turn is possible
		if (BowlingPlayerManager.Instance.CurrentPlayer.IsMine) {
			panelGameTopTutorial.Play(BowlingPlayerManager.Instance.CurrentPlayer.CurrentFrame);
		} else {
			panelGameTopTutorial.Stop();
		}
		
		panelGameTopMission.NotifyMissionProgress();
	}

	protected override void OnRollBall()
	{
		panelGameTopTutorial.Stop();
	}
}
