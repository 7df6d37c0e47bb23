using UnityEngine;

/// <summary>
/// Game time that stops while the game is hidden (Pause / Resume), over UnityEngine.Time.
/// </summary>
public static class TimeHelper
{
	private static bool		s_isPaused		= false;
	private static float	s_pauseTime		= 0.0f;		// Time.time when the pause began
	private static float	s_pausedTotal	= 0.0f;		// seconds spent paused before that

	/// <summary>
	/// Seconds of game time; it does not advance while paused.
	/// </summary>
	public static float time
	{
		get { return (s_isPaused ? s_pauseTime : Time.time) - s_pausedTotal; }
	}

	/// <summary>
	/// Seconds since the start, paused or not.
	/// </summary>
	public static float realtimeSinceStartup
	{
		get { return Time.realtimeSinceStartup; }
	}

	/// <summary>
	/// Seconds of game time this frame took (0 while paused).
	/// </summary>
	public static float updateDeltaTime
	{
		get { return s_isPaused ? 0.0f : Time.deltaTime; }
	}

	public static void Pause()
	{
		if (s_isPaused)
		{
			return;
		}

		s_isPaused	= true;
		s_pauseTime	= Time.time;
	}

	public static void Resume()
	{
		if (!s_isPaused)
		{
			return;
		}

		s_isPaused		= false;
		s_pausedTotal	+= Time.time - s_pauseTime;
	}

	public static double ConvertDaysToSeconds(int days)
	{
		return days * 24.0 * 60.0 * 60.0;
	}
}
