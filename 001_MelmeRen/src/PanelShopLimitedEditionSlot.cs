/*
 * Shows one limited edition product: name, sale badge, description, prices, downloaded icon, a buy
 * or sold-out button and a remaining-time label. Play stores the product and fills everything
 * once. Update then rechecks the button state and the remaining time each frame and redraws only
 * what changed. Clicking buy hands the product id to ShopManager.Purchase.
 */
using UnityEngine;
using System;



public class PanelShopLimitedEditionSlot : MonoBehaviour
{
	public UILabel labelNameInSale;
	public UILabel labelNameNoSale;
	public GameObject leftTimeObject;
	public UILabel labelLeftTime;
	public UILabel labelItemList;
	public GameObject saleObject;
	public UILabel labelSalePercent;
	public UITexture texShopIcon;
	public UILabel labelPriceBefore;
	public UILabel labelPrice;
	public GameObject btnBuy;
	public GameObject btnSoldOut;
	

	/// <summary>
	/// Whole seconds of remaining time last drawn; the label is rewritten only when this changes,
	/// about once a second.
	/// </summary>
	private int m_lastTotalSec;

	/// <summary>
	/// Sold-out and in-time flags last applied to the buttons.
	/// </summary>
	private bool m_lastSoldOut;
	private bool m_lastInLimitTime;
	private CashShopInfo m_cashShopInfo;


	// default

	void Awake()
	{
		UIEventListener.Get(this.btnBuy).onClick	= this.OnClickFunction;
	}

	void Update()
	{
		this.UpdateButton();
		this.UpdateLimitTime();
	}


	// interface

	public void Play(CashShopInfo info)
	{
		this.m_cashShopInfo	= info;


		// Any positive sale percentage puts the name in the sale label and fills the percent
		// badge; otherwise the plain name label is used.
		bool saleState		= info.salePercentage > 0;
		if( saleState )
		{
			this.labelNameInSale.text	= info.productName;
			this.labelNameNoSale.text	= string.Empty;

			this.labelSalePercent.text	= Localization.instance.Get( "Percent", info.salePercentage );
		}
		else
		{
			this.labelNameInSale.text	= string.Empty;
			this.labelNameNoSale.text	= info.productName;
		}

		this.labelItemList.text	= info.productDesc;

		this.LoadShopIcon(info);

		// Passing true forces the first draw, because the cached last values do not yet belong to
		// this product.
		this.UpdateButton(true);
		this.UpdateLimitTime(true);
				
		this.labelPriceBefore.text	= Localization.instance.Get( "Shop_Special_Price", info.retailPrice);
		this.labelPrice.text		= Localization.instance.Get( "Shop_Special_Price", info.price);

		this.saleObject.SetActive(saleState);
	}


	// private function

	private void UpdateButton(bool isFirstCall = false)
	{
		bool soldOut	= ShopManager.Instance.IsSoldOut(this.m_cashShopInfo.id);
		bool inLimitTime	= ShopInfoManager.Instance.IsInProductRemainTime(this.m_cashShopInfo.id);

		if( isFirstCall || this.m_lastSoldOut != soldOut || this.m_lastInLimitTime != inLimitTime )
		{
			// Buy shows only while the product is not sold out and still within its sale time;
			// sold-out shows otherwise, so exactly one of the two is active.
			this.btnBuy.SetActive( soldOut == false && inLimitTime == true );
			this.btnSoldOut.SetActive( soldOut == true || inLimitTime == false );

			this.m_lastSoldOut	= soldOut;
			this.m_lastInLimitTime	= inLimitTime;
		}
	}


	// private function

	private void UpdateLimitTime(bool isFirstCall = false)
	{
		// Products with the Always policy hide the time label.
		bool hasLimitTime	= ( this.m_cashShopInfo.shopSalesPolicy != CommonDefine.ShopSalesPolicy.Always );
		this.leftTimeObject.SetActive( hasLimitTime );

		TimeSpan timeSpan;
		if(	ShopInfoManager.Instance.TryGetProductRemainTime( this.m_cashShopInfo, out timeSpan ) )
		{
			// 한번만 갱신해도 충분 하니깐 조건 검.
			if( isFirstCall || this.m_lastTotalSec != (int)timeSpan.TotalSeconds )
			{
				if( timeSpan.TotalSeconds <= 0 )
				{
					this.labelLeftTime.text = Localization.instance.Get( "ShopLimitedEditionSlot_LeftTime_End" );
				}
				else
				{
					string format	= string.Empty;

					// Picks the largest whole unit, e.g. 1 day 3 hours uses the day text and 45
					// minutes 10 seconds uses the minute text; all four parts are passed and the
					// text decides which to show.
					if( timeSpan.TotalDays >= 1 )
					{
						format	= "ShopLimitedEditionSlot_LeftTime_Day";
					}
					else if( timeSpan.TotalHours >= 1 )
					{
						format	= "ShopLimitedEditionSlot_LeftTime_Hour";
					}
					else if( timeSpan.TotalMinutes >= 1 )
					{
						format	= "ShopLimitedEditionSlot_LeftTime_Min";
					}
					else
					{
						format	= "ShopLimitedEditionSlot_LeftTime_Sec";
					}

					this.labelLeftTime.text = Localization.instance.Get( format, timeSpan.Days, timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds );
				}

				this.m_lastTotalSec	= (int)timeSpan.TotalSeconds;
			}
		}
		else
		{
			this.m_lastTotalSec	= 0;
		}
	}
	
	private void LoadShopIcon(CashShopInfo info)
	{
		WWWManager.Instance.LoadWWWAsync( info.shopUrl, this.LoadShopIconCallback );
	}

	private void LoadShopIconCallback( WWWManager.WWWObject wwwObject )
	{
		// A failed download leaves the current icon texture in place.
		if( WWWManager.IsSuccessWWWObject(wwwObject) == false ) return;

		this.texShopIcon.mainTexture	= wwwObject.Texture;
	}

	private void OnClickFunction(GameObject go)
	{
		if( go == this.btnBuy )
		{
			ShopManager.Instance.Purchase( this.m_cashShopInfo.id );
		}
		else
		{
			// nothing.
		}
	}
}
