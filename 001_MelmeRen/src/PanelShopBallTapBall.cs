/*
 * Builds a grid of ball shop slots by cloning a hidden template, then polls the equipment
 * manager's current ball id and ball count each frame. Every slot refreshes its state when either
 * value changes. Hidden products are skipped unless the player owns that ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelShopBallTapBall : MonoBehaviourObject {
	public GameObject	originalObject;
	public UIGrid		uiGrid;
	
	/// <summary>
	/// These hold the last polled values, so slots refresh only on change.
	/// </summary>
	private int	m_lastBallId	= 0;
	private int	m_lastBallCount	= 0;
	private List<PanelShopBallSlot> m_listBallSlots	= new List<PanelShopBallSlot>();
	
	// Use this for initialization
	void Start () {
		// Hiding the template keeps it out of the grid; clones are activated in MakeSlot.
		originalObject.SetActive(false);
		
		MakeShopBallSlot();
		
		m_lastBallId	= EquipmentManager.Instance.CurrentBallId;
		m_lastBallCount	= EquipmentManager.Instance.BallCount;
	}
	
	// Update is called once per frame
	void Update () {
		int ballId		= EquipmentManager.Instance.CurrentBallId;
		int ballCount	= EquipmentManager.Instance.BallCount;
		
		// For example, a ball count dropping from 3 to 2 triggers one refresh pass over every
		// slot.
		if (ballId != m_lastBallId || m_lastBallCount != ballCount)
		{
			foreach (PanelShopBallSlot item in m_listBallSlots)
			{
				item.UpdateState();
			}			
		}
		m_lastBallId	= ballId;
		m_lastBallCount	= ballCount;
	}
	
	void MakeShopBallSlot () {
		// Destroying earlier slots first keeps a rebuild from duplicating them.
		foreach (PanelShopBallSlot item in m_listBallSlots)
		{
			Object.DestroyImmediate(item.gameObject);
		}
		m_listBallSlots.Clear();
		
		BallShopProductInfo[] infos	= ShopInfoManager.Instance.GetBallProductInfo();

		foreach (BallShopProductInfo info in infos)
		{
			if ( info.displayType == CommonDefine.ProductDisplayType.NoShow && !EquipmentManager.Instance.IsMyBall(info.ballId) ) {
				continue;
			}
			GameObject	slot	= MakeSlot(info);
			Utility.SetParentSaveChildLocalTranform(uiGrid.transform, slot.transform);
		}
		// With sorting on, the grid orders slots by name, so the zero-padded names from MakeSlot
		// ("007" before "010") keep view-id order.
		uiGrid.sorted	= true;
		uiGrid.Reposition();
	}
	
	GameObject MakeSlot (BallShopProductInfo info) {
		GameObject				slotObject	= (GameObject)Object.Instantiate(originalObject);
		PanelShopBallSlot		slot		= slotObject.GetComponent<PanelShopBallSlot>();
		slot.Play(info);
		m_listBallSlots.Add(slot);
		slotObject.name	= string.Format("{0:000}", info.viewId);
		slotObject.SetActive(true);
		return slotObject;
	}
}
