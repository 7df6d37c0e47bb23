/*
 * Places the chip balloon between two marker positions in proportion to the chip gauge from the
 * Bronze grade to the RoyalDiamond grade, and prints the chip count. For example, a gauge of 0.25
 * puts the balloon a quarter of the way from start to end.
 */
using UnityEngine;

public class PanelPopupMyProfileGrade : MonoBehaviour
{
    public Transform chipBalloonObject;
    public Transform chipBalloonStartPosition;
    public Transform chipBalloonEndPosition;

    public UILabel labelChip;

    public void Play()
    {
        float progress = AccountInfoManager.Instance.GetGradeGauge01(AccountManager.Instance.Chip, CommonDefine.UserGrade.Bronze, CommonDefine.UserGrade.RoyalDiamond);

        chipBalloonObject.localPosition = (chipBalloonEndPosition.localPosition - chipBalloonStartPosition.localPosition) * progress + chipBalloonStartPosition.localPosition;
        labelChip.text = Localization.instance.Get("Number", AccountManager.Instance.Chip);
    }
}
