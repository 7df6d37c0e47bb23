/// <summary>
/// One league tier (1 GrandMaster .. 20 Amateur 5; 0 unranked): the total winning range that holds
/// the tier and its season reward.
/// </summary>
public class RankingTierInfo
{
	public int						tier;
	public string					name;
	public long						conditionValueMin;
	public long						conditionValueMax;
	public MelmeRen.RewardType		rewardType;
	public int						rewardKey;
	public long						rewardValue;
	public string					conditionType;

	public RankingTierInfo(int _tier, string _name, long _conditionValueMin, long _conditionValueMax, MelmeRen.RewardType _rewardType, int _rewardKey, long _rewardValue, string _conditionType)
	{
		tier				= _tier;
		name				= _name;
		conditionValueMin	= _conditionValueMin;
		conditionValueMax	= _conditionValueMax;
		rewardType			= _rewardType;
		rewardKey			= _rewardKey;
		rewardValue			= _rewardValue;
		conditionType		= _conditionType;
	}
}
