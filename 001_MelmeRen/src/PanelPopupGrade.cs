/*
 * Shows the player's current grade and chip count. A balloon is placed along a bar according to
 * how far the chips reach across the Bronze to RoyalDiamond grade range, and OK closes the popup.
 */
using UnityEngine;

public class PanelPopupGrade : UIPopupPanel
{
    public UISprite spriteGrade;
    public UILabel labelGrade;
    public UILabel labelChip;

    public Transform chipBalloonObject;
    public Transform chipBalloonStartPosition;
    public Transform chipBalloonEndPosition;

    public GameObject btnOK;

    //#################################################################################################################################################

    void Awake()
    {
        UIEventListener.Get(btnOK).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // The grade is read from the account here, not computed from the chip count.
        CommonDefine.UserGrade userGrade = AccountManager.Instance.CurrentUserGrade;

        spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(userGrade);
        labelGrade.text = AccountInfoManager.Instance.GetGradeName(userGrade);
        labelChip.text = Localization.instance.Get("Number", AccountManager.Instance.Chip);

        float percent = AccountInfoManager.Instance.GetGradeGauge01(AccountManager.Instance.Chip, CommonDefine.UserGrade.Bronze, CommonDefine.UserGrade.RoyalDiamond);

        // Linear interpolation between the two markers' world x positions: start 0, end 2 and
        // percent 0.25 give x = 0.5.
        float xPosition = ((chipBalloonEndPosition.position.x - chipBalloonStartPosition.position.x) * percent) + chipBalloonStartPosition.position.x;
        // Only x moves; the balloon keeps its own y and z.
        chipBalloonObject.position = new Vector3(xPosition, chipBalloonObject.position.y, chipBalloonObject.position.z);
    }

    //#################################################################################################################################################

    void OnClickFunction(GameObject go)
    {
        if(go == btnOK)
        {
            Out();
        }
    }
}
