/*
 * Runs the post-match result screen. On entry it chooses the win, lose or draw panel, refreshes
 * the local player's info, and decides which of the rematch, find-new-game and leave buttons to
 * show from the network lane state and the game mode. Each frame, Update follows lane-state
 * changes. Once UIPopupPanelManager.IsProcessed is true, it either advances the lane handshake or
 * changes phase. After the result panel stops animating, PopupCheck runs once to request the
 * level, mission, rank, season, hot-deal and refill popups. OnEnter registers the network
 * callbacks and OnLeave clears them.
 */
using UnityEngine;
public class PhaseGameResult : PhaseBase
{
	/// <summary>
	/// Start and end times handed to panelCashChip.PlayChipAnim when the chip total animates after
	/// a win.
	/// </summary>
	private const float chipAnimStartTime	= 1.42f;
	private const float chipAnimEndTime		= 2.1f;

	private const string playerpref_onetimeofferdisplaytime499	= "OnetimeOfferDisplayTime499";
	private const string playerpref_onetimeofferdisplaytime099	= "OnetimeOfferDisplayTime099";

	public UIPopupPanel panelWin;
	public UIPopupPanel panelLose;
	public UIPopupPanel panelDraw;
	public PanelScore panelScore;
	public PanelResult panelResult;
	public PanelBtnBack panelBtnBack;
	public PanelStageTop panelStageTop;
	public PanelCachChip panelCashChip;
	public PanelResultYouGotBonus panelResultYouGotBonus;

	public GameObject btnRematch;
	public GameObject btnFindRegame;
	public GameObject btnLeave;

	public UIPopupPanel panelLevelUp;
	public UIPopupPanel panelLevelLeft;
	public PanelPopupRankChange panelRankChange;
	public PanelPopupGrandmasterRankup panelTopTierRankUp;

	public PanelPopupGameMatchReception panelPopupGameMatchReception;

	/// <summary>
	/// Set after the first rematch request so the request is not sent twice, and so Update calls
	/// ReMatch before entering the Game phase.
	/// </summary>
	private bool				m_isSendReBattle;
	/// <summary>
	/// Counts ReBattleAck callbacks during this visit; the back panel goes out on the second one.
	/// </summary>
	private int					m_rebattleAckCount;
	/// <summary>
	/// The lane state seen on the previous frame; UpdateLaneState compares it with the live state
	/// to spot a change.
	/// </summary>
	private BKNetwork.LaneState	m_laneState;
	/// <summary>
	/// Keeps PopupCheck to a single run per visit.
	/// </summary>
	private bool				m_isPopupCheck;
	/// <summary>
	/// Makes Update go to GameReady instead of Mainmenu when the lane is None.
	/// </summary>
	private bool				m_isFindRegame;
	/// <summary>
	/// Keeps the chip animation to at most one start per visit.
	/// </summary>
	private bool				m_isPlayCachChipAnim;

	protected override void OnInit()
	{
		// All three buttons share one handler, which branches on the clicked GameObject.
		UIEventListener.Get(btnRematch).onClick		= OnClickFunction;
		UIEventListener.Get(btnFindRegame).onClick	= OnClickFunction;
		UIEventListener.Get(btnLeave).onClick		= OnClickFunction;
	}

