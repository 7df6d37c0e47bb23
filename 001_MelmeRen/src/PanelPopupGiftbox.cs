/*
 * Shows one gift-box entry: its localized message, an icon for the gift type, the reward amount
 * and a single closing button. SetGiftBoxInfo must be called before the popup opens, because OnIn
 * reads the stored info for every element.
 */
using UnityEngine;


public class PanelPopupGiftbox : UIPopupPanel
{
    public UILabel labelMessage;

    public GameObject rewardChip;
    public GameObject rewardCash;
    public GameObject rewardTicket;
    public GameObject rewardIngameItemSizeUp;
    public GameObject rewardIngameItemNoGutter;

    public UITexture texBall;

    public UILabel labelCost;

    public GameObject btnOk;
    public GameObject btnReward;

    /// <summary>
    /// Gift shown by the popup; OnIn reads its fields without a null check.
    /// </summary>
    AccountGiftBoxInfo m_giftBoxInfo;

    //#####################################################################################################

    protected override void OnIn(bool isFirstCall)
    {
        // Both buttons close the popup; the gift was credited by the server at login.
        if (isFirstCall)
            UIEventListener.Get(btnOk).onClick = UIEventListener.Get(btnReward).onClick = go => Out();

        // The gift's message field is used as a localization key, not as the displayed text.
        labelMessage.text = Localization.instance.Get(m_giftBoxInfo.message);

        rewardChip.SetActive(m_giftBoxInfo.giftType == CommonDefine.GiftType.Chip);
        rewardCash.SetActive(m_giftBoxInfo.giftType == CommonDefine.GiftType.Gold);
        rewardTicket.SetActive(m_giftBoxInfo.giftType == CommonDefine.GiftType.Ticket);
        // Consumable gifts show an icon only for the SizeUp and NoGutter item IDs; any other item
        // ID shows no item icon.
        rewardIngameItemSizeUp.SetActive((m_giftBoxInfo.giftType == CommonDefine.GiftType.ConsumeItem) && (m_giftBoxInfo.itemId == (int)CommonDefine.InGameItem.SizeUp));
        rewardIngameItemNoGutter.SetActive((m_giftBoxInfo.giftType == CommonDefine.GiftType.ConsumeItem) && (m_giftBoxInfo.itemId == (int)CommonDefine.InGameItem.NoGutter));

        texBall.gameObject.SetActive(m_giftBoxInfo.giftType == CommonDefine.GiftType.Ball);
        if (m_giftBoxInfo.giftType == CommonDefine.GiftType.Ball)
        {
            BallInfo info = EquipmentInfoManager.Instance.GetBallInfo(m_giftBoxInfo.itemId);
            // The ball's icon comes from the downloaded asset bundle named after the assetId of
            // the ball looked up by itemId.
            texBall.mainTexture = DownloadAssetManager.Instance.GetAsset<Texture>("Ball", AssetBundleDefine.BallIconAssetBundleName(info.assetId));
        }

        // Message gifts have no amount, so the cost label is hidden; its text is still set in
        // every case.
        labelCost.gameObject.SetActive(m_giftBoxInfo.giftType != CommonDefine.GiftType.Message);
        labelCost.text = Localization.instance.Get("PanelPopupGiftbox_RewardValue", m_giftBoxInfo.rewardValue);

        // Exactly one of the two buttons is active: OK for message gifts, and the reward button
        // for every other type.
        btnOk.SetActive(m_giftBoxInfo.giftType == CommonDefine.GiftType.Message);
        btnReward.SetActive(m_giftBoxInfo.giftType != CommonDefine.GiftType.Message);
    }

    //#####################################################################################################

    public void SetGiftBoxInfo(AccountGiftBoxInfo giftBoxInfo)
    {
        m_giftBoxInfo = giftBoxInfo;
    }
}
