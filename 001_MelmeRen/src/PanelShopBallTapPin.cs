/*
 * Builds a grid of pin shop slots from the pin product list and refreshes every slot whenever the
 * equipped pin or the owned pin count changes. Start hides the template, clones one slot per
 * listed product into the grid and records the current pin state. Update then compares that state
 * each frame and calls UpdateState on all slots only when it has changed.
 */
using UnityEngine;

public class PanelShopBallTapPin : MonoBehaviourObject
{
	public GameObject originalObject;
	public UIGrid uiGrid;


	// member variable

	private int m_lastPinId;
	/// <summary>
	/// Pin id and pin count seen on the previous frame; a difference from EquipmentManager triggers
	/// the slot refresh.
	/// </summary>
	private int m_lastPinCount;
	private System.Collections.Generic.List<PanelShopPinSlot> m_listPinSlots = new System.Collections.Generic.List<PanelShopPinSlot>();


	// default function

	void Start()
	{
		this.originalObject.SetActive(false);

		this.MakeShopPinSlot();

		this.m_lastPinId	= EquipmentManager.Instance.CurrentPinId;
		this.m_lastPinCount	= EquipmentManager.Instance.PinCount;
	}

	void Update()
	{
		int pinId	= EquipmentManager.Instance.CurrentPinId;
		int pinCount	= EquipmentManager.Instance.PinCount;

		if( this.m_lastPinId != pinId || this.m_lastPinCount != pinCount )
		{
			foreach( PanelShopPinSlot slot in this.m_listPinSlots )
			{
				slot.UpdateState();
			}
		}

		this.m_lastPinId	= pinId;
		this.m_lastPinCount	= pinCount;
	}


	// private function

	private void MakeShopPinSlot()
	{
		foreach( PanelShopPinSlot slot in this.m_listPinSlots )
		{
			GameObject.DestroyImmediate( slot.gameObject );
		}
		this.m_listPinSlots.Clear();

		PinShopProductInfo[] infos	= ShopInfoManager.Instance.GetPinProductInfo();
		foreach( PinShopProductInfo info in infos )
		{
			// Products not marked for display still get a slot when the player already owns that
			// pin.
			if( false == info.displayType && false == EquipmentManager.Instance.IsMyPin(info.pinId) ) continue;

			GameObject slot	= this.MakeSlot(info);
			Utility.SetParentSaveChildLocalTranform( this.uiGrid.transform, slot.transform );
		}

		this.uiGrid.sorted	= true;
		this.uiGrid.Reposition();
	}

	private GameObject MakeSlot(PinShopProductInfo info)
	{
		GameObject slot			= (GameObject)Instantiate( this.originalObject );
		PanelShopPinSlot panel	= slot.GetComponent<PanelShopPinSlot>();
		panel.Play( info );
		this.m_listPinSlots.Add( panel );

		// The name is the view id padded to three digits, e.g. 7 becomes 007, so the sorted grid
		// orders slots by view id.
		slot.name	= string.Format( "{0:000}", info.viewId );
		slot.SetActive(true);

		return slot;
	}
}
