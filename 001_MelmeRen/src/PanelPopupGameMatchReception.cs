/*
 * Popup for a friend-match invitation that was received or cancelled; it shows the opponent's
 * name. OK leaves the lane during networked modes and returns to the main menu. Close refuses a
 * pending invitation through the server, or clears a cancelled one, and then closes. Both button
 * handlers are bound once in Awake.
 */
using UnityEngine;

public class PanelPopupGameMatchReception : UIPopupPanel
{
    public GameObject btnOk;
    public GameObject btnClose;
    public UILabel labelText;


    //#################################################################################################################################################
    void Awake()
    {
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
        UIEventListener.Get(btnClose).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        PlayWithFriendManager.OpponentInfo info = PlayWithFriendManager.Instance.ReceiveOpponentInfo;

        // A pending invitation takes precedence; the cancelled one is used only when none is
        // pending.
        if(info == null)
        {
            info = PlayWithFriendManager.Instance.CancelOpponentInfo;
        }

        if(info == null)
        {
            // With neither invitation present there is no name to show, so the popup closes at
            // once.
            Out();
            return;
        }

        labelText.text = Localization.instance.Get("PanelPopupGameMatchReception_LabelGameMatchPlayer", info.name);
    }

    //#################################################################################################################################################

    private void PlayGameMatch()
    {
        // Only these two modes call LeaveLane before the phase change.
        if(GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.MultiPvP || GameManager.Instance.CurrentGameMode == CommonDefine.GameMode.PlayWithFriends)
        {
            BKNetwork.Instance.LeaveLane();
        }

        PhaseManager.Instance.ChangePhase(CommonDefine.Phase.Mainmenu);
    }

    private void Close()
    {
        //친선 매칭이 성립되지 않고 수신 팝업이 나올 때는 거절로,
        // 친선 매칭이 성립되고 수신 팝업이 나올 때는 거절 팝업이 나와야한다.
        PlayWithFriendManager.OpponentInfo info = PlayWithFriendManager.Instance.ReceiveOpponentInfo;
        if(info != null)
        {
            // The refusal carries the server and stage IDs stored with the received invitation;
            // after it, the local invitation state is cleared.
            BKNetwork.Instance.RefuseFriendBattleReq(info.uid, PlayWithFriendManager.Instance.ReceiveServerID, PlayWithFriendManager.Instance.ReceiveStageID);

            PlayWithFriendManager.Instance.RefuseRecieveFriendBattle();
        }
        else
        {
            PlayWithFriendManager.Instance.CancelFriendBattle();
        }

        Out();
    }

    //#################################################################################################################################################

    void OnClickFunction(GameObject go)
    {
        if(btnOk == go)
        {
            PlayGameMatch();
        }
        else if(btnClose == go)
        {
            Close();
        }


    }

    //#################################################################################################################################################

}
