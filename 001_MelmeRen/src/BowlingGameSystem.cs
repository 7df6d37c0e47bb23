using UnityEngine;

/// <summary>
/// Per-match state for the singleton game system: round counters, last-game result, chip figures
/// and strike/spare streaks.
/// </summary>
public class BowlingGameSystem : GameSystemBase
{
	// Private variables -----------------------------------------------------
	private bool			m_isPlaying = false;			// 게임 진행중?
	private bool[]			m_pinStates;					// 핀 상태
	private int				m_totalPlayRoundCount = 0;		// 누적 진행한 라운드 수
	private int				m_totalEndRoundCount = 0;		// 누적 진행한 라운드 수
	
	// Block data
	private BowlingPlayer 	m_lastRoundPlayer;				// 이전 라운드 진행자
	private int				m_lastMyScore;					// 최근 게임 점수
	private int				m_lastRivalScore;				// 최근 게임 점수
	private int				m_lastGameWinnerPID;			// 최근 게임의 승자 PID (비긴 경우 0)
	private bool			m_isLastAllPlayed;				// 최근 10프레임까지 모두 진행했는지?
	private bool			m_isLastMyPerfect;				// 최근 게임의 퍼펙트 여부	
	private bool			m_isLastGameRematch;			// 최근 게임의 재경기 여부
	
	// Chip data
	private long			m_currentGameEntryChip;			// 현재 진행중인 게임의 입장료 칩
	private long			m_currentGameWinChip;			// 현재 진행중인 게임의 승리시 회득하는 칩
	private long			m_currentGameFinalWinChip;		// 현재 진행중인 게임의 승리시 최종 획득하는 칩 (수수료 포함 계산)
	private long			m_nextGameEntryChip;			// 다음 게임 진행시 필요한 입장료 칩
	
	// 스트라이크 스페어
	private int				m_strikeCount = 0;
	private int				m_spareCount = 0;
	private int				m_strikeCombo = 0;		
	
	private float			m_playRoundTime = 0.0f;			// 라운드 시작 시간
	private bool			m_isRematch = false;			// 재경기 진행 체크
	private int				m_rewindCount = 0;				// 공 다시 잡기
	
	// X2어플리케이션
	private int					m_currentGameBonusRate = 0;		// 현재 진행중인 게임중 보상 비율
	
	// Singleton ------------------------------------------------------------------
	public static new BowlingGameSystem Instance
	{
		// Casts the shared base instance, so it is only valid when the registered instance really
		// is a BowlingGameSystem.
		get { return (BowlingGameSystem)GameSystemBase.m_instance; }
	}
	
	// Methods ------------------------------------------------------------------
	// 게임 진행
	public void PlayGame()
	{
		m_isPlaying = true;
		
		// 모든 기록 초기화
		m_totalPlayRoundCount = 0;
		m_totalEndRoundCount = 0;
		m_strikeCount = 0;
		m_spareCount = 0;
		m_strikeCombo = 0;
		m_rewindCount = 0;
		
		// 스테이지 플레이 업적 적용
		AchievementManager.Instance.PlayAtStage(StageManager.Instance.CurrentStageId);
		
		// 친구와 대결 업적 적용
		if (GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends)
		{
			AchievementManager.Instance.PlayWithFriend();
		}
		
		// Only one-on-one and friend matches keep a bonus rate set earlier; every other mode
		// clears it here.
		switch (GameManager.Instance.CurrentGameMode) {
		case CommonDefine.GameMode.OneOnOne:						// 1:1 경기인 경우에만
		case CommonDefine.GameMode.PlayWithFriends:					// 친구와 대결인 경우
			break;
		default:
			m_currentGameBonusRate = 0;
			break;
		}
	}
	
