/*
 * Keeps what SetInfo copies from the server and forwards each frame and ball to a
 * BowlingScoreBoard, which PlayGame replaces at the start of every game. PlayGame also resets the
 * per-game flags (all-in, out, rematch, chat count), while Play and Stop only mark whose ball is
 * in play. The Facebook profile picture arrives asynchronously through OnProfileTexture, so
 * ProfileTexture can be null until the request succeeds, or for good if it fails.
 */
using UnityEngine;

/// <summary>
/// One bowler of the lane: profile and statistics as the server gave them, chips, and the score
/// board of the game in progress.
/// </summary>
public class BowlingPlayer
{
	// Private variables -----------------------------------------------------
	private bool		m_isAutoPlayer;			// 서버가 대신 던지는 플레이어
	private string		m_uid;
	private int			m_pid;
	private int			m_level;
	private int			m_exp;
	private string		m_name;
	private long		m_chip;
	private string		m_countryCode;
	private int			m_ballId;
	private int			m_pinId;
	private int			m_winCount;
	private int			m_playCount;
	private int			m_currentWinStreak;
	private int			m_maxWinStreak;
	private long		m_totalWinningChip;
	private bool		m_isFacebookLogin;
	private string		m_facebookId;
	private int			m_rankingTier;
	private int			m_ranking;
	private Texture2D	m_profileTexture;

	/// <summary>
	/// Built with BowlingDefine.maxFrame so ScoreBoard is never null before the first PlayGame,
	/// which swaps in a board sized by the maxFrame it is given.
	/// </summary>
	private BowlingScoreBoard	m_scoreBoard = new BowlingScoreBoard(BowlingDefine.maxFrame);
	private bool		m_isPlaying;			// 자기 차례의 공을 던지는 중?
	private int			m_ping;
	private bool		m_isAllin;				// 입장료로 가진 칩을 모두 걸었는지?
	private bool		m_isOut;				// 레인을 떠났는지?
	private bool		m_isRematch;			// 재경기를 신청했는지?
	private int			m_chatCount;

	// Methods ------------------------------------------------------------------
	public void SetInfo(bool isAutoPlayer, string uid, int pid, int level, int exp, string name, long chip, string countryCode, int ballId, int pinId, int winCount, int playCount, int currentWinStreak, int maxWinStreak, long totalWinningChip, bool isFacebookLogin, string facebookId, byte rankingTier, int ranking)
	{
		m_isAutoPlayer = isAutoPlayer;
		m_uid = uid;
		m_pid = pid;
		m_level = level;
		m_exp = exp;
		m_name = name;
		m_chip = chip;
		m_countryCode = countryCode;
		m_ballId = ballId;
		m_pinId = pinId;
		m_winCount = winCount;
		m_playCount = playCount;
		m_currentWinStreak = currentWinStreak;
		m_maxWinStreak = maxWinStreak;
		m_totalWinningChip = totalWinningChip;
		// The byte tier from the server is widened to int here, so RankingTier returns an int.
		m_rankingTier = rankingTier;
		m_ranking = ranking;

		// 페이스북 계정이 바뀐 경우에만 프로필 사진을 다시 받는다.
		if (isFacebookLogin && (m_profileTexture == null || m_facebookId != facebookId))
		{
			// Cleared before the request so the previous account's picture is not shown while the
			// new one loads. A failed load leaves it null, and because the condition checks for
			// null, the next SetInfo with the same id asks again.
			m_profileTexture = null;
			FacebookManager.Instance.GetUserProfileTexture(facebookId, OnProfileTexture);
		}
		// Stored only after the check above, because that check compares the incoming id with the
		// previous one. When isFacebookLogin is false, any picture already loaded is kept.
		m_isFacebookLogin = isFacebookLogin;
		m_facebookId = facebookId;
	}

	// 게임 시작: 새 스코어보드. 입장료가 가진 칩 이상이면 올인.
	public void PlayGame(int maxFrame, long entryChip)
	{
		m_scoreBoard = new BowlingScoreBoard(maxFrame);
		// Equality counts as all-in: with 500 chips and an entry of 500, m_isAllin is true, while
		// 501 chips gives false.
		m_isAllin = m_chip <= entryChip;
		m_isOut = false;
		m_isRematch = false;
		// m_isPlaying is left untouched here; only Play and Stop change it, and
		// BowlingPlayerManager.EndGame calls Stop on every player.
		m_chatCount = 0;
	}

