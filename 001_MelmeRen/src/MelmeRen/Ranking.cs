namespace MelmeRen
{
    /// <summary>
    /// A player's place in a ranking season; another value is a finished season.
    /// </summary>
    public enum RankingState
    {
        Unregistered = 0,
        Started = 1,
    }

    public enum RankingListResultType
    {
        None = 0,
        Successed = 1,
    }

    /// <summary>
    /// Amateur to Master, less one, index RankManager's prime tier sprites.
    /// </summary>
    public enum RankingTierSection
    {
        Unranked = 0,
        Amateur = 1,
        SemiPro = 2,
        Pro = 3,
        Master = 4,
    }

    /// <summary>
    /// 0 is a failed spin.
    /// </summary>
    public enum RouletteResultType
    {
        Successed = 1,
    }

    public class CReward
    {
        public RewardType Type;
        public int Key;
        public int Value;
    }

    /// <summary>
    /// The player's own place in one ranking.
    /// </summary>
    public class CRankingInfo
    {
        public RankingType Type;
        public RankingState State;
        public byte Tier;
        public int Ranking;
        public long Score;
        public long Score_Stage1;
        public long Score_Stage2;
    }

    /// <summary>
    /// A row of a ranking list.
    /// </summary>
    public class CRankingUserData
    {
        public int UserPID;
        public string UserUID;
        public string Nick;
        public string CountryCode;
        public string FacebookUID;
        public int Ranking;
        public long Score;
        public byte Tier;
        public int Level;
        public int Exp;
        public int TotalGame;
    }

    /// <summary>
    /// How the player ended the last season, with its rewards.
    /// </summary>
    public class CRankingUserHistory
    {
        public RankingType Type;
        public int Ranking;
        public CReward RankingReward = new CReward();
        public CReward TierReward = new CReward();
    }

    /// <summary>
    /// A player found by ReqeuestSearchPlayer.
    /// </summary>
    public class CSearchPlayerInfo
    {
        public int UserPID;
        public string UserUID;
        public string Nick;
    }
}
