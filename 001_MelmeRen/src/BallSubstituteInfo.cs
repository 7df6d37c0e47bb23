/// <summary>
/// Pairs an id with a cost amount and the kind of cost it is charged in.
/// </summary>
public class BallSubstituteInfo {
	public int id;
	public CommonDefine.RewardCostType costType;
	public int cost;
	
	public BallSubstituteInfo( int _id, CommonDefine.RewardCostType _costType, int _cost)
	{
		id = _id;
		costType = _costType;
		cost = _cost;
	}
}
