// Replacement for the NGUI toolkit: SpringPanel, springs a draggable panel to a position, then calls onFinished.
using System;
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Action onFinished;

    Vector3 mTarget;
    float mStrength;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.mTarget = pos;
        sp.mStrength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        // Each frame closes the remaining distance by 1 - e^(-strength * dt).
        Vector3 before = transform.localPosition;
        float t = 1f - (float)Math.Exp(-mStrength * Time.deltaTime);
        Vector3 after = before + (mTarget - before) * t;

        if (Vector3.Distance(after, mTarget) < 0.01f)
        {
            transform.localPosition = mTarget;
            enabled = false;
            if (onFinished != null) onFinished();
        }
        else
        {
            transform.localPosition = after;
        }
    }
}
