/*
 * Runs a two-tab reward popup. The free-chips tab shows collect, reward-video, Twitter-login and
 * wake-up-friend slots; the invite tab lists Facebook friends to invite, with milestone reward
 * slots. OnIn wires every button to OnClickFunction and subscribes to the collect-chip ack, the
 * Twitter events and the video-complete delegate, and OnOut removes the same handlers, so the two
 * must stay paired. Clicks send requests to network, ad and social managers, and their callbacks
 * update labels, play clips or re-run SelectTap to rebuild the visible tab. OnUpdate polls account
 * state each frame and redraws only when a cached value differs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PanelPopupRewardCenter : UIPopupPanel
{
    /// <summary>
    /// Upper bound on friend slots built by UpdateFriendList; friends beyond the first 50 left
    /// after filtering get no slot.
    /// </summary>
    private const int MaxInviteFriendSlotCount = 50;
    /// <summary>
    /// Length of both m_arrRewardPossible and m_arrInviteReward; OnUpdate and SelectTap loop up to
    /// it, so it must match the number of entries in the initializer.
    /// </summary>
    private const int InviteRewardCount = 6;

    /// <summary>
    /// Each value is cast to int and used as an index into animationNames, so the inspector array
    /// must list clips in this order: collect at 0, RisingChips5000 at 1, timer at 2, just-time at
    /// 3.
    /// </summary>
    private enum CollectButtonAnim
    {
        RisingChipsCollect = 0,
        RisingChips5000,
        RisingChipsTimer,
        RisingChipJustTime,
    };

    private enum TapType
    {
        GetFreeChips = 0,
        InviteFriends,
    }

    /// <summary>
    /// Remembers which video button started playback, because OnImpactVideoCompleted uses it to
    /// pick which server notify to send.
    /// </summary>
    private enum WatchVideoType
    {
        Chip = 0,
        Item,
    };


    public GameObject btnGetFreeChips = null;
    public UICheckbox checkboxGetFreeChips = null;
    public GameObject btnInviteFriends = null;
    public UICheckbox checkboxInviteFriends = null;
    public UIGrid getFreeChipsUiGrid = null;
    public GameObject slotCollect = null;
    public GameObject slotWatchVideo = null;
    public GameObject slotTwitterLogin = null;
    public GameObject slotWatchVideoItem = null;
    public GameObject slotWakeupFriend = null;
    public GameObject btnCollect = null;
    public Animation animCollect = null;
    /// <summary>
    /// Clip names indexed by CollectButtonAnim; needs at least four entries or the Play calls index
    /// out of range.
    /// </summary>
    public string[] animationNames = null;
    public GameObject goParticleCollect = null;
    public ParticleSystem particleCollect = null;
    public UILabel labelCollectChip = null;
    /// <summary>
    /// Shown when Collect is tapped while the account is outside collect time.
    /// </summary>
    public UIPopupPanel panelPopupWhyWait = null;
    /// <summary>
    /// Every clip here is started at once on each collect ack.
    /// </summary>
    public AudioClip[] collectAudioClips = null;
    public GameObject btnWatchVideo = null;
    public UILabel labelWatchVideo = null;
    public GameObject btnTwitterLogin = null;
    public UILabel labelTwitterLogin = null;
    public GameObject btnWatchVideoItem = null;
    public GameObject btnWakeupFriend = null;

    public GameObject goInviteFriendsBottom = null;
    public GameObject goInviteFriendsCountLabel = null;
    public GameObject goInviteFriendsCountLabelNoReward = null;
    public UILabel lblInviteCount = null;
    public UILabel lblInviteFacebookCount = null;
    /// <summary>
    /// Hidden template cloned for each milestone slot; friendOriginalSlot plays the same role for
    /// friend rows.
    /// </summary>
    public GameObject rewardOriginalSlot = null;
    public UIGrid rewardUiGrid = null;
    public GameObject friendOriginalSlot = null;
    public UIGrid friendUiGrid = null;
    public GameObject btnFacebookLogin = null;
    public GameObject btnSelectAll = null;
    public UICheckbox checkboxSelectAll = null;
    public GameObject btnInvite = null;

    private TapType m_tapType = TapType.GetFreeChips;
    /// <summary>
    /// Last collect-time state applied to the button; UpdateCollect compares it with AccountManager
    /// every frame so a clip is queued only on a change.
    /// </summary>
    private bool m_isInCollect;
    private WatchVideoType m_watchVideoRewardType;
    /// <summary>
    /// Cached invite count; OnUpdate redraws the count labels only when AccountManager's value
    /// differs from it.
    /// </summary>
    private int m_invitedCount;

    /// <summary>
    /// Live cloned friend slots; ClearFriendSlot destroys and empties them before each rebuild, and
    /// the invite and select-all actions iterate them.
    /// </summary>
    private List<GameObject> m_listFriendSlots = new List<GameObject>();
    private List<GameObject> m_listRewardSlots = new List<GameObject>();
    /// <summary>
    /// Last seen IsRewardPossible result per milestone, aligned by index with m_arrInviteReward; a
    /// change in any entry triggers UpdateReward.
    /// </summary>
    private bool[] m_arrRewardPossible = new bool[InviteRewardCount];
    /// <summary>
    /// Invite milestones in ascending order, paired by index with m_arrRewardPossible. UpdateReward
    /// lists the same six types separately, so both places must change together.
    /// </summary>
    private CommonDefine.RewardType[] m_arrInviteReward = new CommonDefine.RewardType[InviteRewardCount] { CommonDefine.RewardType.InviteFriends_3,
        CommonDefine.RewardType.InviteFriends_5, CommonDefine.RewardType.InviteFriends_10, CommonDefine.RewardType.InviteFriends_20,
        CommonDefine.RewardType.InviteFriends_30, CommonDefine.RewardType.InviteFriends_40 };




    /// <summary>
    /// Runs every time the popup opens. Click handlers are assigned with =, so repeated opens
    /// replace them rather than stack them, while the += subscriptions below depend on OnOut to
    /// remove them.
    /// </summary>
    protected override void OnIn(bool isFirstCall)
    {
        // Event Listener
        UIEventListener.Get(btnGetFreeChips).onClick = OnClickFunction;
        UIEventListener.Get(btnInviteFriends).onClick = OnClickFunction;
        UIEventListener.Get(btnCollect).onClick = OnClickFunction;
        UIEventListener.Get(btnWatchVideo).onClick = OnClickFunction;
        UIEventListener.Get(btnTwitterLogin).onClick = OnClickFunction;
        UIEventListener.Get(btnWatchVideoItem).onClick = OnClickFunction;
        UIEventListener.Get(btnWakeupFriend).onClick = OnClickFunction;

        UIEventListener.Get(btnFacebookLogin).onClick = OnClickFunction;
        UIEventListener.Get(btnSelectAll).onClick = OnClickFunction;
        UIEventListener.Get(btnInvite).onClick = OnClickFunction;
        UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel

        // Templates are hidden once; MakeFriendSlot and MakeRewardSlot activate each clone
        // themselves.
        if (isFirstCall)
        {
            // Disable origin slot
            rewardOriginalSlot.SetActive(false);
            friendOriginalSlot.SetActive(false);
        }

        // Add Server Ack
        BKNetwork.Instance.AddCollectChipAck(OnCollectChipAck);

        // Add twitter
        TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
        TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;
        TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;

        // Add Impact
        Applifier.VideoCompleteDelegate += OnImpactVideoCompleted;

        // 버튼 조정
        Utility.SetParentSaveChildLocalTranform(getFreeChipsUiGrid.transform, slotCollect.transform);
        Utility.SetParentSaveChildLocalTranform(getFreeChipsUiGrid.transform, slotWatchVideo.transform);
        Utility.SetParentSaveChildLocalTranform(getFreeChipsUiGrid.transform, slotTwitterLogin.transform);
        Utility.SetParentSaveChildLocalTranform(getFreeChipsUiGrid.transform, slotWatchVideoItem.transform);
        Utility.SetParentSaveChildLocalTranform(getFreeChipsUiGrid.transform, slotWakeupFriend.transform);
        getFreeChipsUiGrid.Reposition();

        // First Tap
        SelectTap(TapType.GetFreeChips);
    }

    /// <summary>
    /// Must remove exactly the handlers OnIn added, or a closed panel keeps receiving Twitter,
    /// video or collect callbacks.
    /// </summary>
    protected override void OnOut()
    {
        // Delete Server Ack
        BKNetwork.Instance.DeleteCollectChipAck(OnCollectChipAck);

        // Delete twitter
        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
        TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
        TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;

        // Delete Impact
        Applifier.VideoCompleteDelegate -= OnImpactVideoCompleted;
    }

    protected override void OnUpdate()
    {
        // Called every frame so the collect button follows the account's collect time while the
        // popup is open.
        UpdateCollect();

        // The count labels refresh only while rewards are enabled and the account count has moved;
        // for example, cached 4 with the account now at 5 sets the cache to 5 and redraws.
        if (ShardConfigInfo.Instance.CanRecvReward && (m_invitedCount != AccountManager.Instance.InviteFriendCount))
        {
            m_invitedCount = AccountManager.Instance.InviteFriendCount;
            UpdateInviteFriendCount();
        }

        if (ShardConfigInfo.Instance.CanRecvReward)
        {
            // Compares each milestone's current state with the cache. On the first mismatch it
            // stores that entry, rebuilds every reward slot and breaks, so further changes are
            // picked up on later frames.
            for (int i = 0; i < InviteRewardCount; i++)
            {
                AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(m_arrInviteReward[i]);
                if (AccountRewardManager.Instance.IsRewardPossible(rewardInfo.rewardType) != m_arrRewardPossible[i])
                {
                    m_arrRewardPossible[i] = AccountRewardManager.Instance.IsRewardPossible(rewardInfo.rewardType);
                    UpdateReward();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Called by each friend slot after a click. Select-all ends up checked only when every slot is
    /// selected, and it is also checked when there are no slots.
    /// </summary>
    public void CheckSelectAllInviteFriends()
    {
        bool isAllCheck = true;
        foreach (GameObject slot in m_listFriendSlots)
        {
            if (!slot.GetComponent<PanelPopupRewardCenterInviteFriendsSlot>().IsSelected)
                isAllCheck = false;
        }

        checkboxSelectAll.isChecked = isAllCheck;
    }


    /// <summary>
    /// Single click router for all buttons wired in OnIn; the sender is matched by reference.
    /// </summary>
    private void OnClickFunction (GameObject go)
    {
        if (go == btnGetFreeChips)
        {
            SelectTap(TapType.GetFreeChips);
        }
        else if (go == btnInviteFriends)
        {
            SelectTap(TapType.InviteFriends);
        }
        else if (go == btnCollect)
        {
            // Inside collect time the server is asked for the cooldown collect; otherwise a popup
            // explains the wait.
            if (m_isInCollect)
            {
                BKNetwork.Instance.CollectChipReq(CommonDefine.CollectType.After_CoolTime);
            }
            else
            {
                UIPopupPanelManager.PlayPopup(panelPopupWhyWait);
            }
        }
        else if (go == btnWatchVideo)
        {
            // Does nothing when no campaign is available. The reward type is stored before
            // playback so the completion callback knows what to claim.
            if (AdManager.Instance.APPLIFIER.IsCampaignsAvailable)
            {
                m_watchVideoRewardType = WatchVideoType.Chip;
                AdManager.Instance.APPLIFIER.ShowRewardVideo();
            }
        }
        else if (go == btnTwitterLogin)
        {
            TwitterBinding.showLoginDialog();
        }
        else if (go == btnWatchVideoItem)
        {
            if (AdManager.Instance.APPLIFIER.IsCampaignsAvailable)
            {
                m_watchVideoRewardType = WatchVideoType.Item;
                AdManager.Instance.APPLIFIER.ShowRewardVideo();
            }
        }
        else if (go == btnWakeupFriend)
        {
            PopupUI.Instance.OpenSleepFriendPopup();
        }
        else if (go == btnFacebookLogin)
        {
            FacebookManager.Instance.Login(OnFacebookLoginComplete);
        }
        else if (go == btnSelectAll)
        {
            // Copies the select-all checkbox state to every friend slot.
            SelectAll(checkboxSelectAll.isChecked);
        }
        else if (go == btnInvite)
        {
            // Gathers the Facebook IDs of selected slots; no invite is sent when none is selected.
            List<string> inviteList = new List<string>();
            foreach (GameObject inviteFriendSlot in m_listFriendSlots)
            {
                PanelPopupRewardCenterInviteFriendsSlot inviteFriendSlotComponent = inviteFriendSlot.GetComponent<PanelPopupRewardCenterInviteFriendsSlot>();
                if (inviteFriendSlotComponent.IsSelected)
                {
                    inviteList.Add(inviteFriendSlotComponent.FacebookID);
                }
            }

            if (inviteList.Count != 0)
            {
                FacebookManager.Instance.InviteFriend(Localization.instance.Get("FacebookInvite_Message1"), inviteList.ToArray(), OnInviteFriendComplete);
            }
        }
    }

    /// <summary>
    /// Ack for the collect request. Label text and clip depend on m_isInCollect when the ack
    /// arrives: true shows CollectingReward with the index-1 clip, false shows the cooldown-reset
    /// reward with the timer clip.
    /// </summary>
    private void OnCollectChipAck ()
    {
        if (m_isInCollect)
        {
            labelCollectChip.text = Localization.instance.Get("BtnOption_CollectChip", ShardConfigInfo.Instance.CollectingReward);
            animCollect.Play(animationNames[(int)CollectButtonAnim.RisingChips5000]);
        }
        else
        {
            labelCollectChip.text = Localization.instance.Get("BtnOption_CollectChip", ShardConfigInfo.Instance.CollectingCoolTimeResetReward);
            animCollect.Play(animationNames[(int)CollectButtonAnim.RisingChipsTimer]);
        }

        // The particle object is enabled here, and SelectTap hides it again on each tab change.
        goParticleCollect.SetActive(true);
        particleCollect.Play();

        foreach (AudioClip collectAudioClip in collectAudioClips)
        {
            AudioManager.Instance.PlayAudioClip(collectAudioClip);
        }
    }

    /// <summary>
    /// The slot hides and the server is notified only while the Twitter reward is still claimable,
    /// and a status post follows either way.
    /// </summary>
    private void OnTwitterLoginSucceeded(string username)
    {
        slotTwitterLogin.SetActive(false);

        if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
        {
            BKNetwork.Instance.NotifyTwitterLogin();
        }

        PostTwitterLogin();
    }

    /// <summary>
    /// Same reward notify as login success, but without posting a status.
    /// </summary>
    private void OnTwitterRequestSucceeded(object results)
    {
        slotTwitterLogin.SetActive(false);

        if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
        {
            BKNetwork.Instance.NotifyTwitterLogin();
        }
    }

    private void OnTwitterRequestFailed(string error)
    {
    }

    /// <summary>
    /// A successful login waits for the friend list before rebuilding the invite tab; a failure
    /// leaves the panel unchanged.
    /// </summary>
    private void OnFacebookLoginComplete(bool success)
    {
        if (success)
        {
            StartCoroutine(WaitFacebookFriendLoaded());
        }
    }

    /// <summary>
    /// Claims the reward type chosen by the last video click, and only for an unskipped video. The
    /// free-chips tab is rebuilt in both cases, which refreshes slot visibility and labels.
    /// </summary>
    private void OnImpactVideoCompleted (string rewardItemKey, bool skipped)
    {
        if (skipped == false)
        {
            switch (m_watchVideoRewardType)
            {
                case WatchVideoType.Chip:
                    BKNetwork.Instance.NotifyADReward();
                    break;
                case WatchVideoType.Item:
                    BKNetwork.Instance.NotifyADReward_CSItem();
                    break;
            }
        }

        SelectTap(TapType.GetFreeChips);
    }

    /// <summary>
    /// Rebuilds the friend list whatever success reports, then clears every selection;
    /// UpdateFriendList filters against AccountManager's invited list.
    /// </summary>
    private void OnInviteFriendComplete (bool success, string[] inviteIds)
    {
        UpdateFriendList();
        SelectAll(false);
    }

    /// <summary>
    /// Shows one tab and rebuilds its contents from current manager state. It is called on open, on
    /// tab clicks, after a video and after Facebook friends finish loading.
    /// </summary>
    private void SelectTap (TapType type)
    {
        m_tapType = type;

        switch (m_tapType)
        {
            case TapType.GetFreeChips:
                checkboxGetFreeChips.isChecked = true;
                checkboxInviteFriends.isChecked = false;

                // Both video slots need the server ad flag and an available campaign.
                bool canRecvVideoReward = (ShardConfigInfo.Instance.CanRecvAdReward && AdManager.Instance.APPLIFIER.IsCampaignsAvailable);
                slotCollect.SetActive(ShardConfigInfo.Instance.IsColletingOn);
                slotWatchVideo.SetActive(canRecvVideoReward);
                slotWatchVideoItem.SetActive(canRecvVideoReward);
                slotWakeupFriend.SetActive(ShardConfigInfo.Instance.CanRecvAdReward && AccountManager.Instance.IsFacebookLogin);

                // 트위터 버튼
                bool isTwitterLogin = TwitterBinding.isLoggedIn();

                // The Twitter slot shows while rewards are on, unless the user is logged in and
                // the reward is already used. For example, a logged-in user whose reward is still
                // possible keeps the slot, with the cost in its label.
                if (ShardConfigInfo.Instance.CanRecvReward)
                {
                    if (isTwitterLogin && !AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
                    {
                        slotTwitterLogin.SetActive(false);
                    }
                    else
                    {
                        slotTwitterLogin.SetActive(true);
                        AccountRewardInfo twitterLoginInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.TwitterLogin);
                        if (twitterLoginInfo != null)
                        {
                            labelTwitterLogin.text = Localization.instance.Get("PopupRewardCenter_TwitterLogin", twitterLoginInfo.rewardCost);
                        }
                    }
                }
                else
                {
                    slotTwitterLogin.SetActive(false);
                }

                goInviteFriendsBottom.SetActive(false);
                goParticleCollect.SetActive(false);

                if (canRecvVideoReward)
                {
                    AccountRewardInfo videoRewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.Advertisement);
                    if (videoRewardInfo != null)
                    {
                        labelWatchVideo.text = Localization.instance.Get("PopupRewardCenter_WatchVideo", videoRewardInfo.rewardCost);
                    }
                }

                // Passing true makes the just-time clip play at once instead of being queued
                // behind the current clip.
                UpdateCollectButton(AccountManager.Instance.IsInCollectTime, true);

                getFreeChipsUiGrid.Reposition();
                break;
            case TapType.InviteFriends:
                checkboxGetFreeChips.isChecked = false;
                checkboxInviteFriends.isChecked = true;

                slotCollect.SetActive(false);
                slotWatchVideo.SetActive(false);
                slotTwitterLogin.SetActive(false);
                slotWatchVideoItem.SetActive(false);
                slotWakeupFriend.SetActive(false);

                goInviteFriendsBottom.SetActive(true);
                // The login button is hidden once the account is logged in.
                if (AccountManager.Instance.IsFacebookLogin)
                {
                    btnFacebookLogin.SetActive(false);
                }

                bool canRecvFriendReward = ShardConfigInfo.Instance.CanRecvReward;
                goInviteFriendsCountLabel.SetActive(canRecvFriendReward);
                goInviteFriendsCountLabelNoReward.SetActive(!canRecvFriendReward);

                goParticleCollect.SetActive(false);

                // Snapshots the count and reward flags so OnUpdate reacts only to changes after
                // this point.
                m_invitedCount = AccountManager.Instance.InviteFriendCount;
                for (int i = 0; i < InviteRewardCount; i++)
                {
                    AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(m_arrInviteReward[i]);
                    m_arrRewardPossible[i] = AccountRewardManager.Instance.IsRewardPossible(rewardInfo.rewardType);
                }

                UpdateInviteFriendCount();
                if (canRecvFriendReward)
                {
                    UpdateReward();
                }

                UpdateFriendList();

                // The invite tab opens with every listed friend selected.
                checkboxSelectAll.isChecked = true;
                SelectAll(checkboxSelectAll.isChecked);
                break;
        }
    }

    private void UpdateCollect ()
    {
        if (m_isInCollect != AccountManager.Instance.IsInCollectTime)
        {
            UpdateCollectButton(AccountManager.Instance.IsInCollectTime, false);
        }
    }

    /// <summary>
    /// Stores the state, then picks a clip: in collect time the collect clip is queued; otherwise
    /// the just-time clip is played or queued depending on isChangeTap.
    /// </summary>
    private void UpdateCollectButton (bool isInCollect, bool isChangeTap)
    {
        m_isInCollect = isInCollect;

        if (m_isInCollect)
        {
            animCollect.PlayQueued(animationNames[(int)CollectButtonAnim.RisingChipsCollect]);
        }
        else
        {
            if (isChangeTap)
            {
                animCollect.Play(animationNames[(int)CollectButtonAnim.RisingChipJustTime]);
            }
            else
            {
                animCollect.PlayQueued(animationNames[(int)CollectButtonAnim.RisingChipJustTime]);
            }
        }
    }

    private void PostTwitterLogin ()
    {
        string message = Localization.instance.Get("PopupRewardCenter_TwitterLoginPost");
        TwitterBinding.postStatusUpdate (message);
    }

    /// <summary>
    /// The invited count is formatted through the Number key before being inserted; the second
    /// label shows the size of the app-friend list.
    /// </summary>
    private void UpdateInviteFriendCount ()
    {
        lblInviteCount.text = Localization.instance.Get("PlayWithFriends_InvitedCount", Localization.instance.Get("Number", m_invitedCount));
        lblInviteFacebookCount.text = Localization.instance.Get("PlayWithFriends_InvitedFacebookCount", FacebookManager.Instance.AppFriendList.Count);
    }

    /// <summary>
    /// Rebuilds friend slots from Facebook friends without the app, minus those already invited,
    /// capped at MaxInviteFriendSlotCount.
    /// </summary>
    private void UpdateFriendList ()
    {
        ClearFriendSlot();

        List<FacebookFriend> friendListNoApp = new List<FacebookFriend>(FacebookManager.Instance.NoAppFriendList);
        List<string> invitedList = new List<string>(AccountManager.Instance.InvitedFriendList);

        // Removes friends already invited; i-- re-examines the index that now holds the next
        // friend. Both lists are local copies, so the managers' own lists are left untouched.
        for (int i = 0; i < friendListNoApp.Count; i++)
        {
            for (int j = 0; j < invitedList.Count; j++)
            {
                // Each invited ID is consumed by its first match, so a friend ID listed twice is
                // dropped only once per matching invited entry.
                if (friendListNoApp[i].facebookId == invitedList[j])
                {
                    friendListNoApp.RemoveAt(i);
                    invitedList.RemoveAt(j);
                    i--;
                    break;
                }
            }
        }

        // For example, 70 remaining friends produce 50 slots.
        for (int i = 0; (i < friendListNoApp.Count) && (i < MaxInviteFriendSlotCount); i++)
        {
            MakeFriendSlot(friendListNoApp[i]);
        }

        // With sorted set, the NGUI grid orders children by name, and each friend slot is named
        // after its Facebook ID in Play.
        friendUiGrid.sorted = true;
        friendUiGrid.Reposition();
    }

    /// <summary>
    /// Rebuilds all six milestone slots; only the last two pass true for isAppFriendReward.
    /// </summary>
    private void UpdateReward ()
    {
        ClearRewardSlot();

        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_3), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_5), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_10), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_20), false);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_30), true);
        MakeRewardSlot(AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.InviteFriends_40), true);

        rewardUiGrid.sorted = true;
        rewardUiGrid.Reposition();
    }

    /// <summary>
    /// DestroyImmediate removes the slots at once, so a Reposition in the same frame sees only the
    /// new children.
    /// </summary>
    void ClearFriendSlot ()
    {
        foreach (GameObject obj in m_listFriendSlots)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }

        m_listFriendSlots.Clear();
    }

    void ClearRewardSlot ()
    {
        foreach (GameObject obj in m_listRewardSlots)
        {
            UnityEngine.Object.DestroyImmediate(obj);
        }

        m_listRewardSlots.Clear();
    }

    void MakeFriendSlot (FacebookFriend info)
    {
        // Cloned from the hidden template, activated, reparented under the grid, then given its
        // friend data and a back-reference to this panel for select-all syncing.
        GameObject newSlot = (GameObject)UnityEngine.Object.Instantiate(friendOriginalSlot);
        newSlot.SetActive(true);
        PanelPopupRewardCenterInviteFriendsSlot newSlotScript = newSlot.GetComponent<PanelPopupRewardCenterInviteFriendsSlot>();

        Utility.SetParentSaveChildLocalTranform(friendUiGrid.transform, newSlot.transform);
        newSlotScript.Play(info, this);
        m_listFriendSlots.Add(newSlot);
    }

    void MakeRewardSlot (AccountRewardInfo info, bool isAppFriendReward)
    {
        GameObject newSlot = (GameObject)GameObject.Instantiate(rewardOriginalSlot);
        newSlot.SetActive(true);
        PanelPlayWithFriendsInviteFriendsRewardSlot newSlotScript = newSlot.GetComponent<PanelPlayWithFriendsInviteFriendsRewardSlot>();

        Utility.SetParentSaveChildLocalTranform(rewardUiGrid.transform, newSlot.transform);
        newSlotScript.Play(info, isAppFriendReward);
        m_listRewardSlots.Add(newSlot);
    }

    void SelectAll (bool select)
    {
        foreach (GameObject slot in m_listFriendSlots)
        {
            slot.GetComponent<PanelPopupRewardCenterInviteFriendsSlot>().SetCheckbox(select);
        }
    }

    /// <summary>
    /// Checks the manager every 0.5 seconds until the friend list is loaded, then switches to the
    /// invite tab.
    /// </summary>
    IEnumerator WaitFacebookFriendLoaded ()
    {
        while (!FacebookManager.Instance.IsFriendListLoaded)
        {
            yield return new WaitForSeconds(0.5f);
        }

        SelectTap(TapType.InviteFriends);
    }
}
