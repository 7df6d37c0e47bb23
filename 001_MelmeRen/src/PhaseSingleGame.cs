/*
 * Runs one single-player bowling game as a phase. OnEnter starts the game managers, hooks the
 * network callbacks and begins the first frame. Update watches the ball, and once the ball reports
 * processed, a delay timer runs out into EndRound. EndRound sends and records the roll, then
 * itself calls OnNotifyPlayResult and, unless the last frame is complete, OnNotifyNextPlayer.
 * PlayRound(true) starts a frame with its hurdle pin set, and PlayRound(false) restores the
 * standing pins from m_nextPinStates. The game ends when the game-result notification calls
 * EndGame, which switches to the result phase.
 */
using UnityEngine;
using MelmeRen;


public class PhaseSingleGame : PhaseBase
{
	private const string gamename_key = "game_name";
	private const string stagename_key = "stage_name";
	private const string score_key = "score";
	
    // Obj
    public BowlingBall bowlingBall;
    public BowlingPins bowlingPins;
    public BowlingCamera bowlingCamera;
	public BowlingRail bowlingRail;

    // UI
    public GameUI gameUI;
	public GameUIScore gameUIScore;
	public BowlingNetworkObjects bowlingNetworkObjects;

    /// <summary>
    /// Set the first time the ball reports processed in a round, so the end timer is scheduled only
    /// once.
    /// </summary>
    bool m_isProcessed;
    bool m_isRounding;
    bool m_isRollBall;
	bool m_isAllPlayed;
    /// <summary>
    /// Absolute time at which the round ends; 0 means no end is pending.
    /// </summary>
    float m_endRoundTime;
    
	/// <summary>
	/// Whether an item was used this round. PlayRound clears it, and EndRound passes it to the
	/// recorder.
	/// </summary>
	bool m_isPlayItem;

	BowlingPlayer m_currentPlayer;
    BowlingStageObject m_bowlingStageObject;

	/// <summary>
	/// Pin states from the last play result, written back into the pins when the same frame
	/// continues.
	/// </summary>
	bool[] m_nextPinStates;
	
	protected override void OnInit()
	{}

	protected override void OnEnter()
	{
		StageManager.Instance.PlayGame();

		AnalyticsManager.Instance.PlayGame();

        AchievementUI.Instance.CanShowBanner(true);
        AchievementUI.Instance.CanShowPopup(false);

		BowlingPlayRecorder.Instance.PlayGame();
		
		ChangedAccountManager.Instance.UpdateAccountManager();

		// OnLeave sets these handlers back to null and removes the item handler.
		BKNetwork.Instance.NotifyGameResult = OnNotifyGameResult;
		BKNetwork.Instance.RollBackFrameAck = OnRollBackFrameAck;
		BKNetwork.Instance.AddUseItemAck(UseItemAck);

		BowlingGameSystem.Instance.PlayGame();

		// Needs to be set before PlayRound, which reads the player's frame.
		m_currentPlayer = BowlingPlayerManager.Instance.CurrentPlayer;
		m_isAllPlayed = false;

        gameUI.Play();
		gameUIScore.Play();
		PlayRound(true);
        
        m_bowlingStageObject = StageLoader.Instance.CurrentStageObject;
        m_bowlingStageObject.OnStartGame();
        m_bowlingStageObject.OnPlayerTurn(true);

		AccountManager.Instance.PlayGame();
		
		VideoRecordManager.Instance.StartRecord();
	}

	protected override void OnLeave()
	{
		VideoRecordManager.Instance.StopRecord();

		AnalyticsManager.Instance.EndGame(StageManager.Instance.CurrentStageInfo.name);

		BKNetwork.Instance.NotifyPlayResult = null;
		BKNetwork.Instance.NotifyGameResult = null;
		BKNetwork.Instance.NotifyNextPlayer = null;
		BKNetwork.Instance.RollBackFrameAck = null;
		BKNetwork.Instance.DeleteUseItemAck(UseItemAck);
        
		// StopGame is called only when EndGame found every frame played.
		if(m_isAllPlayed)
		BowlingPlayRecorder.Instance.StopGame();

        bowlingCamera.EndGame();
		gameUI.Stop();
		gameUIScore.Stop();
		
		AccountManager.Instance.EndGame();
		ChangedAccountManager.Instance.UpdateAccountManager();

		VideoRecordManager.Instance.SetMetadata(gamename_key, Localization.instance.Get("GameTitle"));
		VideoRecordManager.Instance.SetMetadata(stagename_key, StageManager.Instance.CurrentStageInfo.name);
		VideoRecordManager.Instance.SetMetadata(score_key, BowlingGameSystem.Instance.LastMyScore);
		PlayWithFriendsUI.Instance.CloseGameMatch();
	}

