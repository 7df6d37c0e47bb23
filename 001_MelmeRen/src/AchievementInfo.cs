/// <summary>
/// One achievement of the table: what clears it (condition and target), how it is shown and its
/// reward. A progress type shows current / target; the others clear at once when met.
/// </summary>
public class AchievementInfo
{
	/// <summary>
	/// The hook that moves the achievement (the table's Condition column). Counters add up; the
	/// others take the value the hook reports. PlayAtStage and Notify clear on an equal value (the
	/// stage id, the CommonDefine.AchievementType number); the rest on a value of target or more.
	/// </summary>
	public enum Condition
	{
		Invalid				= 0,
		Strike				= 1,	// total strikes
		Spare				= 2,	// total spares
		StrikeCombo			= 3,	// best strike combo
		Score				= 4,	// score in a game
		Gutter				= 5,	// counter
		FalledPin			= 6,	// counter of pins knocked down
		Win					= 7,	// total 1-on-1 wins
		WinStreak			= 8,	// current win streak
		TotalWinning		= 9,	// total chips won
		Level				= 10,
		PlayTime			= 11,	// hours played
		PlayAtStage			= 12,	// stage id played
		PlayWithFriend		= 13,	// counter
		PlayWithFriendWin	= 14,	// counter
		Rematch				= 15,	// counter
		UseCSItem			= 16,	// counter
		PurchaseBall		= 17,	// counter
		SlotBigWin			= 18,	// counter
		SlotMegaWin			= 19,	// counter
		Notify				= 20,	// CommonDefine.AchievementType
	}

	public int								id;
	public int								sort;
	public string							title;
	public string							description;
	public string							iconUrl;
	public Condition						condition;
	public int								targetCount;
	public bool								isProgressType;
	public CommonDefine.RewardCostType		rewardType;
	public int								rewardAmount;
	public int								rewardItemId;
	public string							rewardIconSpriteName;

	public AchievementInfo(int _id, int _sort, string _title, string _description, string _iconUrl, Condition _condition, int _targetCount, bool _isProgressType,
	                       CommonDefine.RewardCostType _rewardType, int _rewardAmount, int _rewardItemId, string _rewardIconSpriteName)
	{
		id						= _id;
		sort					= _sort;
		title					= _title;
		description				= _description;
		iconUrl					= _iconUrl;
		condition				= _condition;
		targetCount				= _targetCount;
		isProgressType			= _isProgressType;
		rewardType				= _rewardType;
		rewardAmount			= _rewardAmount;
		rewardItemId			= _rewardItemId;
		rewardIconSpriteName	= _rewardIconSpriteName;
	}

	/// <summary>
	/// A row without a reward type gives nothing.
	/// </summary>
	public bool canRecvReward
	{
		get { return rewardType != CommonDefine.RewardCostType.Invalid; }
	}

	/// <summary>
	/// E.g. target 3 is met by a value of 3 or more; PlayAtStage 3 and Notify only by 3 itself.
	/// </summary>
	public bool IsMet(long value)
	{
		if (condition == Condition.PlayAtStage || condition == Condition.Notify)
		{
			return value == targetCount;
		}

		return value >= targetCount;
	}
}
