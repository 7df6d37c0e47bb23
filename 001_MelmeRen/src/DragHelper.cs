using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The current drag of the touch: how far it moved over the last few frames, and how long it has
/// been held. Read once a frame from the touch (InputHelper reads call Track).
/// </summary>
public static class DragHelper
{
	private const float recentTime = 0.1f;	// seconds the drag vector looks back

	private struct Sample
	{
		public float	time;
		public Vector3	position;
	}

	private static int				s_trackedFrame	= -1;
	private static float			s_startTime		= 0.0f;
	private static List<Sample>		s_samples		= new List<Sample>();
	private static Vector3			s_dragVector	= Vector3.zero;
	private static int				s_dragTime		= 0;

	/// <summary>
	/// Pixels the touch moved over the last 0.1 s of the drag.
	/// </summary>
	public static Vector3 CurrentDragVector
	{
		get { Track(); return s_dragVector; }
	}

	/// <summary>
	/// Milliseconds the touch has been held (0 before the first drag).
	/// </summary>
	public static int CurrentDragTime
	{
		get { Track(); return s_dragTime; }
	}

	internal static void Track()
	{
		if (s_trackedFrame == Time.frameCount)
		{
			return;
		}
		s_trackedFrame = Time.frameCount;

		// Released: the last drag's figures stay until the next touch.
		if (!Input.GetMouseButton(0))
		{
			s_samples.Clear();
			return;
		}

		float now = Time.realtimeSinceStartup;
		if (s_samples.Count == 0 || Input.GetMouseButtonDown(0))
		{
			s_samples.Clear();
			s_startTime = now;
		}

		Sample sample;
		sample.time		= now;
		sample.position	= Input.mousePosition;
		s_samples.Add(sample);

		while (s_samples.Count > 2 && now - s_samples[1].time >= recentTime)
		{
			s_samples.RemoveAt(0);
		}

		s_dragVector	= sample.position - s_samples[0].position;
		s_dragTime		= (int)((now - s_startTime) * 1000.0f);
	}
}