	void Update()
	{
		// UpdateRound runs only while a round is active; ball roll detection runs every frame.
		if (m_isRounding)
		{
			UpdateRound();
		}
		
		UpdateBall();
	}
   
	void UpdateRound()
	{
		// For example, if the ball is processed at time 12.0 and nextRoundTimeDelay is 2, the
		// round ends at 14.0.
		if (!m_isProcessed && bowlingBall.IsProcessed)
		{
			m_endRoundTime = TimeHelper.time + BowlingDefine.nextRoundTimeDelay;
			m_isProcessed = true;
			
			gameUI.ProcessedBall();
		}
		
		// The timer is reset after EndRound, so it fires once; OnNotifyPlayResult also clears it.
		if (m_endRoundTime > 0f && m_endRoundTime <= TimeHelper.time)
		{
			EndRound();
			m_endRoundTime = 0f;
		}
	}
	
	void UpdateBall()
	{
		// Reacts only to changes in the roll flag, so the UI and tutorial fire once per throw. The
		// end of a roll only updates the flag.
		if (m_isRollBall != bowlingBall.IsRoll)
		{
			if (bowlingBall.IsRoll == true)
			{
				gameUI.RollBall();
				PlayPlayingTutorial();
			}
			
			m_isRollBall = bowlingBall.IsRoll;
		}
	}
	
	void NextPlayer()
	{
		BowlingPlayerManager.Instance.NextPlayer();

		m_currentPlayer = BowlingPlayerManager.Instance.CurrentPlayer;
        m_bowlingStageObject.OnPlayerTurn(true);
	}

	void PlayRound(bool isResetFrame)
	{
		if (isResetFrame)
		{
			// The hurdle is looked up with CurrentFrame + 1, read before PlayFrame. The hurdle and
			// question-box managers below receive CurrentFrame as read after it.
			HurdleInfo hurdleInfo = HurdleManager.Instance.GetHurdleInfo(m_currentPlayer.CurrentFrame + 1);
			m_currentPlayer.PlayFrame(hurdleInfo.pinCount);
			bowlingPins.SetPinSet(hurdleInfo.pinId);
			PlayTutorial();
			
			BowlingPlayRecorder.Instance.PlayFrame(hurdleInfo.hurdleId);
			
			HurdleManager.Instance.PlayFrame(m_currentPlayer.CurrentFrame);
			QuestionBoxManager.Instance.PlayFrame(m_currentPlayer.CurrentFrame, m_currentPlayer.IsMine);
		}

		// A continuing frame first restores the pins left standing by the previous roll, and only
		// then resets with false.
		if (!isResetFrame)
		{
			bowlingPins.PinState = m_nextPinStates;
		}

		bowlingPins.Reset(isResetFrame);
        bowlingBall.Reset();
        bowlingCamera.StartRound(true);
		
		// The game system receives the pin states after the reset.
		BowlingGameSystem.Instance.SetPinState(bowlingPins.PinState);
		BowlingGameSystem.Instance.PlayRound();

		BowlingPlayRecorder.Instance.PlayRound();
		
		bowlingNetworkObjects.Control(true);
        
		m_currentPlayer.Play();
		// These resets let UpdateRound detect the next processed ball and schedule a fresh end
		// time.
		m_isProcessed = false;
		m_isRounding = true;
		m_isPlayItem = false;
		m_endRoundTime = 0.0f;

		gameUI.PlayRound();
		bowlingRail.PlayRound();
	}

	void EndRound()
	{
		m_isRounding = false;
		bowlingPins.UpdatePins();
		
		// The gutter flag is read once and reused for the score message, the recorder, the
		// achievements and the local result.
		bool isGutter = bowlingBall.IsGutter;
        m_currentPlayer.Stop();
        BKNetwork.Instance.SendScore(0, bowlingPins.FallCount, bowlingPins.FallCount, bowlingPins.PinState, isGutter);

		bowlingNetworkObjects.StopControl();
		BowlingPlayRecorder.Instance.StopRound(bowlingPins.FallCount, bowlingPins.PinState, isGutter, m_isPlayItem, m_currentPlayer.BallId);
		
		if (isGutter)		{AchievementManager.Instance.Gutter();}
		AchievementManager.Instance.FalledPin(bowlingPins.FallCount);


        // The result is applied locally with the player's own PID. This stores the pin states that
        // a continuing frame restores.
        OnNotifyPlayResult(AccountManager.Instance.PID, bowlingPins.FallCount, bowlingPins.FallCount, bowlingPins.PinState, isGutter);
		
		// After the last frame is complete, no round starts; the phase waits for
		// OnNotifyGameResult to call EndGame.
		if (!m_currentPlayer.IsMaxFrame || !m_currentPlayer.IsFrameComplete)
		{
			OnNotifyNextPlayer(AccountManager.Instance.PID);
		}
	}

