// Replacement for the NGUI toolkit: UIFont, a font with its spacing.
using UnityEngine;

public class UIFont : MonoBehaviour
{
    public Font dynamicFont;
    public int horizontalSpacing;
    public int verticalSpacing;
}
