/*
 * Reward popup showing one reward icon chosen by cost type, with the amount, closed by a touch on
 * the panel. SetReward must run before the popup opens; without it the popup shows a chip reward
 * with the zero defaults.
 */
using UnityEngine;

public class PanelPopupHooray : UIPopupPanel
{
    public GameObject rewardChip;
    public GameObject rewardCash;
    public GameObject rewardTicket;

    public UITexture texBall;

    public GameObject rewardItemSizeUp;

    public UILabel labelCost;

    //##############################################################################################################

    private int m_costValue;
    /// <summary>
    /// Used only for ball rewards, as the ID of the ball to look up.
    /// </summary>
    private int m_itemID;

    private CommonDefine.RewardCostType m_rewardCostType = CommonDefine.RewardCostType.Chip;



    //##############################################################################################################

    protected override void OnIn(bool isFirstCall)
    {
        rewardChip.SetActive(m_rewardCostType == CommonDefine.RewardCostType.Chip);
        rewardCash.SetActive(m_rewardCostType == CommonDefine.RewardCostType.Gold);
        rewardTicket.SetActive(m_rewardCostType == CommonDefine.RewardCostType.Ticket);
        texBall.gameObject.SetActive(m_rewardCostType == CommonDefine.RewardCostType.Ball);

        // Any ConsumeItem reward shows the SizeUp icon; m_itemID is not checked here.
        rewardItemSizeUp.SetActive(m_rewardCostType == CommonDefine.RewardCostType.ConsumeItem);

        // Only ball rewards need extra setup: their icon texture is loaded from the downloaded
        // asset bundle by the ball's assetId.
        switch (m_rewardCostType)
        {
            case CommonDefine.RewardCostType.Ball:
                    BallInfo info = EquipmentInfoManager.Instance.GetBallInfo(m_itemID);
                    texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(info.assetId));
                break;
        }

        // The amount is written for every cost type, and this popup never hides the label.
        labelCost.text = Localization.instance.Get("PopupHooray_CostValue", m_costValue);

        // The scene's close: a touch on the panel.
        if (isFirstCall)
            UIEventListener.Get(gameObject).onClick = go => Out();
    }

    //##############################################################################################################

    public void SetReward(CommonDefine.RewardCostType rewardCostType, int cost, int itemID)
    {
        m_rewardCostType = rewardCostType;
        m_costValue = cost;
        m_itemID = itemID;
    }
}
