// Replacement for the iTween tweening library (iTween.MoveTo only): a component on the target moves its world position to the goal over the given time, easing out, and removes itself at the end.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 m_from;
    Vector3 m_to;
    float m_time;
    float m_elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.m_from = target.transform.position;
        tween.m_to = position;
        tween.m_time = time;
    }

    void Update()
    {
        m_elapsed += Time.deltaTime;
        float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
        // easeOutExpo
        float eased = t >= 1f ? 1f : 1f - (float)System.Math.Pow(2, -10 * t);
        transform.position = m_from + (m_to - m_from) * eased;
        if (t >= 1f)
            Destroy(this);
    }
}
