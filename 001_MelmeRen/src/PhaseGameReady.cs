/*
 * Runs the pre-game lobby until a match starts or the player leaves. OnEnter registers the local
 * player, opens the VS panels and sends a join, accept or invite request that depends on the game
 * mode. Update polls the server's lane state and reacts to each change. When the VS panel is gone
 * the side panels animate out, and once the popup manager is done the phase moves on or reports
 * ready. The back button, failed acks and a lane closed by the server all go through LeaveLane,
 * which acts once.
 */
using System;
using UnityEngine;

public class PhaseGameReady: PhaseBase
{
	public BowlingRail bowlingRail;
	public PanelVS panelVS;
	public PanelBtnBack panelBtnBack;
	public PanelStageTop panelStageTop;
	public UIPopupPanel panelCashChip;
	
	/// <summary>
	/// Set by OutAnimation; Update checks for popup completion only after it is set.
	/// </summary>
	bool m_isOuting = false;
	/// <summary>
	/// Makes LeaveLane act only once and sends StartNextPhase to the main menu instead of the game.
	/// </summary>
	bool m_isLeaveLane;
	/// <summary>
	/// Reset to None on entry, so the first state other than None calls ChangeState.
	/// </summary>
	BKNetwork.LaneState m_lastLaneState;

	void Update() {
		if(m_lastLaneState != BKNetwork.Instance.CurrentLaneState) {
			ChangeState(BKNetwork.Instance.CurrentLaneState);
		}
		
		// Runs on every frame while the VS panel is inactive; m_isOuting then stays true.
		if(!panelVS._activeSelf) {
			OutAnimation();
		}
		
		if(m_isOuting && UIPopupPanelManager.IsProcessed) {
			if(m_isLeaveLane){
				StartNextPhase();
			}
			else if(m_lastLaneState == BKNetwork.LaneState.Ready) {
				BKNetwork.Instance.GameReadyComplete();
			}
		}
	}

	protected override void OnInit() {
	}

	protected override void OnEnter() {
		m_lastLaneState = BKNetwork.LaneState.None;

		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(false);

		BowlingPlayerManager.Instance.Clear();
		
		HurdleManager.Instance.ReadyGame();
		QuestionBoxManager.Instance.ReadyGame();

		MelmeRen.CRankingInfo rankInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);

		// Rank values stay zero when there is no ranking info.
		byte rankTier = 0;
		int rank = 0;
		long rankPoint = 0;

		if(rankInfo != null)
		{
			rankTier = rankInfo.Tier;
			rank = rankInfo.Ranking;
			rankPoint = rankInfo.Score;
		}

		BowlingPlayerManager.Instance.SetPlayerInfo( false, 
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
		                                            rankTier,
		                                            rank,
		                                            rankPoint);
		
		panelStageTop.SetStageId(StageManager.Instance.CurrentStageId);

		UIPopupPanelManager.Play(panelVS, new UIPopupPanel[] {
			panelBtnBack,
			panelStageTop,
			panelCashChip
		});
		
		panelBtnBack.AddBackBtnClickDelegate(BackBtnClick);
		m_isLeaveLane = false;
		m_isOuting = false;
		
		switch(GameManager.Instance.CurrentGameMode) {
		case CommonDefine.GameMode.Single:
		case CommonDefine.GameMode.Matching:
			BKNetwork.Instance.JoinLaneAck = JoinLaneAck;
			// The last argument is true unless the previous phase was GameResult.
			BKNetwork.Instance.JoinLane(GameManager.Instance.CurrentGameMode, StageManager.Instance.CurrentStageId, !(PhaseManager.Instance.LastPhase == CommonDefine.Phase.GameResult));
			break;
		case CommonDefine.GameMode.PlayWithFriends:
			// A received invitation is accepted; otherwise this side sends an invitation to the
			// stored opponent.
			if(PlayWithFriendManager.Instance.IsRecieved) {
				PlayWithFriendManager.Instance.PlayRecieveFriendBattle();
				
				BKNetwork.Instance.AcceptFriendBattleAck = AcceptFriendBattleAck;
				BKNetwork.Instance.AcceptFriendBattleReq(PlayWithFriendManager.Instance.CurrentOpponentInfo.uid, PlayWithFriendManager.Instance.CurrentStageID);
			}
			else {
				PlayWithFriendManager.OpponentInfo opponent = PlayWithFriendManager.Instance.CurrentOpponentInfo;
				
				PlayWithFriendManager.Instance.PlayFriendBattle(opponent.uid, StageManager.Instance.CurrentStageId);
				
				BKNetwork.Instance.JoinFriendBattleAck = JoinFriendBattleAck;
				BKNetwork.Instance.JoinFriendBattleReq(opponent.uid, opponent.pid, PlayWithFriendManager.Instance.CurrentStageID, FriendManager.Instance.IsFriend(opponent.pid));
			}
			break;
		}
		
