/// <summary>
/// Plain data record for one account reward: its type, the cost kind and amount, the granted item
/// id and a maximum count, copied unchanged from the constructor's five arguments.
/// </summary>
public class AccountRewardInfo
{
	public CommonDefine.RewardType 					rewardType;
	public CommonDefine.RewardCostType				rewardCostType;
	public int										rewardCost;
	public int										rewardItemId;
	public int										rewardMaxCount;
	
	public AccountRewardInfo(CommonDefine.RewardType _rewardType, CommonDefine.RewardCostType _rewardCostType, int _rewardCost, int _rewardItemId, int _rewardMaxCount)
	{
		rewardType				= _rewardType;
		rewardCostType			= _rewardCostType;
		rewardCost				= _rewardCost;
		rewardItemId			= _rewardItemId;
		rewardMaxCount			= _rewardMaxCount;
	}
}
