// The game's RMIs from game server to client: the stub, which reads each RMI's arguments back and calls its delegate (ProudNet's generated form).
using System.Collections.Generic;
using Nettention.Proud;
using Marshaler;
using MelmeRen;

namespace BowlingS2C
{
    /// <summary>
    /// Decodes incoming messages by RMI id and passes the arguments to the delegate field of the
    /// same name. Each field is assigned by the owning code. A field left null still has its
    /// message read and BeforeRmiInvocation called, but no handler runs.
    /// </summary>
    public class Stub : RmiStub
    {
        /// <summary>
        /// The hook runs for every recognised id, after that message's arguments are read and
        /// before its handler, even when the handler field is null. The summary it receives has
        /// only hostID filled in, set to the sender.
        /// </summary>
        public delegate void BeforeRmiInvocationDelegate(BeforeRmiSummary summary);
        /// <summary>Called before each RMI's delegate (UnBrokenSocket.Client.NotifyRecvByStub on the client).</summary>
        public BeforeRmiInvocationDelegate BeforeRmiInvocation;

        /// <summary>
        /// Each handler type takes the sender's HostID first, then the RMI's arguments in the order
        /// the proxy wrote them, with enum values already cast back from their wire form. The
        /// RmiContext used when sending is not passed on.
        /// </summary>
        public delegate void LoginAckDelegate(HostID remote, bool isSuccess, long serverTime, string countryCode);
        /// <summary>
        /// Handler fields are plain delegate fields, so assigning one replaces any earlier handler
        /// while += chains several, each receiving the same decoded values.
        /// </summary>
        public LoginAckDelegate LoginAck;
        /// <summary>
        /// The handler gets title and message as two separate strings, in the order
        /// NotifyServerMessage wrote them.
        /// </summary>
        public delegate void NotifyServerMessageDelegate(HostID remote, string title, string message);
        public NotifyServerMessageDelegate NotifyServerMessage;
        public delegate void NotifyNextServerDelegate(HostID remote, string serverIp, int serverPort);
        public NotifyNextServerDelegate NotifyNextServer;
        /// <summary>
        /// cash and chip are long in this signature, matching their wire type, while the other four
        /// values stay int.
        /// </summary>
        public delegate void NotifyActorDataDelegate(HostID remote, int level, int exp, long cash, long chip, int ticket, int ladderPoint);
        public NotifyActorDataDelegate NotifyActorData;
        /// <summary>
        /// The handler receives CommonDefine.InGameItem although the wire carries an int; the
        /// conversion happens in the NotifyItemCount case.
        /// </summary>
        public delegate void NotifyItemCountDelegate(HostID remote, CommonDefine.InGameItem item, int count);
        public NotifyItemCountDelegate NotifyItemCount;
        public delegate void BuyInGameEquipBallAckDelegate(HostID remote, bool isSuccess, int ballId);
        public BuyInGameEquipBallAckDelegate BuyInGameEquipBallAck;
        public delegate void BuyInGameEquipPinAckDelegate(HostID remote, bool isSuccess, int pinId);
        public BuyInGameEquipPinAckDelegate BuyInGameEquipPinAck;
        public delegate void ChangeInGameEquipBallAckDelegate(HostID remote, int pid, int ballId);
        public ChangeInGameEquipBallAckDelegate ChangeInGameEquipBallAck;
        public delegate void ChangeInGameEquipPinAckDelegate(HostID remote, int pid, int pinId);
        public ChangeInGameEquipPinAckDelegate ChangeInGameEquipPinAck;
        /// <summary>
        /// JoinLaneAck, JoinFriendBattleAck and AcceptFriendBattleAck share the same bool-then-int
        /// shape but are distinct delegate types. A single method with that parameter list can
        /// still be assigned to each of the three fields.
        /// </summary>
        public delegate void JoinLaneAckDelegate(HostID remote, bool isSuccess, int errorCode);
        public JoinLaneAckDelegate JoinLaneAck;
        public delegate void NotifyLaneStateDelegate(HostID remote, BKNetwork.LaneState laneState);
        public NotifyLaneStateDelegate NotifyLaneState;
        /// <summary>
        /// Twenty-one values follow remote, in the same order as the proxy's NotifyPlayerInfo.
        /// Adding a field means changing this signature, the proxy method and the case that reads
        /// it together.
        /// </summary>
        public delegate void NotifyPlayerInfoDelegate(HostID remote, bool isAutoPlayer, string uid, int pid, int level, int exp, string name, long chip, string countryCode, int ballId, int pinId, int winCount, int playCount, int currentWinStreak, int maxWinStreak, long totalWinningChip, bool isFacebookLogin, string facebookId, byte rankingTier, int ranking, long rankingScore, int[] achievementIds);
        public NotifyPlayerInfoDelegate NotifyPlayerInfo;
        public delegate void NotifyPlayGameDelegate(HostID remote, int firstPid, int entryChip);
        public NotifyPlayGameDelegate NotifyPlayGame;
        public delegate void NotifyGameBonusRateDelegate(HostID remote, int rate);
        public NotifyGameBonusRateDelegate NotifyGameBonusRate;
        /// <summary>
        /// pinStates arrives as a bool array decoded by the stub; its length is whatever the sender
        /// wrote.
        /// </summary>
        public delegate void NotifyPlayResultDelegate(HostID remote, int pid, int score, int pinFallCount, bool[] pinStates, bool isGutter);
        public NotifyPlayResultDelegate NotifyPlayResult;
        public delegate void NotifyNextPlayerDelegate(HostID remote, int pid);
        public NotifyNextPlayerDelegate NotifyNextPlayer;
        /// <summary>
        /// endType is typed as eLaneEndType here, but the case reads it from the wire as a byte
        /// before casting.
        /// </summary>
        public delegate void NotifyGameResultDelegate(HostID remote, BowlingKingCommon.eLaneEndType endType, int winnerPid, long nextEntryChip);
        public NotifyGameResultDelegate NotifyGameResult;
        /// <summary>
        /// Parameter order follows the wire: pid, isSuccess, itemId, remainCount.
        /// </summary>
        public delegate void UseItemAckDelegate(HostID remote, int pid, bool isSuccess, int itemId, int remainCount);
        public UseItemAckDelegate UseItemAck;
        public delegate void RollBackFrameAckDelegate(HostID remote, bool isSuccess, int startFrame);
        public RollBackFrameAckDelegate RollBackFrameAck;
        public delegate void UserPingAckDelegate(HostID remote, Dictionary<int, int> pings);
        public UserPingAckDelegate UserPingAck;
        public delegate void ReBattleAckDelegate(HostID remote, int pid);
        public ReBattleAckDelegate ReBattleAck;
        /// <summary>
        /// Takes only the sender, since the proxy writes no arguments for this RMI;
        /// NotifyCancelFriendBattleDelegate below has the same shape.
        /// </summary>
        public delegate void NotifyExpiredReBattleWaittingTimeDelegate(HostID remote);
        public NotifyExpiredReBattleWaittingTimeDelegate NotifyExpiredReBattleWaittingTime;
        public delegate void NotifyLeavePlayerDelegate(HostID remote, int pid);
        public NotifyLeavePlayerDelegate NotifyLeavePlayer;
        public delegate void NotifySendChatDelegate(HostID remote, int pid, string message);
        public NotifySendChatDelegate NotifySendChat;
        public delegate void JoinFriendBattleAckDelegate(HostID remote, bool isSuccess, int errorCode);
        public JoinFriendBattleAckDelegate JoinFriendBattleAck;
        public delegate void AcceptFriendBattleAckDelegate(HostID remote, bool isSuccess, int errorCode);
        public AcceptFriendBattleAckDelegate AcceptFriendBattleAck;
        /// <summary>
        /// The twelve parameters are remote followed by the eleven values NotifyReceiveFriendBattle
        /// sends.
        /// </summary>
        public delegate void NotifyReceiveFriendBattleDelegate(HostID remote, string uid, int pid, string name, string facebookId, string countryCode, int stageId, int remainSec, int serverId, bool isChangeServer, string serverIp, int serverPort);
        public NotifyReceiveFriendBattleDelegate NotifyReceiveFriendBattle;
        public delegate void NotifyCancelFriendBattleDelegate(HostID remote);
        public NotifyCancelFriendBattleDelegate NotifyCancelFriendBattle;
        /// <summary>
        /// Collection-typed handlers receive exactly the object produced by the case's Read call;
        /// this stub keeps no reference to it afterwards.
        /// </summary>
        public delegate void FriendListAckDelegate(HostID remote, List<CFriendInfo> friends);
        public FriendListAckDelegate FriendListAck;
        public delegate void NotifyFriendInfoDelegate(HostID remote, CFriendInfo friend);
        public NotifyFriendInfoDelegate NotifyFriendInfo;
        public delegate void NotifyDeleteFriendDelegate(HostID remote, string uid);
        public NotifyDeleteFriendDelegate NotifyDeleteFriend;
        public delegate void InviteInGameFriendAckDelegate(HostID remote, string name, int pid);
        public InviteInGameFriendAckDelegate InviteInGameFriendAck;
        public delegate void SearchPlayerAckDelegate(HostID remote, List<CSearchPlayerInfo> players);
        public SearchPlayerAckDelegate SearchPlayerAck;
        public delegate void NotifyOnlineFriendStageInfoDelegate(HostID remote, Dictionary<int, List<string>> stageUsers);
        public NotifyOnlineFriendStageInfoDelegate NotifyOnlineFriendStageInfo;
        public delegate void StageUserCntAckDelegate(HostID remote, Dictionary<int, int> userCounts);
        public StageUserCntAckDelegate StageUserCntAck;
        public delegate void NotifyStagePlayCntDelegate(HostID remote, Dictionary<int, int> playCounts);
        public NotifyStagePlayCntDelegate NotifyStagePlayCnt;
        public delegate void PlaySlotMachineAckDelegate(HostID remote, bool isSuccess, int errorCode, CommonDefine.SlotMachineTicketType ticketType, int iconId, int basePrize, int bonus);
        public PlaySlotMachineAckDelegate PlaySlotMachineAck;
        /// <summary>
        /// RouletteResultType arrives already cast from the int read in its case, alongside the
        /// decoded CReward.
        /// </summary>
        public delegate void RouletteStartAckDelegate(HostID remote, RouletteResultType resultType, CReward reward);
        public RouletteStartAckDelegate RouletteStartAck;
        public delegate void CollectChipAckDelegate(HostID remote, int remainSec);
        public CollectChipAckDelegate CollectChipAck;
        public delegate void NotifyPayRewardDelegate(HostID remote, CommonDefine.RewardType rewardType, CommonDefine.RewardCostType rewardCostType, int itemId, int count);
        public NotifyPayRewardDelegate NotifyPayReward;
        public delegate void NotifyPayPeriodicRewardDelegate(HostID remote, CommonDefine.PeriodicRewardType rewardType, int remainTime, CommonDefine.RewardCostType rewardCostType, int cost, int itemId);
        public NotifyPayPeriodicRewardDelegate NotifyPayPeriodicReward;
        /// <summary>
        /// RankingType arrives cast from an int; remainSeconds keeps its long wire type.
        /// </summary>
        public delegate void NotifySeasonInfoDelegate(HostID remote, RankingType type, int seasonNumber, long remainSeconds, int rewardFreeSet);
        public NotifySeasonInfoDelegate NotifySeasonInfo;
        public delegate void NotifyMyRankingInfoDelegate(HostID remote, CRankingInfo info);
        public NotifyMyRankingInfoDelegate NotifyMyRankingInfo;
        public delegate void NotifyRankingHistoryDelegate(HostID remote, CRankingUserHistory history);
        public NotifyRankingHistoryDelegate NotifyRankingHistory;
        /// <summary>
        /// Three enum parameters, each cast from an int read in the RankingListAck case, come
        /// before the decoded list.
        /// </summary>
        public delegate void RankingListAckDelegate(HostID remote, RankingListResultType resultType, RankingType type, RankingListType listType, List<CRankingUserData> list);
        public RankingListAckDelegate RankingListAck;
        public delegate void NotifyMissionDelegate(HostID remote, int missionId);
        public NotifyMissionDelegate NotifyMission;
        public delegate void NotifyMissionProgressDelegate(HostID remote, int progress, bool isComplete);
        public NotifyMissionProgressDelegate NotifyMissionProgress;
        public delegate void QuestionBoxAckDelegate(HostID remote, int pid, int questionBoxId);
        public QuestionBoxAckDelegate QuestionBoxAck;
        /// <summary>
        /// The ball position is delivered as three floats, not a vector type, in x, y, z order.
        /// </summary>
        public delegate void NotifyBallPositionDelegate(HostID remote, int pid, float x, float y, float z);
        public NotifyBallPositionDelegate NotifyBallPosition;

