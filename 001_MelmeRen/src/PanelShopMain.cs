/*
 * Drives the shop's main menu: seven buttons that each open one shop through ShopUI, sale ribbons
 * for six shops, and badges counting the ball and pin items the player can buy. Badges and ribbons
 * are refreshed both when the panel opens and when it regains focus, so returning from another
 * panel shows current values. All buttons share one click handler that branches on the button that
 * sent the click.
 */
using UnityEngine;

public class PanelShopMain : UIPopupPanel
{
	public GameObject btnBallShop;
	public GameObject btnPinShop;
	public GameObject btnCashShop;
	public GameObject btnChipShop;
	public GameObject btnPowerShop;
	public GameObject btnTicketShop;
	public GameObject btnSpecial;



	public GameObject goBallSale;
	public GameObject goPinSale;
	public GameObject goCashSale;
	public GameObject goChipSale;
	public GameObject goPowerSale;
	public GameObject goTicketSale;

	public PanelShopMainBallCountBadge panelShopMainBallCountBadge;
	public PanelShopMainPinCountBadge panelShopMainPinCountBadge;


	// default function

	void Awake()
	{
		UIEventListener.Get(this.btnBallShop).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnPinShop).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnCashShop).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnChipShop).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnPowerShop).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnTicketShop).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnSpecial).onClick	= this.OnClickFunction;
	}



	// UIPopupPanel

	protected override void OnIn(bool isFirstCall)
	{
		this.UpdatePossibleButton();
		this.UpdateSaleRibbon();
	}

	protected override void OnFocus()
	{
		this.UpdatePossibleButton();
		this.UpdateSaleRibbon();
	}


	// private function

	private void UpdatePossibleButton()
	{
		// Each badge hides itself when its count is zero or less.
		this.panelShopMainBallCountBadge.PlayCount();
		this.panelShopMainPinCountBadge.PlayCount();
	}

	private void UpdateSaleRibbon()
	{
		// The ball and pin ribbons use their own ShopManager checks; the other four call
		// HasSaleItem with the matching product type, and the power shop maps to InGameItem.
		this.goBallSale.SetActive( ShopManager.Instance.HasSaleBallItem() );
		this.goPinSale.SetActive( ShopManager.Instance.HasSalePinItem() );
		this.goCashSale.SetActive( ShopManager.Instance.HasSaleItem(CommonDefine.ProductType.Cash) );
		this.goChipSale.SetActive( ShopManager.Instance.HasSaleItem(CommonDefine.ProductType.Chip) );
		this.goPowerSale.SetActive( ShopManager.Instance.HasSaleItem(CommonDefine.ProductType.InGameItem) );
		this.goTicketSale.SetActive( ShopManager.Instance.HasSaleItem(CommonDefine.ProductType.Ticket) );
	}

	private void OnClickFunction(GameObject go)
	{
		// Clicks from any object other than these seven buttons do nothing.
		if( go == this.btnBallShop )
		{
			ShopUI.Instance.OpenBallShop();
		}
		else if( go == this.btnPinShop )
		{
			ShopUI.Instance.OpenPinShop();
		}
		else if( go == this.btnCashShop )
		{
			ShopUI.Instance.OpenCashShop();
		}
		else if( go == this.btnChipShop )
		{
			ShopUI.Instance.OpenChipShop();
		}
		else if( go == this.btnPowerShop )
		{
			ShopUI.Instance.OpenPowerShop();
		}
		else if( go == this.btnTicketShop )
		{
			ShopUI.Instance.OpenTicketShop();
		}
		else if( go == this.btnSpecial )
		{
			ShopUI.Instance.OpenSpecialShop();
		}
	}
}
