/*
 * Offers a discounted chip purchase. SetRefillInfo looks up the cash-shop product and fills in the
 * chip and price labels, the Save Now button buys it, and a successful purchase closes the popup.
 * The shop is opened and the purchase callback registered on enable, and both are undone on
 * disable.
 */
using UnityEngine;

public class PanelPopupSaveYourChips : UIPopupPanel
{
    public UILabel labelChip = null;
    public UILabel labelPriceBefore = null;
    public UILabel labelPrice = null;
    public GameObject btnSaveNow = null;

    private CashShopInfo m_cashShopInfo;



    private void Awake()
    {
        UIEventListener.Get(btnSaveNow).onClick = OnClickFunction;
        UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
    }

    private void OnEnable()
    {
        ShopManager.Instance.OpenShop();
        ShopManager.Instance.AddPurchaseCompleteDelegate(PurchaseCompleteCallback);
    }

    private void OnDisable()
    {
        ShopManager.Instance.DeletePurchaseCompleteDelegate(PurchaseCompleteCallback);
        ShopManager.Instance.CloseShop();
    }



    /// <summary>
    /// Must be called before the button is used, since m_cashShopInfo is set only here. The chip
    /// label shows the current game entry chip, and both prices use the same localized format.
    /// </summary>
    public void SetRefillInfo(RefillInfo refillInfo)
    {
        m_cashShopInfo = ShopInfoManager.Instance.GetCashShopInfo(refillInfo.shopProductId);

        labelChip.text = Localization.instance.Get("Number", BowlingGameSystem.Instance.CurrentGameEntryChip);
        labelPriceBefore.text = Localization.instance.Get("PopupSaveYourChips_Chip", m_cashShopInfo.retailPrice);
        labelPrice.text = Localization.instance.Get("PopupSaveYourChips_Chip", m_cashShopInfo.price);
    }



    private void OnClickFunction(GameObject go)
    {
        if (go == btnSaveNow)
        {
            ShopManager.Instance.Purchase(m_cashShopInfo.id, BowlingGameSystem.Instance.CurrentGameEntryChip);
        }
    }

    /// <summary>
    /// A failed purchase leaves the popup open for another try.
    /// </summary>
    private void PurchaseCompleteCallback (bool isSuccess, CashShopInfo product)
    {
        if (isSuccess)
        {
            Out();
        }
    }
}
