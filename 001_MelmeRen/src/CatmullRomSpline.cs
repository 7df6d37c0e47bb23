using UnityEngine;

/// <summary>
/// Catmull-Rom spline: a smooth curve through a row of points, each piece running from p1 (t = 0)
/// to p2 (t = 1) and shaped by its neighbours p0 and p3.
/// </summary>
public static class CatmullRomSpline
{
	public static Vector3 PointOnCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float t2 = t * t;
		float t3 = t2 * t;

		return 0.5f * ((2.0f * p1)
			+ (-p0 + p2) * t
			+ (2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * t2
			+ (-p0 + 3.0f * p1 - 3.0f * p2 + p3) * t3);
	}
}
