/*
 * When enabled, shows the state of the Facebook login button and its reward. Which of two objects
 * shows depends on whether the account is already a Facebook account; the reward's cost type picks
 * the chip or non-chip layout, the cash, ticket or ball icon, the amount label and the heading
 * text.
 */
using UnityEngine;
using static CommonDefine;

public class PanelMainMenuBtnFacebookLogin : MonoBehaviour
{
	public GameObject alreadyLoginFacebookObject;
	public GameObject firstLoginFacebookObject;

	public GameObject objNoChipReward;
	public GameObject objChipReward;
	public GameObject spriteCash;
	public GameObject spriteTicket;
	public UITexture	texBall;

	public UILabel labelLoginReward;
	public UILabel labelChipReward;
	public UILabel labelHead;

	void OnEnable()
	{
		alreadyLoginFacebookObject.SetActive(AccountManager.Instance.IsFacebookAccount);
		firstLoginFacebookObject.SetActive(!AccountManager.Instance.IsFacebookAccount);

		AccountRewardInfo info = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLogin);

		// Chip rewards have their own object and label; every other type shares the other label.
		objNoChipReward.SetActive(info.rewardCostType != RewardCostType.Chip);
		objChipReward.SetActive(info.rewardCostType == RewardCostType.Chip);
		spriteCash.SetActive(info.rewardCostType == RewardCostType.Gold);
		spriteTicket.SetActive(info.rewardCostType == RewardCostType.Ticket);

		texBall.gameObject.SetActive(info.rewardCostType == RewardCostType.Ball);

		int value = info != null ? info.rewardCost : 0;
		if(info.rewardCostType == RewardCostType.Ball)
		{
			// A ball reward shows its icon, looked up by the ball's asset id in the downloaded
			// asset bundles.
			BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.rewardItemId);
			texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
		}

		if(info.rewardCostType == RewardCostType.Chip)
		{
			labelChipReward.text = Localization.instance.Get("Number", value);
		}
		else
		{
			labelLoginReward.text = Localization.instance.Get("Number", value);
		}

		// The heading key ends with the cost type's name, for example
		// Mainmenu_LoginRewardHead_Ticket.
		labelHead.text = Localization.instance.Get("Mainmenu_LoginRewardHead_" + info.rewardCostType);
	}
}
