/*
 * Rank-up popup showing the player's current and previous multiplayer rankings, with Facebook and
 * Twitter share buttons and reward balloons. OnIn subscribes to the Twitter failure events and
 * OnOut removes them, so the two calls must stay paired. Success handlers are added only when a
 * button is clicked. Each one removes itself, and the matching failure handler removes it too, so
 * it lasts for one login or post attempt. OnUpdate re-checks the Twitter reward so the balloon
 * follows reward changes while the popup is open.
 */
using UnityEngine;

public class PanelPopupGrandmasterRankup : UIPopupPanel
{
    public UILabel labelCurRanking;
    public UILabel labelPrevRanking;

    public GameObject btnFBShare;
    public GameObject goFBShareBalloon;
    public GameObject spriteFBShareCash;
    public GameObject spriteFBShareChip;
    public GameObject spriteFBShareTicket;
    public UILabel labelFBShareReward;


    public GameObject btnTWShare;
    public GameObject goTWShareBalloon;
    public GameObject spriteTWShareCash;
    public GameObject spriteTWShareChip;
    public GameObject spriteTWShareTicket;
    public UILabel labelTWShareReward;


    public GameObject btnOk;



    /// <summary>
    /// Current and previous multiplayer rankings, fetched on each opening and used by the labels
    /// and the share texts.
    /// </summary>
    private MelmeRen.CRankingInfo m_curInfo;
    private MelmeRen.CRankingInfo m_prevInfo;
    /// <summary>
    /// Last Twitter reward drawn; UpdateTwitterShare compares its rewardOrder to skip redrawing an
    /// unchanged reward.
    /// </summary>
    private AccountPeriodicRewardInfo m_prevTwShareRewardInfo;



    //#################################################################################################################################################

    void Awake()
    {
        UIEventListener.Get(btnFBShare).onClick = OnClickFunction;
        UIEventListener.Get(btnTWShare).onClick = OnClickFunction;
        UIEventListener.Get(btnOk).onClick = OnClickFunction;
    }

    protected override void OnIn(bool isFirstCall)
    {
        // NOTE : 랭킹 텍스트
        m_curInfo = RankManager.Instance.MyInfo(MelmeRen.RankingType.Multi);
        m_prevInfo = RankManager.Instance.MyPrevInfo(MelmeRen.RankingType.Multi);

        UpdateRankingLabel();

        // NOTE : FB 소셜
        UpdateFacebookShare();

        // NOTE : Twitter 소셜
        TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
        // These stay subscribed while the panel is open; they remove the success handlers that
        // OnClickFunction adds.
        TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;

        btnTWShare.SetActive(true); // NOTE : 트위터에서 Life Cycle 적용이 안될 수 있으니 미리 보여준다.
        UpdateTwitterShare();
    }

    protected override void OnOut()
    {
        TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
        TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;
    }

    protected override void OnUpdate()
    {
        UpdateTwitterShare();
    }
    //#################################################################################################################################################

    void OnClickFunction(GameObject go)
    {
        if (go == btnFBShare)
        {
            // Without a Facebook login the button only starts a login with no callback, so the
            // player must tap again to post the feed.
            if (AccountManager.Instance.IsFacebookLogin)
            {
                FacebookManager.Instance.Feed(Localization.instance.Get("SNSFeed_LinkURL"), 
                    Localization.instance.Get("SNSFeed_LinkName_TierUp"),
                    Localization.instance.Get("SNSFeed_Description_TopTierRankingUp", m_curInfo.Ranking),  
                    Localization.instance.Get("SNSFeed_PictureUrl"), 
                    AccountManager.Instance.FacebookID, OnFacebookFeedComplete);
            }
            else
            {
                FacebookManager.Instance.Login(null);
            }
        }
        else if (go == btnTWShare)
        {
            if (TwitterBinding.isLoggedIn())
            {
                // The success handler is added just before posting so it catches this post's
                // result; both it and OnTwitterRequestFailed remove it.
                TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;

                string strText = Localization.instance.Get("SNSFeed_Description_TopTierRankingUp", m_curInfo.Ranking) + Localization.instance.Get("TwitterPost_Suffix");
                TwitterBinding.postStatusUpdate(strText);
            }
            else
            {
                // The login handler is added only for this dialog, and either login outcome
                // removes it; posting still needs another tap after login.
                TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;

                TwitterBinding.showLoginDialog();
            }
        }
        else if (go == btnOk)
        {
            Out();
        }
    }

