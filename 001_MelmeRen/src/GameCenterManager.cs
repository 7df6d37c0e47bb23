/// <summary>
/// Game Center: signs the local player in, reports the best scores and opens its screens.
/// </summary>
public class GameCenterManager
{
	private const string leaderboardID = "bowlingking.score";

	private static GameCenterManager s_instance = null;

	public static GameCenterManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameCenterManager();
			}
			return s_instance;
		}
	}

	public void Login()
	{
		if (!GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.authenticateLocalPlayer();
		}
	}

	public void ReportScore(int score)
	{
		GameCenterBinding.reportScore(score, leaderboardID);
	}

	// Opens the screen once the player is signed in; until then it asks for the sign-in.
	public void OpenLeaderboardUI()
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.showLeaderboard(leaderboardID);
		}
		else
		{
			Login();
		}
	}

	// Opens the screen once the player is signed in; until then it asks for the sign-in.
	public void OpenAchievementsUI()
	{
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			GameCenterBinding.showAchievements();
		}
		else
		{
			Login();
		}
	}
}
