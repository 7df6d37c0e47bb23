// Replacement for the NGUI toolkit: UILabel, a line of text (the screen prints its text).
using UnityEngine;

public class UILabel : UIWidget
{
    /// <summary>
    /// The current font's scale, set for each language.
    /// </summary>
    public static float ms_scaleFactor = 1f;

    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>
    /// The printed size in units of the font size. There are no font metrics here: a glyph is
    /// taken as half as wide as a line is high.
    /// </summary>
    public Vector2 relativeSize
    {
        get
        {
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = System.Math.Max(longest, line.Length);
            }
            return new Vector2(longest * 0.5f, lines.Length);
        }
    }

    /// <summary>
    /// The printed width in pixels: relative width times the label's scale and the font scale.
    /// </summary>
    public static float TextWidth(UILabel label)
    {
        return label.relativeSize.x * label.transform.localScale.x * ms_scaleFactor;
    }
}
