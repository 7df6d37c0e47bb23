/// <summary>
/// One row of a ranking reward table: ranks conditionValueMin..conditionValueMax get the reward. In
/// the single table the rows of one freeset belong together, and minimum 0 is the per-play reward.
/// </summary>
public class RankingRewardInfo
{
	public int						freeset;
	public long						conditionValueMin;
	public long						conditionValueMax;
	public MelmeRen.RewardType		rewardType;
	public int						rewardKey;
	public long						rewardValue;

	public RankingRewardInfo(int _freeset, long _conditionValueMin, long _conditionValueMax, MelmeRen.RewardType _rewardType, int _rewardKey, long _rewardValue)
	{
		freeset				= _freeset;
		conditionValueMin	= _conditionValueMin;
		conditionValueMax	= _conditionValueMax;
		rewardType			= _rewardType;
		rewardKey			= _rewardKey;
		rewardValue			= _rewardValue;
	}
}
