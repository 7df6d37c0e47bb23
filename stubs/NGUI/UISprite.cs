// Replacement for the NGUI toolkit: UISprite, an atlas sprite named by spriteName (the screen prints the name).
using UnityEngine;

public class UISprite : UIWidget
{
    public string spriteName { get; set; }

    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// There is no atlas, so sprite sizes are unknown: only the position is snapped to whole pixels.
    /// </summary>
    public void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(pos.x), (float)System.Math.Round(pos.y), pos.z);
    }
}
