using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 볼링 게임 전반을 해설하는 클래스.
/// </summary>
public class BowlingCaster : MonoBehaviour
{
	/// <summary>
	/// 재생할 음원의 우선순위.
	/// </summary>
	public enum VoicePriority
	{
		/// <summary>
		/// Later members count up from -2, so PriorityLow is -1 and PlayNow is 1; PlayVoice
		/// compares these values.
		/// </summary>
		PlayOnlyNoVoice = -2,
        PriorityLow,
		PriorityNormal,
        PriorityHigh,
		PlayNow,
	}

	/// <summary>
	/// 재생할 음원 정보. 우선순위, 환호성 확률, 음원(랜덤 추첨).
	/// </summary>
    [Serializable]
    public class VoiceInfo
    {
        public VoicePriority priority;
		public int hoorayPercent;
        public AudioClip[] audioClips;
    }

    [Serializable]
    public class VoiceVolume
    {
        public AudioClip[] audioClips;
        public float volume = 1.0f;
    }

	private const float checkPinDelay = 0.5f;		// 핀 체크 지연 시간
	private const int scoreHighLowTerm = 20;		// 큰 점수 차 기준
		
    #region member
    public BowlingBall bowlingBall = null;			// 볼링공
    public BowlingPins bowlingPins = null;			// 볼링핀

    public VoiceInfo playGameVoiceInfo;				// 게임 시작
	public VoiceInfo playFrameWithLowScoreWin;		// 득점 우세 프레임 시작
    public VoiceInfo playFrameWithHighScoreWin;		// 큰 득점 우세 프레임 시작
    public VoiceInfo playFrameWithLowScoreLose;		// 득점 열세 프레임 시작
    public VoiceInfo[] playPinCheckStrike;		    // 스트라이크
    public VoiceInfo playPinCheckPinHit1to3;		// 핀 1~3개
    public VoiceInfo playPinCheckPinHit4to6;		// 핀 4~6개
    public VoiceInfo playPinCheckPinHit7to9;		// 핀 7~9개
    public VoiceInfo playPinCheckSpare;				// 스페어
	public VoiceInfo playPinCheckSpareFail;			// 스페어 실패
	public VoiceInfo playScoreTurnUp;				// 역전
	public VoiceInfo playScoreTurnDown;				// 역전패
    public VoiceInfo playGutter;                    // 도랑공
    public VoiceInfo playItem;                      // 아이템

    public VoiceInfo rollBallFirst;					// 첫 투구인 경우
    public VoiceInfo rollBall;						// 그 외의 경우

    public VoiceInfo result;						// 승패
    public VoiceInfo resultWin;						// 승리
    public VoiceInfo resultLose;					// 패배
    public VoiceInfo resultDraw;					// 무승부

    public VoiceInfo rivalPinCheckStrike;			// 상대의 스트라이크
    public VoiceInfo rivalPinCheckSpare;			// 상대의 스페어
    public VoiceInfo rivalPinCheckGutter;           // 상대의 도랑공

    public AudioClip spareBravoAudioClip;			// 스페어시 효과음
    public AudioClip[] strikeBravoAudioClips;		// 스트라이크시 효과음

    public AudioClip[] hoorays;						// 환호성

	public VoiceVolume[] voiceVolumes;				// 음성파일 볼륨 조절

	private bool	m_isPlaying = false;
    private int		m_playRoundCount = 0;
    private bool	m_isRoll = false;
    private bool	m_isProcessedBall = false;
    private float	m_pinCheckTime = 0.0f;			// 핀 체크 시간

	private int		m_myScore = 0;					// 내 점수
	private int		m_rivalScore = 0;				// 상대 점수 

	private BowlingPlayer	m_myBowlingPlayer = null;
	private BowlingPlayer	m_rivalBowlingPlayer = null;

	private LinkedList<VoiceInfo>	m_playList = new LinkedList<VoiceInfo>();
	private AudioSource				m_currentPlayAudioSource = null;
	private AudioClip				m_currentPlayAudioClip = null;
	private Queue<AudioClip>		m_qPlayAudioClips = new Queue<AudioClip>();

