/// <summary>
/// One reward row from the mission reward table, which MissionManager keys by its sequence number.
/// </summary>
public class MissionRewardInfo
{
    public int sequence;
    public CommonDefine.RewardCostType rewardType;
    public int itemId;
    public long amount;

    public MissionRewardInfo(int sequence, CommonDefine.RewardCostType rewardType, int itemId, long amount)
    {
        this.sequence = sequence;
        this.rewardType = rewardType;
        this.itemId = itemId;
        this.amount = amount;
    }
}
