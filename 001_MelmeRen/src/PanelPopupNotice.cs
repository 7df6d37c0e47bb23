/*
 * Shows a notice image set by SetTexture. The go button hands the stored move target to the main
 * menu phase and closes the popup, but does nothing when the target is Invalid.
 */
using UnityEngine;

public class PanelPopupNotice : UIPopupPanel
{
    public GameObject btnGo;
    public UITexture texNotice;

    private CommonDefine.NoticeMove m_noticeMove;


    void Awake()
    {
        UIEventListener.Get(btnGo).onClick = OnClickFunction;
    }

    public void SetTexture(Texture tex, CommonDefine.NoticeMove noticeMove)
    {
        texNotice.mainTexture = tex;
        m_noticeMove = noticeMove;
    }

    private void OnClickFunction(GameObject go)
    {
        if (go == btnGo)
        {
            if (m_noticeMove != CommonDefine.NoticeMove.Invalid)
            {
                PhaseMainmenu.SetNoticeMove(m_noticeMove);

                Out();
            }
        }
    }
}