	private Dictionary<AudioClip, float> m_dictVolume = new Dictionary<AudioClip, float>();
	#endregion
	
	/// <summary>
	/// 사용하는 이벤트 등록.
	/// </summary>
    private void Awake()
    {
        BKNetwork.Instance.AddUseItemAck( OnUseItemAck );

	    foreach( var voiceVolume in voiceVolumes ) {
		    foreach( var clip in voiceVolume.audioClips ) {
			    // Dictionary.Add throws if one clip is listed in two volume groups.
			    m_dictVolume.Add( clip, voiceVolume.volume );
		    }
	    }
    }

	/// <summary>
	/// 게임 상황에 따라 대사 장면 조절.
	/// </summary>
	private void Update()
	{
		// Runs once per change of game state: the start sets up voices, the end announces the
		// result.
		if( m_isPlaying != BowlingGameSystem.Instance.IsPlaying ) {
			if( BowlingGameSystem.Instance.IsPlaying == true ) {
				PlayGame();
			}
			else {
				PlayResult();
			}

			m_isPlaying = BowlingGameSystem.Instance.IsPlaying;
		}

		if( m_isPlaying == true ) {
			UpdatePlay();
			UpdateScore();
	    }

		UpdatePlayingAudio();
	    UpdatePlayList();
    }

	/// <summary>
	/// 볼링공이 골에 들어간 경우 핀체킹 시간 계산.
	/// </summary>
	/// <param name="other">볼링핀 오브젝트 트리거</param>
	private void OnTriggerEnter( Collider other )
	{
		if( other.CompareTag( "ball" ) ) {
			ProcessedBall();
        }
	}

	/// <summary>
	/// 볼링공 상태에 따른 발화 제어.
	/// </summary>
    private void UpdatePlay()
    {
        // A new round is detected by a change in the global round count; the other branches wait
        // for the next frame.
        if( m_playRoundCount != BowlingGameSystem.Instance.TotalPlayRoundCount ) {
	        if( BowlingPlayerManager.Instance.CurrentPlayer.IsMine &&
		        BowlingPlayerManager.Instance.CurrentPlayer.ScoreBoard.CurrentFrameInfo.ThrowCount == 0 ) {
		        PlayFrame();
	        }
        }
        else if( !m_isRoll && bowlingBall.IsRoll ) {
        	RollBall();
        }
        else if( m_isRoll && !m_isProcessedBall && bowlingBall.IsProcessed ) {
            ProcessedBall();
        }
        else if( m_pinCheckTime > 0 && m_pinCheckTime <= TimeHelper.time ) {
			CheckPin();
        }
		
        m_playRoundCount = BowlingGameSystem.Instance.TotalPlayRoundCount;
        m_isRoll = bowlingBall.IsRoll;
        m_isProcessedBall = bowlingBall.IsProcessed;

    }

	/// <summary>
	/// 점수에 따른 발화 제어.
	/// </summary>
	private void UpdateScore()
	{
		if( m_myBowlingPlayer == null ||
			m_rivalBowlingPlayer == null ) {
			return;
		}
		
		if( m_myScore < m_rivalScore && m_myBowlingPlayer.ScoreBoard.TotalScore > m_rivalBowlingPlayer.ScoreBoard.TotalScore ) {
            PlayTurnUp();
		}
		
		if( m_myScore > m_rivalScore && m_myBowlingPlayer.ScoreBoard.TotalScore < m_rivalBowlingPlayer.ScoreBoard.TotalScore ) {
            PlayTurnDown();
		}

		m_myScore = m_myBowlingPlayer.ScoreBoard.TotalScore;
		m_rivalScore = m_rivalBowlingPlayer.ScoreBoard.TotalScore;
	}

