// Replacement for the NGUI toolkit: UIPanel, the widgets' panel.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// Panels here do not clip, so every point is visible.
    /// </summary>
    public bool IsVisible(Vector3 worldPos)
    {
        return true;
    }
}
