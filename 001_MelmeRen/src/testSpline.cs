/*
 * Each frame, evaluates three consecutive Catmull-Rom segments through the six control transforms:
 * p0–p3, p1–p4 and p2–p5. Each segment is sampled at steps of 0.05 from 0 to 1 as pairs of
 * neighbouring points.
 */
using UnityEngine;

public class testSpline : MonoBehaviour
{
    public Transform p0;
    public Transform p1;
    public Transform p2;
    public Transform p3;

    public Transform p4;
    public Transform p5;

	// Update is called once per frame
	void Update ()
    {
        // The end point e is sampled one step ahead at i + 0.05, so on the last pass its parameter
        // runs slightly past 1.
        for (float i = 0 ; i <= 1.0f; i += 0.05f)
        {
            Vector3 s = CatmullRomSpline.PointOnCurve( p0.position, p1.position, p2.position, p3.position, i);
            Vector3 e = CatmullRomSpline.PointOnCurve( p0.position, p1.position, p2.position, p3.position, i + 0.05f);
        }

        for (float i = 0; i <= 1.0f; i += 0.05f)
        {
            Vector3 s = CatmullRomSpline.PointOnCurve( p1.position, p2.position, p3.position, p4.position, i);
            Vector3 e = CatmullRomSpline.PointOnCurve( p1.position, p2.position, p3.position, p4.position, i + 0.05f);
        }

        for (float i = 0; i <= 1.0f; i += 0.05f)
        {
            Vector3 s = CatmullRomSpline.PointOnCurve( p2.position, p3.position, p4.position, p5.position, i);
            Vector3 e = CatmullRomSpline.PointOnCurve( p2.position, p3.position, p4.position, p5.position, i + 0.05f);
        }
	}
}
