/*
 * Debug GUI laid out on a 320x480 reference canvas and scaled to the real screen. A toggle button
 * shows or hides the current hurdle set ID and a 4x6 grid of buttons that load hurdle sets 0 to
 * 23.
 */
using UnityEngine;

public class testHurdleSet : MonoBehaviour
{
    private bool m_isUIOnOff;
    private float originalWidth = 320;
    private float originalHeight = 480;

	// Use this for initialization
	void Start ()
    {
		m_isUIOnOff = false;
	}
    void OnGUI()
    {
        // Per-axis scale factors. For example, a 640x960 screen gives (2, 2), so every reference
        // rect is drawn twice as large.
        Vector2 resizeScale = new Vector2(Screen.width / originalWidth, Screen.height / originalHeight);
        // substitute matrix - only scale is altered from standard
        Matrix4x4 newMat = Matrix4x4.identity;
        newMat.SetTRS( new Vector3(1, 1, 1), Quaternion.identity, new Vector3(resizeScale.x, resizeScale.y, 1));
        GUI.matrix = newMat;

        var posX = 0;
        var posY = 200;
        var sizeX = 50;
        var sizeY = 30;

        if (GUI.Button (new Rect (150, 430, 70, 50), "HurdleUI\nOn Off"))
        {
            m_isUIOnOff = !m_isUIOnOff;
        }

        if (m_isUIOnOff)
        {
            GUI.Label(new Rect(posX, posY, 300, 300), string.Format("HurdleSet : {0}", HurdleSetManager.Instance.CurrentHurdleID));
            posY += 20;

            int index = 0;
            // Rows j and columns i give index = j*4 + i. For example, the first button of the
            // second row loads set 4.
            for (int j = 0; j < 6; j++)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (GUI.Button(new Rect(posX + (i * sizeX), posY + (j * sizeY), sizeX, sizeY), index.ToString()))
                    {
                        HurdleSetManager.Instance.LoadHurdleSet(index);
                        BowlingPlayRecorder.Instance.NoSaveData();

                    }
                    ++index;
                }
            }
        }
    }
}
