/*
 * Shows a grade promotion. SetChangeGrade stores the old and new grades, and OnIn turns them into
 * two grade sprites and the new grade's name each time the popup opens. The OK button closes it.
 */
using UnityEngine;

/// <summary>
/// Promotion to a higher chip grade. SetChangeGrade must be called before the popup opens.
/// </summary>
public class PanelPopupRankUp : UIPopupPanel
{
    public UISprite spriteGradeFrom;
    public UISprite spriteGradeTo;
    public UILabel labelGradeTo;

    public GameObject btnOK;

    private CommonDefine.UserGrade m_from;
    private CommonDefine.UserGrade m_to;

    //#################################################################################################################################################

    void Awake()
    {
        UIEventListener.Get(btnOK).onClick = OnClickFunction;
    }

    /// <summary>
    /// Reads the grades stored by SetChangeGrade. If it runs before that call, both fields hold the
    /// enum's default value.
    /// </summary>
    protected override void OnIn(bool isFirstCall)
    {
        spriteGradeFrom.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(m_from);
        spriteGradeTo.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(m_to);
        labelGradeTo.text = AccountInfoManager.Instance.GetGradeName(m_to);
    }

    public void SetChangeGrade(CommonDefine.UserGrade from, CommonDefine.UserGrade to)
    {
        m_from = from;
        m_to = to;
    }

    //#################################################################################################################################################

    void OnClickFunction(GameObject go)
    {
        if (go == btnOK)
        {
            Out();
        }
    }
}
