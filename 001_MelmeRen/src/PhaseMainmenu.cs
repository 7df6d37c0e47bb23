/*
 * Runs the main menu, switching between the Menu, StageSelect and Minigame sub-states by swapping
 * panel groups through UIPopupPanelManager. Other code requests a sub-state with the static
 * SetState and a destination with SetNoticeMove; both are held in static fields. UpdateState
 * applies a state request in OnEnter and on every frame, once no popup level is open. OnEnter also
 * runs a chain of checks that can open popups or ads, or jump to minigame phases. Update watches
 * the shop, friend challenges and the back key.
 */
using UnityEngine;
public class PhaseMainmenu : PhaseBase
{
	public enum State
	{
		/// <summary>
		/// Means no sub-state is active; ChangeState treats leaving None as a fresh entry.
		/// </summary>
		None	= -1,
		Menu	= 0,
		StageSelect,
		Minigame,
	}

	private const string playerpref_startbannerlastday	= "startbannerlastday";
	private const string playerpref_facebookloginadday	= "facebookloginadday";
	private const string playerpref_crossbannerday		= "crossbannerday";
	private const string playerpref_sleepfriendday		= "sleepfriendday";

	public UIPopupPanel panelTopMenu;
	public PanelBtnOption panelBottomMenu;

	public PanelMainMenu panelMainMenu;
	public PanelStageSelect panelStageSelect;
	public PanelStageSelectArrow panelStageSelectArrow;
	public UIPopupPanel panelMiniGameIcon;
	public UIPopupPanel panelMyRankStage;
	public UIPopupPanel panelMyRank;

	public PanelMiniGamesMenu panelMiniGamesMenu;

	/// <summary>
	/// Whether the shop was open on the previous frame, used to detect it opening or closing.
	/// </summary>
	private bool				m_isShopOpen;
	/// <summary>
	/// OnLeave does not reset this, so the last sub-state is remembered for the next entry.
	/// </summary>
	private State				m_state			= State.None;

	/// <summary>
	/// Static so a request can be made before this phase is active and survive until it enters.
	/// </summary>
	private static State					s_nextState		= State.None;
	private static CommonDefine.NoticeMove	s_noticeMove	= CommonDefine.NoticeMove.Invalid;

	/// <summary>
	/// Play count at the last rate popup, so re-entering at the same count does not reopen it.
	/// </summary>
	private int								m_lastRatePlayCount	= 0;
	/// <summary>
	/// Play count when the last interstitial was shown; UpdateAd's exit-game rule measures from
	/// here.
	/// </summary>
	private int								m_lastAdPlayCount	= 0;
	/// <summary>
	/// Stays Invalid until the first read, so the first read never triggers a grade popup.
	/// </summary>
	private CommonDefine.UserGrade	m_lastGrade			= CommonDefine.UserGrade.Invalid;

	protected override void OnInit()
	{
		panelBottomMenu.Back		= Back;

		// Subscribed once in OnInit; ReceivedAd acts only while this phase is active.
		Admob.ReceivedAd += ReceivedAd;
	}

	protected override void OnEnter()
	{
		Resources.UnloadUnusedAssets();

		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(true);

		// Restores the remembered sub-state, defaulting to Menu, unless a request is already
		// pending. m_state is then set to None so ChangeState brings the top and bottom menus
		// back. For example, re-entering after StageSelect requests StageSelect, and ChangeState
		// from None plays both menus with the stage panels.
		if (m_state == State.None)
		{
			m_state	= State.Menu;
		}

		if (s_nextState == State.None)
		{
			SetState(m_state);
		}

		m_state	= State.None;

		UpdateState();
		UpdatePlayWithFriend(true);
		UpdateGameServer();
		UpdateRatePopup();
		UpdateUserGrade();
		UpdateFreeSlotMachine();
		UpdateAd();
		HotDealManager.Instance.PlayMainmenu();
		UpdateFacebookLoginAd();
		// Range(0, 2) yields 0 or 1, so each invite popup is chosen half the time.
		if (UnityEngine.Random.Range(0, 2) == 0)
		{
			PopupUI.Instance.OpenInviteFriendFacebookReward();
		}
		else
		{
			PopupUI.Instance.OpenInviteFriendFacebook();
		}
		UpdateNoticeMove();

		PromotionCheck();
		SleepUserCheck();
		RewardCenterCheck();
	}

