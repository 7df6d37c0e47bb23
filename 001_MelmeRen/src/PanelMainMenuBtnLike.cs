/*
 * Same reward display as the login button, but for the Facebook like reward. On enable the
 * reward's cost type picks the chip or non-chip object, the cash, ticket or ball icon, the amount
 * label and the heading.
 */
using UnityEngine;
using static CommonDefine;

public class PanelMainMenuBtnLike : MonoBehaviour
{
	public GameObject objNoChipReward;
	public GameObject objChipReward;
	public GameObject spriteCash;
	public GameObject spriteTicket;
	public UITexture	texBall;

	public UILabel labelCashReward;
	public UILabel labelChipReward;
	public UILabel labelHead;

	void OnEnable()
	{
		AccountRewardInfo info = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLikeIt);

		objNoChipReward.SetActive(info.rewardCostType != RewardCostType.Chip);
		objChipReward.SetActive(info.rewardCostType == RewardCostType.Chip);
		spriteCash.SetActive(info.rewardCostType == RewardCostType.Gold);
		spriteTicket.SetActive(info.rewardCostType == RewardCostType.Ticket);
		
		texBall.gameObject.SetActive(info.rewardCostType == RewardCostType.Ball);
		
		int value = info != null ? info.rewardCost : 0;
		if(info.rewardCostType == RewardCostType.Ball)
		{
			BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(info.rewardItemId);
			texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
		}

		// Chip amounts go to labelChipReward, all other types to labelCashReward.
		if(info.rewardCostType == RewardCostType.Chip)
		{
			labelChipReward.text = Localization.instance.Get("Number", value);
		}
		else
		{
			labelCashReward.text = Localization.instance.Get("Number", value);
		}

		// The key ends with the cost type's name, for example Mainmenu_LikeRewardHead_Gold.
		labelHead.text = Localization.instance.Get("Mainmenu_LikeRewardHead_" + info.rewardCostType);
	}
}
