// The game's RMIs from client to game server: the RMI ids, in the form ProudNet's compiler generates from a .PIDL file.
using Nettention.Proud;

namespace BowlingC2S
{
    /// <summary>
    /// Ids run from 2001 to 2049, one per client-to-server call; the client and server must share
    /// the same numbers, so each id must stay unique and unchanged.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Sent by BKNetwork after each completed join, the first one and the one after a server
        /// change.
        /// </summary>
        public const RmiID LoginReq = (RmiID)2001;
        public const RmiID JoinLane = (RmiID)2002;
        public const RmiID LeaveLane = (RmiID)2003;
        public const RmiID GameReadyActionComplete = (RmiID)2004;
        public const RmiID GameReadyComplete = (RmiID)2005;
        public const RmiID StartRound = (RmiID)2006;
        public const RmiID SendScore = (RmiID)2007;
        public const RmiID UseItem = (RmiID)2008;
        public const RmiID RollBackFrameReq = (RmiID)2009;
        public const RmiID UserPingReq = (RmiID)2010;
        public const RmiID ReBattle = (RmiID)2011;
        public const RmiID SendChat = (RmiID)2012;
        public const RmiID JoinFriendBattleReq = (RmiID)2013;
        public const RmiID AcceptFriendBattleReq = (RmiID)2014;
        public const RmiID RefuseFriendBattleReq = (RmiID)2015;
        public const RmiID NotifyCancelFriendBattle = (RmiID)2016;
        public const RmiID RequestFriendList = (RmiID)2017;
        public const RmiID InviteInGameFriendReq = (RmiID)2018;
        public const RmiID AcceptInviteInGameFriendReq = (RmiID)2019;
        public const RmiID RefuseInviteInGameFriendReq = (RmiID)2020;
        public const RmiID BlockFriendReq = (RmiID)2021;
        public const RmiID UnBlockFriendReq = (RmiID)2022;
        public const RmiID ReqeuestSearchPlayer = (RmiID)2023;
        public const RmiID RequestOnlineFriendStageInfo = (RmiID)2024;
        public const RmiID StageUserCntReq = (RmiID)2025;
        public const RmiID PlaySlotMachineReq = (RmiID)2026;
        public const RmiID ReqeuestRouletteStart = (RmiID)2027;
        public const RmiID CollectChipReq = (RmiID)2028;
        public const RmiID BuyInGameEquipBallReq = (RmiID)2029;
        public const RmiID ChangeInGameEquipBallReq = (RmiID)2030;
        public const RmiID BuyInGameEquipPinReq = (RmiID)2031;
        public const RmiID ChangeInGameEquipPinReq = (RmiID)2032;
        /// <summary>
        /// BKNetwork converts the enum array to int values before this call goes out.
        /// </summary>
        public const RmiID RefreshActorDataReq = (RmiID)2033;
        public const RmiID NotifyFacebookLogin = (RmiID)2034;
        public const RmiID NotifyFacebookInviteFriends = (RmiID)2035;
        public const RmiID NotifyFacebookLikeIt = (RmiID)2036;
        public const RmiID NotifyFacebookFeedMsg = (RmiID)2037;
        public const RmiID NotifyTwitterLogin = (RmiID)2038;
        public const RmiID NotifyTwitterFeedMsg = (RmiID)2039;
        public const RmiID NotifyADReward = (RmiID)2040;
        public const RmiID NotifyADReward_CSItem = (RmiID)2041;
        public const RmiID NotifyRate = (RmiID)2042;
        public const RmiID VideoComplete = (RmiID)2043;
        public const RmiID RequestRankingList = (RmiID)2044;
        public const RmiID RequestRankingReward = (RmiID)2045;
        public const RmiID CompleteAchievementReq = (RmiID)2046;
        public const RmiID ChangeOptionReq = (RmiID)2047;
        /// <summary>
        /// QuestionBoxReq and SendBallPosition take the last two ids, 2048 and 2049, after
        /// ChangeOptionReq, so the ids follow this list's order rather than how BKNetwork groups
        /// its requests.
        /// </summary>
        public const RmiID QuestionBoxReq = (RmiID)2048;
        public const RmiID SendBallPosition = (RmiID)2049;
    }
}
