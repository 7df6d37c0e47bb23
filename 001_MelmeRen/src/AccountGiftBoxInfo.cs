/// <summary>
/// Plain data record for one gift box entry: its gift type, item id, reward amount and message,
/// copied unchanged by the constructor.
/// </summary>
public class AccountGiftBoxInfo
{
	public CommonDefine.GiftType	    	giftType;
	public int							itemId;
	public long							rewardValue;
	public string							message;

	public AccountGiftBoxInfo(CommonDefine.GiftType _giftType, int _itemId, long _rewardValue, string _message)
	{
		giftType		= _giftType;
		itemId			= _itemId;
		rewardValue		= _rewardValue;
		message			= _message;
	}
}
