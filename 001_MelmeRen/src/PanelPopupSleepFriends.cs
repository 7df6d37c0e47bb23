using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Facebook friends in the game who have not logged in for ShardConfig FriendQuiescenceDay days,
/// one at a time: "wake up" posts a feed on the friend's wall. A friend fed within FriendFeedDay
/// days is not offered again.
/// </summary>
public class PanelPopupSleepFriends : UIPopupPanel
{
    public UITexture texPicture;
    public UILabel labelName;
    public UILabel labelSleepDay;

    public GameObject btnWakeUp;
    public GameObject btnClose;

    private List<FriendInfo> m_listSleepFriend = new List<FriendInfo>();
    private FriendInfo m_info;

    void Awake()
    {
        UIEventListener.Get(btnWakeUp).onClick = OnClickFunction;
        UIEventListener.Get(btnClose).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        m_listSleepFriend.Clear();
        foreach (FriendInfo info in FriendManager.Instance.FriendInfos)
        {
            if (info.isFacebookLogin && info.isAccept && !info.isBlocked &&
                SleepDay(info) >= ShardConfigInfo.Instance.SleepUserDayCount &&
                FacebookManager.Instance.CanFeedToFriend(info.facebookId))
            {
                m_listSleepFriend.Add(info);
            }
        }

        ShowNextFriend();
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnWakeUp)
        {
            FacebookManager.Instance.Feed
            (
                Localization.instance.Get("SNSFeed_LinkURL"),
                Localization.instance.Get("SNSFeed_LinkName_WakeUpFriend"),
                Localization.instance.Get("SNSFeed_Description_WakeUpFriend", m_info.name),
                Localization.instance.Get("SNSFeed_PictureUrl"),
                m_info.facebookId,
                OnFacebookFeedComplete
            );
        }
        else if (go == btnClose)
        {
            Out();
        }
    }

    /// <summary>
    /// On failure the same friend stays so the player can retry.
    /// </summary>
    void OnFacebookFeedComplete(bool success)
    {
        if (success)
        {
            FacebookManager.Instance.Save_FeedDayToFriend(m_info.facebookId);
            BKNetwork.Instance.NotifyFacebookFeedMsg();

            ShowNextFriend();
        }
    }

    /// <summary>
    /// Takes the first friend left in the list; with none left the popup closes.
    /// </summary>
    void ShowNextFriend()
    {
        if (m_listSleepFriend.Count == 0)
        {
            Out();
            return;
        }

        m_info = m_listSleepFriend[0];
        m_listSleepFriend.RemoveAt(0);

        texPicture.mainTexture = AccountInfoManager.Instance.DefaultFacebookProfileTexture;
        FacebookManager.Instance.GetUserProfileTexture(m_info.facebookId, OnUserProfileTextureDelegate);
        labelName.text = m_info.name;
        labelSleepDay.text = Localization.instance.Get("PopupSleepFriends_SleepDay", SleepDay(m_info));
    }

    int SleepDay(FriendInfo info)
    {
        return (int)(DateTime.Now - info.lastLoginTime).TotalDays;
    }

    void OnUserProfileTextureDelegate(bool success, Texture2D texture)
    {
        if (success && texPicture != null)
        {
            texPicture.mainTexture = texture;
        }
    }
}