	// 게임 종료
	public void EndGame(int myScore, int rivalScore, bool isMyPerfect, bool isAllPlayed, int winnerPID)
	{
		m_lastMyScore = myScore;
		m_lastRivalScore = rivalScore;
		m_lastGameWinnerPID = winnerPID;
		m_isPlaying = false;
		m_isLastAllPlayed = isAllPlayed;
		m_isLastMyPerfect = isMyPerfect;
		
		// The rematch flag is moved into the last-game record and cleared, so only the game right
		// after ReMatch counts as a rematch.
		m_isLastGameRematch = m_isRematch;
		m_isRematch = false;
	}
	
	// 현재 진행중인 게임의 칩 정보 갱신
	public void SetCurrentGameChip(long entryChip, long winChip, long finalWinChip)
	{
		m_currentGameEntryChip = entryChip;
		m_currentGameWinChip = winChip;
		m_currentGameFinalWinChip = finalWinChip;
	}
	
	// 다음 게임의 입장료 칩 정보 갱신
	public void SetNextGameEntryChip(long entryChip)
	{
		m_nextGameEntryChip = entryChip;
	}
	
	// Set game bonus
	public void SetCurrentGameBonusRate(int rate)
	{
		m_currentGameBonusRate = rate;
	}
	
	// 핀 상태 정보 업데이트
	public void SetPinState(bool[] pinStates)
	{
		m_pinStates = pinStates;
	}
	
	// 라운드 진행 시작
	public void PlayRound()
	{
		m_totalPlayRoundCount++;
		// Starts the round timer that RoundTime and RemainRoundTime measure from.
		m_playRoundTime = TimeHelper.realtimeSinceStartup;
	}
	
	// 라운드 다시잡기
	public void PlayRewind()
	{
		m_rewindCount++;
	}
	
	// 마지막 진행한 라운드 진행내용 설정
	public void SetLastRoundInfo(BowlingPlayer lastRoundPlayer)
	{
		m_lastRoundPlayer = lastRoundPlayer;
		// Counted for every player's round, not only mine, so it exceeds the strike and spare
		// counts.
		m_totalEndRoundCount++;
		
		// 진행자가 나인 경우 스트라이크, 스페어 등을 업적 매니저에 전달
		if (lastRoundPlayer.IsMine)
		{
			// A strike extends the combo; a spare or open round resets it to zero, so the combo
			// counts only consecutive strikes.
			if (lastRoundPlayer.ScoreBoard.CurrentFrameInfo.IsLastStrike)
			{
				m_strikeCount++;
				m_strikeCombo++;
				
				// Account statistics are updated before the achievements read their totals back
				// from them.
				AccountStatisticsManager.Instance.Strike(m_strikeCombo);
				AchievementManager.Instance.Strike(AccountStatisticsManager.Instance.StrikeCount);
				AchievementManager.Instance.StrikeCombo(AccountStatisticsManager.Instance.StrikeCombo);
			}
			else if (lastRoundPlayer.ScoreBoard.CurrentFrameInfo.IsLastSpare)
			{
				m_spareCount++;
				m_strikeCombo = 0;
				
				AccountStatisticsManager.Instance.Spare();
				AchievementManager.Instance.Spare(AccountStatisticsManager.Instance.SpareCount);
			}
			else
			{
				m_strikeCombo = 0;
			}

			// 스코어업적 카운트
			AchievementManager.Instance.Score(lastRoundPlayer.ScoreBoard.TotalScore);
		}
	}
	
	// 재경기 진행
	public void ReMatch()
	{
		m_isRematch = true;
		// A rematch never carries the bonus rate over.
		m_currentGameBonusRate = 0;
		
		AchievementManager.Instance.Rematch();
	}
	
	// Properties ---------------------------------------------------------------------------------
	// 게임이 진행중인지?
	public bool IsPlaying
	{
		get { return m_isPlaying; }
	}
	
	// 핀 상태
	public bool[] PinStates
	{
		get { return m_pinStates; }
	}
	
	// 진행된 라운드 개수
	public int TotalPlayRoundCount
	{
		get { return m_totalPlayRoundCount; }
	}
	
