/*
 * Main menu popup whose buttons pick a game mode and move the main menu state on, open
 * play-with-friends, start a Facebook login or send a page like. Each OnIn refreshes the Facebook
 * widgets, the like ticket label and the tutorial hint, and OnUpdate redraws the Facebook widgets
 * only when login or like status differs from the cached flags.
 */
using UnityEngine;
using static CommonDefine.Message;
using static CommonDefine;

public class PanelMainMenu : UIPopupPanel
{
	public GameObject btnOneOnOne;
	public GameObject btnTournament;
	public GameObject btnMiniGame;
	public GameObject btnPlayWithFriends;
	public GameObject btnSinglePlay;
	public GameObject btnLike;

	public GameObject goLikeReward;
	public GameObject goLikeNoReward;
	public GameObject btnFacebookLogin;
	public GameObject goFacebookLoginReward;
	public GameObject goFacebookLoginNoReward;

	public GameObject facebookLikeObject;
	public PanelMainMenuFriendsPicture panelMainMenuFriendsPicture;
	public PanelMainMenuTutorial panelMainMenuTutorial;

	public UILabel labelLikeTicket;

	public delegate void SelectGameMode(CommonDefine.GameMode gameMode);

	bool m_isFacebookLogin;
	/// <summary>
	/// True once the like reward can no longer be claimed, which the menu treats as liked.
	/// </summary>
	bool m_isFacebookLike;

	SelectGameMode m_selectGameMode;
	public SelectGameMode SelectGameModeDelegate
	{
		set
		{
			m_selectGameMode = value;
		}
	}
	
	protected override void OnIn(bool isFirstCall)
	{
		// Handlers are wired on the first call only; later calls just refresh the display.
		if(isFirstCall)
		{
			UIEventListener.Get(btnOneOnOne).onClick = OnClickFunction;
			UIEventListener.Get(btnTournament).onClick = OnClickFunction;
			UIEventListener.Get(btnMiniGame).onClick = OnClickFunction;
			UIEventListener.Get(btnPlayWithFriends).onClick = OnClickFunction;
			UIEventListener.Get(btnSinglePlay).onClick = OnClickFunction;
			UIEventListener.Get(btnFacebookLogin).onClick = OnClickFunction;
			UIEventListener.Get(btnLike).onClick = OnClickFunction;
		}

		UpdateFacebookButton();

		AccountRewardInfo likeRewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLikeIt);
		// Shows 0 when there is no like reward or it pays something other than tickets.
		int ticket = likeRewardInfo != null && likeRewardInfo.rewardCostType == RewardCostType.Ticket ? likeRewardInfo.rewardCost : 0;
		labelLikeTicket.text = Localization.instance.Get("Number", ticket);

		panelMainMenuTutorial.Play();
	}

	protected override void OnUpdate()
	{
		// Comparing against the cached flags limits the redraw to frames where a status actually
		// changed.
		if(m_isFacebookLogin != AccountManager.Instance.IsFacebookLogin
			|| m_isFacebookLike != !AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.FacebookLikeIt))
		{
			UpdateFacebookButton();
		}
	}

	void UpdateFacebookButton()
	{
		m_isFacebookLogin = AccountManager.Instance.IsFacebookLogin;
		m_isFacebookLike = !AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.FacebookLikeIt);

		// The login button shows while logged out, the like widget only when logged in with the
		// like reward still open. Each reward/no-reward pair splits on CanRecvReward, so at most
		// one of the four badges is visible.
		btnFacebookLogin.SetActive(!m_isFacebookLogin);
		facebookLikeObject.SetActive(m_isFacebookLogin && !m_isFacebookLike);

		bool isCanReward = ShardConfigInfo.Instance.CanRecvReward;
		goFacebookLoginReward.SetActive(!m_isFacebookLogin && isCanReward);
		goFacebookLoginNoReward.SetActive(!m_isFacebookLogin && !isCanReward);
		goLikeReward.SetActive(m_isFacebookLogin && !m_isFacebookLike && isCanReward);
		goLikeNoReward.SetActive(m_isFacebookLogin && !m_isFacebookLike && !isCanReward);

		// Friend pictures appear only once logged in and the like reward is used up.
		if(m_isFacebookLogin && m_isFacebookLike)
		{
			panelMainMenuFriendsPicture.Play();
		}
		else
		{
			panelMainMenuFriendsPicture.Stop();
		}
	}

	void Select(CommonDefine.GameMode mode)
	{
		if (m_selectGameMode != null)
		{
			m_selectGameMode(mode);
		}
	}
	
	void OnClickFunction(GameObject go)
	{
		if(go == btnOneOnOne)
		{
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.OneOnOne);
			PhaseMainmenu.SetState(PhaseMainmenu.State.StageSelect);
		}
		else if(go == btnMiniGame)
		{
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.MiniGame);
			PhaseMainmenu.SetState(PhaseMainmenu.State.Minigame);
		}
		else if(go == btnPlayWithFriends)
		{
			PlayWithFriendsUI.Instance.OpenPlayWithFriends();
		}
		else if(go == btnFacebookLogin)
		{
			FacebookManager.Instance.Login(OnFacebookLoginComplete);
		}
		else if(go == btnSinglePlay)
		{
			GameManager.Instance.ChangeGameMode(CommonDefine.GameMode.Single);
			PhaseMainmenu.SetState(PhaseMainmenu.State.StageSelect);
		}
		else if(go == btnLike)
		{
			// The like is only sent while its reward is still claimable.
			if(AccountRewardManager.Instance.IsRewardPossible(CommonDefine.RewardType.FacebookLikeIt))
			{
				FacebookManager.Instance.FacebookPageLike();
			}
		}
	}

	void OnFacebookLoginComplete(bool success)
	{
		// A successful login goes straight to the Facebook invite popup; a failure leaves the menu
		// unchanged.
		if(success)
		{
			PopupUI.Instance.OpenInviteFriendFacebook();
		}
	}
}
