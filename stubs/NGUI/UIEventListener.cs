// Replacement for the NGUI toolkit: UIEventListener, hands a touch's OnClick/OnPress messages to the delegates the game sets.
using System;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
    public Action<GameObject> onClick;
    public Action<GameObject, bool> onPress;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    void OnPress(bool isPressed)
    {
        if (onPress != null) onPress(gameObject, isPressed);
    }
}
