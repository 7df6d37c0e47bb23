/*
 * Shows both players' score cards and an ad banner while the score popup is open; the banner shows
 * on each OnIn and hides on disable.
 */
using UnityEngine;

public class PanelScore : UIPopupPanel {
	public PanelScorePlayer panelScorePlayerMy;
	public PanelScorePlayer panelScorePlayerRival;

	void OnDisable()
	{
		AdManager.Instance.ADMOB.HideBanner();
	}

	protected override void OnIn (bool isFirstCall)
	{
		AdManager.Instance.ADMOB.ShowBanner();

		UpdatePlayerInfo ();
	}

	void UpdatePlayerInfo() {
		BowlingPlayer[] bowlingPlayers = BowlingPlayerManager.Instance.AllPlayers;

		// Every non-local player goes to the same rival panel, so with several, the last one
		// listed stays.
		foreach (var bowlingPlayer in bowlingPlayers){
			if (bowlingPlayer.IsMine){
				panelScorePlayerMy.Play(bowlingPlayer);
			} else {
				panelScorePlayerRival.Play(bowlingPlayer);
			}
		}

	}
}
