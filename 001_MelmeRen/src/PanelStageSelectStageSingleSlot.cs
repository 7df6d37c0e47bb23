/*
 * Fills one single-player stage card and handles entry to the stage. OnPlay wires the buttons,
 * loads the downloaded emblem and bar textures, and shows name, score, rank, rewards and rules.
 * Update polls the shared managers each frame and refreshes only what changed: the online player
 * text, the reward and entry fee after the play count changes, the rank, the info panel and the
 * entry mode. Entering checks grade and cost before calling the inherited select callback. When a
 * rewarded video is available, a second entry option appears, and a completed video selects the
 * stage without the fee check.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelStageSelectStageSingleSlot : PanelStageSelectStageSlotBase
{
    /// <summary>
    /// Range for the random online count shown when the server's count is below maxUserCount.
    /// </summary>
    const int minUserCount = 50;
    const int maxUserCount = 500;

    public UITexture texEmblem;
    public UITexture texTitle;

    public UILabel labelStageName;
	
    public UILabel labelMyScore;
    public UILabel labelMyRank;

    public GameObject spriteRewardChip;
    public GameObject spriteRewardCash;
    public GameObject spriteRewardTicket;
    public GameObject spriteRewardItem;
    public UILabel labelRewardAmount;

	// 플레이 보상 캐쉬 스프라이트
    public GameObject spritePlayRewardCash;
	// 플레이 보상 금액
    public UILabel labelPlayRewardAmount;

    public GameObject enterWay1Obj;
    public GameObject enterWay2Obj;

    public UnityEngine.GameObject spriteChip;
    public UnityEngine.GameObject spriteCash;
    public UILabel labelEnterChip;
    public UILabel labelOnlinePlayer;

    public UILabel labelRules;

    public GameObject spriteChip_Btn;
    public GameObject spriteCash_Btn;
    public UILabel labelEnterFee_Btn;

    public GameObject btnSelectStage;
    public GameObject btnInfoMore;
    public GameObject btnBackInfo;

    public GameObject btnEnterPayFee;
    public GameObject btnEnterShowVideo;

    public PanelStageSelectStageSingleSlotInfo panelStageSelectSingleStageSlotInfo;

    public Animation infoAnimation;
    public string infoAnimationIn;
    public string infoAnimationOut;
    public GameObject infoObject;
    public GameObject noInfoObject;

    public GameObject trickShotObject;
    public GameObject questionBoxObject;

    public AudioClip cannotJoinAudioClip;

    /// <summary>
    /// OnPlay sets this to -1, so the first Update, given a non-negative play count, refreshes the
    /// reward and entry fee.
    /// </summary>
    int m_stagePlayCnt = 0;

	/// <summary>
	/// Starts at -1, so the first Update writes the online text.
	/// </summary>
	int m_userCount = -1;
    int m_ranking = 0;
    bool m_isInfoMode = false;
    bool m_canPrePlay = false;
    /// <summary>
    /// While a video started from this card is pending, Update stops switching the entry mode.
    /// </summary>
    bool m_isPressVideoButton = false;
    int m_lastRewardFreeSet = -1;
    
    void OnDisable()
    {
        // Detaches the video handler so a video completing after this card is disabled does not
        // select its stage.
        Applifier.VideoCompleteDelegate -= OnImpactVideoCompleted;
    }

    protected override void OnPlay()
    {
        UIEventListener.Get(btnSelectStage).onClick += OnClickFunction;
        UIEventListener.Get(btnInfoMore).onClick += OnClickFunction;
        UIEventListener.Get(btnBackInfo).onClick += OnClickFunction;
        UIEventListener.Get(btnEnterPayFee).onClick += OnClickFunction;
        UIEventListener.Get(btnEnterShowVideo).onClick += OnClickFunction;

        labelStageName.text = m_stageInfo.name;
        UpdateReward();
        UpdateRanking();

        UnityEngine.Texture emblem = DownloadAssetManager.Instance.GetAsset<Texture>(m_stageInfo.assetID, "emblem");
        texEmblem.mainTexture = emblem;

        Texture barTexture = DownloadAssetManager.Instance.GetAsset<Texture>(m_stageInfo.assetID, "bar");
        texTitle.mainTexture = barTexture;
        trickShotObject.SetActive(m_stageInfo.isTrickShot);
        questionBoxObject.SetActive(m_stageInfo.isQuestionBox);
        m_isPressVideoButton = false;
        UpdateEnterWay();

        labelRules.text = Localization.instance.Get("StageSelect_SingleRules", m_stageInfo.maxFrame);
        
        panelStageSelectSingleStageSlotInfo.Play();

        // Baseline for Update's reward-set comparison, so the info panel is replayed only after
        // the set changes.
        m_lastRewardFreeSet = RankManager.Instance.CurrentSingleRankRewardFreeSet();
        m_stagePlayCnt = -1;
    }

    protected override void OnChangeMode()
    {
    }

    void Update()
    {
        if (m_stageInfo != null && m_stageInfo.userCount != m_userCount)
        {
            m_userCount = m_stageInfo.userCount;
            int onlinePlayerCnt = m_userCount;
            // Counts of maxUserCount or more are shown as they are. Lower counts are replaced by a
            // random number from 50 to 499, because Random.Range with ints excludes the maximum. A
            // new pick happens only when the server's count changes.
            if (m_userCount < maxUserCount)
            {
                onlinePlayerCnt = Random.Range(minUserCount, maxUserCount);
            }
            labelOnlinePlayer.text = Localization.instance.Get("StageSelect_PlayerOnline", onlinePlayerCnt);
        }

        // The flip animations start with both the info side and the card side visible; once the
        // animation stops, the side that doesn't match the current mode is hidden.
        if (infoAnimation.isPlaying == false)
        {
            // 정보화면을 열었을 때 스테이지 카드 물체를 숨김
            if (m_isInfoMode == true && noInfoObject.activeSelf == true)
            {
                noInfoObject.SetActive(false);
            }

            // 스테이지 카드를 열 때 정보물체를 숨김
            if (m_isInfoMode == false && infoObject.activeSelf == true)
            {
                infoObject.SetActive(false);
            }
        }

        // UpdateEntryChip stores the new count, so this fires once per change.
        if (m_stagePlayCnt != StageManager.Instance.GetStagePlayCnt(m_stageInfo.id))
        {
            UpdateReward();
            UpdateEntryChip();
        }

        MelmeRen.CRankingInfo rankInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Single);
        // m_ranking changes only inside UpdateRanking, so this fires once per change in rank.
        if (rankInfo != null && m_ranking != rankInfo.Ranking)
        {
            UpdateRanking();
        }

        int rewardFreeSet = RankManager.Instance.CurrentSingleRankRewardFreeSet();
        if (rewardFreeSet != m_lastRewardFreeSet)
        {
            m_lastRewardFreeSet = rewardFreeSet;
            panelStageSelectSingleStageSlotInfo.Play();
        }

        // Recomputes the entry mode whenever the video condition differs from the one shown, but
        // not while a video from this card is pending, so the buttons don't swap mid-video.
        if (m_canPrePlay != (ShardConfigInfo.Instance.CanRecvAdReward && m_stageInfo.canPlayViaVideo && AdManager.Instance.APPLIFIER.IsCampaignsAvailable) && m_isPressVideoButton == false)
        {
            UpdateEnterWay();
        }
    }

    /// <summary>
    /// Video entry needs the shard to allow ad rewards, the stage to allow video play and an ad
    /// campaign to be available. enterWay2Obj is shown when all three hold and enterWay1Obj
    /// otherwise.
    /// </summary>
    void UpdateEnterWay()
    {
        m_canPrePlay = ShardConfigInfo.Instance.CanRecvAdReward && m_stageInfo.canPlayViaVideo && AdManager.Instance.APPLIFIER.IsCampaignsAvailable;
        enterWay1Obj.SetActive(m_canPrePlay == false);
        enterWay2Obj.SetActive(m_canPrePlay);
    }

    void UpdateReward()
    {
        MelmeRen.CRankingInfo myInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Single);
        
		long stageScore = RankManager.Instance.GetSingleStageScore(myInfo, m_stageInfo.rankingStageType);
		labelMyScore.text = Localization.instance.Get("StageSelect_SingleMyScore", stageScore);

        RankingRewardInfo[] rewardInfos = RankManager.Instance.TopRewardInfos(MelmeRen.RankingType.Single);
        // Only the first entry of the top reward list is shown, so the list needs at least one
        // entry.
        RankingRewardInfo rewardInfo = rewardInfos[0];
        spriteRewardChip.SetActive(rewardInfo.rewardType == MelmeRen.RewardType.Chip);
        spriteRewardCash.SetActive(rewardInfo.rewardType == MelmeRen.RewardType.Cash);
        spriteRewardTicket.SetActive(rewardInfo.rewardType == MelmeRen.RewardType.Ticket);
        spriteRewardItem.SetActive(rewardInfo.rewardType == MelmeRen.RewardType.Item);
        labelRewardAmount.text = Localization.instance.Get("Number", rewardInfo.rewardValue);

        RankingRewardInfo playInfo = RankManager.Instance.SingleRankPlayRewardInfo();
        // Without a play reward, both its sprite and its label are hidden; with one, the sprite
        // shows only for a cash reward.
        if (playInfo == null)
        {
            spritePlayRewardCash.SetActive(false);
            labelPlayRewardAmount.gameObject.SetActive(false);
        }
        else
        {
            spritePlayRewardCash.SetActive(playInfo.rewardType == MelmeRen.RewardType.Cash);
            labelPlayRewardAmount.text = Localization.instance.Get("Number", playInfo.rewardValue);
        }
    }
    
    void UpdateRanking()
    {
        MelmeRen.CRankingInfo myInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Single);
        string ranking = string.Empty;
        
        // A missing ranking entry or a rank of 0 shows a dash; m_ranking keeps its last value when
        // there is no entry.
        if(myInfo == null)
        {
            ranking = "-";
        }
        else
        {
            m_ranking = myInfo.Ranking;
            if(m_ranking == 0)
            {
                ranking = "-";
            }
            else
            {
                ranking = m_ranking.ToString();
            }
        }

        labelMyRank.text = Localization.instance.Get("StageSelect_SingleMyRank", ranking);
    }

    void UpdateEntryChip()
    {
        m_stagePlayCnt = StageManager.Instance.GetStagePlayCnt(m_stageInfo.id);
        // Looks up the fee for the next play, hence the count plus one: after 2 plays the fee for
        // play 3 is shown, on both the card and the button.
        EntryFeeInfo entryFee = StageInfoManager.Instance.GetSingleStageEntryFee(m_stageInfo.id, m_stagePlayCnt + 1);
        
        spriteChip.SetActive(entryFee.costType == CommonDefine.CostType.Chip);
        spriteCash.SetActive(entryFee.costType == CommonDefine.CostType.Cash);
        labelEnterChip.text = Localization.instance.Get("SingleStageSelect_EnterChip", entryFee.costValue);

        spriteChip_Btn.SetActive(entryFee.costType == CommonDefine.CostType.Chip);
        spriteCash_Btn.SetActive(entryFee.costType == CommonDefine.CostType.Cash);
        labelEnterFee_Btn.text = Localization.instance.Get("SingleStageSelect_EnterChip", entryFee.costValue);
    }

    void PlayInfo()
    {
        // Both sides are activated so the animation can show them; Update hides the card side once
        // the animation ends.
        infoAnimation.Play(infoAnimationIn);
        // 스테이지 카드를 클릭후 정보화면으로 넘어갈 때 정보물체를 띄운다.
        noInfoObject.SetActive(true);
        infoObject.SetActive(true);

        m_isInfoMode = true;
    }

    void BackInfo()
    {
        infoAnimation.Play(infoAnimationOut);
        // 정보화면에서 스테이지카드로 넘어갈 때  정보물체를 띄운다.
        noInfoObject.SetActive(true);
        infoObject.SetActive(true);

        m_isInfoMode = false;
    }

    /// <summary>
    /// Checks run in order. A nonzero HotDealManager.PlayStageSelect result stops the entry without
    /// a sound. A grade outside the stage's range opens the grade error popup when the grade is
    /// above maxGrade, and the chips-needed popup otherwise. A fee the account can't cover opens
    /// the cash or chip shop. Both of these refusals play the cannot-join sound, and the stage is
    /// selected only when all checks pass.
    /// </summary>
    void ClickSelectStage()
    {
        if (HotDealManager.Instance.PlayStageSelect(m_stageInfo.id) != 0) return;

        if (m_stageInfo.IsInGrade(AccountManager.Instance.CurrentUserGrade) == false)
        {
            if(AccountManager.Instance.CurrentUserGrade > m_stageInfo.maxGrade)
            {            
                PopupUI.Instance.OpenStageGradeErrorPopup( m_stageInfo.id );
            }
            else
            {
                PopupUI.Instance.OpenChipsNeeded( m_stageInfo.minGrade );
            }

            AudioManager.Instance.PlayAudioClip(cannotJoinAudioClip);
            return;
        }

        if (IsPlayPossible() == false)
        {
            EntryFeeInfo entryFee = StageInfoManager.Instance.GetSingleStageEntryFee(m_stageInfo.id, m_stagePlayCnt + 1);
            if (entryFee.costType == CommonDefine.CostType.Cash)
            {
                ShopUI.Instance.OpenCashShop();
            }
            else if (entryFee.costType == CommonDefine.CostType.Chip)
            {
                ShopUI.Instance.OpenChipShop();
            }

            AudioManager.Instance.PlayAudioClip(cannotJoinAudioClip);
            return;
        }

        SelectStage();
    }

    void SelectStage()
    { 
        if (m_onSelectStage != null)
        {
            m_onSelectStage(m_stageInfo);
        }
    }

    /// <summary>
    /// Compares cash against a cash fee and chips against any other cost type; a chip fee of 500
    /// with 499 chips returns false.
    /// </summary>
    bool IsPlayPossible()
    {
        EntryFeeInfo entryFee = StageInfoManager.Instance.GetSingleStageEntryFee(m_stageInfo.id, m_stagePlayCnt + 1);
        if (entryFee.costType == CommonDefine.CostType.Cash)
        {
            return AccountManager.Instance.Cash >= entryFee.costValue;
        }
        else
        {
            return AccountManager.Instance.Chip >= entryFee.costValue;
        }
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnSelectStage)
        {
            // While video entry is offered, the main select button does nothing, and the pay-fee
            // and video buttons handle entry.
            if (m_canPrePlay == false)
            {
                ClickSelectStage();
            }
        }
        else if (go == btnInfoMore)
        {
            PlayInfo();
        }
        else if (go == btnBackInfo)
        {
            BackInfo();
        }
        else if (go == btnEnterPayFee)
        {
            ClickSelectStage();
        }
        else if (go == btnEnterShowVideo)
        {
            if (AdManager.Instance.APPLIFIER.IsCampaignsAvailable)
            {
                // The handler is attached once per press, replacing any earlier one. It is removed
                // on a completed, unskipped video or on disable.
                Applifier.VideoCompleteDelegate -= OnImpactVideoCompleted;
                Applifier.VideoCompleteDelegate += OnImpactVideoCompleted;
                m_isPressVideoButton = true;
                AdManager.Instance.APPLIFIER.ShowRewardVideo();
            }
        }
    }

    /// <summary>
    /// A skipped video leaves the handler attached and the pending flag set, so the video entry
    /// stays in place. A completed video detaches the handler, clears the flag, calls
    /// BKNetwork.VideoComplete and selects the stage.
    /// </summary>
    void OnImpactVideoCompleted(string rewardItemKey, bool skipped)
    {
        if (!skipped)
        {
            Applifier.VideoCompleteDelegate -= OnImpactVideoCompleted;
            m_isPressVideoButton = false;
            BKNetwork.Instance.VideoComplete();
            SelectStage();
        }
    }

}