	/// <summary>
	/// 음성 파일 조절.
	/// </summary>
	private void UpdatePlayingAudio()
	{
		if( m_currentPlayAudioSource != null && m_currentPlayAudioSource.isPlaying == true ) {
			return;
		}

		if( m_qPlayAudioClips.Count == 0 ) {
			m_currentPlayAudioClip = null;
			return;
		}
		
		var audioClip = m_qPlayAudioClips.Dequeue();

        float volume;
        if ( m_dictVolume.TryGetValue( audioClip, out volume ) == false )
            volume = 1.0f;

		AudioManager.Instance.PlayAudioClip( audioClip, volume );
        AudioManager.Instance.FindAudioSource(audioClip, out m_currentPlayAudioSource);
		
		m_currentPlayAudioClip = audioClip;
	}

	private void UpdatePlayList()
	{
		if( m_playList.Count == 0 ) {
			return;
		}

		if( IsPlayingAudio == false ) {
			PlayNextVoice();
		}
	}

	private void PlayNextVoice()
	{
		if( m_playList.Count == 0 ) {
			return;
		}

		StopAudio();

		var vi = m_playList.First.Value;
		m_playList.RemoveFirst();

		if( vi.audioClips.Length == 0 ) {
			return;
		}
		
		var clip = vi.audioClips[UnityEngine.Random.Range( 0, vi.audioClips.Length )];
		// The optional cheer is queued before the line; a null cheer is skipped in PlayAudioClips.
		PlayAudioClips( new AudioClip[] { GetHoorayAudioClip( vi.hoorayPercent ), clip } );
	}

	/// <summary>
	/// 볼링 전반의 AudioClip 재생
	/// </summary>
	/// <param name="clips">재생할 AudioClip 배열</param>
	private void PlayAudioClips( AudioClip[] clips )
	{
		foreach( AudioClip clip in clips ) {
			if( clip != null ) {
				m_qPlayAudioClips.Enqueue( clip );
			}
		}
	}

	/// <summary>
	/// 볼링 전반의 AudioClip 재생을 중지
	/// </summary>
	private void StopAudio()
	{
		m_qPlayAudioClips.Clear();

		if( m_currentPlayAudioClip != null ) {
			AudioManager.Instance.StopAudioClip( m_currentPlayAudioClip );

			m_currentPlayAudioSource = null;
			m_currentPlayAudioClip = null;
		}
	}

    /// <summary>
    /// 환호성 AudioClip 반환
    /// </summary>
    /// <param name="percent">반환 확률</param>
    /// <returns>무작위 환호성 AudioClip</returns>
    private AudioClip GetHoorayAudioClip( int percent )
    {
        if ( hoorays.Length == 0 ) 
			return null;

        // Random.Range(1, 100) returns 1..99 for ints, so a percent of 99 or more always cheers
        // and 0 never does.
        if ( percent >= UnityEngine.Random.Range( 1, 100 ) )
            return hoorays[ UnityEngine.Random.Range( 0, hoorays.Length ) ];
        return null;
    }

    #region play voice
    /// <summary>
    /// 게임 시작.
    /// </summary>
    private void PlayGame()
    {
		m_playRoundCount = 0;
        m_pinCheckTime = 0.0f;

		m_myScore = 0;
		m_rivalScore = 0;

		m_myBowlingPlayer = null;
		m_rivalBowlingPlayer = null;

		m_currentPlayAudioSource = null;
		m_currentPlayAudioClip = null;
		m_qPlayAudioClips.Clear();
		m_playList.Clear();

		var players = BowlingPlayerManager.Instance.Players;
		foreach( var player in players ) {
			if( player.IsMine ) {
				m_myBowlingPlayer = player;
			}
			else {
				m_rivalBowlingPlayer = player;
			}
		}
		
		PlayVoice( playGameVoiceInfo );
	}
	
	/// <summary>
	/// 게임 종료.
	/// </summary>
	private void PlayResult()
	{
        m_playRoundCount = 0;
        m_pinCheckTime = 0.0f;

        PlayVoice( result );

		if( BowlingGameSystem.Instance.IsLastWin ){
			PlayVoice( resultWin );
		}
		else if( BowlingGameSystem.Instance.IsLastLose ) {
			PlayVoice( resultLose );
		}
		else{
            PlayVoice( resultDraw );
        }
    }

