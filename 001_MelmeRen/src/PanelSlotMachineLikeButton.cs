using UnityEngine;

/// <summary>
/// 슬롯머신 좋아요 버튼
/// </summary>
public class PanelSlotMachineLikeButton : MonoBehaviour
{
	/// <summary>
	/// 찬스 없을 때 나타나타는 보상 아이콘 (누를 수 있는 사용자 액션 x)
	/// </summary>
	public GameObject objNoChipReward;

	/// <summary>
	/// 찬스 있을 때 나타나타는 보상 아이콘 (누를 수 있는 사용자 액션 x)
	/// </summary>
	public GameObject objChipReward;

	/// <summary>
	/// 보상량 아이콘 (cash)
	/// </summary>
	public GameObject spriteCash;

	/// <summary>
	/// 보상량 아이콘 (티켓)
	/// </summary>
	public GameObject spriteTicket;

	/// <summary>
	/// 보상량 아이콘 (라이트 볼)
	/// </summary>
	public UITexture texBall;

	/// <summary>
	/// 보상량
	/// </summary>
	public UILabel labelReward;

	/// <summary>
	/// 칩 보상
	/// </summary>
	public UILabel labelChipReward;

	/// <summary>
	/// 텍스트
	/// </summary>
	public UILabel labelHead;

	/// <summary>
	/// 활성화 되었을 때
	/// </summary>
	private void OnEnable()
	{
		AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLikeIt);
		// rewardInfo is used here before the null check on the rewardCount line below, so the like
		// reward info must exist whenever this panel is enabled.
		objNoChipReward.SetActive(rewardInfo.rewardCostType != CommonDefine.RewardCostType.Chip);
		objChipReward.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);

		spriteCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
		spriteTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);

		texBall.gameObject.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ball);
		int rewardCount = (rewardInfo != null) ? rewardInfo.rewardCost : 0;

		if (rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ball)
		{
			BallInfo ballInfo = EquipmentInfoManager.Instance.GetBallInfo(rewardInfo.rewardItemId);
			// Only a ball reward loads a texture, keyed by the ball's asset id.
			texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(ballInfo.assetId));
		}
		if (rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip)
		{
			labelChipReward.text = Localization.instance.Get("Number", rewardCount);
		}
		else
		{
			labelReward.text = Localization.instance.Get("Number", rewardCount);
		}
		// The header key is built from the reward cost type's enum name, so each type needs its
		// own localization entry.
		labelHead.text = Localization.instance.Get("SlotMachine_LikeRewardHead_" + rewardInfo.rewardCostType);
	}
}
