/*
 * Shows one pin product in the pin shop and handles buying and equipping it. Play loads the pin's
 * name, description and icon, then calls UpdateState, which the pin shop panel also calls when the
 * equipped pin or the pin count changes. Buy sends a purchase request when the player can afford
 * the cost and otherwise opens the cash or chip shop. Select sends an equip request, and each
 * callback writes the server's response into the local managers.
 */
using UnityEngine;

public class PanelShopPinSlot : MonoBehaviour
{
	/// <summary>
	/// Costs at or above ten million go to the big price label.
	/// </summary>
	public const int bigNumber = 10000000;


	public UIPanel draggablePanel;
	public UITexture texPinIcon;
	public UILabel labelName;
	public UILabel labelDescription;
	public GameObject spriteCash;
	public GameObject spriteChip;
	public UILabel labelPrice;
	public UILabel labelPriceBig;
	public GameObject[] buyObjects;
	public GameObject btnBuy;
	public GameObject btnSelect;
	public GameObject inUse;
	public GameObject buyButtonSaleObject;
	public UILabel labelBuyButtonSalePercentage;

	public Animation animBuyButton;


	

	private PinShopProductInfo m_pinShopProductInfo;


	// default

	void Awake()
	{
		UIEventListener.Get(this.btnBuy).onClick	= this.OnClickFunction;
		UIEventListener.Get(this.btnSelect).onClick	= this.OnClickFunction;
	}


	// interface

	public void Play(PinShopProductInfo info)
	{
		this.m_pinShopProductInfo	= info;

		PinInfo pinInfo	= EquipmentInfoManager.Instance.GetPinInfo(info.pinId);
		this.texPinIcon.mainTexture	= DownloadAssetManager.Instance.GetAsset<Texture>("Pin", AssetBundleDefine.PinIconAssetBundleName(pinInfo.assetId));
		this.labelName.text			= pinInfo.name;
		this.labelDescription.text	= pinInfo.description;

		this.UpdateState();
	}

	public void UpdateState()
	{
		// A slot that Play has not yet given a product skips the refresh.
		if( this.m_pinShopProductInfo == null ) return;

		bool isMyPin			= EquipmentManager.Instance.IsMyPin(this.m_pinShopProductInfo.pinId);
		bool isUsingItem		= ( EquipmentManager.Instance.CurrentPinId == this.m_pinShopProductInfo.pinId );

		// The sale badge shows only for a pin not yet owned with a nonzero sale percentage.
		bool isSalePin	= !isMyPin
							&& this.m_pinShopProductInfo.salePercentage != 0;



		bool isCashItem			= ( this.m_pinShopProductInfo.buyCostType == CommonDefine.CostType.Cash );
		int cost				= this.m_pinShopProductInfo.buyCostValue;

		// An owned pin hides buy; the equipped pin shows in-use and any other owned pin shows
		// select, so exactly one of the three is active.
		this.btnBuy.SetActive( isMyPin == false );
		this.buyButtonSaleObject.SetActive( isSalePin );
		this.btnSelect.SetActive( isMyPin == true && isUsingItem == false );
		this.inUse.SetActive( isMyPin == true && isUsingItem == true  );

		foreach( GameObject go in this.buyObjects )
		{
			go.SetActive( isMyPin == false );
		}

		this.spriteCash.SetActive(isCashItem);
		this.spriteChip.SetActive(!isCashItem);

		// if over 10,000,000, Price was displayed Big Letter
		if( cost >= bigNumber )
		{
			// For example, 12,000,000 fills the big label and clears the small one, while
			// 9,999,999 does the reverse.
			this.labelPrice.text	= string.Empty;
			this.labelPriceBig.text	= Localization.instance.Get( "Number", cost );
		}
		else
		{
			this.labelPrice.text	= Localization.instance.Get( "Number", cost );
			this.labelPriceBig.text	= string.Empty;
		}

		if( isSalePin )
		{
			this.labelBuyButtonSalePercentage.text	= Localization.instance.Get("Percent", this.m_pinShopProductInfo.salePercentage);

			this.animBuyButton.Play("SaleFlipping");
		}
		else
		{
			this.animBuyButton.Stop();
		}

	}


