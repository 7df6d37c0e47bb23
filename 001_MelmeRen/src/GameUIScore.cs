using UnityEngine;
using System.Collections;

// 인게임에서의 스코어판 UI 입니다.
public class GameUIScore : MonoBehaviourObject
{
	public PanelStrike panelStrike;							// 스트라이크시 표시됩니다.
	public UIPopupPanel panelSpare;							// 스페어시 표시됩니다.
	public UIPopupPanel panelPerfectGame;					// 퍼펙트시 표시됩니다.
	public UIPopupPanel panelGutter;						// 거터시 표시됩니다.
	public UIPopupPanel panelTimeOut;						// 타임아웃시 표시됩니다.
	public PanelHitPinNumber panelHitPinNumber;				// 핀을 쓰러뜨린 숫자가 표시됩니다.

	public PanelTurn panelTurn;								// 현재 차례의 플레이어가 표시됩니다.
	public UIPopupPanel panelMakeSpare;						// 슬롯 머신!

	public PanelScore3LineBase panelScore3Line;				// 스코어보드가 표시됩니다.

	int m_playRound = 0;
	int m_endRound = 0;

	// 턴이 넘어갈 때 표시할 플레이어를 갱신합니다.
	private void UpdatePlayer()
	{
		BowlingPlayer player = BowlingPlayerManager.Instance.CurrentPlayer;

		if( player.ScoreBoard.CurrentRound == 0 )
		{
			panelTurn.Play( player.CurrentFrame, player.IsMine, player.IsMaxFrame, player.Name, player.UID );
		}
		else
		{
			if( player.IsMine && !player.ScoreBoard.IsMaxFrame )
			{
				panelMakeSpare.In();
			}
		}
	}

	// 2번째 볼을 던진 후에 보여지는 연출을 갱신합니다.
	private void UpdateScore()
	{
		BowlingPlayer lastPlayer = BowlingGameSystem.Instance.LastRoundPlayer;
		if( lastPlayer == null )
		{
			// With no finished player there is nothing to show, and the scoreboard is not raised
			// either.
			return;
		}

		BowlingScoreBoard scoreBoard = lastPlayer.ScoreBoard;
		BowlingScoreBoard.FrameInfo frameInfo = null;

		// When the round is 0 the finished frame is LastFrameInfo, otherwise it is the frame still
		// in progress.
		if( scoreBoard.CurrentRound == 0 )
		{
			frameInfo = scoreBoard.LastFrameInfo;
		}
		else
		{
			frameInfo = scoreBoard.CurrentFrameInfo;
		}

		if( frameInfo != null )
		{
			// 타임아웃이면...
			if( frameInfo.IsLastTimeOut )
			{
				panelTimeOut.In();
			}
			// 퍼펙트면...
			else if (scoreBoard.IsPerfectGame)
			{
				panelPerfectGame.In();
			}
			// 스트라이크면...
			else if( frameInfo.IsLastStrike )
			{
				panelStrike.Play( scoreBoard.StrikeComboCount );
			}
			// 스페어면...
			else if( frameInfo.IsLastSpare )
			{
				panelSpare.In();
			}
			// 거터거리면...
			else if( frameInfo.IsLastGutter )
			{
				panelGutter.In();
			}
			else
			{
				panelHitPinNumber.Play( frameInfo.LastPinFallCount );
			}
		}

		// The scoreboard is raised even when frameInfo is null.
		panelScore3Line.In();
	}

	/// <summary>
	/// 라운드가 시작되면 호출됩니다.
	/// </summary>
	public void Play()
	{
		panelScore3Line.Init();
		m_endRound = 0;
		StartCoroutine( UpdateRound() );
	}

	/// <summary>
	/// 라운드가 끝나면 호출됩니다.
	/// </summary>
	public void Stop()
	{
		panelScore3Line.Stop( true );

		panelStrike.OutNow();
		panelSpare.OutNow();
		panelPerfectGame.OutNow();
		panelGutter.OutNow();
		panelTimeOut.OutNow();

		panelHitPinNumber.OutNow();

		panelTurn.OutNow();

		panelMakeSpare.OutNow();

		StopAllCoroutines();
	}

	/// <summary>
	/// Decrementing both counters makes them differ from the system totals, so the next UpdateRound
	/// tick replays the score and turn effects.
	/// </summary>
	public void UpdateNow()
	{
		m_playRound--;
		m_endRound--;
	}

	/// <summary>
	/// Polls the game system's running totals each frame and reacts only when a count changes.
	/// </summary>
	private IEnumerator UpdateRound()
	{
		while (true)
		{
			yield return 0f;

			if( BowlingGameSystem.Instance.LastRoundPlayer != null )	// 턴을 마친 플레이어가 있다면...
			{
				// 한 플레이어가 볼링공을 던지고 난 후의 연출을 갱신합니다.
				if (BowlingGameSystem.Instance.TotalEndRoundCount != m_endRound)
				{
					UpdateScore();
					m_endRound = BowlingGameSystem.Instance.TotalEndRoundCount;
				}
			}

			if (m_playRound != BowlingGameSystem.Instance.TotalPlayRoundCount)
			{
				// On the local player's turn the scoreboard is put away before the turn is shown.
				if( BowlingPlayerManager.Instance.CurrentPlayer.IsMine )
				{
					panelScore3Line.Stop( false );
				}

				m_playRound = BowlingGameSystem.Instance.TotalPlayRoundCount;

				// 한 프레임마다 플레이어를 갱신합니다.
				UpdatePlayer();
			}
		}
	}
}
