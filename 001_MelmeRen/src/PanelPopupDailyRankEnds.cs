/// <summary>
/// Shows the end-of-season daily ranking result held in m_info and offers sharing it to Facebook or
/// Twitter. SetData must store the history before the panel opens, because OnIn closes the panel at
/// once when m_info is null. OnIn fills either the reward layout or the no-reward layout, refreshes
/// both share-reward balloons, and subscribes to the static TwitterManager failure events that
/// OnOut removes again. Button clicks either close the panel or start a share or login. A
/// successful share notifies the server through BKNetwork and then closes the panel. Success and
/// login handlers subscribe themselves just before the Twitter call and remove themselves when they
/// run.
/// </summary>
public class PanelPopupDailyRankEnds : UIPopupPanel
{
	/// <summary>
	/// Ranking history assigned by SetData and read by OnIn and by both share texts, which include
	/// its Ranking.
	/// </summary>
	private MelmeRen.CRankingUserHistory m_info;

	public UnityEngine.GameObject goReward;
	public UILabel labelRanking;
	public UnityEngine.GameObject spriteChip;
	public UnityEngine.GameObject spriteCash;
	public UnityEngine.GameObject spriteTicket;
	public UnityEngine.GameObject spriteItem;
	public UILabel labelAmount;
	public UnityEngine.GameObject spritePlayChip;
	public UnityEngine.GameObject spritePlayCash;
	public UnityEngine.GameObject spritePlayTicket;
	public UnityEngine.GameObject spritePlayItem;
	public UILabel labelPlayAmount;
	public UnityEngine.GameObject goNoReward;
	public UILabel labelNoRanking;
	public UnityEngine.GameObject spriteNoRewardPlayChip;
	public UnityEngine.GameObject spriteNoRewardPlayCash;
	public UnityEngine.GameObject spriteNoRewardPlayTicket;
	public UnityEngine.GameObject spriteNoRewardPlayItem;
	public UILabel labelNoRewardPlayAmount;
	public UnityEngine.GameObject btnOk;
	public UnityEngine.GameObject btnFBShare;
	public UnityEngine.GameObject goFBShareBalloon;
	public UnityEngine.GameObject spriteFBShareCash;
	public UnityEngine.GameObject spriteFBShareChip;
	public UnityEngine.GameObject spriteFBShareTicket;
	public UILabel labelFBShareReward;
	public UnityEngine.GameObject btnTWShare;
	public UnityEngine.GameObject goTWShareBalloon;
	public UnityEngine.GameObject spriteTWShareCash;
	public UnityEngine.GameObject spriteTWShareChip;
	public UnityEngine.GameObject spriteTWShareTicket;
	public UILabel labelTWShareReward;

	/// <summary>
	/// Last Twitter share reward drawn in the balloon, kept so that UpdateTwitterShare can skip
	/// redrawing when rewardOrder has not changed.
	/// </summary>
	AccountPeriodicRewardInfo m_prevTwShareRewardInfo = null;

	private void Awake()
	{
		// All three buttons share one handler, which tells them apart by comparing the clicked
		// GameObject.
		UIEventListener.Get(btnFBShare).onClick = OnClickFunction;
		UIEventListener.Get(btnTWShare).onClick = OnClickFunction;
		UIEventListener.Get(btnOk).onClick = OnClickFunction;
	}

