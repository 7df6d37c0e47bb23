/*
 * Result screen after a bowling match. It animates the chip win, shows both players and the chip
 * and level effects, and offers Facebook, Twitter, video replay and add-friend actions. OnIn fills
 * everything from BowlingGameSystem and BowlingPlayerManager, subscribes to Twitter failure events
 * that OnOut removes, and shows an ad banner. OnUpdate refreshes the Twitter reward each frame
 * and, once the in/out animation has stopped, hides the banner and reacts to players leaving or
 * asking for a rematch. Share buttons appear only after a win, and a successful share hides its
 * button and notifies the server through BKNetwork.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelResult : UIPopupPanel
{
	public UILabel labelWinChip;
	public UILabel labelRematchChip;
	public PanelResultPlayer panelResultPlayerMy;
	public PanelResultPlayer panelResultPlayerRival;
	public PanelResultChip panelResultChip;
	public PanelResultLevel panelResultLevel;
	public GameObject btnFBShare;
	public GameObject spriteFBShareCash;
	public GameObject spriteFBShareChip;
	public GameObject spriteFBShareTicket;
	public UILabel labelFBShareReward;
	public Animation animFBShare;
	public GameObject btnTWShare;
	public GameObject spriteTWShareCash;
	public GameObject spriteTWShareChip;
	public GameObject spriteTWShareTicket;
	public UILabel labelTWShareReward;
	public Animation animTWShare;
	public GameObject btnVideoShare;
	public GameObject btnAddFriend;
	public Vector3 posVideoShareWin = Vector3.zero;
	public Vector3 posVideoShareLose = Vector3.zero;
	
	/// <summary>
	/// Start and end times, in seconds, of the count animation on the win chip label.
	/// </summary>
	private const float chipAnimStartTime = 1.42f;
	private const float chipAnimEndTime = 2.1f;
	
	private BowlingPlayer m_rivalPlayer;
	private bool m_isShowBanner;
	/// <summary>
	/// PIDs already handled as out or as rematch, so that UpdatePlayer reacts to each change only
	/// once; both lists are cleared in OnIn.
	/// </summary>
	private List<int> m_listOutPlayers = new List<int>();
	private List<int> m_listRematchPlayer = new List<int>();
	/// <summary>
	/// Reward shown last on the Twitter button; UpdateTwitterShare compares its rewardOrder so the
	/// animation is not restarted every frame.
	/// </summary>
	private AccountPeriodicRewardInfo m_prevTwShareRewardInfo;
	
	void Awake()
	{
		UIEventListener.Get(btnFBShare).onClick = OnClickFunction;
		UIEventListener.Get(btnTWShare).onClick = OnClickFunction;
		UIEventListener.Get(btnVideoShare).onClick = OnClickFunction;
		UIEventListener.Get(btnAddFriend).onClick = OnClickFunction;
	}
	
	void OnDisable()
	{
		// Stops the chip label animation if the panel is disabled mid-count.
		StopAllCoroutines();
	}
	
	protected override void OnIn (bool isFirstCall)
	{
		UpdateFacebookShare();
		TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;
		// Activated before UpdateTwitterShare runs, which hides it again after a loss.
		btnTWShare.SetActive(true);
		UpdateTwitterShare();
		
		UpdateVideoShare();
		
		StartCoroutine(UIUtility.ChipLabelAnim(labelWinChip, chipAnimStartTime, chipAnimEndTime, BowlingGameSystem.Instance.CurrentGameWinChip, 0, true));
		
		labelRematchChip.text = Localization.instance.Get("Number", BowlingGameSystem.Instance.NextGameEntryChip);
		
		BowlingPlayer[] players = BowlingPlayerManager.Instance.AllPlayers;
		// Every player not marked IsMine is shown in the rival panel and stored as m_rivalPlayer,
		// so the last such player is the one kept.
		foreach (BowlingPlayer player in players)
		{
			if (player.IsMine)
			{
				panelResultPlayerMy.Play(player);
			}
			else
			{
				panelResultPlayerRival.Play(player);
				m_rivalPlayer = player;
			}
		}
		
		panelResultChip.Play();
		panelResultLevel.Play();
		
		m_listOutPlayers.Clear();
		m_listRematchPlayer.Clear();
		
		// The banner stays up during the in animation; OnUpdate hides it on the first frame after
		// the animation finishes.
		m_isShowBanner = true;
		AdManager.Instance.ADMOB.ShowBanner();
		
		// Hidden until the rival leaves and IsAddFriendPossible allows it.
		btnAddFriend.SetActive(false);
	}
	
	protected override void OnOut ()
	{
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;
	}
	
	protected override void OnUpdate ()
	{
		// Called every frame so the Twitter reward follows periodic reward changes while the panel
		// is open.
		UpdateTwitterShare();
		
		if (!IsInOrOutAnimationPlaying)
		{
			UpdatePlayer();
			
			if (m_isShowBanner)
			{
				m_isShowBanner = false;
				AdManager.Instance.ADMOB.HideBanner();
			}
		}
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnAddFriend)
		{
			BKNetwork.Instance.InviteInGameFriendReq(m_rivalPlayer.PID);
			
			// The registered delegate, OnAddFriendRequest, records the invitation locally and
			// hides the button.
			PopupUI.Instance.SetAddFriendRequestDelegate(OnAddFriendRequest);
		}
		else if (go == btnFBShare)
		{
			if (AccountManager.Instance.IsFacebookLogin)
			{
				string name = string.Empty;
				string description = string.Empty;
				string pictureUrl = string.Empty;
				int winStreak = AccountStatisticsManager.Instance.CurrentWinStreak;
				// A streak above 1 uses the winning-streak texts with the streak count; a streak
				// of 0 or 1 uses the normal texts.
				if (winStreak > 1)
				{
					name = Localization.instance.Get("SNSFeed_LinkName_GameResultWinningStreak");
					description = Localization.instance.Get("SNSFeed_Description_GameResultWinningStreak",
						StageManager.Instance.CurrentStageInfo.name, BowlingGameSystem.Instance.LastMyScore, winStreak);
					pictureUrl = Localization.instance.Get("SNSFeed_PictureUrl");
				}
				else
				{
					name = Localization.instance.Get("SNSFeed_LinkName_GameResultNormal");
					description = Localization.instance.Get("SNSFeed_Description_GameResultNormal",
						StageManager.Instance.CurrentStageInfo.name, BowlingGameSystem.Instance.LastMyScore);
					pictureUrl = Localization.instance.Get("SNSFeed_PictureUrl");
				}
				
				FacebookManager.Instance.Feed(Localization.instance.Get("SNSFeed_LinkURL"), 
					name, 
					description, 
					pictureUrl, 
					AccountManager.Instance.FacebookID,
					OnFacebookFeedComplete);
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
				// Subscribed for each post and removed in OnTwitterRequestSucceeded or
				// OnTwitterRequestFailed.
				TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;

				string text = string.Empty;
				int winStreak = AccountStatisticsManager.Instance.CurrentWinStreak;
				if (winStreak > 1)
				{
					text = Localization.instance.Get("SNSFeed_Description_GameResultWinningStreak",
						StageManager.Instance.CurrentStageInfo.name, BowlingGameSystem.Instance.LastMyScore, winStreak) + 
						Localization.instance.Get("TwitterPost_Suffix");
				}
				else
				{
					text = Localization.instance.Get("SNSFeed_Description_GameResultNormal",
						StageManager.Instance.CurrentStageInfo.name, BowlingGameSystem.Instance.LastMyScore) + 
						Localization.instance.Get("TwitterPost_Suffix");
				}
				
				TwitterBinding.postStatusUpdate(text);
			}
			else
			{
				// Login success arrives through an event that is removed by either
				// OnTwitterLoginSucceeded or OnTwitterLoginFailed; the post itself needs another
				// press.
				TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded;
				TwitterBinding.showLoginDialog();
			}
		}
		else if (go == btnVideoShare)
		{
			VideoRecordManager.Instance.PlayLastRecord();
		}
	}
	
	void OnFacebookFeedComplete (bool success)
	{
		if (success)
		{
			BKNetwork.Instance.NotifyFacebookFeedMsg();
			btnFBShare.SetActive(false);
		}
	}
	
	void OnTwitterLoginSucceeded (string username)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
		
		// Reports the Twitter login only while that reward can still be granted.
		if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
		{
			BKNetwork.Instance.NotifyTwitterLogin();
		}
	}
	
	void OnTwitterLoginFailed (string error)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
	}
	
	void OnTwitterRequestSucceeded (object results)
	{
		bool isScreenShotPost = false;
		// Casts the result to a string-keyed dictionary. A post whose text contains
		// TwitterPostScreenShot.m_postTextParts counts as a screenshot post and is ignored, which
		// keeps this handler subscribed.
		Dictionary<string, object> dictionary = (Dictionary<string, object>)results;
		
		object value = null;
		if (dictionary.TryGetValue("text", out value))
		{
			string text = System.Convert.ToString(value);
			
			if (text.Contains(TwitterPostScreenShot.m_postTextParts))
			{
				isScreenShotPost = true;
			}
		}
		
		if (isScreenShotPost == false)
		{
			TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
			
			AccountPeriodicRewardInfo periodicRewardInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed);
			// The server is notified only while a periodic Twitter reward is current, but the
			// button is hidden either way.
			if(periodicRewardInfo != null)
			{
				BKNetwork.Instance.NotifyTwitterFeedMsg(0);
			}
			
			btnTWShare.SetActive(false);
		}
	}
	
	void OnTwitterRequestFailed (string error)
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
	}
	
	void OnAddFriendRequest()
	{
		FriendManager.Instance.InvitedFriend(m_rivalPlayer.PID);
		btnAddFriend.SetActive(false);
	}
	
	private void UpdatePlayer()
	{
		// Polled each frame once the animations stop, because IsOut and IsRematch can become true
		// on any later frame.
		BowlingPlayer[] players = BowlingPlayerManager.Instance.AllPlayers;
		foreach (BowlingPlayer player in players)
		{
			if (player.IsOut && m_listOutPlayers.Contains(player.PID) == false)
			{
				m_listOutPlayers.Add(player.PID);
				OutPlayer(player);
			}

			if (player.IsRematch && m_listRematchPlayer.Contains(player.PID) == false)
			{
				m_listRematchPlayer.Add(player.PID);
				ReMatchPlayer(player);
			}
		}
	}
	
	private void ReMatchPlayer(BowlingPlayer player)
	{
		if(player != null)
		{
			if(player.IsMine)
			{
				panelResultPlayerMy.ReMatch(player.IsAllin);
			}
			else
			{
				panelResultPlayerRival.ReMatch(player.IsAllin);
			}
		}
	}
	
	private void OutPlayer(BowlingPlayer player)
	{
		if(player != null)
		{
			if(player.IsMine)
			{
				panelResultPlayerMy.OutPlayer();
			}
			else
			{
				panelResultPlayerRival.OutPlayer();
				// Re-evaluated when the rival leaves, which is the point where adding them as a
				// friend is offered.
				btnAddFriend.SetActive(IsAddFriendPossible());
			}
		}
	}
	
	private bool IsAddFriendPossible()
	{
		BowlingPlayer[] players = BowlingPlayerManager.Instance.AllPlayers;
		BowlingPlayer myPlayer = null;
		BowlingPlayer rivalPlayer = null;
		foreach (BowlingPlayer player in players)
		{
			if (player.IsMine)
			{
				myPlayer = player;
			}
			else
			{
				rivalPlayer = player;
			}
		}
		
		// Offered when both players chatted at least once or the last game was a rematch, and the
		// rival is a human who is neither a friend nor already invited. For example, my ChatCount
		// 2, rival ChatCount 0 and no rematch gives false.
		return (((myPlayer.ChatCount > 0 && rivalPlayer.ChatCount > 0) || BowlingGameSystem.Instance.IsLastGameRematch) &&
			rivalPlayer.IsAutoPlayer == false && 
			FriendManager.Instance.IsFriend(rivalPlayer.PID) == false &&
			FriendManager.Instance.IsInvited(rivalPlayer.PID) == false);
	}
	
	private void UpdateFacebookShare()
	{
		if (BowlingGameSystem.Instance.IsLastWin == false)
		{
			btnFBShare.SetActive(false);
			return;
		}
		
		btnFBShare.SetActive(true);
		
		// The reward label is hidden when rewards are disabled in config or no Facebook feed
		// reward exists; the button itself still shows after a win.
		AccountRewardInfo rewardInfo = ShardConfigInfo.Instance.CanRecvReward ? AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg) : null;
		if (rewardInfo == null)
		{
			labelFBShareReward.gameObject.SetActive(false);
			animFBShare.Play("ShareFlippingStop");
		}
		else
		{
			labelFBShareReward.gameObject.SetActive(true);
			animFBShare.PlayQueued("ShareFlipping");
			// The one icon matching the reward cost type is shown; a type other than Gold, Chip or
			// Ticket shows no icon.
			spriteFBShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteFBShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteFBShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			labelFBShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}
	
	private void UpdateTwitterShare()
	{
		if (BowlingGameSystem.Instance.IsLastWin == false)
		{
			btnTWShare.SetActive(false);
			return;
		}
		
		// Refreshes the periodic reward state before the current TwitterFeed reward is read.
		AccountRewardManager.Instance.UpdatePeriodicRewardInfo();
		AccountPeriodicRewardInfo periodicRewardInfo = ShardConfigInfo.Instance.CanRecvReward ? AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed) : null;
		if(periodicRewardInfo == null)
		{
			labelTWShareReward.gameObject.SetActive(false);
			// This guard keeps the stop animation from restarting every frame while no reward
			// exists.
			if(animTWShare.IsPlaying("ShareFlippingStop") == false)
			{
				animTWShare.Play("ShareFlippingStop");
			}
		}
		else
		{
			// The reward order is the same as last frame, so nothing has changed and the flip
			// animation is not queued again.
			if(m_prevTwShareRewardInfo != null && m_prevTwShareRewardInfo.rewardOrder == periodicRewardInfo.rewardOrder)
			{
				return;
			}
			
			m_prevTwShareRewardInfo = periodicRewardInfo;
			
			labelTWShareReward.gameObject.SetActive(true);
			animTWShare.PlayQueued("ShareFlipping");
			spriteTWShareCash.SetActive(periodicRewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteTWShareChip.SetActive(periodicRewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteTWShareTicket.SetActive(periodicRewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			labelTWShareReward.text = Localization.instance.Get("Number", periodicRewardInfo.rewardCost);
		}
	}
	
	private void UpdateVideoShare()
	{
		if(BowlingGameSystem.Instance.IsLastWin)
		{
			btnVideoShare.transform.localPosition = posVideoShareWin;
		}
		else
		{
			btnVideoShare.transform.localPosition = posVideoShareLose;
		}
		
		// The button is positioned first by win or loss, then hidden entirely where recording is
		// not supported.
		btnVideoShare.SetActive(VideoRecordManager.Instance.IsSupported);
	}
}