	// 이전에 진행한 라운드 개수 (진행시작 시점만 0 반환)
	public int TotalEndRoundCount
	{
		get { return m_totalEndRoundCount; }
	}
	
	// 이전에 진행한 라운드에서 진행한 주인공
	public BowlingPlayer LastRoundPlayer
	{
		get { return m_lastRoundPlayer; }
	}
	
	// 최근 진행한 게임의 내 점수
	// 게임 도중에는 이전 게임의 점수 반환
	public int LastMyScore
	{
		get { return m_lastMyScore; }
	}
	
	// 최근 진행한 게임의 상대방 점수
	// 게임 도중에는 이전 게임의 점수 반환
	public int LastRivalScore
	{
		get { return m_lastRivalScore; }
	}
	
	// Get if my hit the perfect game on the last game
	public bool IsLastMyPerfectGame
	{
		get { return m_isLastMyPerfect; }
	}
	
	// 라운드 진행시간 (Realtime)
	public float RoundTime
	{
		get { return TimeHelper.realtimeSinceStartup - m_playRoundTime; }
	}
	
	// 남은 라운드 진행시간 (Realtime)
	public float RemainRoundTime
	{
		// Clamped at zero so an overrun round reports no time left instead of a negative value.
		get { return Mathf.Max(ShardConfigInfo.Instance.RoundLimitPeriod - RoundTime, 0.0f); }
	}
	
	// 남은 라운드 진행시간 비율
	public float RemainRoundTime01
	{
		// Fraction of time left between 0 and 1; with a 20-second limit and 5 seconds used it
		// gives 0.75. A zero limit makes the division invalid, which Clamp01 does not catch.
		get { return Mathf.Clamp01(RemainRoundTime / ShardConfigInfo.Instance.RoundLimitPeriod); }
	}
	
	// 현재 게임 입장료 칩
	public long CurrentGameEntryChip
	{
		get { return m_currentGameEntryChip; }
	}
	
	// 현재 게임 승리시 칩
	public long CurrentGameWinChip
	{
		get { return m_currentGameWinChip; }
	}
	
	// 현재 게임 승리시 최종 획득칩
	public long CurrentGameFinalWinChip
	{
		get { return m_currentGameFinalWinChip; }
	}
	
	// 다음 게임 입장료 칩
	public long NextGameEntryChip
	{
		get { return m_nextGameEntryChip; }
	}
	
	// 현재 게임중 보상 비율 
	public int CurrentGameBonusRate
	{
		get { return m_currentGameBonusRate; }
	}
	
	// 현재 게임중 보상 비율 여부 확인
	public bool HasCurrentGameBonus
	{
		get { return !(m_currentGameBonusRate == 0); }
	}
	
	// 스트라이크, 스페어 콤보
	public int LastStrikeCount
	{
		get { return m_strikeCount; }
	}
	
	public int LastSpareCount
	{
		get { return m_spareCount; }
	}
	
	public int LastStrikeCombo
	{
		get { return m_strikeCombo; }
	}
	
	public bool IsLastWin
	{
		// A draw stores a winner PID of 0, so this is false on a draw as long as my PID is not 0.
		get { return (m_lastGameWinnerPID == AccountManager.Instance.PID); }
	}
	
	public bool IsLastLose
	{
		// Both checks are needed so a draw counts as neither a win nor a loss.
		get { return (m_lastGameWinnerPID != 0 && m_lastGameWinnerPID != AccountManager.Instance.PID); }
	}
	
	public bool IsLastDraw
	{
		get { return (m_lastGameWinnerPID == 0); }
	}
	
	public bool IsLastAllPlayed
	{
		get { return m_isLastAllPlayed; }
	}
	
	public bool IsLastGameRematch
	{
		get { return m_isLastGameRematch; }
	}
	
	public int RewindCount
	{
		get { return m_rewindCount; }
	}
}
