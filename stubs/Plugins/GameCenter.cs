// Stand-in for the iOS Game Center plugin (GameCenterBinding): no Game Center; the local player is signed in on a later frame; reported scores and the Game Center screens are only logged.
using UnityEngine;

public static class GameCenterBinding
{
    static bool s_isAuthenticated;

    public static bool isPlayerAuthenticated() { return s_isAuthenticated; }

    public static void authenticateLocalPlayer()
    {
        PluginCallbacks.Post(() => s_isAuthenticated = true);
    }

    public static void reportScore(long score, string leaderboardId)
    {
        if (s_isAuthenticated)
            Debug.Log("GameCenter: score " + score + " reported to " + leaderboardId);
    }

    public static void showLeaderboard(string leaderboardId)
    {
        Debug.Log("GameCenter: leaderboard " + leaderboardId + " shown");
    }

    public static void showAchievements()
    {
        Debug.Log("GameCenter: achievements shown");
    }
}