	protected override void OnLeave()
	{
		panelTopMenu.OutNow();
		panelBottomMenu.OutNow();

		panelStageSelect.OutNow();
		panelStageSelectArrow.OutNow();
		panelMainMenu.OutNow();
		panelMiniGameIcon.OutNow();
		panelMyRank.OutNow();
		panelMyRankStage.OutNow();

		panelMiniGamesMenu.OutNow();

		m_isShopOpen	= false;

		// Drops an unapplied request so it cannot apply on a later entry.
		s_nextState	= State.None;
	}

	private void Update()
	{
		UpdateState();

		UpdateShopOpen();
		UpdatePlayWithFriend(false);

		// The back key on the menu itself asks to quit.
		if (panelMainMenu.IsFocus && !UIPopupPanelManager.IsActiveInputDefence && InputHelper.IsPressedBackButton)
		{
			PopupUI.Instance.OpenQuitGame(OnQuitGame);
		}
	}

	private void UpdateState()
	{
		// Waits until no popup level is open before switching panels.
		if ((s_nextState != State.None) && (UIPopupPanelManager.CurrentLevel == 0))
		{
			ChangeState(s_nextState);
			s_nextState	= State.None;
		}
	}

	private void UpdateShopOpen()
	{
		bool	isShopOpen	= ShopUI.Instance.IsOpenShop;
		// Acts only when the open state changes; a close re-checks the user grade.
		if (m_isShopOpen != isShopOpen)
		{
			if (isShopOpen)
			{
				OnOpenShop();
			}
			else
			{
				OnCloseShop();
			}
		}

		m_isShopOpen	= isShopOpen;
	}

	private void OnOpenShop()
	{
	}

	private void OnCloseShop()
	{
		UpdateUserGrade();
	}

