/*
 * Splits one game result between two player views by the sign of isWin. A positive value is a win
 * for the user, a negative value is a win for the rival, and zero is a draw for both.
 */
using UnityEngine;

public class PanelPopupMyProfileLastGameRecordSlot : MonoBehaviour
{
    public PanelPopupMyProfileLastGameRecordSlotPlayer myPlayer;
    public PanelPopupMyProfileLastGameRecordSlotPlayer rivalPlayer;

    public void Play(AccountStatisticsManager.LatestGameInfo info)
    {
        myPlayer.Play(true, info.isWin > 0, (info.isWin == 0), AccountManager.Instance.IsFacebookLogin, AccountManager.Instance.FacebookID, AccountManager.Instance.Name);
        rivalPlayer.Play(false, info.isWin < 0, (info.isWin == 0), info.isFacebookLogin, info.facebookId, info.name);
    }
}
