// The game's RMIs from game server to client: the RMI ids, in the form ProudNet's compiler generates from a .PIDL file.
using Nettention.Proud;

namespace BowlingS2C
{
    /// <summary>
    /// Each constant pairs a proxy method with the stub case that decodes it. The proxy tags every
    /// outgoing message with one of these ids, and the stub's switch picks its case by the same
    /// constant, so client and server must be built from the same table.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Values run consecutively from 3001 for LoginAck to 3049 for NotifyBallPosition, one per
        /// RMI with no gaps or repeats. Being const, they serve directly as case labels in the
        /// stub's switch.
        /// </summary>
        public const RmiID LoginAck = (RmiID)3001;
        public const RmiID NotifyServerMessage = (RmiID)3002;
        public const RmiID NotifyNextServer = (RmiID)3003;
        public const RmiID NotifyActorData = (RmiID)3004;
        public const RmiID NotifyItemCount = (RmiID)3005;
        public const RmiID BuyInGameEquipBallAck = (RmiID)3006;
        public const RmiID BuyInGameEquipPinAck = (RmiID)3007;
        public const RmiID ChangeInGameEquipBallAck = (RmiID)3008;
        public const RmiID ChangeInGameEquipPinAck = (RmiID)3009;
        public const RmiID JoinLaneAck = (RmiID)3010;
        public const RmiID NotifyLaneState = (RmiID)3011;
        public const RmiID NotifyPlayerInfo = (RmiID)3012;
        public const RmiID NotifyPlayGame = (RmiID)3013;
        public const RmiID NotifyGameBonusRate = (RmiID)3014;
        public const RmiID NotifyPlayResult = (RmiID)3015;
        public const RmiID NotifyNextPlayer = (RmiID)3016;
        public const RmiID NotifyGameResult = (RmiID)3017;
        public const RmiID UseItemAck = (RmiID)3018;
        public const RmiID RollBackFrameAck = (RmiID)3019;
        public const RmiID UserPingAck = (RmiID)3020;
        public const RmiID ReBattleAck = (RmiID)3021;
        public const RmiID NotifyExpiredReBattleWaittingTime = (RmiID)3022;
        public const RmiID NotifyLeavePlayer = (RmiID)3023;
        public const RmiID NotifySendChat = (RmiID)3024;
        public const RmiID JoinFriendBattleAck = (RmiID)3025;
        public const RmiID AcceptFriendBattleAck = (RmiID)3026;
        public const RmiID NotifyReceiveFriendBattle = (RmiID)3027;
        public const RmiID NotifyCancelFriendBattle = (RmiID)3028;
        public const RmiID FriendListAck = (RmiID)3029;
        public const RmiID NotifyFriendInfo = (RmiID)3030;
        public const RmiID NotifyDeleteFriend = (RmiID)3031;
        public const RmiID InviteInGameFriendAck = (RmiID)3032;
        public const RmiID SearchPlayerAck = (RmiID)3033;
        public const RmiID NotifyOnlineFriendStageInfo = (RmiID)3034;
        public const RmiID StageUserCntAck = (RmiID)3035;
        public const RmiID NotifyStagePlayCnt = (RmiID)3036;
        public const RmiID PlaySlotMachineAck = (RmiID)3037;
        public const RmiID RouletteStartAck = (RmiID)3038;
        public const RmiID CollectChipAck = (RmiID)3039;
        public const RmiID NotifyPayReward = (RmiID)3040;
        public const RmiID NotifyPayPeriodicReward = (RmiID)3041;
        public const RmiID NotifySeasonInfo = (RmiID)3042;
        public const RmiID NotifyMyRankingInfo = (RmiID)3043;
        public const RmiID NotifyRankingHistory = (RmiID)3044;
        public const RmiID RankingListAck = (RmiID)3045;
        public const RmiID NotifyMission = (RmiID)3046;
        public const RmiID NotifyMissionProgress = (RmiID)3047;
        public const RmiID QuestionBoxAck = (RmiID)3048;
        /// <summary>
        /// A new RMI added after this line needs an id not used above, a proxy method that writes
        /// its fields, and a stub case that reads them in the same order. An id that maps to the
        /// wrong case makes that case read the payload with the wrong types and order.
        /// </summary>
        public const RmiID NotifyBallPosition = (RmiID)3049;
    }
}
