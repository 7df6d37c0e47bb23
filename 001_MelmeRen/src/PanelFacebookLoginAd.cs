/*
 * Shows a Facebook login prompt in one of two forms, with or without a chip reward, chosen by
 * ShardConfigInfo.CanRecvReward. Awake wires the matching login button and OnIn toggles the reward
 * visuals and fills in the chip amount. A click starts the login and then polls each frame until
 * the account reports a Facebook login, and the panel then closes itself.
 */
using UnityEngine;
using System.Collections;

public class PanelFacebookLoginAd : UIPopupPanel
{
	public GameObject goSpeakBalloon;
	public GameObject goSpeakBalloonNoReward;

	public GameObject goLoginGift;

	public GameObject btnLogin;
	public GameObject btnLoginNoReward;

	public UILabel labelRewardChip;
	
	// Awake
	private void Awake()
	{
		if (ShardConfigInfo.Instance.CanRecvReward) {
			UIEventListener.Get(btnLogin).onClick = OnClickFunction;
		} else {
			UIEventListener.Get(btnLoginNoReward).onClick = OnClickFunction;
		}
		UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
	}
	
	// OnIn
	protected override void OnIn(bool isFirstCall)
	{
		bool isReward = ShardConfigInfo.Instance.CanRecvReward;

		goSpeakBalloon.SetActive(isReward);
		goSpeakBalloonNoReward.SetActive(!isReward);
		goLoginGift.SetActive(isReward);

		btnLoginNoReward.SetActive(!isReward);

		if (isReward) {
			AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLogin);
			// Only a chip-type reward shows its cost; a missing reward or any other cost type
			// shows 0.
			int rewardCost = (rewardInfo != null && rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip) ? rewardInfo.rewardCost : 0;
		
			labelRewardChip.text = Localization.instance.Get("FacebookLoginAd_Chip", rewardCost);
		}
	}
	
	// OnClickFunction
	private void OnClickFunction(GameObject go)
	{
		if (go == btnLogin || go == btnLoginNoReward) {
			FacebookManager.Instance.Login(null);

			// Login is called without a callback, so this coroutine is how the panel learns that
			// the login finished.
			StartCoroutine(UpdateFacebookLogin());
		}
	}
	
	// UpdateFacebookLogin
	private IEnumerator UpdateFacebookLogin()
	{
		while(true) {
			yield return 0;
			
			if (AccountManager.Instance.IsFacebookLogin) {
				Out();
				break;
			}
		}
	}
}