	protected override void OnIn(bool isFirstCall)
	{
		// SetData has not been called, so the panel closes at once without touching any widget.
		if(m_info == null)
		{
			Out();
			return;
		}
		
		// Exactly one of the two layouts is active, chosen by whether the ranking gives a reward.
		goReward.SetActive(m_info.RankingReward.Type != MelmeRen.RewardType.None);
		goNoReward.SetActive(m_info.RankingReward.Type == MelmeRen.RewardType.None);

		if(m_info.RankingReward.Type == MelmeRen.RewardType.None)
		{
			labelNoRanking.text = CommonDefine.NumberToRankString(m_info.Ranking);

			// At most one tier sprite is switched on; a type outside Chip, Cash, Ticket and Item
			// hides all four, but the amount label is still filled.
			spriteNoRewardPlayChip.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Chip);
			spriteNoRewardPlayCash.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Cash);
			spriteNoRewardPlayTicket.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Ticket);
			spriteNoRewardPlayItem.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Item);
			labelNoRewardPlayAmount.text = Localization.instance.Get("NumberX", m_info.TierReward.Value);
		}
		else
		{
			labelRanking.text = CommonDefine.NumberToRankString(m_info.Ranking);
			
			spriteChip.SetActive(m_info.RankingReward.Type == MelmeRen.RewardType.Chip);
			spriteCash.SetActive(m_info.RankingReward.Type == MelmeRen.RewardType.Cash);
			spriteTicket.SetActive(m_info.RankingReward.Type == MelmeRen.RewardType.Ticket);
			spriteItem.SetActive(m_info.RankingReward.Type == MelmeRen.RewardType.Item);
			labelAmount.text = Localization.instance.Get("NumberX", m_info.RankingReward.Value);

			spritePlayChip.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Chip);
			spritePlayCash.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Cash);
			spritePlayTicket.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Ticket);
			spritePlayItem.SetActive(m_info.TierReward.Type == MelmeRen.RewardType.Item);
			labelPlayAmount.text = Localization.instance.Get("NumberX", m_info.TierReward.Value);
		}

		UpdateFacebookShare();

		// These static events outlive the panel, so each += here needs the matching -= in OnOut to
		// avoid stacked or stale handlers.
		TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;
		btnTWShare.SetActive(true);
		UpdateTwitterShare();	
	}

	protected override void OnOut()
	{
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;
	}

	////////////////////////////////////////////////////////////
	// function...
	////////////////////////////////////////////////////////////
	public void SetData(MelmeRen.CRankingUserHistory info)
	{
		m_info = info;
	}

	private void OnClickFunction(UnityEngine.GameObject go)
	{
		if(go == btnOk)
		{
			Out();
		}
		else if(go == btnFBShare)
		{
			// When the player is not logged in, only the login is started; the feed is not posted
			// afterwards, so the player must tap again.
			if(AccountManager.Instance.IsFacebookLogin)
			{
				FacebookManager.Instance.Feed
				(
					Localization.instance.Get("SNSFeed_LinkURL"), 
					Localization.instance.Get("SNSFeed_LinkName_SingleSeasonEnds"),
					Localization.instance.Get("SNSFeed_Description_SingleSeasonEnds", m_info.Ranking),
					Localization.instance.Get("SNSFeed_PictureUrl"),
					AccountManager.Instance.FacebookID,
					OnFacebookFeedComplete
				);
			}
			else
			{
				FacebookManager.Instance.Login(null);
			}
		}
		else if(go == btnTWShare)
		{
			if(TwitterBinding.isLoggedIn())
			{
				// Subscribed just before posting so that the result of this post reaches
				// OnTwitterRequestSucceeded; the failure handler or a non-screenshot success
				// removes it.
				TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;
								
				string text = Localization.instance.Get("SNSFeed_Description_SingleSeasonEnds", m_info.Ranking);
				text += Localization.instance.Get("TwitterPost_Suffix");
				TwitterBinding.postStatusUpdate(text);
			}
			else
			{
				// One-shot handler that removes itself in OnTwitterLoginSucceeded, or in
				// OnTwitterLoginFailed. Nothing is posted after the login finishes.
				TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
				TwitterBinding.showLoginDialog();
			}
		}
	}

	private void OnFacebookFeedComplete(bool success)
	{
		// On failure the panel stays open, so the player can retry.
		if(success)
		{
			BKNetwork.Instance.NotifyFacebookFeedMsg();
			Out();
		}
	}

	void OnTwitterLoginSucceeded(string username)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;

		// The server is told of the Twitter login only while that login reward can still be
		// granted.
		if(AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
		{
			BKNetwork.Instance.NotifyTwitterLogin();
		}
	}
	
	void OnTwitterLoginFailed(string error)
	{
		// Drops the pending login handler so that a later login attempt does not add a second one.
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
	}

	void OnTwitterRequestSucceeded(object results)
	{
		bool isScreenShotPost = false;
		// The cast throws unless results is a Dictionary<string, object>.
		System.Collections.Generic.Dictionary<string, object> hashtable = (System.Collections.Generic.Dictionary<string, object>)results;
		object outTextValue;
		if(hashtable.TryGetValue("text", out outTextValue))
		{
			string outText = System.Convert.ToString(outTextValue);
			// requestDidFinishEvent is shared with screenshot posts. A result whose text contains
			// that post's marker is ignored, and the handler stays subscribed for this panel's own
			// post.
			if(outText.Contains(TwitterPostScreenShot.m_postTextParts))
			{
				isScreenShotPost = true;
			}
		}

		if(isScreenShotPost == false)
		{
			TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;

			AccountPeriodicRewardInfo twShareRewardInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed);
			if(twShareRewardInfo != null)
			{
				// The server is notified only while a Twitter feed periodic reward exists for the
				// current period.
				BKNetwork.Instance.NotifyTwitterFeedMsg(0);
			}

			Out();
		}
	}

	void OnTwitterRequestFailed(string error)
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
	}

	void UpdateFacebookShare()
	{
		AccountRewardInfo rewardInfo = null;
		
		// When the shard cannot receive rewards, rewardInfo stays null and the balloon is hidden.
		if(ShardConfigInfo.Instance.CanRecvReward == true)
			rewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg);

		if(rewardInfo == null)
		{
			goFBShareBalloon.SetActive(false);
		}
		else
		{
			goFBShareBalloon.SetActive(true);
			// The Gold cost type shows the cash sprite. Any cost type that is not listed leaves
			// every sprite hidden.
			spriteFBShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteFBShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteFBShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			labelFBShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}

	void UpdateTwitterShare()
	{
		// Refreshes the periodic reward data before reading the current entry.
		AccountRewardManager.Instance.UpdatePeriodicRewardInfo();

		AccountPeriodicRewardInfo rewardInfo = null;
		
		if(ShardConfigInfo.Instance.CanRecvReward == true)
			rewardInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed);
			
		if(rewardInfo == null)
		{
			goTWShareBalloon.SetActive(false);
		}
		else
		{
			// Example: a last drawn rewardOrder of 2 and a current rewardOrder of 2 return early
			// and leave the balloon as it is. A current rewardOrder of 3 redraws it.
			if(m_prevTwShareRewardInfo != null
			   && m_prevTwShareRewardInfo.rewardOrder == rewardInfo.rewardOrder)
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
