using UnityEngine;

/// <summary>
/// 슬롯머신의 페이 테이블
/// </summary>
public class PanelSlotMachinePayTable : UIPopupPanel
{
	/// <summary>
	/// 강조되어 표시될 슬롯
	/// </summary>
	public GameObject bigSlot;
	
	/// <summary>
	/// 슬롯
	/// </summary>
	public GameObject smallSlot;

	/// <summary>
	/// 슬롯이 배치될 테이블
	/// </summary>
	public UITable uiTable;

	/// <summary>
	/// 강조되어 표시될 슬롯의 갯수
	/// </summary>
	public int bigSlotCount = 2;
	

	/// <summary>
	/// 패널이 나타날때
	/// </summary>
	override protected void OnIn(bool isFirstCall)
	{
		// Slots are only built on the first showing; later showings reuse the instances already
		// parented to the table.
		if (isFirstCall)
		{
			// The two templates are hidden so only the clones appear in the table.
			bigSlot.SetActive(false);
			smallSlot.SetActive(false);
			MakeSlot();
		}
	}

	/// <summary>
	/// 슬롯을 만듬
	/// </summary>
	private void MakeSlot()
	{
		int[] iconIds = SlotMachineInfoManager.Instance.IconIds;
		int bigCount = 0;
		foreach (int id in iconIds)
		{
			CommonDefine.SlotMachineTicketType ticketType = SlotMachineInfoManager.Instance.GetIconTicketType(id);
			// 현재는 최대 티켓 타입만 표시
			if (ticketType == CommonDefine.SlotMachineTicketType.Ticket8)
			{
				// The first bigSlotCount max-tier icons, in IconIds order, use the large template.
				MakeSlot(id, (bigCount < bigSlotCount));
				bigCount++;
			}
		}
		uiTable.sorted = true;
		uiTable.Reposition();
	}

	/// <summary>
	/// 슬롯을 만듬
	/// </summary>
	private void MakeSlot(int id, bool isBig)
	{
		GameObject sorceObject = (isBig) ? bigSlot : smallSlot;
		GameObject slotObject = (GameObject)Instantiate(sorceObject);
		PanelSlotMachinePayTableSlot payTableSlot = slotObject.GetComponent<PanelSlotMachinePayTableSlot>();
		payTableSlot.Play(id);
		// The zero-padded name keeps the sorted table in id order, for example id 7 becomes "007",
		// which sorts before "012".
		slotObject.name = string.Format("{0:000}", id);
		Utility.SetParentSaveChildLocalTranform(uiTable.transform, slotObject.transform);
		slotObject.SetActive(true);
	}
}