	// private function

	private bool IsBuyPossible()
	{
		bool isCashItem	= ( this.m_pinShopProductInfo.buyCostType == CommonDefine.CostType.Cash );
		int cost		= this.m_pinShopProductInfo.buyCostValue;

		// Compares the cost with the balance of the matching currency; a cost equal to the balance
		// counts as affordable.
		if( true == isCashItem
		&& cost <= AccountManager.Instance.Cash )
		{
			return true;
		}
		if( false == isCashItem
		&& cost <= AccountManager.Instance.Chip )
		{
			return true;
		}

		return false;
	}

	private bool IsCashItem()
	{
		return (this.m_pinShopProductInfo.buyCostType == CommonDefine.CostType.Cash);
	}

	private void OpenShop()
	{
		if( IsCashItem() )
		{
			ShopUI.Instance.OpenCashShop();
		}
		else
		{
			ShopUI.Instance.OpenChipShop();
		}
	}

	private void BuyEquipPin(bool isUnlock)
	{
		// The purchasing popup stays open until BuyEquipPinCallback closes it.
		ShopUI.Instance.OpenPurchasingPopup();
		BKApi.Instance.BuyEquipPin( AccountManager.Instance.UID, this.m_pinShopProductInfo.codeName, this.BuyEquipPinCallback );
	}

	private void OnClickFunction(GameObject go)
	{
		if( go == this.btnBuy )
		{
			if( true == this.IsBuyPossible() )
			{
				this.BuyEquipPin(false);
			}
			else
			{
				this.OpenShop();
			}
		}
		else if( go == this.btnSelect )
		{
			BKApi.Instance.EquipPin( AccountManager.Instance.UID, this.m_pinShopProductInfo.pinId, this.EquipPinCallback );
		}
	}


	// callback
	private void BuyEquipPinCallback(bool isSuccess, int errorCode, string responseData)
	{
		ShopUI.Instance.ClosePurchasingPopup();

		if( isSuccess == false )
		{
			// Only the not-enough-currency error opens a shop; any other failure simply returns.
			if(errorCode == (int)CommonDefine.ResultCode.NotEnoughItemJewelPoint)
			{
				OpenShop();
			}
			return;
		}

		System.Collections.Generic.Dictionary<string, object> json = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(responseData);

		// Balances change only for the keys present in the response: a12 is written as cash and
		// a13 as chip.
		if( json.ContainsKey("a12") )
		{
			long cash = System.Convert.ToInt64(json["a12"]);
			AccountManager.Instance.SetCash(cash);
		}

		if( json.ContainsKey("a13") )
		{
			long chip = System.Convert.ToInt64(json["a13"]);
			AccountManager.Instance.SetChip(chip);
		}

		// Adding the pin changes the pin count, which the pin shop panel's Update detects before
		// refreshing all slots.
		EquipmentManager.Instance.AddPin(this.m_pinShopProductInfo.pinId);

		ShopManager.Instance.PurchasedPin();
	}

	private void EquipPinCallback(bool isSuccess, int errorCode, string responseData)
	{		
		if( isSuccess == false )
		{
			PopupUI.Instance.OpenPurchaseError( null );
			return;
		}

		System.Collections.Generic.Dictionary<string, object> json = (System.Collections.Generic.Dictionary<string, object>)MiniJSON.Json.Deserialize(responseData);
		if( json.ContainsKey("d01") )
		{
			// The equipped pin comes from the server's d01 value, not from this slot's pin id.
			int pinID = System.Convert.ToInt32(json["d01"]);
			EquipmentManager.Instance.ChangePin(pinID);
		}
		else
		{
			// nothing
		}

		ShopManager.Instance.EquipPin();
	}
}
