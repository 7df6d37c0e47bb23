/*
 * Offers to skip the chip-collect cool time for cash. OnIn shows the normal reward, the boosted
 * reward and the cash cost from ShardConfigInfo, and registers a CollectChip acknowledgement
 * handler that OnOut removes. Pressing the button either opens the cash shop or sends the collect
 * request, and the acknowledgement closes the popup.
 */
using UnityEngine;

public class PanelPopupWhyWait : UIPopupPanel
{
	public GameObject btnCash;
	public UILabel labelChipDefault;
	public UILabel labelChipUp;
	public UILabel labelCash;
	
	protected override void OnIn (bool isFirstCall)
	{
		// Button wiring happens only on the first entry, while the labels below are refreshed on
		// every entry.
		if (isFirstCall)
		{
			UIEventListener.Get(btnCash).onClick = OnClickFunction;
		}
		
		labelChipDefault.text = Localization.instance.Get("Number", ShardConfigInfo.Instance.CollectingReward);
		labelChipUp.text = Localization.instance.Get("Number", ShardConfigInfo.Instance.CollectingCoolTimeResetReward);
		labelCash.text = Localization.instance.Get("Number", ShardConfigInfo.Instance.CollectingCoolTimeResetCost);
		
		BKNetwork.Instance.AddCollectChipAck(new BKNetwork.CollectChipAckDelegate(CollectChipAck));
	}
	
	protected override void OnOut ()
	{
		BKNetwork.Instance.DeleteCollectChipAck(new BKNetwork.CollectChipAckDelegate(CollectChipAck));
	}
	
	void OnClickFunction (GameObject go)
	{
		if (go == btnCash)
		{
			// With too little cash no request is sent; for example, a cost of 10 with 9 cash opens
			// the shop instead.
			if (AccountManager.Instance.Cash < ShardConfigInfo.Instance.CollectingCoolTimeResetCost)
			{
				ShopUI.Instance.OpenCashShop();
			}
			else
			{
				BKNetwork.Instance.CollectChipReq(CommonDefine.CollectType.Befor_CoolTime);
			}
		}
	}
	
	void CollectChipAck()
	{
		Out();
	}
}
