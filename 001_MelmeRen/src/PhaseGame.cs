/*
 * Runs one networked bowling match from first throw to result screen. OnEnter hooks the network
 * callbacks, starts the first round and begins a ping loop; OnLeave unhooks them and reports
 * scores, statistics and achievements. Update watches the ball each frame: when it starts rolling
 * the local player tells the server, and once it is processed a delay runs before EndRound sends
 * the local pin result. Server notifications then drive play: a play result stores the pin states,
 * a next-player notice starts the next round, and a game result ends the game and moves to the
 * result phase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PhaseGame : PhaseBase {
	const string gamename_key = "game_name";
	const string stagename_key = "stage_name";
	const string score_key = "score";

	public BowlingBall bowlingBall;
	public BowlingPins bowlingPins;
	public BowlingCamera bowlingCamera;
	public BowlingRail bowlingRail;
	public GameUI gameUI;
	public GameUIScore gameUIScore;
	public BowlingNetworkObjects bowlingNetworkObjects;

	/// <summary>
	/// Set once per round on the first frame the ball reports processed, so the end-of-round timer
	/// is armed only once; PlayRound clears it.
	/// </summary>
	bool m_isProcessed = false;
	/// <summary>
	/// True from PlayRound until EndRound; Update only runs UpdateRound while it is set.
	/// </summary>
	bool m_isRounding;
	/// <summary>
	/// Last seen value of bowlingBall.IsRoll, kept so UpdateBall reacts only when that value
	/// changes.
	/// </summary>
	bool m_isRollBall;
	/// <summary>
	/// Number of question box items already shown; it only moves up to match the manager's count.
	/// </summary>
	int m_currentQuestionItemCount = 0;
	/// <summary>
	/// True only when the game ended with a ShowDown end type; it gates the recorder stop in
	/// OnLeave and goes to the statistics.
	/// </summary>
	bool m_isAllPlayed = false;
	/// <summary>
	/// Zero means no round end is pending; otherwise the time at which UpdateRound calls EndRound.
	/// </summary>
	float m_endRoundTime = 0.0f;
	bool m_isPlayItem = false;

	BowlingPlayer m_currentPlayer = null;
	BowlingStageObject m_bowlingStageObject;
	/// <summary>
	/// Pin states from the latest play result, put back on the pins when the same player keeps
	/// throwing in the frame.
	/// </summary>
	bool[] m_nextPinStates;

	protected override void OnInit() {
	}

	protected override void OnEnter() {
		StageManager.Instance.PlayGame();
		AnalyticsManager.Instance.PlayGame();
		BowlingPlayRecorder.Instance.PlayGame();

		AchievementUI.Instance.CanShowBanner(true);
		AchievementUI.Instance.CanShowPopup(false);

		ChangedAccountManager.Instance.UpdateAccountManager();

		// Assigned here and cleared in OnLeave, so server events only reach this phase while it is
		// active.
		BKNetwork.Instance.NotifyPlayResult = OnNotifyPlayResult;
		BKNetwork.Instance.NotifyGameResult = OnNotifyGameResult;
		BKNetwork.Instance.NotifyNextPlayer = OnNotifyNextPlayer;
		BKNetwork.Instance.UserPingAck = OnUserPingAck;
		BKNetwork.Instance.AddUseItemAck(UseItemAck);

		BowlingGameSystem.Instance.PlayGame();

		// Must be set before PlayRound, which reads the player's frame and ownership.
		m_currentPlayer = BowlingPlayerManager.Instance.CurrentPlayer;

		gameUI.Play();
		gameUIScore.Play();

		PlayRound(true);

		m_isAllPlayed = false;

		m_bowlingStageObject = StageLoader.Instance.CurrentStageObject;
		m_bowlingStageObject.OnStartGame();
		m_bowlingStageObject.OnPlayerTurn(m_currentPlayer.IsMine);
	
		AccountManager.Instance.PlayGame();

		m_currentQuestionItemCount = 0;

		// analytics stage event
		bool isOppFacebook = false;
		string faceId = string.Empty;
		string name = string.Empty;

		// Takes the first player that is not the local one; with no such player the defaults above
		// are reported.
		BowlingPlayer[] allPlayers = BowlingPlayerManager.Instance.AllPlayers;

		foreach(BowlingPlayer p in allPlayers) {
			if(!p.IsMine) {
				isOppFacebook = p.IsFacebookLogin;
				faceId = p.FacebookId;
				name = p.Name;
				break;
			}
		}

		AccountStatisticsManager.Instance.PlayGame(StageManager.Instance.CurrentStageInfo.maxFrame, 
		                                           isOppFacebook,
		                                           faceId,
		                                           name);

		VideoRecordManager.Instance.StartRecord();

		// Starts the ping cycle that UpdateUserPing, OnUserPingAck and WaitAndUpdateUserPing keep
		// going.
		UpdateUserPing();
	}

	protected override void OnLeave() {
		VideoRecordManager.Instance.StopRecord();

		AnalyticsManager.Instance.EndGame(StageManager.Instance.CurrentStageInfo.name);

		BKNetwork.Instance.NotifyPlayResult = null;
		BKNetwork.Instance.NotifyGameResult = null;
		BKNetwork.Instance.NotifyNextPlayer = null;
		BKNetwork.Instance.UserPingAck = null;
		BKNetwork.Instance.DeleteUseItemAck(UseItemAck);

		bowlingCamera.EndGame();

		if(m_isAllPlayed) {
			BowlingPlayRecorder.Instance.StopGame();
		}

		gameUI.Stop();
		gameUIScore.Stop();

		AccountManager.Instance.EndGame();

		ChangedAccountManager.Instance.UpdateAccountManager();

		// analytics game
		bool isOppFacebook = false;
		string faceId = string.Empty;
		string name = string.Empty;

		BowlingPlayer[] allPlayers = BowlingPlayerManager.Instance.AllPlayers;

		foreach(BowlingPlayer p in allPlayers) {
			if(!p.IsMine) {
				isOppFacebook = p.IsFacebookLogin;
				faceId = p.FacebookId;
				name = p.Name;
				break;
			}
		}

		AccountStatisticsManager.Instance.EndGame( m_isAllPlayed,
											   BowlingGameSystem.Instance.IsLastGameRematch,
											   BowlingGameSystem.Instance.LastMyScore,
											   BowlingGameSystem.Instance.IsLastWin,
											   BowlingGameSystem.Instance.IsLastDraw,
											   BowlingGameSystem.Instance.IsLastMyPerfectGame,
											   StageManager.Instance.CurrentStageInfo.maxFrame,
											   BowlingGameSystem.Instance.CurrentGameFinalWinChip,
											   isOppFacebook,
											   faceId,
											   name);

		AchievementManager.Instance.EndGame(BowlingGameSystem.Instance.IsLastWin, 
		                                    AccountStatisticsManager.Instance.TotalWinCount,
		                                    AccountStatisticsManager.Instance.CurrentWinStreak);

		AchievementManager.Instance.TotalWinning((int)AccountStatisticsManager.Instance.TotalWinningChip);

		if(BowlingGameSystem.Instance.IsLastWin && (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends)) {
			AchievementManager.Instance.PlayWithFriend_Win();
		}

		GameCenterManager.Instance.ReportScore(BowlingGameSystem.Instance.LastMyScore);

		VideoRecordManager.Instance.SetMetadata(gamename_key, Localization.instance.Get("GameTitle"));
		VideoRecordManager.Instance.SetMetadata(stagename_key, StageManager.Instance.CurrentStageInfo.name);
		VideoRecordManager.Instance.SetMetadata(score_key, BowlingGameSystem.Instance.LastMyScore);

		// Ends the ping coroutines so no request or timeout runs after leaving.
		StopAllCoroutines();

		PlayWithFriendsUI.Instance.CloseGameMatch();
	}

	void Update () {
		if(m_isRounding) {
			UpdateRound();
		}

		UpdateBall();

		UpdateQuestionBox();
	}

	void UpdateRound() {
		// Example: with a delay of 2 and the ball processed at time 10, EndRound runs on the first
		// frame where time is 12 or more.
		if(!m_isProcessed && bowlingBall.IsProcessed) {
			m_endRoundTime = TimeHelper.time + BowlingDefine.nextRoundTimeDelay;
			m_isProcessed = true;

			gameUI.ProcessedBall();
		}

		if(m_endRoundTime > 0 && m_endRoundTime <= TimeHelper.time) {
			EndRound();
			// Zeroing stops EndRound from running again on later frames.
			m_endRoundTime = 0f;
		}
	}

	void UpdateBall() {
		// Acts only on a change; a false to true change means the ball was just released, and only
		// the local player starts the round on the server.
		if(m_isRollBall != bowlingBall.IsRoll) {
			if(bowlingBall.IsRoll) {
				gameUI.RollBall();

				if(m_currentPlayer.IsMine) {
					PlayPlayingTutorial();

					BKNetwork.Instance.StartRound();
				}
			}

			m_isRollBall = bowlingBall.IsRoll;
		}
	}

	void UpdateQuestionBox() {
		// When the count grows, only the newest info is shown, so items added in the same frame
		// show just the last one.
		if(m_currentQuestionItemCount < QuestionBoxManager.Instance.CurrentGamePlayItemCount) {
			m_currentQuestionItemCount = QuestionBoxManager.Instance.CurrentGamePlayItemCount;

			QuestionBoxInfo[] infos = QuestionBoxManager.Instance.GetCurrentGamePlayQuestionBoxInfos();
			if(infos.Length > 0) {
				gameUI.PlayQuestionBox(infos[infos.Length-1]);
			}
		}
	}

	void NextPlayer() {
		BowlingPlayerManager.Instance.NextPlayer();
		m_currentPlayer = BowlingPlayerManager.Instance.CurrentPlayer;

		m_bowlingStageObject.OnPlayerTurn(m_currentPlayer.IsMine);
	}

	/// <summary>
	/// isResetFrame is true for a new frame, on the first round or after the turn passes; false
	/// means the same player throws again on the pins left standing.
	/// </summary>
	void PlayRound(bool isResetFrame) {
		if(isResetFrame) {
			// Looks up the hurdle for the frame after the one the player is on, and sets the pin
			// count and pin set from it.
			HurdleInfo hurdleInfo = HurdleManager.Instance.GetHurdleInfo(m_currentPlayer.CurrentFrame+1);

			m_currentPlayer.PlayFrame(hurdleInfo.pinCount);

			bowlingPins.SetPinSet(hurdleInfo.pinId);
			if(m_currentPlayer.IsMine) {
				PlayTutorial();

				BowlingPlayRecorder.Instance.PlayFrame(hurdleInfo.hurdleId);
			}

			HurdleManager.Instance.PlayFrame(m_currentPlayer.CurrentFrame);
			QuestionBoxManager.Instance.PlayFrame(m_currentPlayer.CurrentFrame, m_currentPlayer.IsMine);
			gameUI.StopQuestionBox();
		}

		if(!isResetFrame) {
			// Restores the layout from the last OnNotifyPlayResult before Reset, so standing pins
			// stay as they were.
			bowlingPins.PinState = m_nextPinStates;
		}

		bowlingPins.Reset(isResetFrame);
		
		bowlingBall.Reset();

		bowlingCamera.StartRound(m_currentPlayer.IsMine);

		// The game system gets the pin state only after Reset has run.
		BowlingGameSystem.Instance.SetPinState(bowlingPins.PinState);
		BowlingGameSystem.Instance.PlayRound();

		// The local player controls the networked objects; for any other player they are only
		// shown.
		if(m_currentPlayer.IsMine) {
			BowlingPlayRecorder.Instance.PlayRound();

			bowlingNetworkObjects.Control(BowlingPlayerManager.Instance.IsAllAutoPlayer);
		}
		else {
			bowlingNetworkObjects.View();
		}

		m_currentPlayer.Play();

		m_isProcessed = false;
		m_isRounding = true;
		m_isPlayItem = false;
		m_endRoundTime = 0.0f;

		gameUI.PlayRound();
		bowlingRail.PlayRound();
	}

	/// <summary>
	/// Only the local player reports the result to the server; the other player's result arrives
	/// through OnNotifyPlayResult.
	/// </summary>
	void EndRound() {
		m_isRounding = false;

		// Pins are updated before FallCount and PinState are read for the report.
		bowlingPins.UpdatePins();

		bool isGutter = bowlingBall.IsGutter;

		m_currentPlayer.Stop();

		if(m_currentPlayer.IsMine) {
			BKNetwork.Instance.SendScore(0, bowlingPins.FallCount, bowlingPins.FallCount, bowlingPins.PinState, isGutter);
			bowlingNetworkObjects.StopControl();

			BowlingPlayRecorder.Instance.StopRound(bowlingPins.FallCount, bowlingPins.PinState, isGutter, m_isPlayItem, m_currentPlayer.BallId);

			if(isGutter) {
				AchievementManager.Instance.Gutter();
			}

			AchievementManager.Instance.FalledPin(bowlingPins.FallCount);
		}
	}

	void EndGame(BowlingKingCommon.eLaneEndType btEndType, int winnerPID, long nextEntryChip) {
		BowlingPlayer[] players = BowlingPlayerManager.Instance.AllPlayers;
		int myScore = 0;
		int oppScore = 0;
		bool isMyPerfectGame = false;
		// If several players match, the last one read wins; a perfect game also needs the board's
		// MaxFrame to equal BowlingDefine.maxFrame.
		foreach(BowlingPlayer p in players) {
			if(p.IsMine) {
				myScore = p.ScoreBoard.TotalScore;
				isMyPerfectGame = p.ScoreBoard.IsPerfectGame && p.ScoreBoard.MaxFrame == BowlingDefine.maxFrame;
			}
			else {
				oppScore = p.ScoreBoard.TotalScore;
			}

			p.Stop();
		}

		m_isAllPlayed = btEndType == BowlingKingCommon.eLaneEndType.eLaneEndType_ShowDown;

		BowlingGameSystem.Instance.EndGame(myScore, oppScore, isMyPerfectGame, m_isAllPlayed, winnerPID);
		BowlingGameSystem.Instance.SetNextGameEntryChip(nextEntryChip);

		BowlingPlayerManager.Instance.EndGame();
		
		bowlingNetworkObjects.StopControl();

		gameUI.Stop();
		gameUIScore.Stop();

		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.GameResult);
	}

	/// <summary>
	/// Shown only on frame 1 while the account's tutorial play count is below
	/// BowlingDefine.tutorialPlayCount.
	/// </summary>
	void PlayTutorial() {
		if(m_currentPlayer.CurrentFrame == 1 && AccountManager.Instance.TutorialPlayCount < BowlingDefine.tutorialPlayCount) {
			gameUI.PlayTutorial();
		}
	}

	void PlayPlayingTutorial() {
		if(m_currentPlayer.CurrentFrame == 1 && AccountManager.Instance.TutorialPlayCount < BowlingDefine.tutorialPlayCount) {
			gameUI.PlayPlayingTutorial();
		}
	}


	void PlayItem(int itemId) {
		// Ids outside the two cases still set m_isPlayItem and reach gameUI.PlayItem.
		CommonDefine.InGameItem item = (CommonDefine.InGameItem)itemId;

		switch(item) {
		case CommonDefine.InGameItem.SizeUp:
			bowlingBall.SizeUp(BowlingDefine.sizeupBallScale);
			AchievementManager.Instance.UseCSItem();
			break;
		case CommonDefine.InGameItem.NoGutter:
			bowlingRail.PlayGutterDefence();
			break;
		}

		m_isPlayItem = true;

		gameUI.PlayItem(itemId);
	}

	void UpdateUserPing() {
		BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;

		// Auto players are left out of the ping request.
		List<int> pids = new List<int>();

		foreach(BowlingPlayer p in players) {
			if(!p.IsAutoPlayer) {
				pids.Add(p.PID);
			}
		}

		// The timeout starts before the request; OnUserPingAck stops it if an answer comes first.
		StartCoroutine(WaitAndTimeoutPing());

		BKNetwork.Instance.UserPingReq(pids);
	}

	void OnNotifyPlayResult(int nTargetPID, int btScore, int btPinFallCount, bool[] pinStates, bool nIsGutter) {
		// Clears any pending end-of-round time so the round waits for the next server notice.
		m_endRoundTime = 0.0f;

		m_currentPlayer.Stop();

		m_nextPinStates = pinStates;
		m_currentPlayer.EndRound(btPinFallCount, nIsGutter);

		BowlingGameSystem.Instance.SetLastRoundInfo(m_currentPlayer);
	}

	void OnNotifyGameResult(BowlingKingCommon.eLaneEndType btEndType, int nWinnerPID, long entryChip) {
		EndGame(btEndType, nWinnerPID, entryChip);
	}

	void OnNotifyNextPlayer(int nTargetPID) {
		bool isResetFrame = false;
		// Example: the same PID continues the frame with the stored pins; a different PID switches
		// players and starts a new frame.
		if(m_currentPlayer.PID != nTargetPID) {
			NextPlayer();
			isResetFrame = true;
		}

		PlayRound(isResetFrame);
	}

	void UseItemAck(int nPID, bool bResult, int nItemID, int nRemainCnt) {
		if(bResult) {
			// The effect plays only for the current thrower, while the stock count updates only
			// for the local account; one ack can do both.
			if(nPID == m_currentPlayer.PID) {
				PlayItem(nItemID);
			}

			if(nPID == AccountManager.Instance.PID) {
				AccountManager.Instance.SetInGameItemCount((CommonDefine.InGameItem)nItemID, nRemainCnt);
			}
		}
	}

	void OnUserPingAck(Dictionary<int, int> dicUserPing) {
		BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;

		foreach(BowlingPlayer p in players) {
			int pingTime = 0;

			// A player missing from the reply gets ping 0, since TryGetValue leaves the default
			// value.
			dicUserPing.TryGetValue(p.PID, out pingTime);

			p.SetPing(pingTime);
		}

		// Stops every coroutine, including the pending timeout, before scheduling the next
		// request.
		StopAllCoroutines();

		StartCoroutine(WaitAndUpdateUserPing());
	}

	IEnumerator WaitAndUpdateUserPing() {
		yield return new WaitForSeconds(BowlingDefine.user_ping_time);

		UpdateUserPing();
	}

	/// <summary>
	/// If no ack comes within user_ping_time, the local player is marked with bad_ping.
	/// </summary>
	IEnumerator WaitAndTimeoutPing() {
		yield return new WaitForSeconds(BowlingDefine.user_ping_time);

		BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;

		foreach(BowlingPlayer p in players) {
			if(p.IsMine) {
				p.SetPing(BowlingDefine.bad_ping);
			}
		}
	}
}
