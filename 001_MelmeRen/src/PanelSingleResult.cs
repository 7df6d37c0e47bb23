/*
 * Runs the single-game result popup. It plays the result sub-panels, shows the retry entry fee,
 * and offers retry by paying the fee or by watching a reward video. It also handles Facebook and
 * Twitter sharing with their reward badges, plus replay of the recorded video. Twitter and
 * video-ad callbacks are subscribed in OnIn and removed in OnOut. OnUpdate keeps the Twitter
 * badge, the retry layout and the ad banner in step with state that changes while the popup is
 * open.
 */
using UnityEngine;

public class PanelSingleResult : UIPopupPanel
{
	// 다시 게임하기
	public GameObject btnRetry;

	public GameObject btnRetryPayFee;
	public GameObject btnRetryViaVideo;

	// 구버전
	public GameObject enterWay1Obj;

	// 구버전 참가비 칩일 때
	public GameObject spriteRetryChip;
	public GameObject spriteRetryCash;
	public UILabel labelRetryChip;

	// 신버전
	public GameObject enterWay2Obj;

	// 신버전 참가비 칩일 때
	public GameObject spriteRetryChip_way2;
	public GameObject spriteRetryCash_way2;
	public UILabel labelRetryChip_way2;

	// 게임 결과
	public PanelResultLevel panelResultLevel;
	public PanelSingleResultMeProfile panelSingleResultMeProfile;
	public PanelSingleResultTotalScore panelSingleResultTotalScore;
	public PanelSingleResultRankInformation panelSingleResultRankInformation;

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

	public AudioClip cannotJoinAudioClip;
	
	/// <summary>
	/// Set when the banner is shown in OnIn and cleared once OnUpdate hides it, so HideBanner runs
	/// once per opening.
	/// </summary>
	private bool m_isShowBanner = false;
	
	/// <summary>
	/// Cached result of the video-retry condition. OnUpdate compares against it to redraw the retry
	/// layout only when the condition changes.
	/// </summary>
	private bool m_canPrePlay;
	/// <summary>
	/// Set when a reward video is started. It stops OnUpdate from switching the retry layout until
	/// an unskipped video completes.
	/// </summary>
	private bool m_isPressVideoButton;

	/// <summary>
	/// Last Twitter periodic reward shown. UpdateTwitterShare uses it to skip redrawing while
	/// rewardOrder is unchanged.
	/// </summary>
	private AccountPeriodicRewardInfo m_prevTwShareRewardInfo;

	void Awake()
	{
		UIEventListener.Get(btnRetry			).onClick	= OnClickFunction;

		UIEventListener.Get(btnRetryPayFee	).onClick	= OnClickFunction;
		UIEventListener.Get(btnRetryViaVideo	).onClick	= OnClickFunction;

		UIEventListener.Get(btnFBShare		).onClick	= OnClickFunction;
		UIEventListener.Get(btnTWShare		).onClick	= OnClickFunction;
		UIEventListener.Get(btnVideoShare	).onClick	= OnClickFunction;
	}
	
	protected override void OnIn(bool isFirstCall)
	{
		// feed button update
		UpdateFacebookShare();
		TwitterManager.loginFailedEvent += OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent += OnTwitterRequestFailed;
		// Re-shown on each opening, because a finished Twitter post hides it.
		btnTWShare.SetActive(true);
		UpdateTwitterShare();
		Applifier.VideoCompleteDelegate += OnImpactVideoCompleted;
		UpdateVideoShare();
		
		// 게임 결과 패널들 Play
		panelResultLevel.Play();
		panelSingleResultMeProfile.Play();
		panelSingleResultTotalScore.Play();
		panelSingleResultRankInformation.Play();

		UpdateEnterWay();

		m_isShowBanner = true;
		AdManager.Instance.ADMOB.ShowBanner();
			
		// 참가비
		int playCnt = StageManager.Instance.GetStagePlayCnt(StageManager.Instance.CurrentStageId);
		// Fee for the next play, hence play count + 1. Both the old and the new retry layouts show
		// the same fee.
		EntryFeeInfo entryFeeInfo = StageInfoManager.Instance.GetSingleStageEntryFee(StageManager.Instance.CurrentStageId, playCnt + 1);
		
		spriteRetryChip.SetActive(entryFeeInfo.costType == CommonDefine.CostType.Chip);
		spriteRetryCash.SetActive(entryFeeInfo.costType == CommonDefine.CostType.Cash);
		labelRetryChip.text = Localization.instance.Get("Number", entryFeeInfo.costValue);

		spriteRetryChip_way2.SetActive(entryFeeInfo.costType == CommonDefine.CostType.Chip);
		spriteRetryCash_way2.SetActive(entryFeeInfo.costType == CommonDefine.CostType.Cash);
		labelRetryChip_way2.text = Localization.instance.Get("Number", entryFeeInfo.costValue);
	}

	protected override void OnOut()
	{
		TwitterManager.loginFailedEvent -= OnTwitterLoginFailed;
		TwitterManager.requestDidFailEvent -= OnTwitterRequestFailed;
		Applifier.VideoCompleteDelegate -= OnImpactVideoCompleted;
	}

