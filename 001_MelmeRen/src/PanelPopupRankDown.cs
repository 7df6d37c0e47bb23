using UnityEngine;

/// <summary>
/// Tells the player that the chip grade fell; shows the grade held now.
/// </summary>
public class PanelPopupRankDown : UIPopupPanel
{
    public UISprite spriteGrade;
    public UILabel labelGrade;

    public GameObject btnOK;

    //#################################################################################################################################################

    void Awake()
    {
        UIEventListener.Get(btnOK).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        CommonDefine.UserGrade userGrade = AccountManager.Instance.CurrentUserGrade;

        spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(userGrade);
        labelGrade.text = AccountInfoManager.Instance.GetGradeName(userGrade);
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
