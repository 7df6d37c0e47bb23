/// <summary>
/// One question box reward (_RefQuestionBoxItem row): cash, chip, ticket, an in-game item or a
/// reversed tilt.
/// </summary>
public class QuestionBoxInfo
{
	public int id;
	public CommonDefine.QuestionBoxType type;
	public int itemId;
	public long amount;

	public QuestionBoxInfo(int _id, CommonDefine.QuestionBoxType _type, int _itemId, long _amount)
	{
		id = _id;
		type = _type;
		itemId = _itemId;
		amount = _amount;
	}
}
