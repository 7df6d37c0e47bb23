/*
 * Applies one language's font settings to every listed UIFont, taking the font name, spacing and
 * label scale from the same index of parallel arrays.
 */
using UnityEngine;

[System.Serializable]
public class sLocalInfo
{
    public UIFont[] arrUiFont;
    public string[] arrFontName;
    public Vector2[] arrSpace;
	public float[] arrFontScaleRev;
	
    public void SetLocal(int iIndex)
    {
        // A font missing from Resources/Fonts ends the call with nothing changed; spacing
        // components are truncated to integers.
        Font fontTemp = Resources.Load("Fonts/" + arrFontName[iIndex]) as Font;
        if (null == fontTemp)
        {
            return;
        }

        int iSize = arrUiFont.Length;
        UIFont tUIFontTemp;

        for (int iLoop = 0; iLoop < iSize; iLoop++)
        {
            tUIFontTemp = arrUiFont[iLoop];
            tUIFontTemp.dynamicFont = fontTemp;

            tUIFontTemp.verticalSpacing = (int)arrSpace[iIndex].y;
            tUIFontTemp.horizontalSpacing = (int)arrSpace[iIndex].x;

            UILabel.ms_scaleFactor = arrFontScaleRev[iIndex];
        }
    }
}
