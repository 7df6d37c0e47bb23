/*
 * Top-of-screen panel for single play. When a game starts it hands the local player to the player
 * panel, fills the ranking rewards and enables three in-game items; stopping the game only stops
 * the player panel.
 */
using UnityEngine;

public class PanelGameTopSingle : PanelGameTopBase
{
	public PanelGameTopSinglePlayer panelGameTopSinglePlayer;
	public PanelGameTopSingleReward panelGameTopSingleReward;
	public GameObject btnRankPopup;

	protected override void OnAwake()
	{
		UIEventListener.Get(btnRankPopup).onClick = OnClickFunction;
	}

	protected override void OnPlayGame()
	{
		BowlingPlayer[] players = BowlingPlayerManager.Instance.AllPlayers;
		foreach(var player in players)
		{
			// Each player with IsMine is passed to Play, so if several match, the last one ends up
			// on the panel.
			if(player.IsMine)
			{
				panelGameTopSinglePlayer.Play(player);
			}
		}

		panelGameTopSingleReward.Play();

		// These assume the base class sized m_canUseItem to at least three.
		m_canUseItem[(int)GameItemType.SizeUp] = true;
		m_canUseItem[(int)GameItemType.Nogutter] = true;
		m_canUseItem[(int)GameItemType.Rewind] = true;
	}

	protected override void OnStopGame()
	{
		panelGameTopSinglePlayer.Stop();
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnRankPopup)
		{
			PopupUI.Instance.OpenLeagueRank(PanelPopupLeagueRank.TapType.Single);
		}
	}
}
