/*
 * Sells the ad-free product from a popup. While the panel is enabled, it keeps the shop open and
 * listens for purchase results. OnIn looks up the product by a fixed product ID and fills the
 * labels. The buy button starts the purchase, and a successful purchase closes the popup.
 */
using UnityEngine;

public class PanelPopupADFree : UIPopupPanel
{
	public UILabel labelChip;
	public UILabel labelPrice;

	public GameObject btnBuy;

	CashShopInfo m_cashShopInfo;

	void Awake()
	{
		UIEventListener.Get(btnBuy).onClick = OnClickFunction;
		UIEventListener.Get(gameObject).onClick = go => Out();    // the scene's close: a touch on the panel
	}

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
		m_cashShopInfo = ShopInfoManager.Instance.GetCashShopInfoFromProductID("com.valredor.bowlingking.adfree");
		// Without that product in the shop data, the popup closes at once and the labels are never
		// filled.
		if(m_cashShopInfo == null)
		{
			Out();
			return;
		}
		
		PackageItemInfo packageItemInfo = ShopInfoManager.Instance.GetPackageItemInfo(m_cashShopInfo.packageItemID);
		labelChip.text = Localization.instance.Get("NumberX", packageItemInfo.amount);
		labelPrice.text = ShopInfoManager.Instance.GetStoreCost(m_cashShopInfo.productId, m_cashShopInfo.price);
	}

	void OnClickFunction(GameObject go)
	{
		if(go == btnBuy)
		{
			ShopManager.Instance.Purchase(m_cashShopInfo.id);
		}
	}

	void PurchaseCompleteCallback(bool isSuccess, CashShopInfo product)
	{
		if(isSuccess)
		{
			Out();
		}
	}
}
