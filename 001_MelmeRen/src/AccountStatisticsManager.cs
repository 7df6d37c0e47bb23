using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// The account's play statistics for the profile, the tutorials and the hot deals. The login gives
/// the server's totals (play time, 1-on-1 results, strikes, spares, best combo) and this session
/// adds its games on top. What the server does not send (averages and high scores by frame count,
/// perfect games, rematches, win streaks, chips won, today's winning, all-ins, the last games) is
/// kept on the device per UID.
/// </summary>
public class AccountStatisticsManager
{
	public class LatestGameInfo
	{
		public int		isWin;				// 1 win, 0 draw, -1 loss
		public bool		isFacebookLogin;	// the rival's
		public string	facebookId;
		public string	name;
	}

	private const string	playerprefs_statistics	= "as{0}";		// uid

	// From the login, plus this session.
	private float			m_playTime			= 0.0f;		// seconds
	private int				m_strikeCount		= 0;
	private int				m_spareCount		= 0;
	private int				m_strikeCombo		= 0;		// best strikes in a row
	private int				m_winCount			= 0;
	private int				m_loseCount			= 0;
	private int				m_drawCount			= 0;
	private float			m_playStartTime		= 0.0f;

	// Kept on the device.
	private Dictionary<string, object>	m_dictSaved	= new Dictionary<string, object>();

	private static AccountStatisticsManager s_instance = null;
	public static AccountStatisticsManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new AccountStatisticsManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// Another account's UID was set: its device statistics replace these.
	/// </summary>
	public void ChangeAccount()
	{
		Load();
	}

	public void Login(int playTime, int bestScore, int maxCombo, int singleShotCount, float frameTotal, float strikeTotal, float spareTotal,
	                  int challengeWin, int challengeLose, int challengeDraw, int singleWin, int singleLose, int singleDraw,
	                  int reporterCount, int bestReportCount, int slotTotalCount, int slotTotalRewardCount,
	                  int sumScore, int gutterCount, long registrationDate)
	{
		m_playTime		= playTime;
		m_strikeCount	= (int)strikeTotal;
		m_spareCount	= (int)spareTotal;
		m_strikeCombo	= maxCombo;
		m_winCount		= challengeWin;
		m_loseCount		= challengeLose;
		m_drawCount		= challengeDraw;

		Load();
	}

	/// <summary>
	/// A chip change that leaves nothing counts as an all-in lost.
	/// </summary>
	public void ChangeChip(long diff)
	{
		if (diff < 0 && AccountManager.Instance.Chip <= 0)
		{
			Add("allin", 1);
			Save();
		}
	}

	public void Strike(int strikeCombo)
	{
		m_strikeCount++;
		m_strikeCombo = Mathf.Max(m_strikeCombo, strikeCombo);
	}

	public void Spare()
	{
		m_spareCount++;
	}

	public void PlayGame(int maxFrame, bool isOppFacebook, string facebookId, string name)
	{
		m_playStartTime = TimeHelper.realtimeSinceStartup;
	}

	/// <summary>
	/// A 1-on-1 game is over. Scores count toward the averages and high scores of its frame count
	/// only when it was played to the end.
	/// </summary>
	public void EndGame(bool isAllPlayed, bool isRematch, int myScore, bool isWin, bool isDraw, bool isPerfect, int maxFrame, long winChip,
	                    bool isOppFacebook, string facebookId, string name)
	{
		m_playTime += TimeHelper.realtimeSinceStartup - m_playStartTime;

		if (isWin)
		{
			m_winCount++;
			Add("streak", 1);
			m_dictSaved["maxstreak"] = Math.Max(Get("maxstreak"), Get("streak"));
			Add("winning", winChip);

			if (!IsTodaySaved)
			{
				m_dictSaved["today"] = DateTime.Now.ToString("yyyyMMdd");
				m_dictSaved["todaychip"] = 0L;
			}
			Add("todaychip", winChip);
		}
		else
		{
			if (isDraw)
			{
				m_drawCount++;
			}
			else
			{
				m_loseCount++;
			}

			m_dictSaved["streak"] = 0L;
		}

		if (isRematch)
		{
			Add("rematch", 1);
		}

		if (isAllPlayed)
		{
			if (isPerfect)
			{
				Add("perfect", 1);
			}

			List<object> scores = GetList("score" + maxFrame);
			scores.Add(myScore);
			if (scores.Count > ShardConfigInfo.Instance.AvgCalcPlayCount)
			{
				scores.RemoveAt(0);
			}
			m_dictSaved["high" + maxFrame] = Math.Max(Get("high" + maxFrame), myScore);
		}

		List<object> games = GetList("games");
		games.Insert(0, new Dictionary<string, object> { { "win", isWin ? 1 : (isDraw ? 0 : -1) }, { "fb", facebookId }, { "name", name } });
		if (games.Count > BowlingDefine.latestGameCount)
		{
			games.RemoveAt(BowlingDefine.latestGameCount);
		}

		Save();
	}

