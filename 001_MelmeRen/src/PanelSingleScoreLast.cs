/*
 * Final score popup for single play, with an ad banner shown while it is open and hidden once it
 * is disabled.
 */
using UnityEngine;
using MelmeRen;

public class PanelSingleScoreLast : UIPopupPanel
{
	public PanelScorePlayer panelScorePlayerMy;

	void OnDisable()
	{
		AdManager.Instance.ADMOB.HideBanner();
	}

	protected override void OnIn(bool isFirstCall)
	{
		AdManager.Instance.ADMOB.ShowBanner();

		UpdatePlayerInfo();
	}

	private void UpdatePlayerInfo()
	{
		BowlingPlayer[] allPlayers = BowlingPlayerManager.Instance.AllPlayers;
		foreach(BowlingPlayer player in allPlayers)
		{
			// Every player with IsMine is played into the same panel, so the last such player is
			// the one shown.
			if(player.IsMine)
			{
				panelScorePlayerMy.Play(player);
			}
		}
	}
}