	// 차례가 돌아와 공을 던지기 시작
	public void Play()
	{
		m_isPlaying = true;
	}

	public void Stop()
	{
		m_isPlaying = false;
	}

	public void PlayFrame(int pinCount)
	{
		m_scoreBoard.PlayFrame(pinCount);
	}

	// 공 하나의 결과 (쓰러진 핀 수가 음수면 타임아웃)
	public void EndRound(int pinFallCount, bool isGutter)
	{
		m_scoreBoard.EndRound(pinFallCount, isGutter);
	}

	// frame 개의 프레임만 남기고 되돌린다.
	public void RewindFrame(int frame)
	{
		m_scoreBoard.RewindFrame(frame);
	}

	public void SetPing(int ping)
	{
		m_ping = ping;
	}

	public void ChangeChip(long chip)
	{
		m_chip = chip;
	}

	public void Out()
	{
		m_isOut = true;
	}

	public void ReMatch()
	{
		m_isRematch = true;
	}

	// 채팅을 주고받은 횟수는 게임 결과에서 친구 추가 조건이 된다.
	public void Chat()
	{
		m_chatCount++;
	}

	private void OnProfileTexture(bool success, Texture2D texture)
	{
		if (success)
		{
			m_profileTexture = texture;
		}
	}

	// Properties ---------------------------------------------------------------------------------
	public bool IsMine				{ get { return m_pid == AccountManager.Instance.PID; } }
	public bool IsAutoPlayer		{ get { return m_isAutoPlayer; } }
	public string UID				{ get { return m_uid; } }
	public int PID					{ get { return m_pid; } }
	public int Level				{ get { return m_level; } }
	public int Exp					{ get { return m_exp; } }
	public int MaxExp				{ get { return AccountInfoManager.Instance.GetLevelMaxExp(m_level); } }
	public string Name				{ get { return m_name; } }
	public long Chip				{ get { return m_chip; } }
	public string CountryCode		{ get { return m_countryCode; } }
	public int BallId				{ get { return m_ballId; } }
	public int PinId				{ get { return m_pinId; } }
	public int WinCount				{ get { return m_winCount; } }
	public int PlayCount			{ get { return m_playCount; } }
	// 승률 (%)
	public int WinPercent			{ get { return m_playCount > 0 ? m_winCount * 100 / m_playCount : 0; } }
	public int CurrentWinStreak		{ get { return m_currentWinStreak; } }
	public int MaxWinStreak			{ get { return m_maxWinStreak; } }
	public long TotalWinningChip	{ get { return m_totalWinningChip; } }
	public bool IsFacebookLogin		{ get { return m_isFacebookLogin; } }
	public string FacebookId		{ get { return m_facebookId; } }
	public int RankingTier			{ get { return m_rankingTier; } }
	public int Ranking				{ get { return m_ranking; } }
	/// <summary>
	/// The field is a Texture2D but is returned as a Texture, and it stays null until
	/// OnProfileTexture receives a successful result.
	/// </summary>
	public Texture ProfileTexture	{ get { return m_profileTexture; } }

	public BowlingScoreBoard ScoreBoard	{ get { return m_scoreBoard; } }
	public int CurrentFrame			{ get { return m_scoreBoard.CurrentFrame; } }
	public bool IsMaxFrame			{ get { return m_scoreBoard.IsMaxFrame; } }
	public bool IsFrameComplete		{ get { return m_scoreBoard.IsFrameComplete; } }
	public bool IsPlaying			{ get { return m_isPlaying; } }
	public int Ping					{ get { return m_ping; } }
	public bool IsAllin				{ get { return m_isAllin; } }
	public bool IsOut				{ get { return m_isOut; } }
	public bool IsRematch			{ get { return m_isRematch; } }
	public int ChatCount			{ get { return m_chatCount; } }
}