	/// <summary>
	/// 볼링공이 다시 투척되는 시점.
	/// </summary>
    private void PlayFrame()
    {
		if( m_myBowlingPlayer == null ||
			m_rivalBowlingPlayer == null ) {
			return;
		}

		// No frame commentary while both players are still in the first frame.
		if( m_myBowlingPlayer.CurrentFrame <= 1 && m_rivalBowlingPlayer.CurrentFrame <= 1 ) { 
			return;
		}
		
		int gap = m_myBowlingPlayer.ScoreBoard.TotalScore - m_rivalBowlingPlayer.ScoreBoard.TotalScore;

		if( gap == 0 ) {
			return;
		}

        if (gap > scoreHighLowTerm)
            PlayVoice(playFrameWithHighScoreWin);
        else if( gap > 0 ) {
			PlayVoice( playFrameWithLowScoreWin );
        }
		else if( gap >= -scoreHighLowTerm ) {
			PlayVoice( playFrameWithLowScoreLose );
		}
    }

	/// <summary>
	/// 점수 역전.
	/// </summary>
    private void PlayTurnUp()
    {
        PlayVoice( playScoreTurnUp );
    }

    private void PlayTurnDown()
    {
        PlayVoice( playScoreTurnDown );
    }

	/// <summary>
	/// 볼링공 투척 시점.
	/// </summary>
	private void RollBall()
	{
		if( BowlingPlayerManager.Instance.CurrentPlayer.IsMine == false ) {
			return;
		}

		if( m_myBowlingPlayer.ScoreBoard.CurrentRound == 0 ) {
			PlayVoice( rollBallFirst );
		}
		else {
			PlayVoice( rollBall );
		}
	}

	/// <summary>
	/// 볼링공이 골에 들어가는 시점.
	/// </summary>
	private void ProcessedBall()
	{
		// Pins are checked checkPinDelay seconds later so they have time to fall; the goal trigger
		// and IsProcessed can both call this, and the later call pushes the time back.
		m_pinCheckTime = TimeHelper.time + checkPinDelay;

        if( bowlingBall.IsGutter ) {
            PlayGutter();
        }
	}

	/// <summary>
	/// 핀을 체크.
	/// </summary>
	private void CheckPin()
	{
		var frameInfo = BowlingPlayerManager.Instance.CurrentPlayer.ScoreBoard.CurrentFrameInfo;
		int noFallCount = bowlingPins.CurrentNoFallCount;

        if ( frameInfo.ThrowCount == 0 ) {
			if( noFallCount == 0 ) {
				PlayStrike();
			}
			else {
				// Counts how many pins fell; a count of 0 or 10 plays nothing in PlayHitPin.
				PlayHitPin( frameInfo.PinCount - noFallCount );
			}
        } else if ( frameInfo.ThrowCount > 0 ) {
			// A later throw after a strike, such as in the last frame, is treated as a fresh rack.
			if( frameInfo.IsLastStrike == false ) {
				if( noFallCount == 0 ) {
					PlaySpare();
				}
				else {
					PlaySpareFail();
				}
			}
			else {
				if( noFallCount == 0 ) {
					PlayStrike();
				}
			}
		}
			
		m_pinCheckTime = 0.0f;
	}
		
	/// <summary>
	/// 스트라이크 발화.
	/// </summary>
	private void PlayStrike()
    {
		int strikeCount = BowlingPlayerManager.Instance.CurrentPlayer.ScoreBoard.StrikeComboCount + 1;

		// The strike voice and the cheer sound both come from the combo count, so
		// strikeBravoAudioClips must be at least as long as playPinCheckStrike.
		if( strikeCount > playPinCheckStrike.Length ) {
			return;
		}

		if( BowlingPlayerManager.Instance.CurrentPlayer.IsMine ) {
			PlayVoice( playPinCheckStrike[strikeCount - 1] );
		}
		else {
			PlayVoice( rivalPinCheckStrike );
		}

		AudioManager.Instance.PlayAudioClip( strikeBravoAudioClips[strikeCount - 1] );
    }

