// Replacement for the NGUI toolkit: UIInput, a text field; typed text arrives as the OnInputText message (the Player's "type"), which focuses the field, sets the text and submits it.
using System;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public Action<string> onSubmit;

    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    /// <summary>
    /// The field keeps the focus from its first typing until it is hidden.
    /// </summary>
    public bool selected { get; private set; }

    void OnInputText(string typed)
    {
        selected = true;
        text = typed;
        if (onSubmit != null) onSubmit(mText);
    }

    void OnDisable()
    {
        selected = false;
    }
}
