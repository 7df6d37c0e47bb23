/*
 * Shows a rank button for the current game mode: the single-mode rank button in Single mode, and
 * otherwise the multi-mode tier icon, tier name and rank button. OnEnable reads both single and
 * multi ranking info and tier info from RankManager, and hides both buttons and closes the panel
 * if any of them is missing. Each button opens the league rank popup on the matching tab and
 * clears both alert badges.
 */
using UnityEngine;
using MelmeRen;

public class PanelRankStage : UIPopupPanel
{
	public UISprite spriteTier;
	public UILabel labelRank;
	public GameObject goNoRank;
	public Transform transSpot1;
	public Transform transSpot2;
	public GameObject btnRank;
	public GameObject btnSingleRank;
	public GameObject goPopupAlertSingle;
	public GameObject goPopupAlertTotalWinning;
	
	void Awake()
	{
		UIEventListener.Get(btnRank).onClick = OnClickFunction;
		UIEventListener.Get(btnSingleRank).onClick = OnClickFunction;
	}

	/// <summary>
	/// Runs on every activation, so the buttons and labels reflect RankManager at that moment.
	/// </summary>
	void OnEnable()
	{
		CRankingInfo tSingle = RankManager.Instance.MyInfo(RankingType.Single);
		CRankingInfo tMulti = RankManager.Instance.MyInfo(RankingType.Multi);
		
		// Both ranking types must exist, even though only one of them is displayed.
		if (tSingle == null || tMulti == null)
		{
			btnRank.SetActive(false);
			btnSingleRank.SetActive(false);

			Out();
			return;
		}
		
		RankingTierInfo tTierInfo = RankManager.Instance.MyCurrentTierInfo(RankingType.Single);
		RankingTierInfo mTierInfo = RankManager.Instance.MyCurrentTierInfo(RankingType.Multi);
		
		if (tTierInfo == null || mTierInfo == null)
		{
			btnRank.SetActive(false);
			btnSingleRank.SetActive(false);

			Out();
			return;
		}
		
		if (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.Single)
		{
			btnRank.SetActive(false);
			btnSingleRank.SetActive(true);
		}
		else
		{
			// Only the multi-mode tier info decides the icon; in single mode just the button is
			// shown.
			string tierSpriteName = RankManager.Instance.GetTierSpriteName(mTierInfo.tier);
			if (tierSpriteName == string.Empty)
			{
				spriteTier.gameObject.SetActive(false);
				goNoRank.SetActive(true);
				labelRank.gameObject.SetActive(false);
			}
			else
			{
				spriteTier.gameObject.SetActive(true);
				spriteTier.spriteName = tierSpriteName;
				goNoRank.SetActive(false);
				labelRank.gameObject.SetActive(true);
				labelRank.text = mTierInfo.name;
			}

			btnRank.SetActive(true);
			btnSingleRank.SetActive(false);
		}
		
		SetTierIconPosition();
		
		// At most one badge is on: the single-mode badge in Single mode, the other badge in any
		// other mode, and neither when there are no pending season popups.
		goPopupAlertSingle.SetActive(GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.Single && PopupUI.Instance.SeasonPopupCount != 0);
		goPopupAlertTotalWinning.SetActive(GameManager.Instance.CurrentGameMode != CommonDefine.GameMode.Single && PopupUI.Instance.SeasonPopupCount != 0);
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnRank)
		{
			PopupUI.Instance.OpenLeagueRank(PanelPopupLeagueRank.TapType.TotalWinning);
			
			goPopupAlertTotalWinning.SetActive(false);
			goPopupAlertSingle.SetActive(false);
		}
		else if (go == btnSingleRank)
		{
			PopupUI.Instance.OpenLeagueRank(PanelPopupLeagueRank.TapType.Single);
			
			goPopupAlertTotalWinning.SetActive(false);
			goPopupAlertSingle.SetActive(false);
		}
	}

	private void SetTierIconPosition()
	{
		// PlayWithFriends uses spot 2 and every other mode uses spot 1; the rank button itself is
		// moved here, not the tier sprite.
		if (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends)
		{
			btnRank.transform.position = transSpot2.position;
			goNoRank.transform.position = transSpot2.position;
		}
		else
		{
			btnRank.transform.position = transSpot1.position;
			goNoRank.transform.position = transSpot1.position;
		}
	}
}
