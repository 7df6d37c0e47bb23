/*
 * Shows the reward popup for the achievement chosen in AchievementUI: its downloaded icon, title
 * and reward, plus Facebook and Twitter share buttons with balloons for any sharing reward. OnIn
 * reads the current achievement, fills everything and subscribes to Twitter failure events. OnOut
 * removes those events, cancels the icon download and tells AchievementUI the popup has closed.
 * The Twitter balloon is refreshed every frame because its periodic reward can change while the
 * popup is open. Handlers for Twitter login and post success are added only on a tap, and each one
 * is removed on success or failure.
 */
using UnityEngine;

public class PanelPopupAchievementReward : UIPopupPanel
{
	public UITexture texIcon;
	public UILabel labelTitle;

	public GameObject goBallReward;
	public UITexture texBallRewardIcon;
	public UILabel labelBallRewardInfo;

	public GameObject goChipReward;
	public UILabel labelChipRewardInfo;

	public GameObject goTicketCashReward;
	public GameObject spriteTicketReward;
	public GameObject spriteCashReward;
	public UILabel labelTicketCashRewardInfo;
	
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

	AchievementInfo m_info;
	/// <summary>
	/// Key of the icon download, derived from the icon URL so OnOut can stop that same request.
	/// </summary>
	string m_wwwKey;

	/// <summary>
	/// Last Twitter reward shown; it is compared by rewardOrder so the balloon is only rebuilt when
	/// the reward changes.
	/// </summary>
	AccountPeriodicRewardInfo m_prevTwShareRewardInfo;
	
	protected override void OnIn(bool isFirstCall)
	{
		UIEventListener.Get(btnFBShare).onClick = OnClickFunction;
		UIEventListener.Get(btnTWShare).onClick = OnClickFunction;
		// Reassigning onClick on every OnIn replaces the earlier handlers rather than adding to
		// them.
		UIEventListener.Get(gameObject).onClick = go => Out();	// The scene's close: a touch on the panel.
		
		m_info = AchievementUI.Instance.CurrentPopupAchievementInfo;
		
		m_wwwKey = WWWManager.MakePrivateKey(m_info.iconUrl);

		UpdateAchievementInfo();
		UpdateReward();
		UpdateFacebookShare();

		TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;

		btnTWShare.SetActive(true);
		UpdateTwitterShare();
	}

	protected override void OnOut()
	{
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;

		WWWManager.Instance.StopWWW(m_wwwKey);
		AchievementUI.Instance.ClosePopup();
	}

	protected override void OnUpdate()
	{
		UpdateTwitterShare();
	}
	
	void OnClickFunction(GameObject go)
	{
		if(go == btnFBShare)
		{
			// When not logged in, the tap only starts the Facebook login, and the user must tap
			// again to post.
			if(AccountManager.Instance.IsFacebookLogin)
			{
				string description = string.Empty;
				string pictureUrl = string.Empty;
				if(m_info != null)
				{
					description = Localization.instance.Get("SNSFeed_Description_Achievement", m_info.title);
					pictureUrl = Localization.instance.Get("SNSFeed_PictureUrl");
				}
				FacebookManager.Instance.Feed(Localization.instance.Get("SNSFeed_LinkURL"), Localization.instance.Get("SNSFeed_LinkName_Achievement"), description, pictureUrl, AccountManager.Instance.FacebookID, OnFacebookFeedComplete);
			}
			else
			{
				FacebookManager.Instance.Login(null);
			}
		}
		else if(go == btnTWShare)
		{
			// The success handler is added just before posting and is removed in
			// OnTwitterRequestSucceeded or OnTwitterRequestFailed.
			if(TwitterBinding.isLoggedIn())
			{
				TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;
				string description = string.Empty;
				if(m_info != null)
				{
					description = Localization.instance.Get("SNSFeed_Description_Achievement", m_info.title) + Localization.instance.Get("TwitterPost_Suffix");
				}
				TwitterBinding.postStatusUpdate(description);
			}
			else
			{
				TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
				TwitterBinding.showLoginDialog();
			}
		}
	}
	
	void OnFacebookFeedComplete(bool success)
	{
		if(success)
		{
			BKNetwork.Instance.NotifyFacebookFeedMsg();
			Out();
		}
	}

	void OnTwitterLoginSucceeded(string username)
	{
		// Removed first so that a later login does not run this handler again; the login reward is
		// reported only while it can still be claimed.
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;

		if(AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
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

		// The feed is reported to the server only while a Twitter periodic reward is current, but
		// the popup closes after any successful post.
		AccountPeriodicRewardInfo periodicRewardInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed);
        if(periodicRewardInfo != null)
        {
		    BKNetwork.Instance.NotifyTwitterFeedMsg(0);
        }

		Out();
	}