	/// <summary>
	/// 스페어 발화.
	/// </summary>
	private void PlaySpare()
    {
        if ( BowlingPlayerManager.Instance.CurrentPlayer.IsMine ) {
			PlayVoice( playPinCheckSpare );
		}
		else {
			PlayVoice( rivalPinCheckSpare );
		}

        AudioManager.Instance.PlayAudioClip( spareBravoAudioClip );
    }

	/// <summary>
	/// 스페어 실패 발화.
	/// </summary>
	private void PlaySpareFail()
    {
        if ( BowlingPlayerManager.Instance.CurrentPlayer.IsMine ) {
			PlayVoice( playPinCheckSpareFail );
        }
    }

    /// <summary>
    /// 도랑공 발화.
    /// </summary>
    private void PlayGutter()
    {
        if ( BowlingPlayerManager.Instance.CurrentPlayer.IsMine ) {
            PlayVoice( playGutter );
        }
        else { 
            PlayVoice( rivalPinCheckGutter );
        }
    }

	/// <summary>
	/// 볼링핀을 맞추었을 때 발화.
	/// </summary>
	/// <param name="hitCount">쓰러진 핀 개수</param>
	private void PlayHitPin( int hitCount )
	{
		if( 1 <= hitCount && hitCount <= 3 ) {
			PlayVoice( playPinCheckPinHit1to3 );
		}
		else if( 4 <= hitCount && hitCount <= 6 ) {
			PlayVoice( playPinCheckPinHit4to6 );
		}
		else if( 7 <= hitCount && hitCount <= 9 ) {
			PlayVoice( playPinCheckPinHit7to9 );
		}
	}

    /// <summary>
    /// 내가 사용한 아이템 발화
    /// </summary>
    private void PlayIngameItem()
    {
        PlayVoice( playItem );
    }

	/// <summary>
	/// 음원 재생.
	/// </summary>
	/// <param name="vi">재생할 음원 정보</param>
	private void PlayVoice( VoiceInfo vi )
	{
		// PlayNow clears the queue and interrupts current audio.
		if( vi.priority == VoicePriority.PlayNow ) {
			m_playList.Clear();
			m_playList.AddLast( vi );
			PlayNextVoice();
		}
		else if( vi.priority == VoicePriority.PlayOnlyNoVoice && m_playList.Count > 0 ) {
            return;
		}
		else {
			if( m_playList.Count == 0 ) {
				m_playList.AddLast( vi );
			}
			else {
				foreach( var playedVI in m_playList ) {
					// At the first queued entry whose priority is at most the new one, that entry
					// and every entry after it are removed and the new voice goes last; if every
					// queued entry has a higher priority, the new voice is dropped.
					if( playedVI.priority <= vi.priority ) {
						while( playedVI != m_playList.Last.Value ) {
							m_playList.RemoveLast();
						}
							
						m_playList.RemoveLast();

						// 끝에 추가
						m_playList.AddLast( vi );
                        break;
					}
				}
			}
		}
	}
	#endregion
    #region call back
    /// <summary>
    /// 무기 아이템 사용 처리
    /// </summary>
    /// <param name="nPID">PID</param>
    /// <param name="bResult">성공 여부</param>
    /// <param name="nItemID">아이템 ID</param>
    /// <param name="nRemainCnt">잔여 개수</param>
    private void OnUseItemAck( int nPID, bool bResult, int nItemID, int nRemainCnt )
    {
        if ( nPID == AccountManager.Instance.PID )
            PlayIngameItem();
    }
    #endregion

    /// <summary>
    /// 음원 재생 여부 판정
    /// </summary>
    /// <returns>음원 재생 여부</returns>
    private bool IsPlayingAudio
	{ 
		get 
		{
			// A voice counts as playing until the queue is empty, so a cheer and its line are
			// never split.
			return ( m_currentPlayAudioSource != null && m_currentPlayAudioSource.isPlaying == true ) || m_qPlayAudioClips.Count > 0;
		}
	}
}
