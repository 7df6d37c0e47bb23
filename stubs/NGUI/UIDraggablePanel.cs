// Replacement for the NGUI toolkit: UIDraggablePanel, a scrolled panel whose content moves with its localPosition (zero is the start).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }

    public void ResetPosition()
    {
        DisableSpring();
        transform.localPosition = Vector3.zero;
    }
}
