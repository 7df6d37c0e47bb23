/*
 * Offers one cash shop product for purchase. SetProductId stores the id, and OnIn looks up its
 * shop info, fills the name, description, sale and prices, and loads the offer image
 * asynchronously. While the panel is enabled, the shop is open and a purchase callback is
 * registered.
 */
using UnityEngine;

/// <summary>
/// Hot deal offer of one cash shop product (queued by HotDealManager), bought through ShopManager.
/// SetProductId must be called before the popup opens.
/// </summary>
public class PanelPopupSpecialOfferPackage : UIPopupPanel
{
    public UILabel labelName;
    public UILabel labelItemList;
    public UITexture texImage;
    public GameObject saleObject;
    public UILabel labelSalePercent;
    public UILabel labelPriceBefore;
    public UILabel labelPrice;

    public GameObject btnBuy;
    public GameObject btnClose;

    private int m_productId;
    private CashShopInfo m_cashShopInfo;

    void Awake()
    {
        UIEventListener.Get(btnBuy).onClick = OnClickFunction;
        UIEventListener.Get(btnClose).onClick = OnClickFunction;
    }

    /// <summary>
    /// Each enable opens the shop and adds the callback. OnDisable undoes both in reverse order, so
    /// every open is paired with one close.
    /// </summary>
    void OnEnable()
    {
        ShopManager.Instance.OpenShop();
        ShopManager.Instance.AddPurchaseCompleteDelegate(PurchaseCompleteCallback);
    }

    void OnDisable()
    {
        ShopManager.Instance.DeletePurchaseCompleteDelegate(PurchaseCompleteCallback);
        ShopManager.Instance.CloseShop();
    }

    protected override void OnIn(bool isFirstCall)
    {
        m_cashShopInfo = ShopInfoManager.Instance.GetCashShopInfo(m_productId);
        // An unknown product id closes the popup at once, before the labels or the buy button can
        // use a null info.
        if (m_cashShopInfo == null)
        {
            Out();
            return;
        }

        labelName.text = m_cashShopInfo.productName;
        labelItemList.text = m_cashShopInfo.productDesc;

        // The sale badge shows only for a positive percentage: 30 shows it, 0 hides it. The
        // percent label is set either way.
        bool saleState = m_cashShopInfo.salePercentage > 0;
        saleObject.SetActive(saleState);
        labelSalePercent.text = Localization.instance.Get("Percent", m_cashShopInfo.salePercentage);

        labelPriceBefore.text = Localization.instance.Get("Shop_Special_Price", m_cashShopInfo.retailPrice);
        labelPrice.text = Localization.instance.Get("Shop_Special_Price", m_cashShopInfo.price);

        WWWManager.Instance.LoadWWWAsync(m_cashShopInfo.popupUrl, LoadImageCallback);
    }

    public void SetProductId(int productId)
    {
        m_productId = productId;
    }

    void OnClickFunction(GameObject go)
    {
        if (go == btnBuy)
        {
            ShopManager.Instance.Purchase(m_cashShopInfo.id);
        }
        else if (go == btnClose)
        {
            Out();
        }
    }

    /// <summary>
    /// A failed purchase leaves the offer open so the player can retry.
    /// </summary>
    void PurchaseCompleteCallback(bool isSuccess, CashShopInfo product)
    {
        if (isSuccess)
        {
            Out();
        }
    }

    void LoadImageCallback(WWWManager.WWWObject wwwObject)
    {
        if (WWWManager.IsSuccessWWWObject(wwwObject) && texImage != null)
        {
            texImage.mainTexture = wwwObject.Texture;
        }
    }
}
