/*
 * Shows another player's profile: level and experience bar, name and flag, ranking tier, win
 * statistics, 1-on-1 winnings and the latest completed achievements. SetPlayer has to be called
 * before the panel opens, because OnIn reads m_bowlingPlayer straight away for every section. The
 * picture starts as the default texture, and OnUpdate swaps in the player's own texture once it
 * has arrived. Achievement slots are cloned from a hidden template into a grid. Each slot's icon
 * download key is kept, so closing the panel or rebuilding the slots stops those downloads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupFriendProfile : UIPopupPanel
{
    public UITexture texProfile;
    public UILabel labelLevel;
    public UISprite spriteExp;
    public UITexture texFlag;
    public UILabel labelGameID;
    public GameObject btnAddFriend;



    public UISprite spriteTier;
    public UILabel labelRankNumber;
    public GameObject goUnranked;

    public UISprite spriteGrade;
    public UILabel labelPlayerStat;
    public UILabel labelWinStreak;
    public UILabel label1on1Stat;

    public AudioClip openAudioClip;



    public UILabel labelLatestAchievements;
    public GameObject achievementOriginalSlot;
    public UIGrid achievementUiGrid;

    ///////////////////////////////////////////////////////////////////////////////////////////

    private bool m_isLoadProfile;
    /// <summary>
    /// Player whose profile is shown; set by SetPlayer and read by every update method and by the
    /// add-friend handlers.
    /// </summary>
    private BowlingPlayer m_bowlingPlayer;

    /// <summary>
    /// Download keys of the achievement icons requested by this panel, which
    /// StopAllAchievementIconWWW uses to stop them.
    /// </summary>
    private List<string> m_listAchievementIconKey = new List<string>();
    /// <summary>
    /// Cloned slot objects under the grid; ClearSlot destroys them before new ones are built.
    /// </summary>
    private List<GameObject> m_listSlots = new List<GameObject>();
    ///////////////////////////////////////////////////////////////////////////////////////////

    protected override void OnIn(bool isFirstCall)
    {
        if (isFirstCall)
        {
            UIEventListener.Get(btnAddFriend).onClick = OnClickFunction;
            UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
        }

        UpdateProfile();
        UpdatePlayerStat();
        Update1on1Stat();
        UpdateAchievement(isFirstCall);

        // NOTE : 게임중에는 오디오 정지
        if (PhaseManager.Instance.CurrentPhase != CommonDefine.Phase.Game)
        {
            AudioManager.Instance.PlayAudioClip(openAudioClip);
        }
    }

    protected override void OnUpdate()
    {
        // Polled every update because the profile texture may still be loading when the panel
        // opens; the flag in UpdateProfileTexture limits the assignment to once.
        UpdateProfileTexture();
    }

    protected override void OnOut()
    {
        // Stops any icon downloads this panel started that are still tracked.
        StopAllAchievementIconWWW();
    }

    //##########################################################################################################

    private void UpdateProfile()
    {
        // Resetting the flag lets UpdateProfileTexture replace the default picture again for the
        // player given by the latest SetPlayer.
        m_isLoadProfile = false;
        texProfile.mainTexture = AccountInfoManager.Instance.DefaultProfileTexture;

        labelLevel.text = m_bowlingPlayer.Level.ToString();
        // Fraction of the bar to fill: Exp 150 of MaxExp 200 gives 0.75, and Exp above MaxExp
        // clamps to 1.
        spriteExp.fillAmount = Mathf.Clamp01((float)m_bowlingPlayer.Exp / (float)m_bowlingPlayer.MaxExp);

        labelGameID.text = Localization.instance.Get("PopupFriendProfile_GameID", UIUtility.SetLabelTextPossible(labelGameID, m_bowlingPlayer.Name, m_bowlingPlayer.UID));
        texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(m_bowlingPlayer.CountryCode);

        // The add-friend button shows only for players who are neither friends nor already
        // invited.
        if(FriendManager.Instance.IsFriend(m_bowlingPlayer.PID) || FriendManager.Instance.IsInvited(m_bowlingPlayer.PID))
        {
            btnAddFriend.SetActive(false);
        }
        else
        {
            btnAddFriend.SetActive(true);
        }

        spriteTier.spriteName = RankManager.Instance.GetTierSpriteName(m_bowlingPlayer.RankingTier);
        // The tier sprite and the unranked marker are exclusive, so exactly one of them is active.
        spriteTier.gameObject.SetActive(RankManager.UnrankedTier != m_bowlingPlayer.RankingTier);

        goUnranked.SetActive(RankManager.UnrankedTier == m_bowlingPlayer.RankingTier);

        // Only the top tier shows a numeric rank position.
        if(m_bowlingPlayer.RankingTier == RankManager.TopTier)
        {
            labelRankNumber.gameObject.SetActive(true);

            labelRankNumber.text = CommonDefine.NumberToRankString(m_bowlingPlayer.Ranking);
        }
        else
        {
            labelRankNumber.gameObject.SetActive(false);
        }
    }

    private void UpdatePlayerStat()
    {
        spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(AccountInfoManager.Instance.GetUserGrade(m_bowlingPlayer.Chip));
        labelPlayerStat.text = Localization.instance.Get("PopupFriendProfile_PlayerStat", m_bowlingPlayer.WinCount, m_bowlingPlayer.PlayCount, m_bowlingPlayer.WinPercent);

        labelWinStreak.text = m_bowlingPlayer.MaxWinStreak.ToString();
    }

    private void Update1on1Stat()
    {
        label1on1Stat.text = Localization.instance.Get("PopupFriendProfile_1on1Stat", m_bowlingPlayer.TotalWinningChip);
    }

    private void UpdateProfileTexture()
    {
        if (!m_isLoadProfile && m_bowlingPlayer.ProfileTexture != null)
        {
            texProfile.mainTexture = m_bowlingPlayer.ProfileTexture;
            m_isLoadProfile = true;
        }
    }

    private void UpdateAchievement(bool isFirstCall)
    {
        labelLatestAchievements.text = Localization.instance.Get("PopupFriendProfile_Achievement", AchievementManager.Instance.OpponentClearCount, AchievementInfoManager.Instance.AchievementCount);

        if (isFirstCall)
        {
            // The template stays inactive so it is never laid out in the grid; MakeAchievementSlot
            // activates each clone on its own.
            achievementOriginalSlot.SetActive(false);
        }

        // Old slots are removed before rebuilding, so reopening the panel does not stack duplicate
        // slots.
        ClearSlot();

        // NOTE : 최근 완료 업적 리스트
        AchievementInfo[] achievementInfo = AchievementManager.Instance.GetOpponentLatestCompleteInfo();
        // With no completed achievements the grid is left empty and not repositioned.
        if (achievementInfo.Length == 0)
        {
            return;
        }

        foreach (AchievementInfo eachInfo in achievementInfo)
        {
            MakeAchievementSlot(eachInfo);
        }

        achievementUiGrid.sorted = false;
        achievementUiGrid.Reposition();
    }

    private void ClearSlot()
    {
        // NOTE : 업적 슬롯 제거
        StopAllAchievementIconWWW();

        foreach (GameObject go in m_listSlots)
        {
            // DestroyImmediate removes the slots at once, before new clones are added under the
            // same grid during this call.
            DestroyImmediate(go);
        }

        m_listSlots.Clear();
    }

    private void StopAllAchievementIconWWW()
    {
        foreach (string key in m_listAchievementIconKey)
        {
            WWWManager.Instance.StopWWW(key);
        }

        // Clearing the keys keeps the same downloads from being stopped again on a later call.
        m_listAchievementIconKey.Clear();
    }

    private void MakeAchievementSlot(AchievementInfo info)
    {
        GameObject slotObject = Instantiate(achievementOriginalSlot) as GameObject;
        // The clone has to be switched on because the template it copies was deactivated.
        slotObject.SetActive(true);

        PanelPopupFriendProfileAchievementSlot panelSlot = slotObject.GetComponent<PanelPopupFriendProfileAchievementSlot>();

        Utility.SetParentSaveChildLocalTranform(achievementUiGrid.transform, slotObject.transform);

        // NOTE : 동일한 URL에 대하여는 같은 키가 생성되므로, 여러번 호출되더라도 한번만 요청한다.
        m_listAchievementIconKey.Add(WWWManager.MakePrivateKey(info.iconUrl));

        // The key is recorded before Play starts the download, so StopAllAchievementIconWWW can
        // cancel it.
        panelSlot.Play(info);

        m_listSlots.Add(slotObject);
    }

    public void SetPlayer(BowlingPlayer bowlingPlayer)
    {
        m_bowlingPlayer = bowlingPlayer;
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnAddFriend)
        {
            // Sends the invite and registers OnAddFriendRequest as PopupUI's add-friend delegate;
            // the button stays visible until that delegate runs.
            BKNetwork.Instance.InviteInGameFriendReq(m_bowlingPlayer.PID);
            PopupUI.Instance.SetAddFriendRequestDelegate(OnAddFriendRequest);
        }
    }
    void OnAddFriendRequest()
    {
        // Marking the player as invited locally keeps the button hidden the next time
        // UpdateProfile checks IsInvited.
        FriendManager.Instance.InvitedFriend(m_bowlingPlayer.PID);
        btnAddFriend.SetActive(false);
    }
}
