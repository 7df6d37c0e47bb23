/*
 * A tap anywhere on this pause popup closes it. The leave button only invokes the delegate given
 * to SetLeaveGameDelegate, if one is set, and does not close the popup itself.
 */
using UnityEngine;

public class PanelPopupPause : UIPopupPanel
{
    public delegate void LeaveGameDelegate();

    public GameObject btnLeaveGame;

    private LeaveGameDelegate m_leaveGameDelegate;

    void Awake()
    {
        UIEventListener.Get(btnLeaveGame).onClick = OnClickFunction;
        UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's resume: a touch on the panel
    }

    public void SetLeaveGameDelegate(LeaveGameDelegate leaveGameDelegate)
    {
        m_leaveGameDelegate = leaveGameDelegate;
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnLeaveGame)
        {
            if (m_leaveGameDelegate != null)
                m_leaveGameDelegate();
        }
    }
}
