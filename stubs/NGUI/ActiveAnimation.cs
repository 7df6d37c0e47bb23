// Replacement for the NGUI toolkit: ActiveAnimation, plays a clip of an active object's Animation.
using UnityEngine;

namespace AnimationOrTween
{
    public enum Direction
    {
        Forward = 1,
    }
}

public class ActiveAnimation : MonoBehaviour
{
    /// <summary>
    /// Returns null and plays nothing when the animation's object is inactive.
    /// </summary>
    public static ActiveAnimation Play(Animation anim, string clipName, AnimationOrTween.Direction playDirection)
    {
        if (!anim.gameObject.activeInHierarchy) return null;

        ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
        if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
        anim.Play(clipName);
        return aa;
    }
}
