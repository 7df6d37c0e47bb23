/*
 * Each time the Facebook-login button is enabled, it shows or hides the reward visuals by the
 * shard's reward setting. When rewards are allowed, it fills them from the FacebookLogin reward
 * info.
 */
using UnityEngine;

public class PanelPlayWithFriendsBtnFacebookLogin : MonoBehaviour
{
    // 보상 아이콘
    public GameObject goRewardIcon;
    // 라이크 관련 라벨
    public GameObject goLikeLabel;
    public GameObject goLikeLabelNoReward;

    // 칩 보상인가?
    public GameObject objNoChipReward;
    public GameObject objChipReward;

    // 보상 이미지
    public GameObject spriteCash;
    public GameObject spriteTicket;
    public UITexture texBall;

    // 레이블들
    public UILabel labelLoginReward;
    public UILabel labelChipReward;
    public UILabel labelHead;

    void OnEnable()
    {
        // 보상 가능한지?
        bool isCanRecvReward = ShardConfigInfo.Instance.CanRecvReward;
        // 보상 가능 여부에 따라 보상 아이콘을 켜고 끈다.
        goRewardIcon.SetActive(isCanRecvReward);
        goLikeLabel.SetActive(isCanRecvReward);
        goLikeLabelNoReward.SetActive(!isCanRecvReward);

        // When rewards are off, the chip, cash, ticket and ball widgets keep whatever state they
        // already had.
        if (isCanRecvReward)
        {
            // 보상 갱신
            AccountRewardInfo rewardInfo = AccountRewardManager.Instance.GetRewardInfo(CommonDefine.RewardType.FacebookLogin);

            // 칩인지?
            objNoChipReward.SetActive(rewardInfo.rewardCostType != CommonDefine.RewardCostType.Chip);
            // Chip rewards use their own label group; every other cost type uses objNoChipReward
            // with labelLoginReward.
            objChipReward.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip);

            // At most one of the cash sprite, ticket sprite and ball texture shows, for Gold,
            // Ticket or Ball; other types, chip included, show none of them.
            spriteCash.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Gold);
            spriteTicket.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ticket);

            texBall.gameObject.SetActive(rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ball);

            int rewardNumber = rewardInfo != null ? rewardInfo.rewardCost : 0;

            if (rewardInfo.rewardCostType == CommonDefine.RewardCostType.Ball)
            {
                // For a ball reward, rewardItemId looks up the ball, and its assetId names the
                // icon loaded from the Ball assets.
                BallInfo info = EquipmentInfoManager.Instance.GetBallInfo(rewardInfo.rewardItemId);
                texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(info.assetId));
            }

            if (rewardInfo.rewardCostType == CommonDefine.RewardCostType.Chip)
            {
                // Example: a chip reward with rewardCost 500 writes the localized number 500 here
                // and leaves labelLoginReward untouched.
                labelChipReward.text = Localization.instance.Get("Number", rewardNumber);
            }
            else
            {
                labelLoginReward.text = Localization.instance.Get("Number", rewardNumber);
            }
        }
    }
}