    #region Facebook

    void OnFacebookFeedComplete(bool success)
    {
        if (success)
        {
            // Only a successful feed is reported to the server and closes the popup; a failed feed
            // leaves it open.
            BKNetwork.Instance.NotifyFacebookFeedMsg();

            Out();
        }
    }

    #endregion

    #region Twitter

    void OnTwitterLoginSucceeded(string username)
    {
        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;

        // The server is told about the Twitter login only while that login reward can still be
        // claimed.
        if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
        {
            BKNetwork.Instance.NotifyTwitterLogin();
        }
    }

    void OnTwitterLoginFailed(string error)
    {
        TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
    }

    void OnTwitterRequestSucceeded(object results)
    {
        TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
        
        AccountPeriodicRewardInfo periodicInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed);
        // The post is reported for a reward only if a Twitter-feed periodic reward is current; the
        // popup closes after the post in either case.
        if (periodicInfo != null)
        {
            BKNetwork.Instance.NotifyTwitterFeedMsg(0);
        }

        Out();
    }

    void OnTwitterRequestFailed(string error)
    {
        TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
    }

    #endregion

    void UpdateRankingLabel()
    {
        labelCurRanking.text = CommonDefine.NumberToRankString(m_curInfo.Ranking);
        labelPrevRanking.text = CommonDefine.NumberToRankString(m_prevInfo.Ranking);
    }


    void UpdateFacebookShare()
    {
        // When the shard does not allow rewards, the info is treated as absent and the balloon is
        // hidden.
        AccountRewardInfo info = (ShardConfigInfo.Instance.CanRecvReward) ? AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg) : null;

        if (info == null)
        {
            goFBShareBalloon.SetActive(false);
        }
        else
        {
            goFBShareBalloon.SetActive(true);
            // Each currency icon shows only for its own cost type.
            spriteFBShareCash.SetActive(info.rewardCostType == CommonDefine.RewardCostType.Gold);
            spriteFBShareChip.SetActive(info.rewardCostType == CommonDefine.RewardCostType.Chip);
            spriteFBShareTicket.SetActive(info.rewardCostType == CommonDefine.RewardCostType.Ticket);
            labelFBShareReward.text = Localization.instance.Get("Number", info.rewardCost);
        }
    }

    void UpdateTwitterShare()
    {
        // UpdatePeriodicRewardInfo runs first so that GetCurrentPeriodicRewardInfo reads
        // up-to-date state.
        AccountRewardManager.Instance.UpdatePeriodicRewardInfo();

        AccountPeriodicRewardInfo info = (ShardConfigInfo.Instance.CanRecvReward) ? AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed) : null;

        if (info == null)
        {
            goTWShareBalloon.SetActive(false);
        }
        else
        {
            // This runs every update, so redrawing is skipped while the same reward order is
            // current; rewardOrder 2 on two updates in a row redraws only on the first.
            if (m_prevTwShareRewardInfo != null && m_prevTwShareRewardInfo.rewardOrder == info.rewardOrder)
            {
                return;
            }

            m_prevTwShareRewardInfo = info;

            goTWShareBalloon.SetActive(true);
            spriteTWShareCash.SetActive(info.rewardCostType == CommonDefine.RewardCostType.Gold);
            spriteTWShareChip.SetActive(info.rewardCostType == CommonDefine.RewardCostType.Chip);
            spriteTWShareTicket.SetActive(info.rewardCostType == CommonDefine.RewardCostType.Ticket);
            labelTWShareReward.text = Localization.instance.Get("Number", info.rewardCost);
        }
    }
}