	protected override void OnUpdate()
	{
		UpdateTwitterShare();

		// Recomputes the condition that UpdateEnterWay uses. The layout is only rebuilt when the
		// result differs from m_canPrePlay and no video has been started from this popup.
		if (m_canPrePlay != (ShardConfigInfo.Instance.CanRecvAdReward && StageManager.Instance.CurrentStageInfo.canPlayViaVideo && AdManager.Instance.APPLIFIER.IsCampaignsAvailable) && !m_isPressVideoButton)
		{
			UpdateEnterWay();
		}
		
		// Banner는 Update에서 Check해서 Panel이 사라지기 전에 Banner를 Out 하도록
		if(!IsInOrOutAnimationPlaying && m_isShowBanner)
		{
			m_isShowBanner = false;
			AdManager.Instance.ADMOB.HideBanner();
		}
	}
	
	private void Retry()
	{
		// 참가비 부족
		if(IsPlayPossible() == false)
		{
			EntryFeeInfo entryFeeInfo = StageInfoManager.Instance.GetSingleStageEntryFee(StageManager.Instance.CurrentStageId,
			                                                                             StageManager.Instance.GetStagePlayCnt(StageManager.Instance.CurrentStageId) + 1);
			if(entryFeeInfo.costType == CommonDefine.CostType.Chip)
			{
				ShopUI.Instance.OpenChipShop();
			}
			else if(entryFeeInfo.costType == CommonDefine.CostType.Cash)
			{
				ShopUI.Instance.OpenCashShop();
			}
			
			AudioManager.Instance.PlayAudioClip(cannotJoinAudioClip);
		}
		else
		{
			// 싱글 게임 준비 화면으로 가도록 함
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.SingleGameReady);
		}
	}

	private bool IsPlayPossible()
	{
		EntryFeeInfo entryFeeInfo = StageInfoManager.Instance.GetSingleStageEntryFee(StageManager.Instance.CurrentStageId,
		                                                                             StageManager.Instance.GetStagePlayCnt(StageManager.Instance.CurrentStageId) + 1);
		// A Cash fee is checked against cash. Any other cost type is checked against chips.
		if(entryFeeInfo.costType == CommonDefine.CostType.Cash)
		{
			// 참가 가능한 경우
			return AccountManager.Instance.Cash >= entryFeeInfo.costValue;
		}
		else
		{
			return AccountManager.Instance.Chip >= entryFeeInfo.costValue;
		}
	}
	
	//----------------------------------------------------------
	// callback function
	//---------------------------------------
	private void OnClickFunction(GameObject go)
	{
		// Both retry buttons take the same path through Retry. The video button only starts a
		// video when a campaign is available.
		if(go == btnRetry)
		{
			Retry();
		}
		else if(go == btnRetryPayFee)
		{
			Retry();
		}
		else if(go == btnRetryViaVideo)
		{
			if (AdManager.Instance.APPLIFIER.IsCampaignsAvailable)
			{
				m_isPressVideoButton = true;
				AdManager.Instance.APPLIFIER.ShowRewardVideo();
			}
		}
		else if(go == btnFBShare)
		{
			// If not logged in, only a login is started. Sharing needs another tap after login.
			if(AccountManager.Instance.IsFacebookLogin)
			{
				string linkName = Localization.instance.Get("SNSFeed_LinkName_SingleResult");
				string description = Localization.instance.Get("SNSFeed_Description_SingleResult", BowlingGameSystem.Instance.LastMyScore);
				string picture = Localization.instance.Get("SNSFeed_PictureUrl");
				
				FacebookManager.Instance.Feed( Localization.instance.Get("SNSFeed_LinkURL")
				                                   , linkName
				                                   , description
				                                   , picture
				                                   , AccountManager.Instance.FacebookID
				                                   , OnFacebookFeedComplete );
			}
			else
			{
				FacebookManager.Instance.Login(null);
			}
		}
		else if(go == btnTWShare)
		{
			// Subscribes before posting, so the result of this post reaches
			// OnTwitterRequestSucceeded. OnTwitterRequestFailed unsubscribes again.
			if( TwitterBinding.isLoggedIn() ) // login traffic about failed/success is done by TwitterManager
			{
					TwitterManager.requestDidFinishEvent += OnTwitterRequestSucceeded;

					string text = Localization.instance.Get("SNSFeed_Description_SingleResult", BowlingGameSystem.Instance.LastMyScore) + Localization.instance.Get("TwitterPost_Suffix");
					TwitterBinding.postStatusUpdate(text);
			}
			else
			{
				// Only the login dialog is shown here. The status is not posted after login, so
				// the user has to tap again to share.
				TwitterManager.loginSucceededEvent += OnTwitterLoginSucceeded; // remove this from OnTwitterLoginSucceeded
				TwitterBinding.showLoginDialog();
			}
		}
		else if (go == btnVideoShare)
		{
			VideoRecordManager.Instance.PlayLastRecord();
		}
	}

	private void OnFacebookFeedComplete(bool success)
	{
		if(success)
		{
			// After a successful feed the server is notified and the button is hidden, so it can't
			// be shared twice while the popup is open.
			BKNetwork.Instance.NotifyFacebookFeedMsg();
			btnFBShare.SetActive(false);
		}
	}

	private void OnTwitterLoginSucceeded( string username)
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;

		// The server is only notified of a Twitter login while that reward can still be claimed.
		if (AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.TwitterLogin))
		{
			BKNetwork.Instance.NotifyTwitterLogin();
		}
	}

	private void OnTwitterLoginFailed( string msg )
	{
		TwitterManager.loginSucceededEvent -= OnTwitterLoginSucceeded;
	}

	private void OnTwitterRequestSucceeded( System.Object results )
	{
		// A finished request whose text contains TwitterPostScreenShot.m_postTextParts counts as a
		// screenshot post. The handler then stays subscribed and gives no feed reward.
		bool isScreenShotPost = false;

		System.Collections.Generic.Dictionary<string, object> dictionary = ( System.Collections.Generic.Dictionary<string, object> ) results;
		object textObj = null;
		if ( dictionary.TryGetValue( "text", out textObj ) )
		{
			string message = System.Convert.ToString( textObj );
			if ( message.Contains( TwitterPostScreenShot.m_postTextParts ) )
			{
				isScreenShotPost = true;
			}
		}

		if ( !isScreenShotPost )
		{
			// Any other finished post unsubscribes, reports the feed to the server while a Twitter
			// periodic reward exists, and hides the share button.
			TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;

			AccountPeriodicRewardInfo periodicRewardInfo = AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo( CommonDefine.PeriodicRewardType.TwitterFeed );
			if ( periodicRewardInfo != null )
			{
				BKNetwork.Instance.NotifyTwitterFeedMsg( 0 );
			}

			btnTWShare.SetActive( false );
		}
	}

	private void OnTwitterRequestFailed( string msg )
	{
		TwitterManager.requestDidFinishEvent -= OnTwitterRequestSucceeded;
	}

	private void OnImpactVideoCompleted(string rewardItemKey, bool skipped)
	{
		// 광고를 끝까지 본 경우에만 진행
		if (skipped == false)
		{
			m_isPressVideoButton = false;

			BKNetwork.Instance.VideoComplete();

			// 곧바로 게임씬으로
			PhaseManager.Instance.ChangePhase(CommonDefine.Phase.SingleGameReady);
		}
	}

	private void UpdateEnterWay()
	{
		// The video retry layout (enterWay2Obj) is shown only when ad rewards are allowed, the
		// stage allows video play and a campaign is available. Otherwise the fee layout
		// (enterWay1Obj) is shown.
		m_canPrePlay = (ShardConfigInfo.Instance.CanRecvAdReward && StageManager.Instance.CurrentStageInfo.canPlayViaVideo && AdManager.Instance.APPLIFIER.IsCampaignsAvailable);

		enterWay1Obj.SetActive(!m_canPrePlay);
		enterWay2Obj.SetActive(m_canPrePlay);
	}

	private void UpdateFacebookShare()
	{
		// A null reward, whether rewards are disabled or none is defined, hides the amount and
		// stops the flipping animation. Otherwise the sprite for the reward cost type is shown;
		// Gold uses the cash sprite.
		AccountRewardInfo rewardInfo = ShardConfigInfo.Instance.CanRecvReward ? AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookFeedMsg) : null;
		if(rewardInfo == null)
		{
			labelFBShareReward.gameObject.SetActive(false);
			animFBShare.Play("ShareFlippingStop");
		}
		else
		{
			labelFBShareReward.gameObject.SetActive(true);
			animFBShare.PlayQueued("ShareFlipping");
			spriteFBShareCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
			spriteFBShareChip.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);
			spriteFBShareTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);
			labelFBShareReward.text = Localization.instance.Get("Number", rewardInfo.rewardCost);
		}
	}
	
	private void UpdateTwitterShare()
	{
		// Called from OnUpdate every frame as well as from OnIn.
		AccountRewardManager.Instance.UpdatePeriodicRewardInfo();

		AccountPeriodicRewardInfo periodicRewardInfo = ShardConfigInfo.Instance.CanRecvReward ? AccountRewardManager.Instance.GetCurrentPeriodicRewardInfo(CommonDefine.PeriodicRewardType.TwitterFeed)
													: null;
		if(periodicRewardInfo == null)
		{
			labelTWShareReward.gameObject.SetActive(false);
			// Checked first, so the stop clip is not restarted every frame while there is no
			// reward.
			if(!animTWShare.IsPlaying("ShareFlippingStop"))
			{
				animTWShare.Play("ShareFlippingStop");
			}
		}
		else
		{
			// Returns early while the same reward tier is shown, so the flipping animation is not
			// re-queued every frame.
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
		// The video replay button appears only where recording is supported.
		btnVideoShare.SetActive(VideoRecordManager.Instance.IsSupported);
	}
}
