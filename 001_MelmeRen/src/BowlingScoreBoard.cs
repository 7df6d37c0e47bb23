using System.Collections.Generic;

/// <summary>
/// One player's score sheet for a game of MaxFrame frames: ten-pin scoring, where a strike adds
/// the next two balls and a spare the next one, and the last frame gives its extra balls.
/// </summary>
public class BowlingScoreBoard
{
	/// <summary>
	/// One frame: the balls thrown at it and its score (its own pins plus its bonus balls).
	/// </summary>
	public class FrameInfo
	{
		/// <summary>
		/// One ball of a frame.
		/// </summary>
		public class RoundInfo
		{
			public int	pinFallCount;
			public bool	isStrike;		// 서 있던 핀을 모두 쓰러뜨린 첫 공 (마지막 프레임은 새로 세운 핀)
			public bool	isSpare;		// 두 번째 공으로 남은 핀을 모두 쓰러뜨림
			public bool	isGutter;
			public bool	isTimeOut;
		}

		private List<RoundInfo>	m_roundInfos = new List<RoundInfo>();
		private int				m_pinCount;
		private bool			m_isLastFrame;
		private int				m_score;
		private bool			m_isScoreComplete;

		public FrameInfo(int pinCount, bool isLastFrame)
		{
			m_pinCount = pinCount;
			m_isLastFrame = isLastFrame;
		}

		// 핀이 새로 세워진 뒤 던진 공 수와 쓰러진 핀 수 (스트라이크나 스페어 뒤에는 다시 세운다)
		private int BallsSinceRack(out int fallen)
		{
			int balls = 0;
			fallen = 0;
			foreach (RoundInfo round in m_roundInfos)
			{
				bool isRack = round.isStrike || round.isSpare;
				balls = isRack ? 0 : balls + 1;
				fallen = isRack ? 0 : fallen + round.pinFallCount;
			}
			return balls;
		}

		// 다음 공 앞에 서 있는 핀 수
		public int StandingPinCount
		{
			get { int fallen; BallsSinceRack(out fallen); return m_pinCount - fallen; }
		}

		/// <summary>
		/// A negative fall count is a time-out: the ball counts 0 pins.
		/// </summary>
		public void AddRound(int pinFallCount, bool isGutter)
		{
			RoundInfo round = new RoundInfo();
			round.isTimeOut = pinFallCount < 0;
			round.isGutter = isGutter;
			round.pinFallCount = System.Math.Max(0, System.Math.Min(pinFallCount, StandingPinCount));

			// 핀이 새로 세워진 상태의 공이면 스트라이크, 아니면 스페어를 판정
			int fallen;
			bool isFreshRack = BallsSinceRack(out fallen) == 0;
			round.isStrike = isFreshRack && round.pinFallCount == m_pinCount;
			round.isSpare = !isFreshRack && fallen + round.pinFallCount == m_pinCount;

			m_roundInfos.Add(round);
		}

		public void SetScore(int score, bool isScoreComplete)
		{
			m_score = score;
			m_isScoreComplete = isScoreComplete;
		}

		// Properties ---------------------------------------------------------------------
		public List<RoundInfo> RoundInfos
		{
			get { return m_roundInfos; }
		}

		public int PinCount
		{
			get { return m_pinCount; }
		}

		public int ThrowCount
		{
			get { return m_roundInfos.Count; }
		}

		public bool IsLastFrame
		{
			get { return m_isLastFrame; }
		}

		// 프레임의 투구가 끝났는지? (마지막 프레임은 스트라이크나 스페어면 3구까지)
		public bool IsComplete
		{
			get
			{
				int count = m_roundInfos.Count;
				if (!m_isLastFrame)
				{
					return count >= BowlingDefine.throwCount || (count == 1 && m_roundInfos[0].isStrike);
				}

				if (count >= BowlingDefine.maxRoundThrowCount)
				{
					return true;
				}
				return count == BowlingDefine.throwCount && !m_roundInfos[0].isStrike && !m_roundInfos[1].isSpare;
			}
		}

		public int Score
		{
			get { return m_score; }
		}

		public bool IsScoreComplete
		{
			get { return m_isScoreComplete; }
		}

		public int PinFallCount
		{
			get
			{
				int sum = 0;
				foreach (RoundInfo round in m_roundInfos)
				{
					sum += round.pinFallCount;
				}
				return sum;
			}
		}

		private RoundInfo LastRound
		{
			get { return m_roundInfos.Count > 0 ? m_roundInfos[m_roundInfos.Count - 1] : null; }
		}

		public int LastPinFallCount
		{
			get { return LastRound != null ? LastRound.pinFallCount : 0; }
		}

		public bool IsLastStrike
		{
			get { return LastRound != null && LastRound.isStrike; }
		}

		public bool IsLastSpare
		{
			get { return LastRound != null && LastRound.isSpare; }
		}

		public bool IsLastGutter
		{
			get { return LastRound != null && LastRound.isGutter; }
		}

