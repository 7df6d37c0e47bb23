/// <summary>
/// Which kind of game the player chose (one-on-one, single, with friends, mini games).
/// </summary>
public class GameManager
{
	private static GameManager s_instance = null;

	private CommonDefine.GameMode m_currentGameMode = CommonDefine.GameMode.OneOnOne;

	public static GameManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameManager();
			}
			return s_instance;
		}
	}

	public void ChangeGameMode(CommonDefine.GameMode gameMode)
	{
		m_currentGameMode = gameMode;
	}

	public CommonDefine.GameMode CurrentGameMode
	{
		get { return m_currentGameMode; }
	}
}
