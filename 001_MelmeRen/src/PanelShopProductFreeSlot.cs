/*
 * Shows the free chip reward slot, which plays a reward video when clicked and displays the
 * advertisement reward amount.
 */
using UnityEngine;

public class PanelShopProductFreeSlot : MonoBehaviourObject
{
	public const int priceBig	= 10000;

	public GameObject btnGetChips;

	public UILabel labelPrice;
	public UILabel labelPriceBig;

	// default

	void Awake()
	{
		UIEventListener.Get(this.btnGetChips).onClick	= this.OnClickFunction;
	}

	// interface

	public void Play()
	{
		this.SetActive(true);

		AccountRewardInfo info	= AccountRewardManager.Instance.GetRewardInfo( CommonDefine.RewardType.Advertisement );

		// Labels are filled only for chip rewards. From 10,000 upward the big label is used, so
		// 10,000 goes to the big label and 9,999 to the normal one.
		if( CommonDefine.RewardCostType.Chip == info.rewardCostType )
		{
			if( info.rewardCost >= priceBig )
			{
				this.labelPrice.gameObject.SetActive(false);
				this.labelPriceBig.gameObject.SetActive(true);

				this.labelPriceBig.text	= Localization.instance.Get( "Number", info.rewardCost );
			}
			else
			{
				this.labelPrice.gameObject.SetActive(true);
				this.labelPriceBig.gameObject.SetActive(false);

				this.labelPrice.text	= Localization.instance.Get( "Number", info.rewardCost );
			}
		}
	}

	public void Stop()
	{
		this.SetActive(false);
	}

	private void OnClickFunction(GameObject go)
	{
		if( go == this.btnGetChips )
		{
			AdManager.Instance.APPLIFIER.ShowRewardVideo();

		}
	}
}
