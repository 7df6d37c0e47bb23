/*
 * Opens the game's popups from one place. Most Open methods configure a panel and hand it to
 * UIPopupPanelManager.PlayPopup, while error and confirmation messages go through the shared fail
 * panel. Reward, season-end and season-start popups are queued, and Update drains at most one of
 * each kind per frame, each waiting until its panel is inactive. Season-start popups stay blocked
 * while the season-end flag is set. Several promotional popups are limited to once per day by a
 * day count kept in PlayerPrefs. Season-start popups are limited to once per season number for
 * each ranking type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MelmeRen;

public class PopupUI : MonoBehaviour
{
	/// <summary>
	/// Holds the arguments of an OpenRewardPopup call that arrived while the reward panel was busy,
	/// until UpdateRewardPopup replays them.
	/// </summary>
	private class RewardPopupInfo
	{
		public CommonDefine.RewardCostType rewardCostType;
		public int cost;
		public int itemID;

		public RewardPopupInfo(CommonDefine.RewardCostType _rewardCostType, int _cost, int _itemID)
		{
			rewardCostType = _rewardCostType;
			cost = _cost;
			itemID = _itemID;
		}
	}

	/// <summary>
	/// The ranking type's name is appended to this prefix, giving one key per type. Each key stores
	/// the season number whose start popup was last shown.
	/// </summary>
	private const string PlayerPrefs_ShowSeasonNumber = "PlayerPrefs_ShowSeasonNumber_";
	/// <summary>
	/// Each of these keys stores the Utility.DayCount value of the day its popup was last shown. A
	/// missing key reads as 0.
	/// </summary>
	private const string PlayerPrefs_InviteFriendPopupShowDay = "PlayerPrefs_InviteFriendPopupShowDay";
	private const string PlayerPrefs_ADFreePopupShowDay = "PlayerPrefs_ADFreePopupShowDay";
	private const string PlayerPrefs_CrossPromotionPopupShowDay = "PlayerPrefs_CrossPromotionPopupShowDay";
	/// <summary>
	/// Default read when no season number is stored. A stored number suppresses the popup only when
	/// it equals the current season number.
	/// </summary>
	private const int PlayerPrefs_SeasonStart_CanShow = 0;

	public PanelPopupNotEnter panelPopupNotEnter;
	public PanelPopupRankUp panelPopupRankUp;
	public PanelPopupRankDown panelPopupRankDown;
	public PanelPopupFail panelPopupFail;
	public PanelPopupChipsNeeded panelPopupChipsNeeded;
	public PanelPopupMyProfile panelPopupMyProfile;
	public PanelPopupFriendProfile panelPopupFriendProfile;
	public PanelPopupUpdate panelPopupUpdate;
	public PanelPopupRate panelPopupRate;
	public PanelPopupHooray panelPopupHooray;
	public PanelCredits panelCredits;
	public PanelFacebookLoginAd panelFacebookLoginAd;
	public PanelPopupInviteFriendsReward panelInviteFriendFacebookReward;
	public PanelPopupInviteFriendFacebook panelInviteFriendFacebook;
	public PanelPopupSeasonStarts panelSeasonStarts;
	public PanelPopupSeasonEnds panelSeasonEnds;
	public PanelPopupNewDailyRankStarts panelNewDailyRankStarts;
	public PanelPopupDailyRankEnds panelDailyRankEnds;
	public PanelPopupLeagueRank panelLeagueRank;
	public PanelPopupSaveYourChips panelPopupSaveYourChips;
	public PanelPopupLanguage panelPopupLanguage;
	public PanelPopupSearchNew panelPopupSearchNew;
	public PanelPopupRewardCenter panelPopupRewardCenter;
	public PanelPopupADFree panelPopupADFree;
	public PanelPopupMissionClear panelPopupMissionClear;
	public PanelPopupCrossPromotion panelPopupCrossPromotion;
	public PanelPopupSleepFriends panelPopupSleepFriends;
	public PanelMegaChance panelMegaChance;

	public UIPopupPanel panelTouchDefence;

	private Queue<CRankingUserHistory> m_qRankingUserHistory = new Queue<CRankingUserHistory>();
	private Queue<CRankingInfo> m_qRankingInfo = new Queue<CRankingInfo>();
	private Queue<RewardPopupInfo> m_qRewardPopupInfos = new Queue<RewardPopupInfo>();
	/// <summary>
	/// Set by OpenSeasonStarts and OpenSeasonEnds. Cleared by the matching update method once its
	/// queue is empty and neither of its panels is active.
	/// </summary>
	private bool m_isShowingSeasonStart;
	private bool m_isShowingSeasonEnd = false;

	/// <summary>
	/// Stored by SetAddFriendRequestDelegate and passed to every OpenAddFriendRequest. It is null
	/// until set.
	/// </summary>
	private PanelPopupFail.VoidDelegate m_delegateAddFriendRequest;

	static PopupUI s_instance;
	public static PopupUI Instance
	{
		get {return s_instance;}
	}

	void Awake()
	{
		m_isShowingSeasonEnd = false;
		s_instance = this;
	}

	/// <summary>
	/// Season end is updated before season start. UpdateSeasonStartPopup returns while the end flag
	/// is set, so every end popup finishes before any start popup appears.
	/// </summary>
	void Update()
	{
		UpdateRewardPopup();
		UpdateSeasonEndPopup();
		UpdateSeasonStartPopup();
	}

	void UpdateRewardPopup()
	{
		// Shows the next queued reward only after the hooray panel has closed, one per frame.
		if (m_qRewardPopupInfos.Count > 0 &&
		    panelPopupHooray._activeSelf == false)
		{
			RewardPopupInfo info = m_qRewardPopupInfos.Dequeue();
			PlayRewardPopup(info.rewardCostType, info.cost, info.itemID);
		}
	}

	void UpdateSeasonStartPopup()
	{
		if (m_isShowingSeasonEnd)
			return;

		if (m_isShowingSeasonStart == false)
			return;

		// Start popups are finished only when nothing is queued and neither start panel is still
		// visible.
		if (m_qRankingInfo.Count == 0 &&
			panelNewDailyRankStarts._activeSelf == false &&
			panelSeasonStarts._activeSelf == false)
		{
			m_isShowingSeasonStart = false;
			return;
		}

		// Only one start popup is open at a time. The next entry waits until both panels are
		// closed.
		if (panelNewDailyRankStarts._activeSelf == false && 
			panelSeasonStarts._activeSelf == false)
		{
			// The entry is dequeued before the checks. An entry in another state, or one whose
			// season info is missing or already shown, is dropped without a popup.
			CRankingInfo info = m_qRankingInfo.Dequeue();
			if (info.State == RankingState.Unregistered || info.State == RankingState.Started)
			{
				RankingSeasonInfo seasonInfo = RankManager.Instance.CurrentSeasonInfo(info.Type);
				if (seasonInfo == null)
					return;

				int showSeasonNumber = PlayerPrefs.GetInt(PlayerPrefs_ShowSeasonNumber + info.Type.ToString(), 
					PlayerPrefs_SeasonStart_CanShow);
				
				// Example: if 7 is stored for Multi and the current Multi season is 7, no popup is
				// shown.
				if (showSeasonNumber == seasonInfo.SeasonNumber)
					return;
				
				switch (info.Type)
				{
					case RankingType.Single:
						UIPopupPanelManager.PlayPopup(panelNewDailyRankStarts);
						break;
					case RankingType.Multi:
						UIPopupPanelManager.PlayPopup(panelSeasonStarts);
						break;
				}

				// Recorded right after showing, so the start popup for the same season and type is
				// not shown again.
				PlayerPrefs.SetInt(PlayerPrefs_ShowSeasonNumber + info.Type.ToString(), seasonInfo.SeasonNumber);
			}
		}
	}

	void UpdateSeasonEndPopup()
	{
		if (m_isShowingSeasonEnd == false)
			return;

		if (m_qRankingUserHistory.Count == 0 &&
			panelDailyRankEnds._activeSelf == false &&
			panelSeasonEnds._activeSelf == false)
		{
			m_isShowingSeasonEnd = false;
			return;
		}

		if (panelDailyRankEnds._activeSelf == false && 
			panelSeasonEnds._activeSelf == false)
		{
			CRankingUserHistory userHistory = m_qRankingUserHistory.Dequeue();

			// A history of any other type is dequeued and dropped.
			switch (userHistory.Type)
			{
				case RankingType.Single:
					panelDailyRankEnds.SetData(userHistory);
					UIPopupPanelManager.PlayPopup(panelDailyRankEnds);
					break;
				case RankingType.Multi:
					panelSeasonEnds.SetData(userHistory);
					UIPopupPanelManager.PlayPopup(panelSeasonEnds);
					break;
			}
		}
	}

	private void PlayRewardPopup(CommonDefine.RewardCostType rewardCostType, int cost, int itemID)
	{
		panelPopupHooray.SetReward(rewardCostType, cost, itemID);
		UIPopupPanelManager.PlayPopup(panelPopupHooray);
	}

	IEnumerator OpenADFreeWaitMoment()
	{
		int lastShowDay = PlayerPrefs.GetInt(PlayerPrefs_ADFreePopupShowDay, 0);
		// Two conditions apply: the popup has not been shown today, and Random.Range with integer
		// bounds excludes 2 and returns 0 or 1, giving an even chance. The day is recorded only
		// when the popup is shown, so a failed roll can be retried later the same day.
		if (lastShowDay != Utility.DayCount() &&
		    UnityEngine.Random.Range(0, 2) == 0)
		{
			// The popup appears one second after the call.
			yield return new WaitForSeconds(1.0f);

			UIPopupPanelManager.PlayPopup(panelPopupADFree);
			PlayerPrefs.SetInt(PlayerPrefs_ADFreePopupShowDay, Utility.DayCount());
		}
	}

	public void OpenStageGradeErrorPopup(int stageId)
	{
		panelPopupNotEnter.SetStage(stageId);
		UIPopupPanelManager.PlayPopup(panelPopupNotEnter);
	}

	public void OpenRankChangePopup(CommonDefine.UserGrade from, CommonDefine.UserGrade to)
	{
		// Only a higher grade by enum value shows the rank-up popup. An equal or lower grade shows
		// nothing.
		if (from == to)
			return;

		if ((int)from < (int)to)
		{
			panelPopupRankUp.SetChangeGrade(from, to);
			UIPopupPanelManager.PlayPopup(panelPopupRankUp);
		}
	}

	public void OpenServerMaintenance(string message, int startUtcTime, int endUtcTime, PanelPopupFail.VoidDelegate okDelegate)
	{
		panelPopupFail.OpenServerMaintenance(message, startUtcTime, endUtcTime, okDelegate);
	}

	public void OpenNoNetwork(PanelPopupFail.VoidDelegate retryDelegate)
	{
		panelPopupFail.OpenNoNetwork(retryDelegate);
	}

	public void OpenDisconnect(PanelPopupFail.VoidDelegate okDelegate)
	{
		panelPopupFail.OpenDisconnect(okDelegate);
	}

	public void OpenPurchaseError(PanelPopupFail.VoidDelegate continueDelegate)
	{
		panelPopupFail.OpenPurchaseError(continueDelegate);
	}

	public void OpenAddFriendRequest(string name, int pid)
	{
		// Uses the delegate stored earlier by SetAddFriendRequestDelegate rather than a parameter.
		panelPopupFail.OpenAddFriendRequest(name, pid, m_delegateAddFriendRequest);
	}

	public void SetAddFriendRequestDelegate(PanelPopupFail.VoidDelegate addFriendRequestDelegate)
	{
		m_delegateAddFriendRequest = addFriendRequestDelegate;
	}

	public void OpenAcceptFriendRequest(string username, 
		PanelPopupFail.VoidDelegate acceptDelegate, PanelPopupFail.VoidDelegate declineDelegate)
	{
		panelPopupFail.OpenAcceptFriendRequest(username, acceptDelegate, declineDelegate);
	}

	public void OpenFriendBusy(int errorCode, PanelPopupFail.VoidDelegate okDelegate)
	{
		panelPopupFail.OpenFriendBusy(errorCode, okDelegate);
	}

	public void OpenQuitGame(PanelPopupFail.VoidDelegate okDelegate)
	{
		panelPopupFail.OpenQuitGame(okDelegate);
	}

	public void OpenChipsNeeded(CommonDefine.UserGrade grade)
	{
		panelPopupChipsNeeded.SetGoalGrade(grade);
		UIPopupPanelManager.PlayPopup(panelPopupChipsNeeded);
	}

	public void OpenMyProfilePopup()
	{
		UIPopupPanelManager.PlayPopup(panelPopupMyProfile);
		// The achievement is reported each time the profile popup opens.
		AchievementManager.Instance.NotifyAchievement(CommonDefine.AchievementType.TouchProfile);
	}

	public void OpenProfilePopup(BowlingPlayer bowlingPlayer)
	{
		panelPopupFriendProfile.SetPlayer(bowlingPlayer);

		UIPopupPanelManager.PlayPopup(panelPopupFriendProfile);
		AchievementManager.Instance.NotifyAchievement(CommonDefine.AchievementType.TouchOpponentProfile);
	}

	public void CloseProfilePopup()
	{
		panelPopupMyProfile.Out();
		panelPopupFriendProfile.Out();
	}

	public void OpenUpdatePopup()
	{
		UIPopupPanelManager.PlayPopup(panelPopupUpdate);
	}

	public void OpenRatePopup()
	{
		UIPopupPanelManager.PlayPopup(panelPopupRate);
	}

	public void OpenRewardPopup(CommonDefine.RewardCostType rewardCostType, int cost, int itemID)
	{
		// A reward is shown at once only when nothing is queued and the hooray panel is inactive.
		// Otherwise it is queued, so rewards appear in call order and a new reward cannot jump
		// ahead of older ones just as the panel closes.
		if (m_qRewardPopupInfos.Count == 0 &&
		    panelPopupHooray._activeSelf == false)
		{
			PlayRewardPopup(rewardCostType, cost, itemID);
			return;
		}

		m_qRewardPopupInfos.Enqueue(new RewardPopupInfo(rewardCostType, cost, itemID));
	}

	public void OpenCredits()
	{
		UIPopupPanelManager.PlayPopup(panelCredits);
		AchievementManager.Instance.NotifyAchievement(CommonDefine.AchievementType.TouchCredits);
	}

	public void OpenFacebookLoginAd()
	{
		UIPopupPanelManager.PlayPopup(panelFacebookLoginAd);
	}

	public void OpenInviteFriendFacebookReward()
	{
		// Shown only to logged-in accounts with fewer than 40 invites, and only if the invite
		// popup has not been shown today. This method reads the shared day key but does not write
		// it.
		if( AccountManager.Instance.IsFacebookLogin == false )
			return;

		if( AccountManager.Instance.InviteFriendCount >= 40 )
			return;

		int lastShowDay = PlayerPrefs.GetInt(PlayerPrefs_InviteFriendPopupShowDay, 0);
		if (lastShowDay == Utility.DayCount())
			return;

		UIPopupPanelManager.PlayPopup(panelInviteFriendFacebookReward);
	}

	public void OpenInviteFriendFacebook()
	{
		if( AccountManager.Instance.IsFacebookLogin == false )
			return;

		if( AccountManager.Instance.InviteFriendCount >= 40 )
			return;

		int lastShowDay = PlayerPrefs.GetInt(PlayerPrefs_InviteFriendPopupShowDay, 0);
		if (lastShowDay == Utility.DayCount())
			return;

		UIPopupPanelManager.PlayPopup(panelInviteFriendFacebook);
		// Writing the shared key also blocks the invite-reward popup for the rest of the day.
		PlayerPrefs.SetInt(PlayerPrefs_InviteFriendPopupShowDay, Utility.DayCount());
	}

	public void OpenSeasonStarts()
	{
		// Resets the queue and fills it with Multi first, then Single, skipping null entries.
		// Update then shows them one at a time.
		m_isShowingSeasonStart = true;

		m_qRankingInfo.Clear();

		CRankingInfo multiRankingInfo = RankManager.Instance.MyInfo(RankingType.Multi);
		CRankingInfo singleRankingInfo = RankManager.Instance.MyInfo(RankingType.Single);

		if (multiRankingInfo != null)
			m_qRankingInfo.Enqueue(multiRankingInfo);

		if (singleRankingInfo != null)
			m_qRankingInfo.Enqueue(singleRankingInfo);
	}

	public void OpenSeasonEnds()
	{
		m_isShowingSeasonEnd = true;

		m_qRankingUserHistory.Clear();

		// Both histories are read before ClearMyHistoryInfo is called, so this queue keeps its own
		// references to them.
		CRankingUserHistory multiUserHistory = RankManager.Instance.MyHistoryInfo(RankingType.Multi);
		CRankingUserHistory singleUserHistory = RankManager.Instance.MyHistoryInfo(RankingType.Single);

		RankManager.Instance.ClearMyHistoryInfo();

		if (multiUserHistory != null)
			m_qRankingUserHistory.Enqueue(multiUserHistory);
		
		if (singleUserHistory != null)
			m_qRankingUserHistory.Enqueue(singleUserHistory);
	}

	/// <summary>
	/// Counts pending season popups for the RankingType values cast from 0 and 1. A type adds one
	/// when its info is Unregistered and its current season number differs from the stored one. It
	/// adds one more when it has history. A type with both adds 2, so the total ranges from 0 to 4.
	/// </summary>
	public int SeasonPopupCount
	{
		get
		{
			int count = 0;

			for (int i = 0; i < 2; i++)
			{
				RankingType type = (RankingType)i;

				if (RankManager.Instance.MyInfo(type) != null &&
				    RankManager.Instance.MyInfo(type).State == RankingState.Unregistered &&
				    RankManager.Instance.CurrentSeasonInfo(type) != null &&
					RankManager.Instance.CurrentSeasonInfo(type).SeasonNumber !=
				    PlayerPrefs.GetInt(PlayerPrefs_ShowSeasonNumber + type.ToString(), PlayerPrefs_SeasonStart_CanShow))
				{
					count++;
				}

				if (RankManager.Instance.MyHistoryInfo(type) != null)
				{
					count++;
				}
			}

			return count;
		}
	}

	public void OpenLeagueRank()
	{
		UIPopupPanelManager.PlayPopup(panelLeagueRank);
		// Ends are queued before starts. Update would show ends first anyway, because start popups
		// wait while the end flag is set.
		OpenSeasonEnds();
		OpenSeasonStarts();
	}

	public void OpenLeagueRank(PanelPopupLeagueRank.TapType tapType)
	{
		// The entry tab is set before the panel opens.
		panelLeagueRank.SetEnterTap(tapType);
		OpenLeagueRank();
	}

	public void CloseLeagueRank()
	{
		panelLeagueRank.Out();
	}

	public void OpenSaveYourChips(RefillInfo info)
	{
		panelPopupSaveYourChips.SetRefillInfo(info);
		UIPopupPanelManager.PlayPopup(panelPopupSaveYourChips);
	}

	public void OpenLanguageChange()
	{
		UIPopupPanelManager.PlayPopup(panelPopupLanguage);
	}

	public void OpenServerMessage(string title, string message, PanelPopupFail.VoidDelegate okDelegate)
	{
		panelPopupFail.OpenServerMessage(title, message, okDelegate);
	}

	public void OpenSearchNewPlayer()
	{
		UIPopupPanelManager.PlayPopup(panelPopupSearchNew);
	}

	public void OpenRewardCenter()
	{
		UIPopupPanelManager.PlayPopup(panelPopupRewardCenter);
	}

	public void OpenADFree()
	{
		// 인앱결제 정보가 있는지 체크해서 ADFree 팝업을 띄운다.
		CashShopInfo cashShopInfo = ShopInfoManager.Instance.GetCashShopInfoFromProductID("com.valredor.bowlingking.adfree");
		// The ad-free offer is attempted only when the shop has an entry for this product. The
		// coroutine then applies the daily and random checks.
		if (cashShopInfo != null)
		{
			StartCoroutine(OpenADFreeWaitMoment());
		}
	}

	public void OpenMissionClear()
	{
		UIPopupPanelManager.PlayPopup(panelPopupMissionClear);
	}

	public void OpenTouchDefence()
	{
		UIPopupPanelManager.PlayPopup(panelTouchDefence);
	}

	public void CloseTouchDefence()
	{
		// Uses OutNow instead of Out, unlike the other panels here.
		panelTouchDefence.OutNow();
	}

	public void OpenPromotionBanner(string imgUrl, string url)
	{
		// Shown at most once per day. The day is recorded when the banner is shown.
		int lastShowDay = PlayerPrefs.GetInt(PlayerPrefs_CrossPromotionPopupShowDay, 0);
		if (lastShowDay != Utility.DayCount())
		{
			panelPopupCrossPromotion.SetData(imgUrl, url);

			UIPopupPanelManager.PlayPopup(panelPopupCrossPromotion);
			PlayerPrefs.SetInt(PlayerPrefs_CrossPromotionPopupShowDay, Utility.DayCount());
		}
	}

	public void OpenSleepFriendPopup()
	{
		// Shown only to accounts logged in through Facebook.
		if (AccountManager.Instance.IsFacebookLogin == false)
			return;

		UIPopupPanelManager.PlayPopup(panelPopupSleepFriends);
	}

	public void OpenMegaChance()
	{
		UIPopupPanelManager.PlayPopup(panelMegaChance);
	}
}
