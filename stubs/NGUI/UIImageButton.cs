// Replacement for the NGUI toolkit: UIImageButton, a button that shows its normal or pressed sprite on the target sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void OnEnable()
    {
        if (target != null) target.spriteName = normalSprite;
    }

    void OnPress(bool pressed)
    {
        if (target != null) target.spriteName = pressed ? pressedSprite : normalSprite;
    }
}
