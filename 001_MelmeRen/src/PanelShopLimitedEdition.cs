/*
 * Lists the Special product type in a grid, rebuilding the slots each time the popup opens. It
 * cancels pending web loads when the popup closes, which also covers the icon requests the slots
 * start.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelShopLimitedEdition : UIPopupPanel
{
	// setting value

	public GameObject originalObject;
	public UIGrid uiGrid;


	// member variable

	private List<GameObject> m_listSlots = new List<GameObject>();


	// UIPopupPanel

	protected override void OnIn(bool isFirstCall)
	{
		if( isFirstCall )
		{
			this.originalObject.SetActive(false);
		}

		this.MakeSlot();
	}

	protected override void OnOut()
	{
		// Stops every pending WWWManager load, including icon downloads started by the slots.
		WWWManager.Instance.StopAllLoadWWW();
	}


	// private function

	private void MakeSlot()
	{
		// remove all slot
		foreach( GameObject slot in this.m_listSlots )
		{
			GameObject.DestroyImmediate(slot);
		}
		this.m_listSlots.Clear();

		// make shop slot
		CashShopInfo[] infos	= ShopInfoManager.Instance.GetCashShopInfos(CommonDefine.ProductType.Special);
		foreach( CashShopInfo info in infos )
		{
			this.MakeSlot(info);
		}

		this.uiGrid.sorted	= true;
		this.uiGrid.Reposition();
	}

	private void MakeSlot(CashShopInfo info)
	{
		// Products outside their remaining sale time, or not marked for display, get no slot.
		if( ShopInfoManager.Instance.IsInProductRemainTime(info.id) == false )
			return;
		
		if( false == info.isDisplay ) return;

		GameObject slot										= (GameObject)Instantiate( this.originalObject );
		PanelShopLimitedEditionSlot panelSlot				= slot.GetComponent<PanelShopLimitedEditionSlot>();
		panelSlot.Play( info );

		slot.name	= string.Format( "{0:000}", info.viewID );
		slot.SetActive(true);
		// Parented after activation; the grid is repositioned once after all slots are made.
		Utility.SetParentSaveChildLocalTranform( this.uiGrid.transform, slot.transform );
		this.m_listSlots.Add(slot);
	}
}