	private void UpdatePlayWithFriend(bool isEnter)
	{
		// A received challenge always opens ChallengeUI. Only on entry does a cancelled opponent
		// get re-readied into StageSelect in PlayWithFriends mode; otherwise the friends UI
		// reopens if that mode is still current.
		if (!ChallengeUI.Instance.IsOpen && PlayWithFriendManager.Instance.IsRecieved)
		{
			ChallengeUI.Instance.Open();
		}
		else if (isEnter)
		{
			if (PlayWithFriendManager.Instance.CancelOpponentInfo != null)
			{
				PlayWithFriendManager.OpponentInfo	opponentInfo	= PlayWithFriendManager.Instance.CancelOpponentInfo;
				PlayWithFriendManager.Instance.ReadyFriendBattle(opponentInfo.uid, opponentInfo.pid, opponentInfo.name, opponentInfo.facebookId, opponentInfo.countryCode);

				SetState(State.StageSelect);
				GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.PlayWithFriends);
			}
			else if (!PlayWithFriendsUI.Instance.IsOpen && GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends)
			{
				PlayWithFriendsUI.Instance.OpenPlayWithFriends();
			}
		}
	}

	private void UpdateGameServer()
	{
		// The server switch is skipped while a friend challenge is pending.
		if (!PlayWithFriendManager.Instance.IsRecieved)
		{
			if (BKNetwork.Instance.IsReadyNextServer)
			{
				BKNetwork.Instance.ChangeNextServer();
			}
		}
	}

	private void UpdateRatePopup()
	{
		if (!AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.Rate))
		{
			return;
		}

		int		playCount	= AccountManager.Instance.GamePlayCount;
		if (m_lastRatePlayCount == playCount)
		{
			return;
		}

		// Fires at play counts 5, 15, 25 and so on; 14 fails both tests. The count is recorded
		// only when the popup opens.
		if ((playCount == 5) || ((playCount - 5) % 10 == 0))
		{
			PopupUI.Instance.OpenRatePopup();

			m_lastRatePlayCount	= playCount;
		}
	}

	private void UpdateAd()
	{
		int		nLastDay	= PlayerPrefs.GetInt(playerpref_startbannerlastday, 0);
		int		crossBannerDay	= PlayerPrefs.GetInt(playerpref_crossbannerday, 0);
		int		nDayCount	= Utility.DayCount();

		// Chartboost shows once per new day count. Otherwise an interstitial is created either on
		// a day after the last shown one with the level and play thresholds met, or after enough
		// games since the last ad. For example, with a last count of 10 and an interval of 3, it
		// is created at 13. ReceivedAd shows it and records the day and count.
		if(nDayCount != crossBannerDay)
		{
			AdManager.Instance.CHARTBOOST.Show();
			PlayerPrefs.SetInt(playerpref_crossbannerday, nDayCount);
		}
		else if (AccountManager.Instance.Level >= BowlingDefine.admob_fullbanner_startgame_limitlevel && (nDayCount > nLastDay && AccountManager.Instance.GamePlayCount >= BowlingDefine.admob_fullbanner_startgame_playcount))
		{
			AdManager.Instance.ADMOB.CreateInstitial();
		}
		else if (AccountManager.Instance.Level >= BowlingDefine.admob_fullbanner_exitgame_limitlevel && (AccountManager.Instance.GamePlayCount >= (m_lastAdPlayCount + BowlingDefine.admob_fullbanner_exitgame_count)))
		{
			AdManager.Instance.ADMOB.CreateInstitial();
		}
	}

	private void UpdateFacebookLoginAd()
	{
		// Targets only users who are neither logged in nor holding a Facebook account, with zero
		// games, not new, on the first phase entry, and at most once per day count.
		if (AccountManager.Instance.IsFacebookLogin || AccountManager.Instance.IsFacebookAccount)
		{
			return;
		}

		if (AccountManager.Instance.GamePlayCount > 0)
		{
			return;
		}

		if (AccountManager.Instance.IsNewUser)
		{
			return;
		}

		if (PhaseCount > 1)
		{
			return;
		}

		int		lastDay		= PlayerPrefs.GetInt(playerpref_facebookloginadday, 0);
		int		currentDay	= Utility.DayCount();
		if (lastDay == currentDay)
		{
			return;
		}

		PopupUI.Instance.OpenFacebookLoginAd();

		PlayerPrefs.SetInt(playerpref_facebookloginadday, Utility.DayCount());
	}

	private void UpdateUserGrade()
	{
		CommonDefine.UserGrade	grade	= AccountManager.Instance.CurrentUserGrade;
		// Pops up only on a real change after the first read.
		if ((m_lastGrade != grade) && (m_lastGrade != CommonDefine.UserGrade.Invalid))
		{
			PopupUI.Instance.OpenRankChangePopup(m_lastGrade, grade);
		}

		m_lastGrade	= grade;
	}

	private void UpdateFreeSlotMachine()
	{
		if (ChallengeUI.Instance.IsOpen)
		{
			return;
		}

		// A pending notice move takes priority over the free slot machine.
		if (s_noticeMove != CommonDefine.NoticeMove.Invalid)
		{
			return;
		}

		if (!AccountManager.Instance.IsOpenedSlotMachine)
		{
			// The free spin jumps straight to the minigame phase, but not for a new user on their
			// first entry.
			if ((PhaseCount > 1) || !AccountManager.Instance.IsNewUser)
			{
				if (AccountManager.Instance.CanPlayFreeSlotMachine)
				{
					GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.MiniGame);
					PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Minigame);
				}
			}
		}
	}

	private void UpdateNoticeMove()
	{
		// While ChallengeUI is open the notice move is left pending for a later entry instead of
		// being cleared.
		if (ChallengeUI.Instance.IsOpen)
		{
			return;
		}

		switch (s_noticeMove)
		{
		case CommonDefine.NoticeMove.SlotMachine:
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.MiniGame);
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Minigame);
			break;

		case CommonDefine.NoticeMove.Roulette:
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.MiniGame);
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.MinigameRullet);
			break;

		case CommonDefine.NoticeMove.StageSelect_1on1:
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.OneOnOne);
			ChangeState(State.StageSelect);
			break;

		case CommonDefine.NoticeMove.StageSelect_Single:
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.Single);
			ChangeState(State.StageSelect);
			break;

		case CommonDefine.NoticeMove.PlayWithFriends:
			PlayWithFriendsUI.Instance.OpenPlayWithFriends();
			break;

		case CommonDefine.NoticeMove.RewardCenter:
			PopupUI.Instance.OpenRewardCenter();
			break;

		case CommonDefine.NoticeMove.Shop:
			ShopUI.Instance.OpenShop();
			break;

		case CommonDefine.NoticeMove.Shop_Special:
			ShopUI.Instance.OpenSpecialShop();
			break;

		case CommonDefine.NoticeMove.Shop_Chip:
			ShopUI.Instance.OpenChipShop();
			break;

		case CommonDefine.NoticeMove.Shop_Cash:
			ShopUI.Instance.OpenCashShop();
			break;

		case CommonDefine.NoticeMove.Shop_Ticket:
			ShopUI.Instance.OpenTicketShop();
			break;

		case CommonDefine.NoticeMove.Shop_IngameItem:
			ShopUI.Instance.OpenPowerShop();
			break;

		case CommonDefine.NoticeMove.Shop_Ball:
			ShopUI.Instance.OpenBallShop();
			break;
		}

		s_noticeMove	= CommonDefine.NoticeMove.Invalid;
	}

	private void SleepUserCheck()
	{
		if (!AccountManager.Instance.IsFacebookLogin)
		{
			return;
		}

		int		lastDay		= PlayerPrefs.GetInt(playerpref_sleepfriendday, 0);
		int		currentDay	= Utility.DayCount();
		if (lastDay != currentDay)
		{
			PlayerPrefs.SetInt(playerpref_sleepfriendday, Utility.DayCount());
			PopupUI.Instance.OpenSleepFriendPopup();
		}
	}

	private void PromotionCheck()
	{
		if (!AccountManager.Instance.IsFacebookLogin)
		{
			return;
		}

		CrossPromotionManager.Instance.OpenBanner();
	}

	private void RewardCenterCheck()
	{
		if (!ShardConfigInfo.Instance.CanRecvReward)
		{
			return;
		}

		if (AccountManager.Instance.Chip > StageInfoManager.Instance.GetMultiMinEntryFee())
		{
			return;
		}

		PopupUI.Instance.OpenRewardCenter();
	}

	private void ChangeState(State state)
	{
		// Sends the outgoing sub-state's panels out. Leaving None adds the top and bottom menus to
		// the incoming group. An empty group is passed as null.
		var	togetherPanels	= new System.Collections.Generic.List<UIPopupPanel>();

		switch (m_state)
		{
		case State.None:
			togetherPanels.Add(panelTopMenu);
			togetherPanels.Add(panelBottomMenu);
			break;
		case State.Menu:
			panelMainMenu.Out();
			panelMyRank.Out();
			break;
		case State.StageSelect:
			panelStageSelect.Out();
			panelStageSelectArrow.Out();
			panelMiniGameIcon.Out();
			panelMyRankStage.Out();
			break;
		case State.Minigame:
			panelMiniGamesMenu.Out();
			break;
		}

		UIPopupPanel	panel	= null;

		switch (state)
		{
		case State.Menu:
			panel	= panelMainMenu;
			togetherPanels.Add(panelMyRank);
			panelBottomMenu.StopBackButton();
			break;
		case State.StageSelect:
			panel	= panelStageSelect;
			togetherPanels.Add(panelMyRankStage);
			togetherPanels.Add(panelMiniGameIcon);
			togetherPanels.Add(panelStageSelectArrow);
			panelBottomMenu.PlayBackButton();
			break;
		case State.Minigame:
			panel	= panelMiniGamesMenu;
			panelBottomMenu.PlayBackButton();
			break;
		}

		UIPopupPanel[]	together	= (togetherPanels.Count == 0) ? null : togetherPanels.ToArray();
		UIPopupPanelManager.Play(panel, together);

		m_state	= state;
	}

	private void Back()
	{
		// The Menu request is applied by the next UpdateState.
		PlayWithFriendManager.Instance.CancelFriendBattle();

		SetState(State.Menu);
	}

	private void RefreshActorDataAck()
	{
		ShopUI.Instance.CloseRefreshActorData();
	}

	private void OnClickLeftRight(bool isLeft)
	{
		panelStageSelect.Move(isLeft);
	}

	private void ReceivedAd()
	{
		// Records the day and play count that UpdateAd compares against for the next interstitial.
		if(_activeSelf)
		{
			AdManager.Instance.ADMOB.ShowInstitial();

			// 광고 보여주는 날짜 갱신
			PlayerPrefs.SetInt(playerpref_startbannerlastday, Utility.DayCount());
			m_lastAdPlayCount	= AccountManager.Instance.GamePlayCount;

			PopupUI.Instance.OpenADFree();
		}
	}

	private void OnQuitGame()
	{
		// Loads the scene named Quit.
		Application.LoadLevel("Quit");
	}

	/// <summary>
	/// Only stores the request; UpdateState applies it when no popup level is open.
	/// </summary>
	static public void	SetState(State state)
	{
		s_nextState	= state;
	}

	/// <summary>
	/// Applied once by UpdateNoticeMove on the next OnEnter.
	/// </summary>
	static public void SetNoticeMove(CommonDefine.NoticeMove noticeMove)
	{
		s_noticeMove	= noticeMove;
	}
}
