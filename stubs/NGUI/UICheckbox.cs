// Replacement for the NGUI toolkit: UICheckbox, a click toggles it and a change of state is told to onStateChange.
using System;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public Action<bool> onStateChange;

    bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
        }
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }
}