		public bool IsLastTimeOut
		{
			get { return LastRound != null && LastRound.isTimeOut; }
		}
	}

	// Private variables -----------------------------------------------------
	private int				m_maxFrame;
	private List<FrameInfo>	m_frameInfos = new List<FrameInfo>();

	public BowlingScoreBoard(int maxFrame)
	{
		m_maxFrame = maxFrame;
	}

	// Methods ------------------------------------------------------------------
	// 다음 프레임 시작
	public void PlayFrame(int pinCount)
	{
		m_frameInfos.Add(new FrameInfo(pinCount, m_frameInfos.Count + 1 >= m_maxFrame));
	}

	// 현재 프레임에 공 하나의 결과 기록 (음수는 타임아웃)
	public void EndRound(int pinFallCount, bool isGutter)
	{
		CurrentFrameInfo.AddRound(pinFallCount, isGutter);
		UpdateScore();
	}

	// frameCount 개의 프레임만 남기고 이후 기록을 지운다. 다음 PlayFrame 이 frameCount+1 프레임.
	public void RewindFrame(int frameCount)
	{
		if (frameCount < m_frameInfos.Count)
		{
			m_frameInfos.RemoveRange(frameCount, m_frameInfos.Count - frameCount);
		}
		UpdateScore();
	}

	// 스트라이크는 다음 두 공, 스페어는 다음 한 공을 보너스로 더한다.
	private void UpdateScore()
	{
		List<int> balls = new List<int>();
		foreach (FrameInfo frameInfo in m_frameInfos)
		{
			foreach (FrameInfo.RoundInfo round in frameInfo.RoundInfos)
			{
				balls.Add(round.pinFallCount);
			}
		}

		int ballIndex = 0;
		foreach (FrameInfo frameInfo in m_frameInfos)
		{
			List<FrameInfo.RoundInfo> rounds = frameInfo.RoundInfos;
			ballIndex += rounds.Count;

			int bonusBallCount = 0;
			if (!frameInfo.IsLastFrame && rounds.Count > 0)
			{
				if (rounds[0].isStrike)
				{
					bonusBallCount = 2;
				}
				else if (rounds.Count > 1 && rounds[1].isSpare)
				{
					bonusBallCount = 1;
				}
			}

			int score = frameInfo.PinFallCount;
			int bonusEnd = System.Math.Min(ballIndex + bonusBallCount, balls.Count);
			for (int i = ballIndex; i < bonusEnd; i++)
			{
				score += balls[i];
			}

			frameInfo.SetScore(score, frameInfo.IsComplete && ballIndex + bonusBallCount <= balls.Count);
		}
	}

	// Properties ---------------------------------------------------------------------------------
	public int MaxFrame
	{
		get { return m_maxFrame; }
	}

	// 진행중인 프레임 번호 (1부터, 시작 전에는 0)
	public int CurrentFrame
	{
		get { return m_frameInfos.Count; }
	}

	// 현재 프레임에서 던진 공 수
	public int CurrentRound
	{
		get { return CurrentFrameInfo != null ? CurrentFrameInfo.ThrowCount : 0; }
	}

	public FrameInfo CurrentFrameInfo
	{
		get { return m_frameInfos.Count > 0 ? m_frameInfos[m_frameInfos.Count - 1] : null; }
	}

	// 현재 프레임 바로 앞 프레임
	public FrameInfo LastFrameInfo
	{
		get { return m_frameInfos.Count > 1 ? m_frameInfos[m_frameInfos.Count - 2] : null; }
	}

	public FrameInfo[] FrameInfos
	{
		get { return m_frameInfos.ToArray(); }
	}

	public bool IsMaxFrame
	{
		get { return m_frameInfos.Count >= m_maxFrame; }
	}

	public bool IsFrameComplete
	{
		get { return CurrentFrameInfo != null && CurrentFrameInfo.IsComplete; }
	}

	// 마지막 프레임까지 모두 던졌는지?
	public bool IsGameComplete
	{
		get { return IsMaxFrame && IsFrameComplete; }
	}

	public int TotalScore
	{
		get
		{
			int total = 0;
			foreach (FrameInfo frameInfo in m_frameInfos)
			{
				total += frameInfo.Score;
			}
			return total;
		}
	}

	// 마지막 공까지 이어진 연속 스트라이크 수
	public int StrikeComboCount
	{
		get
		{
			int combo = 0;
			foreach (FrameInfo frameInfo in m_frameInfos)
			{
				foreach (FrameInfo.RoundInfo round in frameInfo.RoundInfos)
				{
					combo = round.isStrike ? combo + 1 : 0;
				}
			}
			return combo;
		}
	}

	// 모든 프레임을 마쳤고 모든 공이 스트라이크
	public bool IsPerfectGame
	{
		get
		{
			if (!IsGameComplete)
			{
				return false;
			}
			foreach (FrameInfo frameInfo in m_frameInfos)
			{
				foreach (FrameInfo.RoundInfo round in frameInfo.RoundInfos)
				{
					if (!round.isStrike)
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