	protected override void OnEnter()
	{
		// These flags are reset on every entry so that rematch, search and animation state from an
		// earlier result does not carry over.
		m_rebattleAckCount		= 0;
		m_isSendReBattle		= false;
		m_isFindRegame			= false;
		m_isPlayCachChipAnim	= false;

		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(false);

		BKNetwork.Instance.ReBattleAck								= ReBattleAck;
		BKNetwork.Instance.NotifyExpiredReBattleWaittingTime		= NotifyExpiredReBattleWaittingTime;
		panelBtnBack.AddBackBtnClickDelegate(BackBtnClick);

		// True only when total play count is 1 and the current stage is the beginner stage; in
		// that case rematch and find-new-game stay hidden and leave is shown.
		bool	isStage0Win = AccountStatisticsManager.Instance.TotalPlayCount == 1 && StageManager.Instance.CurrentStageId == ShardConfigInfo.Instance.BeginnerStageID;

		m_laneState	= BKNetwork.Instance.CurrentLaneState;
		// Rematch needs a lane that is not None. Find-new-game needs no lane and OneOnOne mode.
		// Leave is evaluated as (no lane and PlayWithFriends) or isStage0Win.
		btnRematch.SetActive(!(m_laneState == BKNetwork.LaneState.None) && !isStage0Win);
		btnFindRegame.SetActive((m_laneState == BKNetwork.LaneState.None) && (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.OneOnOne) && !isStage0Win);
		btnLeave.SetActive((m_laneState == BKNetwork.LaneState.None) && (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends) || isStage0Win);

		m_isPopupCheck = false;

		// With no ranking record, tier, rank and score stay 0.
		MelmeRen.CRankingInfo	record	= RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);
		byte	recordTier	= 0;
		int		recordRank	= 0;
		long	recordScore	= 0;
		if (record != null)
		{
			recordTier	= record.Tier;
			recordRank	= record.Ranking;
			recordScore	= record.Score;
		}

		BowlingPlayerManager.Instance.SetPlayerInfo(false,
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
													recordTier,
													recordRank,
													recordScore);

		PlayResult();

		// A screenshot is captured only for a win in which IsLastAllPlayed holds and Twitter is
		// logged in.
		bool isTwitterLoggedIn = TwitterBinding.isLoggedIn();

