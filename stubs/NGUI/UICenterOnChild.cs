// Replacement for the NGUI toolkit: UICenterOnChild, springs the draggable panel above it so that its child nearest the view's centre is centred, then calls onFinished.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public System.Action onFinished;

    GameObject mCenteredObject;

    public GameObject centeredObject
    {
        get { return mCenteredObject; }
    }

    /// <summary>
    /// The view's centre is the panel's origin before it moved, so in the panel's space it lies at
    /// minus the panel's localPosition (panels here are not scaled or rotated).
    /// </summary>
    public void Recenter()
    {
        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag == null) return;

        Transform panel = drag.transform;
        Vector3 center = Vector3.zero - panel.localPosition;
        Transform closest = null;
        float min = float.MaxValue;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            float dist = Vector3.Distance(child.position - panel.position, center);
            if (dist < min)
            {
                min = dist;
                closest = child;
            }
        }

        if (closest == null)
        {
            mCenteredObject = null;
            return;
        }
        mCenteredObject = closest.gameObject;
        SpringPanel.Begin(drag.gameObject, Vector3.zero - (closest.position - panel.position), 8f).onFinished = onFinished;
    }
}
