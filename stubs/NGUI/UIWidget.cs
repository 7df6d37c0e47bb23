// Replacement for the NGUI toolkit: UIWidget, the base of the label, sprite and texture widgets.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
}