	void OnTwitterRequestFailed(string error)
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
	}

	void OnIconTextureCallback(WWWManager.WWWObject wwwObject)
	{
		if(texIcon != null)
		{
			// The icon stays hidden unless the download succeeded and produced a texture.
			if(WWWManager.IsSuccessWWWObject(wwwObject))
			{
				if(wwwObject.Texture != null)
				{
					texIcon.gameObject.SetActive(true);
					texIcon.mainTexture = wwwObject.Texture;
				}
			}
		}
	}

	void UpdateAchievementInfo()
	{
		// 이미지는 처음에 보이지 않게 해두었다가 로드하고 여기서 설정할 때 보이게 함.
		// 제대로 로드가 되지 못한 경우에는 안보이게.
		texIcon.gameObject.SetActive(false);
		WWWManager.Instance.LoadWWWAsync(m_info.iconUrl, true, false, OnIconTextureCallback);
		labelTitle.text = m_info.title;
	}

	void UpdateReward()
	{
		// Built once and used by whichever reward group is shown: "x" followed by the localized
		// amount.
		string rewardCostInfo = string.Format("x{0}", Localization.instance.Get("Number", m_info.rewardAmount));
		// Gold and Ticket share one group and differ only in which sprite is active; ConsumeItem
		// changes nothing, so the groups keep their prior state.
		switch(m_info.rewardType)
		{
		case CommonDefine.RewardCostType.Gold:
			goBallReward.SetActive(false);
			goChipReward.SetActive(false);
			goTicketCashReward.SetActive(true);
			
			spriteTicketReward.SetActive(false);
			spriteCashReward.SetActive(true);
			labelTicketCashRewardInfo.text = rewardCostInfo;
			break;
			
		case CommonDefine.RewardCostType.Chip:
			goBallReward.SetActive(false);
			goChipReward.SetActive(true);
			goTicketCashReward.SetActive(false);
			labelChipRewardInfo.text = rewardCostInfo;
			break;
			
		case CommonDefine.RewardCostType.Ticket:
			goBallReward.SetActive(false);
			goChipReward.SetActive(false);
			goTicketCashReward.SetActive(true);
			
			spriteTicketReward.SetActive(true);
			spriteCashReward.SetActive(false);
			labelTicketCashRewardInfo.text = rewardCostInfo;
			break;
			
		case CommonDefine.RewardCostType.ConsumeItem:
			break;

		case CommonDefine.RewardCostType.Ball:
			goBallReward.SetActive(true);
			goChipReward.SetActive(false);
			goTicketCashReward.SetActive(false);
			
			// An unknown ball id leaves the previous ball texture in place while the label is
			// still set.
			BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(m_info.rewardItemId);
			if(ballInfo != null)
			{
				texBallRewardIcon.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
			}
			
			labelBallRewardInfo.text = rewardCostInfo;
			break;
		}
	}

	void UpdateFacebookShare()
	{
		// The balloon shows only when the shard allows rewards and a Facebook feed reward exists.
		// At most one of the three icons is active, and none is for other cost types.
		AccountRewardInfo rewardInfo = ShardConfigInfo.Instance.CanRecvReward ? AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg) : null;
		if(rewardInfo == null)
		{
			goFBShareBalloon.SetActive(false);
		}
		else
		{
			goFBShareBalloon.SetActive(true);
			
			spriteFBShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteFBShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteFBShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			
			labelFBShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}

	void UpdateTwitterShare()
	{
		// Runs every frame through OnUpdate, so the periodic reward info is refreshed before it is
		// read.
		AccountRewardManager.Instance.UpdatePeriodicRewardInfo();
		AccountPeriodicRewardInfo rewardInfo = ShardConfigInfo.Instance.CanRecvReward ? AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed) : null;
		if(rewardInfo == null)
		{
			goTWShareBalloon.SetActive(false);
		}
		else
		{
			// The same reward order as last shown means nothing changed, so the sprites and label
			// are left alone.
			if(m_prevTwShareRewardInfo != null && m_prevTwShareRewardInfo.rewardOrder == rewardInfo.rewardOrder)
				return;

			m_prevTwShareRewardInfo = rewardInfo;

			goTWShareBalloon.SetActive(true);
			
			spriteTWShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteTWShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteTWShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			
			labelTWShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}
}
