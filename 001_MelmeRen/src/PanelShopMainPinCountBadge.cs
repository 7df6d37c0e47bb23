/*
 * Shows how many pins can be bought, hiding the badge when the count is zero or less.
 */
using UnityEngine;

public class PanelShopMainPinCountBadge : MonoBehaviourObject
{
	public UILabel labelCount;


	// interface

	public void PlayCount()
	{
		int count = ShopManager.Instance.GetPossiblePinBuyCount();
		this.SetActive( 0 < count );
		labelCount.text	= count.ToString();
	}
}
