/*
 * Level-up popup: it shows the reward for the new level and offers Facebook and Twitter share
 * buttons, each with a reward balloon when a share reward is available. OnIn fills the reward
 * display and subscribes to Twitter events, and OnUpdate keeps refreshing the Twitter balloon. A
 * successful share reports to the server and closes the popup. OnOut removes the subscriptions and
 * then opens the ball-unlocked popup for any unowned balls that this level unlocks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelPopupLevelUp : UIPopupPanel
{
	/// <summary>
	/// The character length at which the chip amount moves to the label for long numbers.
	/// </summary>
	const int chipLabelLongLength = 9;

	public UILabel labelLevel;
	public GameObject cashTicketObject;
	public UILabel labelCashTicketRewardCount;
	public GameObject chipObject;
	public UILabel labelChipRewardCount;
	public UILabel labelChipRewardCountLong;
	public GameObject chipCountObject;
	public GameObject chipCountObjectLong;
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

	public PanelPopupBallUnlocked panelBallUnlocked;

	/// <summary>
	/// The Twitter reward last drawn, kept so UpdateTwitterShare can skip redrawing when
	/// rewardOrder has not changed.
	/// </summary>
	AccountPeriodicRewardInfo m_prevTwShareRewardInfo = null;

	protected override void OnIn(bool isFirstCall)
	{
		// Plain assignment replaces any earlier handler, so reopening the popup does not stack
		// click handlers.
		UIEventListener.Get(btnFBShare).onClick = OnClickFunction;
		UIEventListener.Get(btnTWShare).onClick = OnClickFunction;
		UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel

		labelLevel.text = AccountManager.Instance.Level.ToString();

		int chip = 0, cashTicket = 0, sizeUp = 0;
		// Reward for the level just reached, unlike PanelPopupLevelLeft, which looks up the next
		// bonus level.
		AccountInfoManager.Instance.GetLevelUpReward(AccountManager.Instance.Level, out chip, out cashTicket, out sizeUp);
		var rewardStr = Localization.instance.Get("PopupLevelUp_RewardCount", Mathf.Max(chip, cashTicket, sizeUp));
		if (chip > 0)
		{
			chipObject.SetActive(true);
			cashTicketObject.SetActive(false);

			// 숫자가 길경우 너무작아 보임을 예방하기 위한 
			bool isLong = rewardStr.Length >= chipLabelLongLength;
			labelChipRewardCount.text = isLong == false ? rewardStr : string.Empty;
			labelChipRewardCountLong.text = isLong == true ? rewardStr : string.Empty;
			chipCountObject.SetActive(isLong == false);
			chipCountObjectLong.SetActive(isLong == true);
		}
		
		// Runs after the chip block, so a ticket or size-up reward replaces the chip view when
		// both are present.
		if (cashTicket > 0 || sizeUp > 0)
		{
			chipObject.SetActive(false);
			cashTicketObject.SetActive(true);

			labelCashTicketRewardCount.text = rewardStr;
		}

		UpdateFacebookShare();

		// These handlers stay subscribed while the popup is open, and OnOut removes them. OnIn and
		// OnOut must therefore come in pairs.
		TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;

		btnTWShare.SetActive(true);
		UpdateTwitterShare();
	}
	
	protected override void OnOut()
	{
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;

		BallShopProductInfo[] shopList = ShopInfoManager.Instance.GetBallProductInfo();

		List<BallShopProductInfo> unlockedBallProductList = new List<BallShopProductInfo>();

		// Ball unlocks are computed when the popup closes, so the ball-unlocked popup follows the
		// level-up popup.
		foreach (BallShopProductInfo ballShopProductInfo in shopList)
		{
			// 이미 구매한 볼은 해금 알림에서 제외한다.
			if (EquipmentManager.Instance.IsMyBall(ballShopProductInfo.ballId) == true)
				continue;

			// 현재 레벨에서 사야하는 볼인지 검사한다.
			if (ballShopProductInfo.buyLevel == AccountManager.Instance.Level)
			{
				unlockedBallProductList.Add(ballShopProductInfo);
			}
		}

		if (unlockedBallProductList.Count > 0)
		{
			panelBallUnlocked.SetBallShopProductInfoList(unlockedBallProductList.ToArray());
			UIPopupPanelManager.PlayPopup(panelBallUnlocked);
		}
	}

	protected override void OnUpdate()
	{
		// Called every update because the periodic reward can change while the popup is open. The
		// rewardOrder check in UpdateTwitterShare keeps this cheap.
		UpdateTwitterShare();
	}

	void OnClickFunction(GameObject go)
	{
		if (go == btnFBShare)
		{
			if (AccountManager.Instance.IsFacebookLogin)
			{
				FacebookManager.Instance.Feed(Localization.instance.Get("SNSFeed_LinkURL"),
				                              Localization.instance.Get("SNSFeed_LinkName_LevelUp"),
				                              Localization.instance.Get("SNSFeed_Description_LevelUp" , AccountManager.Instance.Level),
				                              Localization.instance.Get("SNSFeed_PictureUrl"),
				                              AccountManager.Instance.FacebookID,
				                              OnFacebookFeedComplete);
			}
			else
			{
				// A login attempt does not post. The player has to tap the button again after
				// logging in.
				FacebookManager.Instance.Login(null);
			}
		}
		else if (go == btnTWShare)
		{
			if (TwitterBinding.isLoggedIn())
			{
				// The success handler is added per post and removed in either the success or the
				// failure handler, so it fires once per post.
				TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;

				string twitPostStr = Localization.instance.Get("SNSFeed_Description_LevelUp", AccountManager.Instance.Level) + Localization.instance.Get("TwitterPost_Suffix");
				TwitterBinding.postStatusUpdate(twitPostStr);
			}
			else
			{
				// A one-shot handler, removed on both login success and login failure.
				TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
				
				TwitterBinding.showLoginDialog();
			}
		}
	}

	void OnFacebookFeedComplete(bool success)
	{
		if (success)
		{
			// The server is notified before the popup closes. A failed feed leaves the popup open.
			BKNetwork.Instance.NotifyFacebookFeedMsg();

			Out();
		}
	}

	void OnTwitterLoginSucceeded(string username)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;

		// The login is reported only when that reward can still be claimed.
		if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin) == true)
			BKNetwork.Instance.NotifyTwitterLogin();
	}

	void OnTwitterLoginFailed(string error)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
	}

	void OnTwitterRequestSucceeded(object results)
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;

		AccountPeriodicRewardInfo accountPeriodicRewardInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed);
		// The feed is reported only when a Twitter periodic reward is currently active.
		if (accountPeriodicRewardInfo != null)
			BKNetwork.Instance.NotifyTwitterFeedMsg(0);

		Out();
	}
	
	void OnTwitterRequestFailed(string error)
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
	}

	void UpdateFacebookShare()
	{
		// When rewards are disabled for the shard, rewardInfo stays null and the balloon is
		// hidden.
		AccountRewardInfo rewardInfo = ShardConfigInfo.Instance.CanRecvReward == true ? AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg) : null;

		if (rewardInfo == null)
		{
			goFBShareBalloon.SetActive(false);
		}
		else
		{
			goFBShareBalloon.SetActive(true);
			// Exactly one cost icon matches rewardCostType. Any other type hides all three.
			spriteFBShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteFBShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteFBShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			labelFBShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}

	void UpdateTwitterShare()
	{
		// Refreshes the periodic reward state before reading the current Twitter reward.
		AccountRewardManager.Instance.UpdatePeriodicRewardInfo();

		AccountPeriodicRewardInfo rewardInfo = ShardConfigInfo.Instance.CanRecvReward == true ? AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed) : null;

		if (rewardInfo == null)
		{
			goTWShareBalloon.SetActive(false);
		}
		else if (m_prevTwShareRewardInfo != null && m_prevTwShareRewardInfo.rewardOrder == rewardInfo.rewardOrder)
		{
			// 업데이트 할 필요가 없음.
			return;
		}
		else
		{
			// Remembered so the next call can return early while the same reward step is active.
			m_prevTwShareRewardInfo = rewardInfo;

			goTWShareBalloon.SetActive(true);
			spriteTWShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteTWShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteTWShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			labelTWShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}
}
