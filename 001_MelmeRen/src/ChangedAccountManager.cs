/// <summary>
/// What a game changed on the account, for the result screens: the game phases call
/// UpdateAccountManager on enter and on leave, and each call gives the change since the one before.
/// </summary>
public class ChangedAccountManager
{
	private int		m_level			= 0;
	private int		m_exp			= 0;
	private long	m_chip			= 0;

	private int		m_changeLevel	= 0;
	private int		m_changeExp		= 0;
	private long	m_changeChip	= 0;

	private static ChangedAccountManager s_instance = null;
	public static ChangedAccountManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new ChangedAccountManager();
			}

			return s_instance;
		}
	}

	/// <summary>
	/// The exp gained counts every level passed, e.g. level 3 exp 80 (max 100) to level 4 exp 30
	/// gives 20 + 30 = 50.
	/// </summary>
	public void UpdateAccountManager()
	{
		AccountManager account = AccountManager.Instance;

		int exp = account.Exp - m_exp;
		for (int level = m_level; level < account.Level; ++level)
		{
			exp += AccountInfoManager.Instance.GetLevelMaxExp(level);
		}

		m_changeLevel	= account.Level - m_level;
		m_changeExp		= exp;
		m_changeChip	= account.Chip - m_chip;

		m_level			= account.Level;
		m_exp			= account.Exp;
		m_chip			= account.Chip;
	}

	public int ChangeLevel		{ get { return m_changeLevel; } }
	public int ChangeExp		{ get { return m_changeExp; } }
	public long ChangeChip		{ get { return m_changeChip; } }
}