		if (BowlingGameSystem.Instance.IsLastWin && BowlingGameSystem.Instance.IsLastAllPlayed && isTwitterLoggedIn)
		{
			TwitterPostScreenShot.Capture(true);
		}
	}

	protected override void OnLeave()
	{
		// The callbacks are removed here so the network layer stops calling into this phase after
		// it is left.
		panelBtnBack.DeleteBackBtnClickDelegate(BackBtnClick);
		panelBtnBack.OutNow();
		panelStageTop.OutNow();
		panelResultYouGotBonus.OutNow();
		panelCashChip.OutNow();

		panelScore.OutNow();
		panelResult.OutNow();

		BKNetwork.Instance.ReBattleAck							= null;
		BKNetwork.Instance.NotifyExpiredReBattleWaittingTime	= null;

		WWWManager.Instance.StopAllLoadWWW();
	}

	private void Update()
	{
		// Runs first so m_laneState matches this frame's state before the branches below read it.
		UpdateLaneState();

		if (UIPopupPanelManager.IsProcessed)
		{
			// WaitAction and Ready each report completion of that step. Game enters play, after
			// ReMatch when this client asked for the rematch. None returns to GameReady or
			// Mainmenu.
			if (m_laneState == BKNetwork.LaneState.WaitAction)
			{
				BKNetwork.Instance.GameReadyActionComplete();
			}
			else if (m_laneState == BKNetwork.LaneState.Ready)
			{
				BKNetwork.Instance.GameReadyComplete();
			}
			else if (m_laneState == BKNetwork.LaneState.Game)
			{
				if (m_isSendReBattle)
				{
					BowlingGameSystem.Instance.ReMatch();
				}

				PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Game);
			}
			else if (m_laneState == BKNetwork.LaneState.None)
			{
				if (m_isFindRegame)
				{
					PhaseManager.Instance.ChangePhase(CommonDefine.Phase.GameReady);
				}
				else
				{
					PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
				}
			}
		}

		// Waits for the result panel's animation to stop before requesting any follow-up popups.
		if (!m_isPopupCheck && panelResult.IsStopAnimation)
		{
			PopupCheck();
		}
	}

	private void LateUpdate()
	{
		UpdateCashChip();
	}

	private void UpdateCashChip()
	{
		if (!m_isPlayCachChipAnim && panelCashChip._activeSelf)
		{
			if (BowlingGameSystem.Instance.IsLastWin)
			{
				// Counts up from the pre-game total to the current total. For example, 1200 chips
				// after a change of +200 animates from 1000 to 1200. The flag is set even without
				// a win so the check stops.
				panelCashChip.PlayChipAnim(chipAnimStartTime, chipAnimEndTime, AccountManager.Instance.Chip - ChangedAccountManager.Instance.ChangeChip, AccountManager.Instance.Chip);
			}

			m_isPlayCachChipAnim = true;
		}
	}

	private void UpdateLaneState()
	{
		// Buttons are relaid only on a state change, and only while Leave is hidden, so a screen
		// showing Leave keeps its buttons. States other than None and WaitAction leave the buttons
		// as they are.
		if (m_laneState != BKNetwork.Instance.CurrentLaneState)
		{
			if (btnLeave.activeSelf == false)
			{
				switch (BKNetwork.Instance.CurrentLaneState)
				{
				case BKNetwork.LaneState.None:
					btnRematch.SetActive(false);
					btnFindRegame.SetActive(GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.OneOnOne);
					btnLeave.SetActive(GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends);
					break;
				case BKNetwork.LaneState.WaitAction:
					btnRematch.SetActive(true);
					btnFindRegame.SetActive(false);
					btnLeave.SetActive(false);

					// Sends the result and back panels out; Update then acts on the lane state
					// once processing finishes.
					ReadyGame();
					break;
				}
			}
		}

		m_laneState	= BKNetwork.Instance.CurrentLaneState;
	}

	private void PlayResult()
	{
		UIPopupPanel	panel;

		if (BowlingGameSystem.Instance.IsLastWin)
		{
			panel	= panelWin;
		}
		else if (BowlingGameSystem.Instance.IsLastLose)
		{
			panel	= panelLose;
		}
		else
		{
			panel	= panelDraw;
		}

		panelStageTop.SetStageId(StageManager.Instance.CurrentStageId);

		// Plays the outcome panel with the score, then the result panel together with its
		// companion panels.
		UIPopupPanelManager.Play(panel, panelScore);
		UIPopupPanelManager.Play(panelResult, panelBtnBack, panelStageTop, panelCashChip, panelResultYouGotBonus);
	}

	private void ReadyGame()
	{
		panelResult.Out();
		panelBtnBack.Out();
	}

	private void PopupCheck()
	{
		// Set before anything else so the check in Update cannot trigger a second run.
		m_isPopupCheck	= true;

		PlayWithFriendCheck();

		if (ChangedAccountManager.Instance.ChangeLevel > 0)
		{
			UIPopupPanelManager.PlayPopup(panelLevelUp);

			// The level-left panel plays when the next bonus level is at most 2 away. For example,
			// at level 8 with the next reward at 10 the gap is 2 and it plays; at level 7 the gap
			// is 3 and it does not.
			int		nextRewardLevel	= AccountInfoManager.Instance.GetNextBonusRewardLevel(AccountManager.Instance.Level);
			if ((nextRewardLevel - AccountManager.Instance.Level) <= 2)
			{
				UIPopupPanelManager.Play(panelLevelLeft);
			}

			AchievementManager.Instance.LevelUp(AccountManager.Instance.Level);
		}

		MissionClearCheck();
		RankChangeCheck();
		TopTierRankUpCheck();

		PopupUI.Instance.OpenSeasonEnds();
		PopupUI.Instance.OpenSeasonStarts();

		AchievementUI.Instance.CanShowPopup(true);
		HotDealManager.Instance.Play(CommonDefine.HotDealShowLocation.Result);
		RefillCheck();
	}

	private void PlayWithFriendCheck()
	{
		if (PlayWithFriendManager.Instance.IsRecieved || (PlayWithFriendManager.Instance.CancelOpponentInfo != null))
		{
			UIPopupPanelManager.PlayPopup(panelPopupGameMatchReception);
		}
	}

	private void MissionClearCheck()
	{
		if (MissionManager.Instance.IsClearCurrentMission)
		{
			PopupUI.Instance.OpenMissionClear();
		}

		// Cleared whether or not a popup opened, so the same clear does not show again.
		MissionManager.Instance.ReSetClearState();
	}

	private void RankChangeCheck()
	{
		MelmeRen.CRankingInfo	prevRecord	= RankManager.Instance.MyPrevInfo(MelmeRen.RankingType.Multi);
		MelmeRen.CRankingInfo	record		= RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);
		if (prevRecord == null)
		{
			return;
		}

		// A popup plays only when a previous record exists and the tier differs from it.
		if (record.Tier == prevRecord.Tier)
		{
			return;
		}

		UIPopupPanelManager.PlayPopup(panelRankChange);
	}

	private void TopTierRankUpCheck()
	{
		MelmeRen.CRankingInfo	prevRecord	= RankManager.Instance.MyPrevInfo(MelmeRen.RankingType.Multi);
		MelmeRen.CRankingInfo	record		= RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);
		if (prevRecord == null)
		{
			return;
		}

		// Plays only when both records are at the top tier and the ranking number went down, for
		// example from 15 to 9.
		if (prevRecord.Tier != RankManager.TopTier)
		{
			return;
		}

		if (record.Tier != RankManager.TopTier)
		{
			return;
		}

		if (record.Ranking >= prevRecord.Ranking)
		{
			return;
		}

		UIPopupPanelManager.PlayPopup(panelTopTierRankUp);
	}

	private void RefillCheck()
	{
		// A refill offer needs a loss, purchases below the limit, at least one chip left, and a
		// refill entry for this game's entry chip.
		if (!BowlingGameSystem.Instance.IsLastLose)
		{
			return;
		}

		if (ShopManager.Instance.GetPurchaseCountFromProductType(CommonDefine.ProductType.Refill) >= ShardConfigInfo.Instance.RefillLimitCount)
		{
			return;
		}

		if (AccountManager.Instance.Chip <= 0)
		{
			return;
		}

		RefillInfo	refillInfo;
		if (!ShopInfoManager.Instance.TryGetRefillInfo(BowlingGameSystem.Instance.CurrentGameEntryChip, out refillInfo))
		{
			return;
		}

		PopupUI.Instance.OpenSaveYourChips(refillInfo);
	}

	private void FindRegame()
	{
		// With no chips the chip shop opens; otherwise the result panel goes out, and Update moves
		// to GameReady once the lane is None.
		if (AccountManager.Instance.Chip == 0)
		{
			ShopUI.Instance.OpenChipShop();
		}
		else
		{
			m_isFindRegame	= true;
			panelResult.Out();
		}
	}

	private void OnClickFunction(GameObject go)
	{
		if (go == btnRematch)
		{
			// Rematch is allowed in OneOnOne with any chips, or in any mode when chips cover the
			// next entry fee. Otherwise the shop opens and a no-money chat key is sent.
			if (((GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.OneOnOne) && (AccountManager.Instance.Chip > 0)) ||
				(AccountManager.Instance.Chip >= BowlingGameSystem.Instance.NextGameEntryChip))
			{
				if (!m_isSendReBattle)
				{
					BKNetwork.Instance.ReBattle();
					m_isSendReBattle = true;
				}
			}
			else
			{
				ShopUI.Instance.OpenChipShop();
				BKNetwork.Instance.SendChat("Game_Chat_NoMoney");
			}
		}
		else if (go == btnFindRegame)
		{
			FindRegame();
		}
		else if (go == btnLeave)
		{
			BackBtnClick();
		}
	}

	private void ReBattleAck(int nPID)
	{
		// Once two acks have arrived, the back button panel leaves.
		m_rebattleAckCount++;
		if (m_rebattleAckCount >= 2)
		{
			panelBtnBack.Out();
		}
	}

	private void NotifyExpiredReBattleWaittingTime()
	{
		// When the rematch wait expires, the client leaves the lane and sends the result panel
		// out; Update then routes by the lane state.
		BKNetwork.Instance.LeaveLane();
		panelResult.Out();
	}

	private void BackBtnClick()
	{
		// Cancels any friend battle, leaves the lane and sends the result panel out; Update then
		// picks the next phase.
		PlayWithFriendManager.Instance.CancelFriendBattle();
		BKNetwork.Instance.LeaveLane();
		panelResult.Out();
	}
}