        /// <summary>
        /// Selects a case by rmiID. A known id reads every argument from __msg in the proxy's order
        /// into locals, calls BeforeRmiInvocation if set, calls the matching handler if set, and
        /// returns true. An id with no case reads nothing and returns false. Example: an id equal
        /// to Common.LoginAck reads a bool, a long and a string, then invokes LoginAck(remote,
        /// isSuccess, serverTime, countryCode).
        /// </summary>
        public override bool ProcessReceivedMessage(HostID remote, RmiID rmiID, Message __msg)
        {
            // Case labels are the const ids from Common, so each id maps to exactly one case; C#
            // rejects two case labels with the same value.
            switch (rmiID)
            {
                // Each case body sits in its own braces, so the locals it declares, such as
                // isSuccess or pid, can reuse names that other cases also use.
                case Common.LoginAck:
                {
                    // Reads must follow the proxy's Write order and types exactly. Each Read takes
                    // the next value from the message, so reading countryCode before serverTime
                    // would decode the wrong bytes.
                    bool isSuccess; __msg.Read(out isSuccess);
                    long serverTime; __msg.Read(out serverTime);
                    string countryCode; __msg.Read(out countryCode);
                    // All reads finish before the hook runs, so the message is fully decoded by
                    // the time BeforeRmiInvocation or the handler sees anything.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (LoginAck != null) { LoginAck(remote, isSuccess, serverTime, countryCode); }
                    // true is returned even when LoginAck is null: the id was recognised and its
                    // payload consumed, whether or not anyone handled it.
                    return true;
                }
                case Common.NotifyServerMessage:
                {
                    // title is read before message because the proxy writes it first. Both are
                    // strings, so swapping these reads would decode without error but deliver the
                    // two texts crossed.
                    string title; __msg.Read(out title);
                    string message; __msg.Read(out message);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyServerMessage != null) { NotifyServerMessage(remote, title, message); }
                    return true;
                }
                case Common.NotifyNextServer:
                {
                    // The address string comes before the int port, the same layout that
                    // NotifyReceiveFriendBattle uses at the end of its payload.
                    string serverIp; __msg.Read(out serverIp);
                    int serverPort; __msg.Read(out serverPort);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyNextServer != null) { NotifyNextServer(remote, serverIp, serverPort); }
                    return true;
                }
                case Common.NotifyActorData:
                {
                    // Types mirror the proxy: level and exp int, cash and chip long, ticket and
                    // ladderPoint int.
                    int level; __msg.Read(out level);
                    int exp; __msg.Read(out exp);
                    long cash; __msg.Read(out cash);
                    long chip; __msg.Read(out chip);
                    int ticket; __msg.Read(out ticket);
                    int ladderPoint; __msg.Read(out ladderPoint);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyActorData != null) { NotifyActorData(remote, level, exp, cash, chip, ticket, ladderPoint); }
                    return true;
                }
                case Common.NotifyItemCount:
                {
                    // The enum travels as an int, so it is read into an int local and cast to
                    // CommonDefine.InGameItem only at the call. As with any C# enum cast, a value
                    // with no named member passes through unchanged.
                    int item; __msg.Read(out item);
                    int count; __msg.Read(out count);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyItemCount != null) { NotifyItemCount(remote, (CommonDefine.InGameItem)item, count); }
                    return true;
                }
                case Common.BuyInGameEquipBallAck:
                {
                    // isSuccess comes first, then the item id, in both Buy acks; the handler
                    // receives the id even when isSuccess is false.
                    bool isSuccess; __msg.Read(out isSuccess);
                    int ballId; __msg.Read(out ballId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (BuyInGameEquipBallAck != null) { BuyInGameEquipBallAck(remote, isSuccess, ballId); }
                    return true;
                }
                case Common.BuyInGameEquipPinAck:
                {
                    // Same two-field layout as the ball purchase case, with pinId in place of
                    // ballId.
                    bool isSuccess; __msg.Read(out isSuccess);
                    int pinId; __msg.Read(out pinId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (BuyInGameEquipPinAck != null) { BuyInGameEquipPinAck(remote, isSuccess, pinId); }
                    return true;
                }
                case Common.ChangeInGameEquipBallAck:
                {
                    // pid is read before ballId, matching ChangeInGameEquipBallAck in the proxy,
                    // while the Buy cases above start with isSuccess.
                    int pid; __msg.Read(out pid);
                    int ballId; __msg.Read(out ballId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ChangeInGameEquipBallAck != null) { ChangeInGameEquipBallAck(remote, pid, ballId); }
                    return true;
                }
                case Common.ChangeInGameEquipPinAck:
                {
                    // Mirrors the ball change case: pid, then the pin id.
                    int pid; __msg.Read(out pid);
                    int pinId; __msg.Read(out pinId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ChangeInGameEquipPinAck != null) { ChangeInGameEquipPinAck(remote, pid, pinId); }
                    return true;
                }
                case Common.JoinLaneAck:
                {
                    // No check on isSuccess happens here. errorCode is read and passed on in every
                    // case, and the handler is left to interpret it.
                    bool isSuccess; __msg.Read(out isSuccess);
                    int errorCode; __msg.Read(out errorCode);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (JoinLaneAck != null) { JoinLaneAck(remote, isSuccess, errorCode); }
                    return true;
                }
                case Common.NotifyLaneState:
                {
                    // Read as an int, then cast to BKNetwork.LaneState in the handler call below.
                    int laneState; __msg.Read(out laneState);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyLaneState != null) { NotifyLaneState(remote, (BKNetwork.LaneState)laneState); }
                    return true;
                }
                case Common.NotifyPlayerInfo:
                {
                    // The 21 reads run in the proxy's write order. rankingTier below is read into
                    // a byte, and chip, totalWinningChip and rankingScore into long, matching how
                    // they were written.
                    bool isAutoPlayer; __msg.Read(out isAutoPlayer);
                    string uid; __msg.Read(out uid);
                    int pid; __msg.Read(out pid);
                    int level; __msg.Read(out level);
                    int exp; __msg.Read(out exp);
                    string name; __msg.Read(out name);
                    long chip; __msg.Read(out chip);
                    string countryCode; __msg.Read(out countryCode);
                    int ballId; __msg.Read(out ballId);
                    int pinId; __msg.Read(out pinId);
                    int winCount; __msg.Read(out winCount);
                    int playCount; __msg.Read(out playCount);
                    int currentWinStreak; __msg.Read(out currentWinStreak);
                    int maxWinStreak; __msg.Read(out maxWinStreak);
                    long totalWinningChip; __msg.Read(out totalWinningChip);
                    bool isFacebookLogin; __msg.Read(out isFacebookLogin);
                    string facebookId; __msg.Read(out facebookId);
                    byte rankingTier; __msg.Read(out rankingTier);
                    int ranking; __msg.Read(out ranking);
                    long rankingScore; __msg.Read(out rankingScore);
                    // The array is read last, after rankingScore, because the proxy writes it
                    // last.
                    int[] achievementIds; __msg.Read(out achievementIds);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyPlayerInfo != null) { NotifyPlayerInfo(remote, isAutoPlayer, uid, pid, level, exp, name, chip, countryCode, ballId, pinId, winCount, playCount, currentWinStreak, maxWinStreak, totalWinningChip, isFacebookLogin, facebookId, rankingTier, ranking, rankingScore, achievementIds); }
                    return true;
                }
                case Common.NotifyPlayGame:
                {
                    // firstPid then entryChip, both int. Unlike nextEntryChip in NotifyGameResult,
                    // entryChip is an int on the wire.
                    int firstPid; __msg.Read(out firstPid);
                    int entryChip; __msg.Read(out entryChip);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyPlayGame != null) { NotifyPlayGame(remote, firstPid, entryChip); }
                    return true;
                }
                case Common.NotifyGameBonusRate:
                {
                    // A single int; the case reads it and hands it on unchanged, with no scaling.
                    int rate; __msg.Read(out rate);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyGameBonusRate != null) { NotifyGameBonusRate(remote, rate); }
                    return true;
                }
                case Common.NotifyPlayResult:
                {
                    int pid; __msg.Read(out pid);
                    int score; __msg.Read(out score);
                    // pinFallCount and pinStates are decoded independently; this case does not
                    // check one against the other.
                    int pinFallCount; __msg.Read(out pinFallCount);
                    bool[] pinStates; __msg.Read(out pinStates);
                    bool isGutter; __msg.Read(out isGutter);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyPlayResult != null) { NotifyPlayResult(remote, pid, score, pinFallCount, pinStates, isGutter); }
                    return true;
                }
                case Common.NotifyNextPlayer:
                {
                    // One int pid; NotifyLeavePlayer and ReBattleAck decode the same layout under
                    // their own ids.
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyNextPlayer != null) { NotifyNextPlayer(remote, pid); }
                    return true;
                }
                case Common.NotifyGameResult:
                {
                    // endType is the one enum here sent as a byte, so it is read into a byte.
                    // Reading it as an int would take more bytes than were written for it and
                    // shift winnerPid and nextEntryChip.
                    byte endType; __msg.Read(out endType);
                    int winnerPid; __msg.Read(out winnerPid);
                    long nextEntryChip; __msg.Read(out nextEntryChip);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    // The byte is turned into eLaneEndType only at the call. Example: a byte value
                    // of 2 becomes the member whose underlying value is 2.
                    if (NotifyGameResult != null) { NotifyGameResult(remote, (BowlingKingCommon.eLaneEndType)endType, winnerPid, nextEntryChip); }
                    return true;
                }
                case Common.UseItemAck:
                {
                    // UseItemAck puts pid before isSuccess, the reverse of the join and buy acks,
                    // so its reads start with an int.
                    int pid; __msg.Read(out pid);
                    bool isSuccess; __msg.Read(out isSuccess);
                    int itemId; __msg.Read(out itemId);
                    int remainCount; __msg.Read(out remainCount);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (UseItemAck != null) { UseItemAck(remote, pid, isSuccess, itemId, remainCount); }
                    return true;
                }
                case Common.RollBackFrameAck:
                {
                    bool isSuccess; __msg.Read(out isSuccess);
                    int startFrame; __msg.Read(out startFrame);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RollBackFrameAck != null) { RollBackFrameAck(remote, isSuccess, startFrame); }
                    return true;
                }
                case Common.UserPingAck:
                {
                    // The dictionary is rebuilt by one Read call into a Dictionary<int, int>, and
                    // its keys and values are passed on unchanged.
                    Dictionary<int, int> pings; __msg.Read(out pings);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (UserPingAck != null) { UserPingAck(remote, pings); }
                    return true;
                }
                case Common.ReBattleAck:
                {
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ReBattleAck != null) { ReBattleAck(remote, pid); }
                    return true;
                }
                case Common.NotifyExpiredReBattleWaittingTime:
                {
                    // No reads: the proxy writes nothing for this RMI, so the case goes straight
                    // to the hook and handler.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyExpiredReBattleWaittingTime != null) { NotifyExpiredReBattleWaittingTime(remote); }
                    return true;
                }
                case Common.NotifyLeavePlayer:
                {
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyLeavePlayer != null) { NotifyLeavePlayer(remote, pid); }
                    return true;
                }
                case Common.NotifySendChat:
                {
                    // pid comes before the chat text; the string is passed to the handler exactly
                    // as read.
                    int pid; __msg.Read(out pid);
                    string message; __msg.Read(out message);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifySendChat != null) { NotifySendChat(remote, pid, message); }
                    return true;
                }
                case Common.JoinFriendBattleAck:
                {
                    // Same bool-then-int read as JoinLaneAck; only the id and the handler differ.
                    bool isSuccess; __msg.Read(out isSuccess);
                    int errorCode; __msg.Read(out errorCode);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (JoinFriendBattleAck != null) { JoinFriendBattleAck(remote, isSuccess, errorCode); }
                    return true;
                }
                case Common.AcceptFriendBattleAck:
                {
                    // This is the third RMI with the bool-then-int layout; the reads are identical
                    // to JoinFriendBattleAck's.
                    bool isSuccess; __msg.Read(out isSuccess);
                    int errorCode; __msg.Read(out errorCode);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (AcceptFriendBattleAck != null) { AcceptFriendBattleAck(remote, isSuccess, errorCode); }
                    return true;
                }
                case Common.NotifyReceiveFriendBattle:
                {
                    // Eleven values are read in the proxy's order; the connection details
                    // isChangeServer, serverIp and serverPort come last.
                    string uid; __msg.Read(out uid);
                    int pid; __msg.Read(out pid);
                    string name; __msg.Read(out name);
                    string facebookId; __msg.Read(out facebookId);
                    string countryCode; __msg.Read(out countryCode);
                    int stageId; __msg.Read(out stageId);
                    int remainSec; __msg.Read(out remainSec);
                    int serverId; __msg.Read(out serverId);
                    bool isChangeServer; __msg.Read(out isChangeServer);
                    string serverIp; __msg.Read(out serverIp);
                    int serverPort; __msg.Read(out serverPort);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyReceiveFriendBattle != null) { NotifyReceiveFriendBattle(remote, uid, pid, name, facebookId, countryCode, stageId, remainSec, serverId, isChangeServer, serverIp, serverPort); }
                    return true;
                }
                case Common.NotifyCancelFriendBattle:
                {
                    // Like the expired rebattle case, this one consumes no payload.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyCancelFriendBattle != null) { NotifyCancelFriendBattle(remote); }
                    return true;
                }
                case Common.FriendListAck:
                {
                    // The list is read with the overload for List<CFriendInfo>, matching how
                    // FriendListAck wrote it.
                    List<CFriendInfo> friends; __msg.Read(out friends);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (FriendListAck != null) { FriendListAck(remote, friends); }
                    return true;
                }
                case Common.NotifyFriendInfo:
                {
                    // A single CFriendInfo is read with its own overload, not the list form used
                    // above.
                    CFriendInfo friend; __msg.Read(out friend);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyFriendInfo != null) { NotifyFriendInfo(remote, friend); }
                    return true;
                }
                case Common.NotifyDeleteFriend:
                {
                    // A single string is the whole payload, so this is the only read.
                    string uid; __msg.Read(out uid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyDeleteFriend != null) { NotifyDeleteFriend(remote, uid); }
                    return true;
                }
                case Common.InviteInGameFriendAck:
                {
                    // name is read before pid here, the reverse of most cases that carry a pid,
                    // because InviteInGameFriendAck writes the string first.
                    string name; __msg.Read(out name);
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (InviteInGameFriendAck != null) { InviteInGameFriendAck(remote, name, pid); }
                    return true;
                }
                case Common.SearchPlayerAck:
                {
                    // Read with the overload for List<CSearchPlayerInfo>; the element type must
                    // match the one the proxy wrote.
                    List<CSearchPlayerInfo> players; __msg.Read(out players);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (SearchPlayerAck != null) { SearchPlayerAck(remote, players); }
                    return true;
                }
                case Common.NotifyOnlineFriendStageInfo:
                {
                    // The nested dictionary of string lists is decoded in one Read, matching the
                    // single Write on the sending side.
                    Dictionary<int, List<string>> stageUsers; __msg.Read(out stageUsers);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyOnlineFriendStageInfo != null) { NotifyOnlineFriendStageInfo(remote, stageUsers); }
                    return true;
                }
                case Common.StageUserCntAck:
                {
                    // Same Dictionary<int, int> read as UserPingAck; only the handler called
                    // differs.
                    Dictionary<int, int> userCounts; __msg.Read(out userCounts);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (StageUserCntAck != null) { StageUserCntAck(remote, userCounts); }
                    return true;
                }
                case Common.NotifyStagePlayCnt:
                {
                    // Decoded exactly like StageUserCntAck; the two RMIs differ only in id and
                    // handler.
                    Dictionary<int, int> playCounts; __msg.Read(out playCounts);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyStagePlayCnt != null) { NotifyStagePlayCnt(remote, playCounts); }
                    return true;
                }
                case Common.PlaySlotMachineAck:
                {
                    // Six values are read here; ticketType, the third, is the only enum, and it is
                    // read as an int then cast at the call.
                    bool isSuccess; __msg.Read(out isSuccess);
                    int errorCode; __msg.Read(out errorCode);
                    int ticketType; __msg.Read(out ticketType);
                    int iconId; __msg.Read(out iconId);
                    int basePrize; __msg.Read(out basePrize);
                    int bonus; __msg.Read(out bonus);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    // Only ticketType is converted; basePrize and bonus go to the handler as read,
                    // without being combined.
                    if (PlaySlotMachineAck != null) { PlaySlotMachineAck(remote, isSuccess, errorCode, (CommonDefine.SlotMachineTicketType)ticketType, iconId, basePrize, bonus); }
                    return true;
                }
                case Common.RouletteStartAck:
                {
                    // resultType is read as an int before the CReward object and cast to
                    // RouletteResultType only when the handler is called.
                    int resultType; __msg.Read(out resultType);
                    CReward reward; __msg.Read(out reward);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RouletteStartAck != null) { RouletteStartAck(remote, (RouletteResultType)resultType, reward); }
                    return true;
                }
                case Common.CollectChipAck:
                {
                    // remainSec is a single int; this case passes it on without converting it to
                    // another unit.
                    int remainSec; __msg.Read(out remainSec);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (CollectChipAck != null) { CollectChipAck(remote, remainSec); }
                    return true;
                }
                case Common.NotifyPayReward:
                {
                    // The two enums are read back to back as ints, rewardType first. Swapping
                    // these two reads would still decode cleanly but hand each enum the other's
                    // number.
                    int rewardType; __msg.Read(out rewardType);
                    int rewardCostType; __msg.Read(out rewardCostType);
                    int itemId; __msg.Read(out itemId);
                    int count; __msg.Read(out count);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyPayReward != null) { NotifyPayReward(remote, (CommonDefine.RewardType)rewardType, (CommonDefine.RewardCostType)rewardCostType, itemId, count); }
                    return true;
                }
                case Common.NotifyPayPeriodicReward:
                {
                    // Here remainTime sits between the two enums, so the read order differs from
                    // NotifyPayReward: rewardType, remainTime, rewardCostType, cost, itemId.
                    int rewardType; __msg.Read(out rewardType);
                    int remainTime; __msg.Read(out remainTime);
                    int rewardCostType; __msg.Read(out rewardCostType);
                    int cost; __msg.Read(out cost);
                    int itemId; __msg.Read(out itemId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyPayPeriodicReward != null) { NotifyPayPeriodicReward(remote, (CommonDefine.PeriodicRewardType)rewardType, remainTime, (CommonDefine.RewardCostType)rewardCostType, cost, itemId); }
                    return true;
                }
                case Common.NotifySeasonInfo:
                {
                    int type; __msg.Read(out type);
                    int seasonNumber; __msg.Read(out seasonNumber);
                    // remainSeconds is the only long in this message; type, seasonNumber and
                    // rewardFreeSet are ints.
                    long remainSeconds; __msg.Read(out remainSeconds);
                    int rewardFreeSet; __msg.Read(out rewardFreeSet);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifySeasonInfo != null) { NotifySeasonInfo(remote, (RankingType)type, seasonNumber, remainSeconds, rewardFreeSet); }
                    return true;
                }
                case Common.NotifyMyRankingInfo:
                {
                    // CRankingInfo is decoded as one object by its own Read overload; no
                    // individual fields are read here.
                    CRankingInfo info; __msg.Read(out info);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyMyRankingInfo != null) { NotifyMyRankingInfo(remote, info); }
                    return true;
                }
                case Common.NotifyRankingHistory:
                {
                    // Same single-object pattern as NotifyMyRankingInfo, using the overload for
                    // CRankingUserHistory.
                    CRankingUserHistory history; __msg.Read(out history);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyRankingHistory != null) { NotifyRankingHistory(remote, history); }
                    return true;
                }
                case Common.RankingListAck:
                {
                    // Three ints for the enums, in the order resultType, type, listType, then the
                    // list; each int is cast to its enum in the handler call.
                    int resultType; __msg.Read(out resultType);
                    int type; __msg.Read(out type);
                    int listType; __msg.Read(out listType);
                    List<CRankingUserData> list; __msg.Read(out list);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RankingListAck != null) { RankingListAck(remote, (RankingListResultType)resultType, (RankingType)type, (RankingListType)listType, list); }
                    return true;
                }
                case Common.NotifyMission:
                {
                    // The mission id is the whole payload.
                    int missionId; __msg.Read(out missionId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyMission != null) { NotifyMission(remote, missionId); }
                    return true;
                }
                case Common.NotifyMissionProgress:
                {
                    // progress is an int and isComplete a bool, read in that order.
                    int progress; __msg.Read(out progress);
                    bool isComplete; __msg.Read(out isComplete);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyMissionProgress != null) { NotifyMissionProgress(remote, progress, isComplete); }
                    return true;
                }
                case Common.QuestionBoxAck:
                {
                    // pid first, then questionBoxId, both ints.
                    int pid; __msg.Read(out pid);
                    int questionBoxId; __msg.Read(out questionBoxId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (QuestionBoxAck != null) { QuestionBoxAck(remote, pid, questionBoxId); }
                    return true;
                }
                case Common.NotifyBallPosition:
                {
                    // pid then x, y and z as floats, passed to the handler as three separate
                    // values.
                    int pid; __msg.Read(out pid);
                    float x; __msg.Read(out x);
                    float y; __msg.Read(out y);
                    float z; __msg.Read(out z);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyBallPosition != null) { NotifyBallPosition(remote, pid, x, y, z); }
                    return true;
                }
            }
            // Reached only when rmiID matches no case. __msg is left unread, and false reports
            // that this stub did not handle the message.
            return false;
        }
    }
}