	void EndGame()
	{
        int nTotalScore = m_currentPlayer.ScoreBoard.TotalScore;
		// A game counts as perfect only if the scoreboard is perfect and its frame count equals
		// the standard maximum.
		bool isPerfectGame = m_currentPlayer.ScoreBoard.IsPerfectGame && m_currentPlayer.ScoreBoard.MaxFrame == BowlingDefine.maxFrame;
        
		BowlingGameSystem.Instance.EndGame(nTotalScore, 0, isPerfectGame, true, 0);
		BowlingPlayerManager.Instance.EndGame();
		bowlingNetworkObjects.StopControl();

		m_currentPlayer.Stop();

        gameUI.Stop();
		gameUIScore.Stop();

		// Read by OnLeave, which runs after the phase change below.
		m_isAllPlayed = (m_currentPlayer.IsMaxFrame && m_currentPlayer.IsFrameComplete);

		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.SingleGameResult);
	}

    void PlayTutorial()
    {
		// The tutorial shows only on frame 1, and only while the account's tutorial count is below
		// the limit.
		if (m_currentPlayer.CurrentFrame == 1 && AccountManager.Instance.TutorialPlayCount < BowlingDefine.tutorialPlayCount)
		{
			gameUI.PlayTutorial();
		}
    }

	void PlayPlayingTutorial()
	{
		if (m_currentPlayer.CurrentFrame == 1 && AccountManager.Instance.TutorialPlayCount < BowlingDefine.tutorialPlayCount)
		{
			gameUI.PlayPlayingTutorial();
		}
	}

	void PlayItem(int itemId)
	{
		// The id is cast straight to the enum. Only SizeUp and NoGutter have an effect here; every
		// item, Rewind included, still marks the round and is shown by the UI.
		CommonDefine.InGameItem itemType = (CommonDefine.InGameItem)itemId;

		switch (itemType)
		{
		case CommonDefine.InGameItem.SizeUp: bowlingBall.SizeUp(BowlingDefine.sizeupBallScale); AchievementManager.Instance.UseCSItem();		break;
		case CommonDefine.InGameItem.NoGutter: bowlingRail.PlayGutterDefence();		break;
		}

		m_isPlayItem = true;
		gameUI.PlayItem(itemId);
	}
    
    void RewindFrame(int frame)
    {
        BowlingPlayer[] players = BowlingPlayerManager.Instance.Players;
        
        // Every player is rewound to the given frame before a fresh frame starts and the score UI
        // is refreshed.
        for (int i = 0 ; i < players.Length ; i++)
        {
            players[i].RewindFrame(frame);
        }

        PlayRound(true);
		BowlingGameSystem.Instance.PlayRewind();
		
		gameUIScore.UpdateNow();
    }

    void OnNotifyPlayResult(int nTargetPID, int btScore, int btPinFallCount, bool[] pinStates, bool nIsGutter)
    {
		// Cancels any pending end-of-round timer.
		m_endRoundTime = 0.0f;
        
        m_currentPlayer.Stop();
        m_nextPinStates = pinStates;

        m_currentPlayer.EndRound(btPinFallCount, nIsGutter);
		BowlingGameSystem.Instance.SetLastRoundInfo(m_currentPlayer);
    }

    void OnNotifyGameResult(BowlingKingCommon.eLaneEndType btEndType, int nWinnerPID, long entryChip)
    {
        EndGame();
    }

    void OnRollBackFrameAck(bool bResult, int nStartFrameIdx)
    {
        if (bResult)
        {
            RewindFrame(nStartFrameIdx);
			// Runs after RewindFrame's PlayRound cleared m_isPlayItem, so the restarted round is
			// recorded as an item round.
			PlayItem((int)CommonDefine.InGameItem.Rewind);
        }
    }

    void OnNotifyNextPlayer(int nTargetPID)
    {
        bool isReset = false;

        // A completed frame passes to the next player with a fresh pin set. Otherwise the same
        // player throws again at the standing pins.
        if (m_currentPlayer.IsFrameComplete)
        {
            NextPlayer();
			isReset = true;
		}
        
        PlayRound(isReset);
    }

	void UseItemAck(int nPID, bool bResult, int nItemID, int nRemainCnt)
	{
		// The item takes effect, and the remaining count is stored, only when the server reports
		// success.
		if (bResult)
		{
			PlayItem(nItemID);

			AccountManager.Instance.SetInGameItemCount((CommonDefine.InGameItem)nItemID, nRemainCnt);
		}
	}
}
