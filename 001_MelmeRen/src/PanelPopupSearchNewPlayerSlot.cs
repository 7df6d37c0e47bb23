using UnityEngine;
using MelmeRen;

/// <summary>
/// One player found by PanelPopupSearchNew, with a button sending a friend request.
/// </summary>
public class PanelPopupSearchNewPlayerSlot : MonoBehaviour
{
    public UILabel labelName;
    public GameObject btnAddFriend;

    private CSearchPlayerInfo m_info;
    private PanelPopupSearchNew m_owner;

    void Awake()
    {
        UIEventListener.Get(btnAddFriend).onClick = OnClickFunction;
    }

    public void Play(CSearchPlayerInfo info, PanelPopupSearchNew owner)
    {
        m_info = info;
        m_owner = owner;

        labelName.text = UIUtility.SetLabelTextPossible(labelName, info.Nick, info.UserUID);

        // No request to oneself, to a friend, or to a player already asked.
        btnAddFriend.SetActive(info.UserPID != AccountManager.Instance.PID &&
                               !FriendManager.Instance.IsFriend(info.UserPID) &&
                               !FriendManager.Instance.IsInvited(info.UserPID));

        // The uid is the grid's sort key.
        name = info.UserUID;
    }

    /// <summary>
    /// The button is hidden only when the server answers through the delegate, as in
    /// PanelPopupFriendProfile.
    /// </summary>
    void OnClickFunction(GameObject go)
    {
        if (go == btnAddFriend)
        {
            m_owner.AddUserName = m_info.Nick;
            PopupUI.Instance.SetAddFriendRequestDelegate(OnAddFriendRequest);
            BKNetwork.Instance.InviteInGameFriendReq(m_info.UserPID);
        }
    }

    void OnAddFriendRequest()
    {
        FriendManager.Instance.InvitedFriend(m_info.UserPID);
        btnAddFriend.SetActive(false);
    }
}
