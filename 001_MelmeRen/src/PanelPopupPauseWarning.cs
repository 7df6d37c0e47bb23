/*
 * Same leave-game flow as the pause popup, but without tap-to-close. The leave button calls the
 * delegate set by SetLeaveGameDelegate and does nothing when none is set.
 */
using UnityEngine;

public class PanelPopupPauseWarning : UIPopupPanel
{
    public delegate void LeaveGameDelegate();

    public GameObject btnLeaveGame;

    private LeaveGameDelegate m_leaveGameDelegate;

    void Awake()
    {
        UIEventListener.Get(btnLeaveGame).onClick = OnClickFunction;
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
