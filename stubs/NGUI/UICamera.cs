// Replacement for the NGUI toolkit: UICamera, the cameras that see the UI, and a raycast through them.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static List<UICamera> mList = new List<UICamera>();

    void OnEnable()
    {
        mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    /// <summary>
    /// Casts a ray from the screen position through each UI camera; true with the first hit.
    /// </summary>
    public static bool Raycast(Vector3 inPos, out RaycastHit hit)
    {
        foreach (UICamera uiCamera in mList)
        {
            Camera cam = uiCamera.GetComponent<Camera>();
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(inPos), out hit)) return true;
        }
        hit = new RaycastHit();
        return false;
    }
}