	private void Load()
	{
		m_dictSaved = Json.Deserialize(PlayerPrefs.GetString(string.Format(playerprefs_statistics, AccountManager.Instance.UID))) as Dictionary<string, object>;
		if (m_dictSaved == null)
		{
			m_dictSaved = new Dictionary<string, object>();
		}
	}

	private void Save()
	{
		PlayerPrefs.SetString(string.Format(playerprefs_statistics, AccountManager.Instance.UID), Json.Serialize(m_dictSaved));
	}

	private long Get(string key)
	{
		return m_dictSaved.ContainsKey(key) ? Convert.ToInt64(m_dictSaved[key]) : 0;
	}

	private void Add(string key, long amount)
	{
		m_dictSaved[key] = Get(key) + amount;
	}

	private List<object> GetList(string key)
	{
		if (!m_dictSaved.ContainsKey(key))
		{
			m_dictSaved[key] = new List<object>();
		}

		return (List<object>)m_dictSaved[key];
	}

	private bool IsTodaySaved
	{
		get { return m_dictSaved.ContainsKey("today") && Convert.ToString(m_dictSaved["today"]) == DateTime.Now.ToString("yyyyMMdd"); }
	}

	private int GetAverage(int maxFrame)
	{
		List<object> scores = GetList("score" + maxFrame);
		long sum = 0;
		foreach (object score in scores)
		{
			sum += Convert.ToInt64(score);
		}

		return scores.Count == 0 ? 0 : (int)(sum / scores.Count);
	}

	public float PlayTime				{ get { return m_playTime; } }
	public int StrikeCount				{ get { return m_strikeCount; } }
	public int SpareCount				{ get { return m_spareCount; } }
	public int StrikeCombo				{ get { return m_strikeCombo; } }
	public int TotalWinCount			{ get { return m_winCount; } }
	public int TotalPlayCount			{ get { return m_winCount + m_loseCount + m_drawCount; } }
	/// <summary>
	/// Whole percent, e.g. 2 wins of 3 games gives 66.
	/// </summary>
	public int WinPercent				{ get { return TotalPlayCount == 0 ? 0 : m_winCount * 100 / TotalPlayCount; } }
	public int CurrentWinStreak			{ get { return (int)Get("streak"); } }
	public int MaxWinStreak				{ get { return (int)Get("maxstreak"); } }
	public long TotalWinningChip		{ get { return Get("winning"); } }
	/// <summary>
	/// Chips won by games today; 0 once the day has changed.
	/// </summary>
	public long TodayChip				{ get { return IsTodaySaved ? Get("todaychip") : 0; } }
	public int AllinCount				{ get { return (int)Get("allin"); } }
	public int RematchCount				{ get { return (int)Get("rematch"); } }
	public int PerfectCount				{ get { return (int)Get("perfect"); } }
	public int Avg5FrameScore			{ get { return GetAverage(5); } }
	public int Avg7FrameScore			{ get { return GetAverage(7); } }
	public int Avg10FrameScore			{ get { return GetAverage(10); } }
	public int HighScore5Frame			{ get { return (int)Get("high5"); } }
	public int HighScore7Frame			{ get { return (int)Get("high7"); } }
	public int HighScore10Frame			{ get { return (int)Get("high10"); } }

	/// <summary>
	/// Newest first, at most BowlingDefine.latestGameCount.
	/// </summary>
	public LatestGameInfo[] LatestGameInfos
	{
		get
		{
			List<LatestGameInfo> list = new List<LatestGameInfo>();
			foreach (object item in GetList("games"))
			{
				Dictionary<string, object> game = (Dictionary<string, object>)item;
				string facebookId = Convert.ToString(game["fb"]);
				list.Add(new LatestGameInfo { isWin = Convert.ToInt32(game["win"]), isFacebookLogin = !string.IsNullOrEmpty(facebookId), facebookId = facebookId, name = Convert.ToString(game["name"]) });
			}

			return list.ToArray();
		}
	}
}