		WaitPlayer();
		
		bowlingRail.ReadyGame();
	}
	
	protected override void OnLeave() {
		panelBtnBack.DeleteBackBtnClickDelegate(BackBtnClick);
		
		panelVS.OutNow();
		panelBtnBack.OutNow();
		panelStageTop.OutNow();
		panelCashChip.OutNow();
	}

	void ChangeState(BKNetwork.LaneState state) {
		switch(state) {
		case BKNetwork.LaneState.WaitPlayer:
			break;
		case BKNetwork.LaneState.WaitAction:
			JoinPlayer();
			break;
		case BKNetwork.LaneState.Ready:
			JoinPlayerComplete();
			break;
		case BKNetwork.LaneState.Game:
			PlayGame();
			break;
		// The lane going to None while in this phase is treated as being removed by the server.
		case BKNetwork.LaneState.None:
			LeaveLane(true);
			break;
		}
		
		m_lastLaneState = state;
	}
	
	void WaitPlayer() {
		panelVS.WaitPlayer();
	}
	
	void JoinPlayer() {
		panelVS.JoinPlayer();
		panelBtnBack.Out();
		
		PlayAction();
	}
	
	void JoinPlayerComplete() {
		panelVS.JoinPlayerComplete();
		panelVS.PlayGame();
	}

	void PlayAction() {
		// With a bonus the popup opens and the action-complete message is not sent here.
		if(BowlingGameSystem.Instance.HasCurrentGameBonus) {
			PopupUI.Instance.OpenMegaChance();
		}
		else {
			BKNetwork.Instance.GameReadyActionComplete();
		}
	}

	void PlayGame() {
		StartNextPhase();
	}

	void LeaveLane(bool isFromServer) {
		if(m_isLeaveLane) {
			return;
		}
		
		// A leave from this side is sent to the server according to the mode; one from the server
		// only shows a busy popup in friend mode.
		if(isFromServer == false) {
			switch(GameManager.Instance.CurrentGameMode) {
			case CommonDefine.GameMode.Single:
			case CommonDefine.GameMode.Matching:
				BKNetwork.Instance.LeaveLane();
				break;
			case CommonDefine.GameMode.PlayWithFriends:
				BKNetwork.Instance.NotifyCancelFriendBattle(PlayWithFriendManager.Instance.CurrentOpponentInfo.uid, PlayWithFriendManager.Instance.CurrentStageID);
				break;
			}
		}
		else {
			switch(GameManager.Instance.CurrentGameMode) {
			case CommonDefine.GameMode.PlayWithFriends:
				PopupUI.Instance.OpenFriendBusy(1801, null);
				break;
			}
		}
		
		panelVS.LeaveGame();
		m_isLeaveLane = true;
	}
	
	void OutAnimation() {
		panelBtnBack.Out();
		panelStageTop.Out();
		panelCashChip.Out();
		m_isOuting = true;
	}

	void StartNextPhase() {
		// Leaving goes to the main menu; otherwise the game phase starts.
		if(m_isLeaveLane) {
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
		}
		else {
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Game);
		}
	}

	void BackBtnClick() {
		LeaveLane(false);
	}

	void JoinFriendBattleAck(bool isSuccess, int nErrorCode) {
		if(!isSuccess) {
			LeaveLane(false);
			// The popup's OK calls BackBtnClick, which does nothing because LeaveLane has already
			// set its flag.
			PopupUI.Instance.OpenFriendBusy(nErrorCode, FriendBusyOk);
			PlayWithFriendManager.Instance.CancelFriendBattle();
		}
	}
	
	void JoinLaneAck(bool isSuccess, int nErrorCode) {
		if(!isSuccess) {
			LeaveLane(false);
		}
	}
	
	void AcceptFriendBattleAck(bool isSuccess, int nErrorCode) {
		if(!isSuccess) {
			LeaveLane(false);
			PopupUI.Instance.OpenFriendBusy(nErrorCode, FriendBusyOk);
			PlayWithFriendManager.Instance.CancelFriendBattle();
		}
	}

	void FriendBusyOk() {
		BackBtnClick();
	}
}
