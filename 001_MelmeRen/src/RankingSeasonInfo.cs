/// <summary>
/// The running season of a ranking, as the game server sends it: timeSpan is the time left.
/// </summary>
public class RankingSeasonInfo
{
	public MelmeRen.RankingType		Type;
	public int						SeasonNumber;
	public System.TimeSpan			timeSpan;
	public int						RewardFreeSet;
}
