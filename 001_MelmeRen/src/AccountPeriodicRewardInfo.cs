/// <summary>
/// Plain data record for one periodic reward: its type, the cycle and its order within that cycle,
/// the kind and amount of cost, and the item it grants. The constructor copies its six arguments
/// into public fields with no checks.
/// </summary>
public class AccountPeriodicRewardInfo
{
	public CommonDefine.PeriodicRewardType 			rewardType;
	public int                                      rewardCycle;
	public int                                      rewardOrder;
	public CommonDefine.RewardCostType				rewardCostType;
	public int										rewardCost;
	public int										rewardItemId;
	
	public AccountPeriodicRewardInfo(CommonDefine.PeriodicRewardType _rewardType, int _rewardCycle, int _rewardOrder, CommonDefine.RewardCostType _rewardCostType, int _rewardCost, int _rewardItemId)
	{
		rewardType				= _rewardType;
		rewardCycle				= _rewardCycle;
		rewardOrder				= _rewardOrder;
		rewardCostType			= _rewardCostType;
		rewardCost				= _rewardCost;
		rewardItemId			= _rewardItemId;
	}
}
