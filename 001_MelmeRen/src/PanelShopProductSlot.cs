/*
 * Shows one cash shop product: a sale badge or best-deal marker, an icon chosen by product type,
 * the store price and the reward amount. Play reads the product's first package item and, when
 * there is one, fills the icon, price and amount from it. The amount is drawn by the AmountInfo
 * that matches the digit count of the formatted amount, on one line or on two lines with a
 * struck-through retail amount. Clicking buy passes the product id to ShopManager.Purchase.
 */
using UnityEngine;

public class PanelShopProductSlot : MonoBehaviourObject
{
	public UILabel labelPrice;
	public UISprite spriteIcon;
	public AmountInfo[] amountInfos;
	public GameObject bestDealObject;
	public GameObject btnBuy;
	public GameObject goSale;
	public UILabel labelSalePercentage;

	public CashShopInfo m_cashShopInfo;

	static private string[] cashIconName		= { "IconCash5", "IconCash4", "IconCash3", "IconCash2", "IconCash1", "IconCashBag" };
	static private string[] chipIconName		= { "IconChips6", "IconChips5", "IconChips4", "IconChips3", "IconChips2", "IconChips" };
	static private string[] ticketIconName		= { "IconTickets1", "IconTickets2", "IconTickets3", "IconTickets4" };
	static private string[] ingameItemIconName	= { "IconSizeUp", "IconGutterShield" };

	/// <summary>
	/// One layout per digit count, set in the inspector. The first and last entries bound the clamp
	/// in PlayAmount, so the array is read as ordered by digitNumber, smallest first.
	/// </summary>
	[System.SerializableAttribute]
	public class AmountInfo
	{
		public int digitNumber;
		public GameObject oneLineObj;
		public GameObject twoLineObj;
		public UILabel labelOneLineOfferAmount;
		public UILabel labelTwoLineAmount;
		public UILabel labelTwoLineOfferAmount;
		public Transform line;							// 기본 보상 수량 밑에 그어지는 라인
	}


	// default

	void Awake()
	{
		UIEventListener.Get(this.btnBuy).onClick	= this.OnClickFunction;
	}


	// interface

	public void Play(CashShopInfo info)
	{
		this.m_cashShopInfo	= info;

		// A sale hides best-deal, so at most one of the two markers shows.
		bool isSale	= !(info.salePercentage == 0);

		goSale.SetActive( isSale );

		if(isSale)
		{
			labelSalePercentage.text = Localization.instance.Get( "Percent", info.salePercentage );
			bestDealObject.SetActive(false);
		}
		else
		{
			bestDealObject.SetActive( info.isBestDeal );
		}

		PackageItemInfo[] packageItemInfos	= ShopInfoManager.Instance.GetPackageItemInfos( info.packageItemID );

		// Without package items, the icon, price and amount keep their previous contents.
		if( null == packageItemInfos || 0 == packageItemInfos.Length )
		{
			return;
		}
		PackageItemInfo packageItemInfo		= packageItemInfos[0];

		this.PlayIcon( info, packageItemInfo );
		this.PlayPrice( info, packageItemInfo );
		this.PlayAmount( info, packageItemInfo );
	}

	private void PlayIcon(CashShopInfo info, PackageItemInfo packageItemInfo)
	{
		if( this.spriteIcon == null )
			return;

		string[] iconName	= null;

		switch( info.productType )
		{
		case CommonDefine.ProductType.Cash:
			iconName			= cashIconName;
			break;

		case CommonDefine.ProductType.Chip:
			iconName			= chipIconName;
			break;

		case CommonDefine.ProductType.Ticket:
			iconName			= ticketIconName;
			break;

		case CommonDefine.ProductType.InGameItem:
			iconName			= ingameItemIconName;
			break;
		}

		// Product types without a table leave the sprite unchanged.
		if( iconName == null )
			return;

		// iconID is clamped into the table: iconID 9 on the four ticket icons picks IconTickets4,
		// and a negative id picks the first icon.
		int index	= Mathf.Clamp( packageItemInfo.iconID, 0, iconName.Length - 1 );
		this.spriteIcon.spriteName	= iconName[index];
	}

	private void PlayPrice(CashShopInfo info, PackageItemInfo packageItemInfo)
	{
		this.labelPrice.text	= ShopInfoManager.Instance.GetStoreCost( info.productId, info.price );		
	}

	private void PlayAmount(CashShopInfo info, PackageItemInfo packageItemInfo)
	{
		int digitNumber	= 1;
		int digitUnit	= 1;
		while( true )
		{
			digitUnit	*= 10;
			if( packageItemInfo.amount < digitUnit )
				break;

			++digitNumber;
		}

		string amountString	= CommonDefine.NumberToString(packageItemInfo.amount);
		string retailAmountString = CommonDefine.NumberToString(packageItemInfo.retailAmount);

		// The layout is chosen by the length of the formatted amount string, clamped between the
		// smallest and largest digitNumber.
		digitNumber	= Mathf.Clamp( amountString.Length, this.amountInfos[0].digitNumber, this.amountInfos[this.amountInfos.Length - 1].digitNumber );


		foreach( AmountInfo amountInfo in this.amountInfos )
		{
			if( amountInfo.digitNumber == digitNumber )
			{
				// Two lines are used only when a retail amount exists, is below the offered amount
				// and the layout has a two-line object; e.g. retail 100 with amount 120 gives two
				// lines.
				bool isOneLine	= (packageItemInfo.retailAmount == 0 || packageItemInfo.amount <= packageItemInfo.retailAmount || amountInfo.twoLineObj == null);

				if( amountInfo.oneLineObj != null )
					amountInfo.oneLineObj.SetActive(isOneLine);
				if( amountInfo.twoLineObj != null )
					amountInfo.twoLineObj.SetActive(!isOneLine);

				if( amountInfo.labelOneLineOfferAmount != null )
					amountInfo.labelOneLineOfferAmount.text	= amountString;
				if( amountInfo.labelTwoLineAmount != null )
				{
					amountInfo.labelTwoLineAmount.text	= retailAmountString;

					// horizontal line of amount update
					if( amountInfo.line != null )
					{
						Vector2 labelSize = amountInfo.labelTwoLineAmount.relativeSize;

						Vector3 scale = amountInfo.line.localScale;
						// The strike line spans the label's width times its scale, plus 8, so it
						// reaches slightly past the retail amount text.
						scale.x = labelSize.x * amountInfo.labelTwoLineAmount.transform.localScale.x + 8;
						amountInfo.line.localScale = scale;
					}
				}
				if( amountInfo.labelTwoLineOfferAmount != null )
					amountInfo.labelTwoLineOfferAmount.text	= amountString;
			}
			else
			{
				// Layouts for other digit counts are hidden.
				if( amountInfo.oneLineObj != null )
					amountInfo.oneLineObj.SetActive(false);
				if( amountInfo.twoLineObj != null )
					amountInfo.twoLineObj.SetActive(false);
			}
		}
	}



	private void OnClickFunction(GameObject go)
	{
		if( go == this.btnBuy )
		{
			ShopManager.Instance.Purchase( this.m_cashShopInfo.id );
		}
	}
}
