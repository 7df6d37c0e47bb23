using System.Collections.Generic;

/// <summary>
/// The bowlers of the lane in turn order, and whose turn it is.
/// </summary>
public class BowlingPlayerManager
{
	private static BowlingPlayerManager s_instance = null;

	private List<BowlingPlayer>	m_players = new List<BowlingPlayer>();
	private BowlingPlayer		m_currentPlayer;

	public static BowlingPlayerManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new BowlingPlayerManager();
			}
			return s_instance;
		}
	}

	// Methods ------------------------------------------------------------------
	public void Clear()
	{
		m_players.Clear();
		m_currentPlayer = null;
	}

	// 같은 PID 의 플레이어는 정보만 갱신하고 (스코어보드 유지), 처음 보는 PID 는 차례 끝에 추가한다.
	public void SetPlayerInfo(bool isAutoPlayer, string uid, int pid, int level, int exp, string name, long chip, string countryCode, int ballId, int pinId, int winCount, int playCount, int currentWinStreak, int maxWinStreak, long totalWinningChip, bool isFacebookLogin, string facebookId, byte rankingTier, int ranking, long rankingScore)
	{
		BowlingPlayer player = GetPlayer(pid);
		if (player == null)
		{
			player = new BowlingPlayer();
			m_players.Add(player);
		}

		player.SetInfo(isAutoPlayer, uid, pid, level, exp, name, chip, countryCode, ballId, pinId, winCount, playCount, currentWinStreak, maxWinStreak, totalWinningChip, isFacebookLogin, facebookId, rankingTier, ranking);
	}

	// 게임 시작: 모든 플레이어가 입장료를 걸고 (칩은 서버가 알려준다), isMyTurnFirst 면 내가, 아니면 상대가 먼저 던진다.
	public void PlayGame(bool isMyTurnFirst, int entryChip)
	{
		int maxFrame = StageManager.Instance.CurrentStageInfo.maxFrame;

		m_currentPlayer = null;
		foreach (BowlingPlayer player in m_players)
		{
			player.PlayGame(maxFrame, entryChip);

			if (m_currentPlayer == null && player.IsMine == isMyTurnFirst)
			{
				m_currentPlayer = player;
			}
		}

		if (m_currentPlayer == null && m_players.Count > 0)
		{
			m_currentPlayer = m_players[0];
		}
	}

	// 레인에 남은 다음 플레이어에게 차례를 넘긴다.
	public void NextPlayer()
	{
		BowlingPlayer[] players = Players;
		int index = System.Array.IndexOf(players, m_currentPlayer);
		m_currentPlayer = players[(index + 1) % players.Length];
	}

	public void EndGame()
	{
		foreach (BowlingPlayer player in m_players)
		{
			player.Stop();
		}
	}

	public BowlingPlayer GetPlayer(int pid)
	{
		return m_players.Find(p => p.PID == pid);
	}

	public void ChangeChip(int pid, long chip)
	{
		BowlingPlayer player = GetPlayer(pid);
		if (player != null)
		{
			player.ChangeChip(chip);
		}
	}

	// Properties ---------------------------------------------------------------------------------
	public BowlingPlayer CurrentPlayer
	{
		get { return m_currentPlayer; }
	}

	// 레인을 떠난 플레이어까지 모두
	public BowlingPlayer[] AllPlayers
	{
		get { return m_players.ToArray(); }
	}

	// 레인에 남아 있는 플레이어
	public BowlingPlayer[] Players
	{
		get { return m_players.FindAll(p => !p.IsOut).ToArray(); }
	}

	// 나 말고는 모두 서버가 대신 던지는 플레이어인지?
	public bool IsAllAutoPlayer
	{
		get { return m_players.TrueForAll(p => p.IsMine || p.IsAutoPlayer); }
	}
}
