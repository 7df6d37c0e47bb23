/*
 * Fills a popup table with cash shop slots of one product type each time the panel opens, and
 * shows or hides the free reward slot. Each opening destroys the previous slots and rebuilds them
 * from ShopInfoManager, skipping products not marked for display. The template is hidden only on
 * the first opening.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelShopCategory : UIPopupPanel
{
	public CommonDefine.ProductType productType;
	public PanelShopProductFreeSlot panelShopProductFreeSlot;


	// setting value

	public GameObject originalObject;
	public UITable uiTable;


	// member variable

	private List<GameObject> m_listSlots = new List<GameObject>();


	// UIPopupPanel

	protected override void OnIn(bool isFirstCall)
	{
		if( isFirstCall )
		{
			this.originalObject.SetActive(false);
		}

		this.MakeShopSlot();
	}


	// private function

	private void MakeShopSlot()
	{
		// remove all slot
		foreach( GameObject slot in this.m_listSlots )
		{
			GameObject.DestroyImmediate(slot);
		}
		this.m_listSlots.Clear();

		// camp slot
		if(	null != this.panelShopProductFreeSlot )
		{
			// The free slot plays only when ad rewards are allowed and a campaign is available; in
			// every other case it is stopped.
			if(	ShardConfigInfo.Instance.CanRecvAdReward == true  )
			{
				if( AdManager.Instance.APPLIFIER.IsCampaignsAvailable )
				{
					this.panelShopProductFreeSlot.Play();		
				}
				else
				{
					this.panelShopProductFreeSlot.Stop();	
				}
			}
			else
			{
				this.panelShopProductFreeSlot.Stop();
			}					
		}

		// make shop slot
		CashShopInfo[] infos	= ShopInfoManager.Instance.GetCashShopInfos(this.productType);
		foreach( CashShopInfo info in infos )
		{
			if( false == info.isDisplay ) continue;

			GameObject slot	= this.MakeSlot(info);
			Utility.SetParentSaveChildLocalTranform( this.uiTable.transform, slot.transform );
			this.m_listSlots.Add(slot);
		}

		this.uiTable.sorted	= true;
		this.uiTable.Reposition();
	}

	private GameObject MakeSlot(CashShopInfo info)
	{
		GameObject slot					= (GameObject)Instantiate( this.originalObject );
		PanelShopProductSlot panel		= slot.GetComponent<PanelShopProductSlot>();
		panel.Play( info );

		// A three digit name, such as 012 for view id 12, lets the sorted table order slots by
		// view id.
		slot.name	= string.Format( "{0:000}", info.viewID );
		slot.SetActive(true);

		return slot;
	}
}
