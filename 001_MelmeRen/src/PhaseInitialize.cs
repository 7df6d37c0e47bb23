/*
 * Startup phase. OnEnter initializes analytics, options and friend play, fixes the frame rate and
 * sleep timeout, and starts Game Center login. The first Update starts Facebook and Twitter init,
 * and when Facebook finishes, the completion callback creates an AdMob banner and moves to the CI
 * phase.
 */
using UnityEngine;
public class PhaseInitialize : PhaseBase
{
	/// <summary>
	/// Cleared after the first Update and never set again, so the init calls run once per instance.
	/// </summary>
	private bool	m_isFirstUpdate	= true;

	protected override void OnInit()
	{
		Application.runInBackground	= true;
	}

	protected override void OnEnter()
	{
		AchievementUI.Instance.CanShowBanner(false);
		AchievementUI.Instance.CanShowPopup(false);

		AnalyticsManager.Instance.Init();

		Application.targetFrameRate	= 50;
		Screen.sleepTimeout			= SleepTimeout.NeverSleep;

		OptionManager.Instance.Init();

		PlayWithFriendManager.Instance.Init();

		// GameCenter 자동 로그인
		GameCenterManager.Instance.Login();
	}

	protected override void OnLeave()
	{
	}

	private void Update()
	{
		if (m_isFirstUpdate)
		{
			FacebookManager.Instance.Init(FacebookInitComplete);

			TwitterBinding.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
		}

		m_isFirstUpdate	= false;
	}

	private void FacebookInitComplete()
	{
		AdManager.Instance.ADMOB.CreateBanner(Admob.AdSize.Banner,false,1,1);
		PhaseManager.Instance.ChangePhase(CommonDefine.Phase.CI);
	}
}
