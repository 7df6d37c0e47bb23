// Replacement for the NGUI toolkit: UICamera, the cameras that see the UI, and a raycast through them.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    static List<UICamera> mList = new List<UICamera>();

    /// <summary>
    /// The object a touch began on, set by the host while the touch is down (no camera sees the stand-in's UI).
    /// </summary>
    public static GameObject touchedObject;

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
        hit = new RaycastHit();
        if (touchedObject != null)
        {
            hit.transform = touchedObject.transform;
            return true;
        }
        foreach (UICamera uiCamera in mList)
        {
            Camera cam = uiCamera.GetComponent<Camera>();
            if (cam != null && Physics.Raycast(cam.ScreenPointToRay(inPos), out hit)) return true;
        }
        return false;
    }
}
