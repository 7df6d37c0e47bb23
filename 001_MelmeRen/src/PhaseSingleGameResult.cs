/*
 * Shows the single-game result screen. OnEnter refreshes the local player info, plays the score
 * and result panels and clears the leave and popup flags. Update runs PopupCheck once, after the
 * result panel's animation stops. It shows the friend-match reception, level-up and hot-deal
 * popups. After the back button, Update switches to the main menu once the result panel is no
 * longer active.
 */
using UnityEngine;
using MelmeRen;


public class PhaseSingleGameResult : PhaseBase
{
	public enum State
	{
		None = -1,
		Result,
		NextMainmenu,
	}

	public PanelSingleTotalScore panelSingleTotalScore;
	public PanelSingleScoreLast panelSingleScoreLast;
	public PanelSingleResult panelSingleResult;
	
	public PanelBtnBack panelBtnBack;
	public PanelStageTop panelStageTop;
	public PanelCachChip panelCashChip;

	public UIPopupPanel panelLevelUp;
	public UIPopupPanel panelLevelLeft;

	public PanelPopupGameMatchReception panelPopupGameMatchReception;

	/// <summary>
	/// Set by BackBtnClick; Update then waits for the result panel to close before changing phase.
	/// </summary>
	bool m_isLeave;
	/// <summary>
	/// Ensures PopupCheck runs only once per visit.
	/// </summary>
	bool m_isPopupCheck;

	protected override void OnInit()
	{
	}
	
	protected override void OnEnter()
	{
		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(false);
		
		panelBtnBack.AddBackBtnClickDelegate(BackBtnClick);

		CRankingInfo myRanking = RankManager.Instance.MyInfo(RankingType.Single);
		
		byte tier = 0;
		int ranking = 0;
		long score = 0;
		if (myRanking != null)
		{
			tier = myRanking.Tier;
			ranking = myRanking.Ranking;
			score = myRanking.Score;
		}

		// Cleared before PlayResult, so the popups can run for this result.
		m_isPopupCheck = false;

		BowlingPlayerManager.Instance.SetPlayerInfo(
			false, 
			AccountManager.Instance.UID, 
			AccountManager.Instance.PID, 
			AccountManager.Instance.Level, 
			AccountManager.Instance.Exp, 
			AccountManager.Instance.Name, 
			AccountManager.Instance.Chip, 
			AccountManager.Instance.CountryCode, 
			EquipmentManager.Instance.CurrentBallId, 
			EquipmentManager.Instance.CurrentPinId, 
			AccountStatisticsManager.Instance.TotalWinCount, 
			AccountStatisticsManager.Instance.TotalPlayCount, 
			AccountStatisticsManager.Instance.CurrentWinStreak, 
			AccountStatisticsManager.Instance.MaxWinStreak, 
			AccountStatisticsManager.Instance.TotalWinningChip, 
			AccountManager.Instance.IsFacebookLogin, 
			AccountManager.Instance.FacebookID, 
			tier, 
			ranking, 
			score);
		
		PlayResult();
		
		// Cleared after the panels start, so a leave from an earlier visit does not carry over.
		m_isLeave = false;
	}
    
    protected override void OnLeave()
	{
		panelSingleTotalScore.OutNow();
		panelSingleScoreLast.OutNow();
		panelSingleResult.OutNow();
		panelBtnBack.OutNow();
		panelStageTop.OutNow();
		panelCashChip.OutNow();
	}

	void Update()
	{
		// Changes phase only after the result panel's out animation has made it inactive.
		if (m_isLeave && !panelSingleResult._activeSelf)
		{
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
		}


		//팝업 띄우기
		if (!m_isPopupCheck && panelSingleResult.IsStopAnimation)
		{
			PopupCheck();
		}
	}
    
    void PlayResult()
	{
		panelStageTop.SetStageId(StageManager.Instance.CurrentStageId);
		UIPopupPanelManager.Play(panelSingleTotalScore, panelSingleScoreLast);
		UIPopupPanelManager.Play(panelSingleResult, panelBtnBack, panelStageTop, panelCashChip);
	}

	void PopupCheck()
	{
		// Set first, so the Update check never calls this again.
		m_isPopupCheck = true;
		PlayWithFriendCheck();

		// A changed level plays the level-up popup. The level-left panel plays when the next bonus
		// level is at most two away: level 8 with a bonus at 10 shows it, level 7 does not.
		if (ChangedAccountManager.Instance.ChangeLevel > 0)
		{
			UIPopupPanelManager.PlayPopup(panelLevelUp);
			int nextBonusLevel = AccountInfoManager.Instance.GetNextBonusRewardLevel(AccountManager.Instance.Level);
			if(nextBonusLevel - AccountManager.Instance.Level <= 2)
			{
				UIPopupPanelManager.Play(panelLevelLeft);
			}
			
			AchievementManager.Instance.LevelUp(AccountManager.Instance.Level);
		}
		
		AchievementUI.Instance.CanShowPopup(true);
		HotDealManager.Instance.Play(CommonDefine.HotDealShowLocation.Result);
	}

	void PlayWithFriendCheck()
	{
		// The reception popup shows when a friend request was received or a cancelled opponent's
		// info is present.
		if (PlayWithFriendManager.Instance.IsRecieved || PlayWithFriendManager.Instance.CancelOpponentInfo != null)
		{
			UIPopupPanelManager.PlayPopup(panelPopupGameMatchReception);
		}
	}

	void BackBtnClick()
	{
		// Leaving is deferred: the lane is left and the panel closed here, and Update performs the
		// phase change.
		BKNetwork.Instance.LeaveLane();
		panelSingleResult.Out();
		
		m_isLeave = true;
	}
}
