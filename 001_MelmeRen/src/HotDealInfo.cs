/*
 * Holds one special-offer row read by HotDealManager.Load: the product to offer, two conditions
 * each with a min and max range and a recheck flag, how the two combine, a priority, where it
 * shows, a daily cap and a display switch.
 */
using UnityEngine;

public class HotDealInfo
{
	public int id;
	public int productId;
	public CommonDefine.HotDealCondition condition1;
	public long conditionValueMin1;
	public long conditionValueMax1;
	public bool isRecheck1;
	public CommonDefine.HotDealCondition condition2;
	public long conditionValueMin2;
	public long conditionValueMax2;
	public bool isRecheck2;
	/// <summary>
	/// True means either condition is enough in HotDealManager; false means both must hold.
	/// </summary>
	public bool isOrCheck;
	public int order;
	public CommonDefine.HotDealShowLocation location;
	/// <summary>
	/// 0 means no daily limit.
	/// </summary>
	public int dayShowCount;
	public bool isDisplay;

	public HotDealInfo(int _id, int _productId, CommonDefine.HotDealCondition _condition1, long _conditionValueMin1, long _conditionValueMax1, bool _isRecheck1
		, CommonDefine.HotDealCondition _condition2, long _conditionValueMin2, long _conditionValueMax2, bool _isRecheck2, bool _isOrCheck, int _order
		, CommonDefine.HotDealShowLocation _location, int _dayShowCount, bool _isDisplay)
	{
		id = _id;
		productId = _productId;
		condition1 = _condition1;
		conditionValueMin1 = _conditionValueMin1;
		conditionValueMax1 = _conditionValueMax1;
		isRecheck1 = _isRecheck1;
		condition2 = _condition2;
		conditionValueMin2 = _conditionValueMin2;
		conditionValueMax2 = _conditionValueMax2;
		isRecheck2 = _isRecheck2;
		isOrCheck = _isOrCheck;
		order = _order;
		location = _location;
		dayShowCount = _dayShowCount;
		isDisplay = _isDisplay;
	}
}
