/*
 * Prepares a single-player lane before the game. OnEnter resets its flags, registers the local
 * player with any ranking data, asks to join a single-mode lane and may show a tutorial. Update
 * then polls the network lane state each frame and handles each change: WaitAction is
 * acknowledged, Game switches to the game phase, and None marks the lane as left, so the same
 * Update moves to the main menu. While the state is Ready and the tutorial panel is hidden,
 * GameReadyComplete is sent on each frame.
 */
using System.Collections;
using UnityEngine;
using MelmeRen;


public class PhaseSingleGameReady : PhaseBase
{
	public BowlingRail bowlingRail;
	public UIPopupPanel panelSingleplayTutorial;

	/// <summary>
	/// Starts at None, so a lane state that is still None on entry is not treated as a server-side
	/// leave.
	/// </summary>
	BKNetwork.LaneState m_lastLaneState;
	/// <summary>
	/// Once true, every Update calls LeaveRoom.
	/// </summary>
	bool m_isLeaveLane;

	protected override void OnInit()
	{
	}

	protected override void OnEnter()
	{
		m_lastLaneState = BKNetwork.LaneState.None;
		m_isLeaveLane = false;
		
		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(false);
		
		BowlingPlayerManager.Instance.Clear();
		HurdleManager.Instance.ReadyGame();
		QuestionBoxManager.Instance.ReadyGame();
		
		CRankingInfo myRanking = RankManager.Instance.MyInfo(RankingType.Single);
		
		// These stay zero when no single ranking exists yet.
		byte tier = 0;
		int ranking = 0;
		long score = 0;
		if (myRanking != null)
		{
			tier = myRanking.Tier;
			ranking = myRanking.Ranking;
			score = myRanking.Score;
		}
		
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
		
		// The acknowledgement handler is hooked before the join request is sent.
		BKNetwork.Instance.JoinLaneAck = JoinLaneAck;
		BKNetwork.Instance.JoinLane(CommonDefine.GameMode.Single, StageManager.Instance.CurrentStageId, true);
		
		PlayTutorial();

		bowlingRail.ReadyGame();
	}
    
    protected override void OnLeave()
    {}

	void Update()
	{
		// Only a changed state is handled, so each state's action runs once per change.
		if (m_lastLaneState != BKNetwork.Instance.CurrentLaneState)
		{
			ChangeState(BKNetwork.Instance.CurrentLaneState);
		}

		if (m_isLeaveLane == true)
		{
			LeaveRoom();
		}

		// Readiness waits until the tutorial panel has been closed.
		if (!panelSingleplayTutorial._activeSelf
		    && m_lastLaneState == BKNetwork.LaneState.Ready)
		{
			BKNetwork.Instance.GameReadyComplete();
		}
	}

	void ChangeState(BKNetwork.LaneState state)
	{
		switch (state)
		{
		case BKNetwork.LaneState.WaitPlayer:	break;
		case BKNetwork.LaneState.WaitAction:	BKNetwork.Instance.GameReadyActionComplete();	break;
		case BKNetwork.LaneState.Ready:			JoinPlayer();		break;
		case BKNetwork.LaneState.Game:			PlayGame();		break;
		case BKNetwork.LaneState.None:			LeaveLane(true);	break;
		}
		
        // Recorded after handling; the Ready check in Update relies on this value.
        m_lastLaneState = state;
	}
    
    void JoinPlayer()
    {}

	void PlayGame()
	{
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.SingleGame);	
	}

	void LeaveRoom()
	{
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
	}

	void LeaveLane(bool isFromServer)
	{
		// Repeated calls are ignored, so the leave request goes out at most once.
		if (m_isLeaveLane)
		{
			return;
		}

		// When the server already ended the lane, no leave request is sent back.
		if (!isFromServer)
		{
			BKNetwork.Instance.LeaveLane();
		}

		m_isLeaveLane = true;
	}

	void PlayTutorial()
	{
		// The tutorial is counted as played as soon as it is shown.
		if (AccountManager.Instance.SingleTutorialPlayCount < BowlingDefine.singleplay_tutorial_playcount)
		{
			panelSingleplayTutorial.In();
			
			AccountManager.Instance.PlaySingleTutorial();
		}
	}

	void JoinLaneAck(bool isSuccess, int nErrorCode)
	{
		// A failed join leaves the lane, and the next Update returns to the main menu.
		if (!isSuccess)
		{
			LeaveLane(false);
		}
	}

	private IEnumerator Temp_NextState()
	{
		yield return new WaitForSeconds(0.5f);
		
		BowlingPlayerManager.Instance.PlayGame(true, 10000);
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.SingleGame);
	}
}
