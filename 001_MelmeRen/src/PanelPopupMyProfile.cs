/*
 * Fills the player's profile popup from the account, ranking, statistics and achievement managers
 * each time it opens: OnIn runs one update pass per section, then lays out the table.
 * UpdateProfile records the Facebook login flag it drew with, and OnUpdate redraws the profile
 * section whenever the live flag differs. Achievement slots are clones of a hidden template placed
 * under a grid. The download key of each slot's icon is kept so ClearSlot and OnOut can stop
 * pending downloads. All buttons share one click handler, and a tap on the panel itself closes the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;



public class PanelPopupMyProfile : UIPopupPanel
{
    /// <summary>
    /// Sprite names for the leaderboard button: index 0 is its normal sprite, and index 1 serves as
    /// both the hover and the pressed sprite.
    /// </summary>
    private static string[] GameCenterIconName = { "GameCenter3", "GameCenter4" };


    #region SerializeField
    // 상단 Left Objects
    public UITexture texProfile;
    public UILabel labelLevel; // XX Level
    public UISprite spriteExp;
    public UITexture texFlag;
    public UILabel labelGameID; // XX Game ID
    public UILabel labelFacebookID; // XX Facebook ID

    // 상단 Right Objects
    public PanelPopupMyProfileRank panelPopupMyProfileRank;
    public UISprite spriteTier;
    public UILabel labelTotalWinningRankNumber; // 통산 XX위
    public GameObject goUnranked;
    public UILabel labelSingleRankNumber; // XX Rank : 1인

    // 중단 Left Objects
    public UILabel label1on1Stat; // total wins/ total played (win %)
    public UILabel label1on1StatWinStreak; // 00
    public UILabel label1on1StatTotalWinning; // 0000
    public UILabel labelTodayWinning; // 0000

    // 중단 Right Objects
    public PanelPopupGrade panelGrade;
    public GameObject btnGrade;
    public UISprite spriteGrade;
    public UILabel labelPlayerStat;

    // 하단
    public PanelPopupMyProfileLastGameRecord panelPopupMyProfileLastGameRecord;
    public GameObject btnLogin; // 페이스북 로그인 표시버튼
    public GameObject loginRewardObject;
    public UILabel labelLoginChip;
    public AudioClip openAudioClip;

    // 최신 업적 획득
    public UILabel labelLatestAchievements; // X/Y
    public GameObject achievementOriginalSlot;
    public UIGrid achievementUiGrid;

    // 더보기
    public GameObject btnMore; // Achievement UI를 열어준다.
    public GameObject btnGameCenter;
    public GameObject btnAchievement;
    public UIImageButton imgBtnGameCenter;
    public UITable uiTable;
    #endregion

    /// <summary>
    /// Login state captured by the last UpdateProfile; OnUpdate compares it with the live flag so
    /// the profile is redrawn only after a change.
    /// </summary>
    private bool m_isFacebookLogin;
    /// <summary>
    /// Download keys for the icons requested by the current achievement slots, built by
    /// WWWManager.MakePrivateKey from each icon URL; emptied whenever those downloads are stopped.
    /// </summary>
    private List<string> m_listAchievementIconKey = new List<string>();
    /// <summary>
    /// Cloned achievement slot objects owned by this panel; ClearSlot destroys and forgets them
    /// before a new set is built.
    /// </summary>
    private List<GameObject> m_listSlots = new List<GameObject>();


    void Awake()
    {
        // Every button goes to the same OnClickFunction, which tells them apart by object
        // reference.
        UIEventListener.Get(btnLogin).onClick = OnClickFunction;
        UIEventListener.Get(btnMore).onClick = OnClickFunction;
        UIEventListener.Get(btnGameCenter).onClick = OnClickFunction;
        UIEventListener.Get(btnGrade).onClick = OnClickFunction;
        UIEventListener.Get(btnAchievement).onClick = OnClickFunction;
        UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
    }

    protected override void OnIn(bool isFirstCall)
    {
        // Each pass overwrites its own widgets, so every open shows current data; isFirstCall only
        // matters for hiding the achievement template.
        UpdateProfile();
        UpdateGameCenterIcon();
        Update1on1Stat();
        UpdatePlayerStat();
        UpdateAchievement(isFirstCall);
        UpdateLastGameRecord();



        // The opening sound is skipped while the Game phase is running.
        if (PhaseManager.Instance.CurrentPhase != CommonDefine.Phase.Game)
            AudioManager.Instance.PlayAudioClip(openAudioClip);

        // Called after all passes so the table is laid out against the objects they switched on or
        // off.
        uiTable.Reposition();
    }

    protected override void OnUpdate()
    {
        // Picks up a login state change that happens while the popup is open and redraws only the
        // profile section.
        if (m_isFacebookLogin != AccountManager.Instance.IsFacebookLogin)
            UpdateProfile();
    }

    protected override void OnOut()
    {
        // Stops the icon downloads tracked for the current slots; the slot objects themselves stay
        // until the next ClearSlot.
        StopAllAchievementIconWWW();
    }

    private void UpdateProfile()
    {
        // Stored first so OnUpdate stops triggering once this redraw has run.
        m_isFacebookLogin = AccountManager.Instance.IsFacebookLogin;

        texProfile.mainTexture = AccountManager.Instance.ProfileTexture;
        labelLevel.text = AccountManager.Instance.Level.ToString();
        // Exp over MaxExp clamped to 0..1; e.g. 150 of 600 fills a quarter of the bar, and Exp
        // above MaxExp keeps it full.
        spriteExp.fillAmount = Mathf.Clamp01((float)AccountManager.Instance.Exp / (float)AccountManager.Instance.MaxExp);
        labelGameID.text = Localization.instance.Get("PopupMyProfile_GameID", AccountManager.Instance.UID); // XX Game ID에서 XX 부분
        texFlag.mainTexture = AccountInfoManager.LoadFlagTexture(AccountManager.Instance.CountryCode);

        // When logged in, the login button and reward hint are hidden and the label shows the
        // account name, passed through UIUtility.SetLabelTextPossible with the UID as the other
        // value.
        if (m_isFacebookLogin)
        {
            btnLogin.SetActive(false);
            loginRewardObject.SetActive(false);
            labelFacebookID.text = Localization.instance.Get("PopupMyProfile_FacebookID", UIUtility.SetLabelTextPossible(labelFacebookID, AccountManager.Instance.Name, AccountManager.Instance.UID));
        }
        else
        {
            btnLogin.SetActive(true);

            // The reward hint needs both the shard to allow rewards and an account that is not
            // already a Facebook account.
            if (ShardConfigInfo.Instance.CanRecvReward)
                loginRewardObject.SetActive(!AccountManager.Instance.IsFacebookAccount);
            else
                loginRewardObject.SetActive(false);

            labelFacebookID.text = AccountManager.Instance.FacebookID;

            AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLogin);
            // Only a chip-type reward shows its amount; a missing reward or another cost type
            // shows 0.
            int rewardChip = (rewardInfo != null && rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip) ? rewardInfo.rewardCost : 0;
            labelLoginChip.text = Localization.instance.Get("Number", rewardChip);
        }

        // Moves the marker along the multi-ranking progress bar; see PanelPopupMyProfileRank.
        panelPopupMyProfileRank.Play();

        {
            // Multi ranking: with no info, the tier sprite and the unranked marker are hidden and
            // the rank label shows a dash.
            MelmeRen.CRankingInfo myRankingInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);

            if (myRankingInfo == null)
            {
                this.spriteTier.gameObject.SetActive(false);
                goUnranked.SetActive(false);
                labelTotalWinningRankNumber.gameObject.SetActive(true);
                labelTotalWinningRankNumber.text = "-";
            }
            else
            {
                spriteTier.spriteName = RankManager.Instance.GetTierSpriteName(myRankingInfo.Tier);
                // Exactly one of the tier sprite and the unranked marker is shown, chosen by
                // whether the tier equals RankManager.UnrankedTier.
                this.spriteTier.gameObject.SetActive(RankManager.UnrankedTier != myRankingInfo.Tier);
                goUnranked.SetActive(RankManager.UnrankedTier == myRankingInfo.Tier);
                // The numeric overall rank appears only when RankManager reports a top tier; other
                // tiers show the sprite alone.
                if (RankManager.Instance.IsTopTier(MelmeRen.RankingType.Multi))
                {
                    labelTotalWinningRankNumber.gameObject.SetActive(true);
                    labelTotalWinningRankNumber.text = CommonDefine.NumberToRankString(myRankingInfo.Ranking);
                }
                else
                    labelTotalWinningRankNumber.gameObject.SetActive(false);
            }
        }

        {
            MelmeRen.CRankingInfo myRankingInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Single);
            // A missing info and a ranking of 0 both end up as a dash.
            int rankingNum = 0;

            if (myRankingInfo != null)
                rankingNum = myRankingInfo.Ranking;

            if (rankingNum == 0)
                labelSingleRankNumber.text = "-";
            else
                labelSingleRankNumber.text = CommonDefine.NumberToRankString(rankingNum);
        }
    }

    private void UpdateGameCenterIcon()
    {
        // The leaderboard button is always shown and the achievements button always hidden.
        this.btnGameCenter.SetActive(true);
        this.btnAchievement.SetActive(false);

        this.imgBtnGameCenter.normalSprite = GameCenterIconName[0];
        this.imgBtnGameCenter.hoverSprite = GameCenterIconName[1];
        this.imgBtnGameCenter.pressedSprite = GameCenterIconName[1];
    }

    private void UpdatePlayerStat()
    {
        spriteGrade.spriteName = AccountInfoManager.Instance.GetGradeSpriteName(AccountManager.Instance.CurrentUserGrade);
        // The arguments fill placeholders {0} to {13} of the PopupMyProfile_PlayerStat text in
        // this exact order. {3} is a localized name looked up by combo number, e.g. key
        // StrikeCombo_4 for a combo of 4.
        labelPlayerStat.text = Localization.instance.Get("PopupMyProfile_PlayerStat",
            GetPlayTimeText(AccountStatisticsManager.Instance.PlayTime),            //  {0}
            AccountStatisticsManager.Instance.StrikeCount,                          //  {1}
            AccountStatisticsManager.Instance.StrikeCombo,                          //  {2}
            Localization.instance.Get("StrikeCombo_" + AccountStatisticsManager.Instance.StrikeCombo), // {3}
            AccountStatisticsManager.Instance.SpareCount,                           //  {4}
            AccountStatisticsManager.Instance.Avg5FrameScore,                       //  {5}
            AccountStatisticsManager.Instance.Avg7FrameScore,                       //  {6}
            AccountStatisticsManager.Instance.Avg10FrameScore,                      //  {7}
            AccountStatisticsManager.Instance.HighScore5Frame,                      //  {8}
            AccountStatisticsManager.Instance.HighScore7Frame,                      //  {9}
            AccountStatisticsManager.Instance.HighScore10Frame,                     //  {10}
            AccountStatisticsManager.Instance.RematchCount,                         //  {11}
            AccountManager.Instance.Chip,                                           //  {12}
            AccountStatisticsManager.Instance.PerfectCount                          //  {13}
            );
    }

    private void Update1on1Stat()
    {
        // Wins, plays and win percent fill the PopupMyProfile_1on1Stat text in that order.
        label1on1Stat.text = Localization.instance.Get("PopupMyProfile_1on1Stat", AccountStatisticsManager.Instance.TotalWinCount, AccountStatisticsManager.Instance.TotalPlayCount, AccountStatisticsManager.Instance.WinPercent);
        label1on1StatWinStreak.text = AccountStatisticsManager.Instance.MaxWinStreak.ToString();
        label1on1StatTotalWinning.text = Localization.instance.Get("PopupMyProfile_TotalWinning", AccountStatisticsManager.Instance.TotalWinningChip);
        labelTodayWinning.text = Localization.instance.Get("PopupMyProfile_TodayWinning", AccountStatisticsManager.Instance.TodayChip);
    }

    private void UpdateLastGameRecord()
    {
        panelPopupMyProfileLastGameRecord.Play();
    }

    private void UpdateAchievement(bool isFirstCall)
    {
        // 업적 완료 건수
        labelLatestAchievements.text = Localization.instance.Get("PopupMyProfile_Achievement", AchievementManager.Instance.ClearCount, AchievementInfoManager.Instance.AchievementCount);

        // The template is hidden on the first open; each clone is switched on separately in
        // MakeAchievementSlot.
        if (isFirstCall)
            achievementOriginalSlot.SetActive(false);

        // 이전에 그려진 최근 업적 슬롯을 삭제
        ClearSlot();

        // 최근 업적 리스트 가져옴.
        AchievementInfo[] latestAchievements = AchievementManager.Instance.GetLatestCompleteInfo();

        // 없으면 더이상 할게 없다.
        if (latestAchievements.Length == 0)
            return;

        // Slots are built in the order the manager returns them.
        foreach (AchievementInfo achievementInfo in latestAchievements)
            MakeAchievementSlot(achievementInfo);

        // Sorting is turned off before Reposition so the grid does not reorder the children by
        // name.
        achievementUiGrid.sorted = false;
        achievementUiGrid.Reposition();
    }

    private void ClearSlot()
    {
        // Downloads are stopped before their slots are destroyed.
        StopAllAchievementIconWWW();

        foreach (GameObject go in m_listSlots)
            Object.DestroyImmediate(go);

        m_listSlots.Clear();
    }

    private void StopAllAchievementIconWWW()
    {
        foreach (string key in m_listAchievementIconKey)
            WWWManager.Instance.StopWWW(key);

        m_listAchievementIconKey.Clear();
    }

    private void MakeAchievementSlot(AchievementInfo info)
    {
        // Clones the template, activates it and parents it under the grid while keeping its local
        // transform. The key recorded here lets StopAllAchievementIconWWW stop the icon download
        // that the slot's Play starts.
        GameObject go = (GameObject)Object.Instantiate(achievementOriginalSlot);
        go.SetActive(true);
        PanelPopupMyProfileAchievementSlot component = go.GetComponent<PanelPopupMyProfileAchievementSlot>();

        Utility.SetParentSaveChildLocalTranform(achievementUiGrid.transform, go.transform);
        m_listAchievementIconKey.Add(WWWManager.MakePrivateKey(info.iconUrl));

        component.Play(info);
        m_listSlots.Add(go);
    }

    /// <summary>
    /// 시간을 보고 텍스트를 만든다.
    /// </summary>
    /// <param name="time">초</param>
    /// <returns>텍스트</returns>
    private string GetPlayTimeText(float time)
    {
        // Converts seconds to whole days, hours and minutes by repeated division, keeping
        // remainders; e.g. 93784 seconds is 1563.07 minutes (3 left over), then 26.05 hours (2
        // left over), then 1 day, giving "1d 2h 3m".
        time /= 60.0f;

        int minite = (int)(time % 60.0f);

        time /= 60.0f;

        int hour = (int)(time % 24.0f);

        time /= 24.0f;

        int day = (int)time;

        string text = string.Empty;

        // Larger units switch on the smaller ones: once days show, hours and minutes show even at
        // 0, e.g. "1d 0h 5m". Under one minute the result is an empty string.
        if (day > 0)
            text += string.Format("{0}d", day);

        if (day > 0 || hour > 0)
            text += string.Format(" {0}h", hour);

        if (day > 0 || hour > 0 || minite > 0)
            text += string.Format(" {0}m", minite);

        return text;
    }

    private void OnClickFunction(GameObject go)
    {
        // A click on any object other than these buttons does nothing.
        if (go == btnLogin)
        {
            // No login result is handled here; OnUpdate notices the login flag changing.
            FacebookManager.Instance.Login(null);
        }
        else if (go == btnMore)
        {
            AchievementUI.Instance.OepnAchievementListUI();
        }
        else if (go == this.btnGameCenter)
        {
            GameCenterManager.Instance.OpenLeaderboardUI();
        }
        else if (go == btnGrade)
        {
            UIPopupPanelManager.PlayPopup(panelGrade);
        }
        else if (go == this.btnAchievement)
        {
            GameCenterManager.Instance.OpenAchievementsUI();
        }
    }
}
