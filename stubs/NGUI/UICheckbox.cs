// Replacement for the NGUI toolkit: UICheckbox, a click toggles it and a change of state is told to onStateChange.
using System;
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public Action<bool> onStateChange;

    /// <summary>The group: checking one checkbox unchecks the others with the same root (under it or beside it).</summary>
    public Transform radioButtonRoot;

    bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            if (value && radioButtonRoot != null)
                foreach (UICheckbox cb in (radioButtonRoot.parent ?? radioButtonRoot).GetComponentsInChildren<UICheckbox>(true))
                    if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.isChecked = false;
            mChecked = value;
            if (onStateChange != null) onStateChange(value);
        }
    }

    void OnClick()
    {
        // A click on the checked member of a group changes nothing.
        if (enabled && !(mChecked && radioButtonRoot != null)) isChecked = !isChecked;
    }
}
