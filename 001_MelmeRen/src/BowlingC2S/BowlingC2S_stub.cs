// The game's RMIs from client to game server: the stub, which reads each RMI's arguments back and calls its delegate (ProudNet's generated form).
using System.Collections.Generic;
using Nettention.Proud;
using Marshaler;
using MelmeRen;

namespace BowlingC2S
{
    /// <summary>
    /// Turns incoming client-to-server messages back into calls on handler delegates.
    /// ProcessReceivedMessage receives the sender, the RmiID and the Message. Its switch picks the
    /// case for that RmiID, reads the arguments in the order Proxy wrote them, fires
    /// BeforeRmiInvocation, and then calls the public delegate field named after the RMI. Whoever
    /// owns the stub fills in those fields, and a field left null turns its RMI into a no-op that
    /// still counts as handled. An RmiID with no case here makes the method return false without
    /// reading anything.
    /// </summary>
    public class Stub : RmiStub
    {
        /// <summary>
        /// Hook signature; this class fills only hostID in the BeforeRmiSummary it builds, so every
        /// other field of the summary keeps its default value.
        /// </summary>
        public delegate void BeforeRmiInvocationDelegate(BeforeRmiSummary summary);
        /// <summary>Called before each RMI's delegate (UnBrokenSocket.Client.NotifyRecvByStub on the client).</summary>
        public BeforeRmiInvocationDelegate BeforeRmiInvocation;

        /// <summary>
        /// Every RMI gets a delegate type whose parameters are the sender followed by the arguments
        /// in wire order, plus a public field of that type; the switch below calls the field only
        /// when it is non-null.
        /// </summary>
        public delegate void LoginReqDelegate(HostID remote, string uid);
        /// <summary>
        /// These are plain delegate fields, not events: assigning with = replaces any earlier
        /// handler, while += combines handlers so that each of them runs for every incoming call.
        /// </summary>
        public LoginReqDelegate LoginReq;
        /// <summary>
        /// The handler receives CommonDefine.GameMode even though the wire carries an int; the
        /// conversion is done in the switch case, before the handler runs.
        /// </summary>
        public delegate void JoinLaneDelegate(HostID remote, CommonDefine.GameMode gameMode, int stageId, bool isNewMatch);
        public JoinLaneDelegate JoinLane;
        /// <summary>
        /// Handlers for argument-less RMIs get only the sender's HostID, which is all they have to
        /// tell clients apart.
        /// </summary>
        public delegate void LeaveLaneDelegate(HostID remote);
        public LeaveLaneDelegate LeaveLane;
        public delegate void GameReadyActionCompleteDelegate(HostID remote);
        public GameReadyActionCompleteDelegate GameReadyActionComplete;
        public delegate void GameReadyCompleteDelegate(HostID remote);
        public GameReadyCompleteDelegate GameReadyComplete;
        public delegate void StartRoundDelegate(HostID remote);
        public StartRoundDelegate StartRound;
        /// <summary>
        /// pinStates is whatever array the sender wrote; nothing in this class compares its length
        /// with pinFallCount, fallCount or any number of pins.
        /// </summary>
        public delegate void SendScoreDelegate(HostID remote, int score, int pinFallCount, int fallCount, bool[] pinStates, bool isGutter);
        public SendScoreDelegate SendScore;
        /// <summary>
        /// UseItem's handler gets the item already cast to CommonDefine.InGameItem, followed by
        /// isPurchase as sent.
        /// </summary>
        public delegate void UseItemDelegate(HostID remote, CommonDefine.InGameItem item, bool isPurchase);
        public UseItemDelegate UseItem;
        public delegate void RollBackFrameReqDelegate(HostID remote);
        public RollBackFrameReqDelegate RollBackFrameReq;
        /// <summary>
        /// pids arrives as the List&lt;int&gt; produced by Read; the stub hands that same object to
        /// the handler.
        /// </summary>
        public delegate void UserPingReqDelegate(HostID remote, List<int> pids);
        public UserPingReqDelegate UserPingReq;
        public delegate void ReBattleDelegate(HostID remote);
        public ReBattleDelegate ReBattle;
        /// <summary>
        /// SendChat's handler gets the message string exactly as Read produced it.
        /// </summary>
        public delegate void SendChatDelegate(HostID remote, string message);
        public SendChatDelegate SendChat;
        /// <summary>
        /// pid and stageId are both ints here, matching Proxy's write order of uid, pid, stageId,
        /// isFriend.
        /// </summary>
        public delegate void JoinFriendBattleReqDelegate(HostID remote, string uid, int pid, int stageId, bool isFriend);
        public JoinFriendBattleReqDelegate JoinFriendBattleReq;
        public delegate void AcceptFriendBattleReqDelegate(HostID remote, string uid, int stageId);
        public AcceptFriendBattleReqDelegate AcceptFriendBattleReq;
        /// <summary>
        /// serverId sits between uid and stageId, as in Proxy.RefuseFriendBattleReq.
        /// </summary>
        public delegate void RefuseFriendBattleReqDelegate(HostID remote, string uid, int serverId, int stageId);
        public RefuseFriendBattleReqDelegate RefuseFriendBattleReq;
        /// <summary>
        /// NotifyCancelFriendBattle has the same (uid, stageId) parameters as
        /// AcceptFriendBattleReq.
        /// </summary>
        public delegate void NotifyCancelFriendBattleDelegate(HostID remote, string uid, int stageId);
        public NotifyCancelFriendBattleDelegate NotifyCancelFriendBattle;
        public delegate void RequestFriendListDelegate(HostID remote);
        public RequestFriendListDelegate RequestFriendList;
        public delegate void InviteInGameFriendReqDelegate(HostID remote, int pid);
        public InviteInGameFriendReqDelegate InviteInGameFriendReq;
        /// <summary>
        /// Accepting and refusing an in-game invite use the same (uid, pid) shape; only the RmiID
        /// decides which of the two handlers runs.
        /// </summary>
        public delegate void AcceptInviteInGameFriendReqDelegate(HostID remote, string uid, int pid);
        public AcceptInviteInGameFriendReqDelegate AcceptInviteInGameFriendReq;
        public delegate void RefuseInviteInGameFriendReqDelegate(HostID remote, string uid, int pid);
        public RefuseInviteInGameFriendReqDelegate RefuseInviteInGameFriendReq;
        /// <summary>
        /// BlockFriendReq and UnBlockFriendReq share a one-string parameter list.
        /// </summary>
        public delegate void BlockFriendReqDelegate(HostID remote, string uid);
        public BlockFriendReqDelegate BlockFriendReq;
        public delegate void UnBlockFriendReqDelegate(HostID remote, string uid);
        public UnBlockFriendReqDelegate UnBlockFriendReq;
        public delegate void ReqeuestSearchPlayerDelegate(HostID remote, string text);
        public ReqeuestSearchPlayerDelegate ReqeuestSearchPlayer;
        public delegate void RequestOnlineFriendStageInfoDelegate(HostID remote);
        public RequestOnlineFriendStageInfoDelegate RequestOnlineFriendStageInfo;
        public delegate void StageUserCntReqDelegate(HostID remote);
        public StageUserCntReqDelegate StageUserCntReq;
        /// <summary>
        /// The ticket type reaches the handler already cast to the enum, so it may hold an int that
        /// is not a defined member.
        /// </summary>
        public delegate void PlaySlotMachineReqDelegate(HostID remote, CommonDefine.SlotMachineTicketType ticketType);
        public PlaySlotMachineReqDelegate PlaySlotMachineReq;
        public delegate void ReqeuestRouletteStartDelegate(HostID remote);
        public ReqeuestRouletteStartDelegate ReqeuestRouletteStart;
        public delegate void CollectChipReqDelegate(HostID remote, CommonDefine.CollectType collectType);
        public CollectChipReqDelegate CollectChipReq;
        /// <summary>
        /// Buy requests carry only the item id; the Change requests below also carry a pid ahead of
        /// the id.
        /// </summary>
        public delegate void BuyInGameEquipBallReqDelegate(HostID remote, int ballId);
        public BuyInGameEquipBallReqDelegate BuyInGameEquipBallReq;
        /// <summary>
        /// For the Change requests pid comes first and the item id second, both as ints.
        /// </summary>
        public delegate void ChangeInGameEquipBallReqDelegate(HostID remote, int pid, int ballId);
        public ChangeInGameEquipBallReqDelegate ChangeInGameEquipBallReq;
        public delegate void BuyInGameEquipPinReqDelegate(HostID remote, int pinId);
        public BuyInGameEquipPinReqDelegate BuyInGameEquipPinReq;
        public delegate void ChangeInGameEquipPinReqDelegate(HostID remote, int pid, int pinId);
        public ChangeInGameEquipPinReqDelegate ChangeInGameEquipPinReq;
        /// <summary>
        /// changeActorData arrives as the int[] produced by Read, with no length or content checks
        /// in this class.
        /// </summary>
        public delegate void RefreshActorDataReqDelegate(HostID remote, int[] changeActorData);
        public RefreshActorDataReqDelegate RefreshActorDataReq;
        /// <summary>
        /// facebookId and name are both strings, so only the order agreed with
        /// Proxy.NotifyFacebookLogin keeps them apart.
        /// </summary>
        public delegate void NotifyFacebookLoginDelegate(HostID remote, string facebookId, string name);
        public NotifyFacebookLoginDelegate NotifyFacebookLogin;
        /// <summary>
        /// facebookIds arrives as a List&lt;string&gt; read in a single call.
        /// </summary>
        public delegate void NotifyFacebookInviteFriendsDelegate(HostID remote, List<string> facebookIds);
        public NotifyFacebookInviteFriendsDelegate NotifyFacebookInviteFriends;
        public delegate void NotifyFacebookLikeItDelegate(HostID remote);
        public NotifyFacebookLikeItDelegate NotifyFacebookLikeIt;
        public delegate void NotifyFacebookFeedMsgDelegate(HostID remote);
        public NotifyFacebookFeedMsgDelegate NotifyFacebookFeedMsg;
        public delegate void NotifyTwitterLoginDelegate(HostID remote);
        public NotifyTwitterLoginDelegate NotifyTwitterLogin;
        /// <summary>
        /// feedType stays a plain int; no enum cast is applied to it on either side.
        /// </summary>
        public delegate void NotifyTwitterFeedMsgDelegate(HostID remote, int feedType);
        public NotifyTwitterFeedMsgDelegate NotifyTwitterFeedMsg;
        public delegate void NotifyADRewardDelegate(HostID remote);
        public NotifyADRewardDelegate NotifyADReward;
        public delegate void NotifyADReward_CSItemDelegate(HostID remote);
        public NotifyADReward_CSItemDelegate NotifyADReward_CSItem;
        public delegate void NotifyRateDelegate(HostID remote);
        public NotifyRateDelegate NotifyRate;
        public delegate void VideoCompleteDelegate(HostID remote);
        public VideoCompleteDelegate VideoComplete;
        /// <summary>
        /// Both ranking enums are cast from ints in the switch; startIndex and endIndex reach the
        /// handler exactly as sent.
        /// </summary>
        public delegate void RequestRankingListDelegate(HostID remote, RankingType type, RankingListType listType, int startIndex, int endIndex);
        public RequestRankingListDelegate RequestRankingList;
        public delegate void RequestRankingRewardDelegate(HostID remote);
        public RequestRankingRewardDelegate RequestRankingReward;
        /// <summary>
        /// CompleteAchievementReq carries only an achievementId int.
        /// </summary>
        public delegate void CompleteAchievementReqDelegate(HostID remote, int achievementId);
        public CompleteAchievementReqDelegate CompleteAchievementReq;
        /// <summary>
        /// optionId and setting arrive in that order; setting is passed as the string Read
        /// produced.
        /// </summary>
        public delegate void ChangeOptionReqDelegate(HostID remote, int optionId, string setting);
        public ChangeOptionReqDelegate ChangeOptionReq;
        public delegate void QuestionBoxReqDelegate(HostID remote);
        public QuestionBoxReqDelegate QuestionBoxReq;
        /// <summary>
        /// x, y and z come from three float reads in that order.
        /// </summary>
        public delegate void SendBallPositionDelegate(HostID remote, float x, float y, float z);
        public SendBallPositionDelegate SendBallPosition;

        /// <summary>
        /// Returns true as soon as the RmiID matches a case, whether or not a handler is attached,
        /// and false for any RmiID not listed; a caller can therefore tell a message meant for
        /// another stub from one this stub has consumed.
        /// </summary>
        public override bool ProcessReceivedMessage(HostID remote, RmiID rmiID, Message __msg)
        {
            // The case labels are the same Common constants Proxy sends with, so an RMI added to
            // one side needs a matching method or case, with the same argument order, on the
            // other.
            switch (rmiID)
            {
                // Each case body has its own braces, which scopes its locals to that case and lets
                // several cases declare uid, pid or stageId without clashing.
                case Common.LoginReq:
                {
                    // All arguments are read before the hook fires, so BeforeRmiInvocation runs
                    // only after the whole payload of the call has been taken from the message.
                    string uid; __msg.Read(out uid);
                    // The hook runs before the handler and learns only the sender; it is not told
                    // the RmiID or the arguments.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    // With no handler attached the call is skipped, yet the case still returns
                    // true, so the message counts as handled.
                    if (LoginReq != null) { LoginReq(remote, uid); }
                    return true;
                }
                case Common.JoinLane:
                {
                    // The int read here is cast to CommonDefine.GameMode at the call below; C#
                    // enum casts accept any int, so an undefined value reaches the handler
                    // unchanged.
                    int gameMode; __msg.Read(out gameMode);
                    int stageId; __msg.Read(out stageId);
                    // isNewMatch is the third value written by Proxy.JoinLane, after the two ints.
                    bool isNewMatch; __msg.Read(out isNewMatch);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (JoinLane != null) { JoinLane(remote, (CommonDefine.GameMode)gameMode, stageId, isNewMatch); }
                    return true;
                }
                case Common.LeaveLane:
                {
                    // No arguments are read for this RMI; the RmiID alone selects the handler.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (LeaveLane != null) { LeaveLane(remote); }
                    return true;
                }
                case Common.GameReadyActionComplete:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (GameReadyActionComplete != null) { GameReadyActionComplete(remote); }
                    return true;
                }
                case Common.GameReadyComplete:
                {
                    // GameReadyComplete and GameReadyActionComplete are separate RmiIDs with the
                    // same empty payload, each reaching its own handler.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (GameReadyComplete != null) { GameReadyComplete(remote); }
                    return true;
                }
                case Common.StartRound:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (StartRound != null) { StartRound(remote); }
                    return true;
                }
                case Common.SendScore:
                {
                    // Reads mirror Proxy.SendScore: three ints in the order score, pinFallCount,
                    // fallCount, then the bool array, then isGutter.
                    int score; __msg.Read(out score);
                    int pinFallCount; __msg.Read(out pinFallCount);
                    int fallCount; __msg.Read(out fallCount);
                    // The bool[] form of Read pairs with the array overload Proxy used for
                    // pinStates.
                    bool[] pinStates; __msg.Read(out pinStates);
                    bool isGutter; __msg.Read(out isGutter);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (SendScore != null) { SendScore(remote, score, pinFallCount, fallCount, pinStates, isGutter); }
                    return true;
                }
                case Common.UseItem:
                {
                    // item is read as int and cast to CommonDefine.InGameItem at the call, with no
                    // check that it names a defined member.
                    int item; __msg.Read(out item);
                    bool isPurchase; __msg.Read(out isPurchase);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (UseItem != null) { UseItem(remote, (CommonDefine.InGameItem)item, isPurchase); }
                    return true;
                }
                case Common.RollBackFrameReq:
                {
                    // RollBackFrameReq carries no arguments, so its handler is told only which
                    // client asked.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RollBackFrameReq != null) { RollBackFrameReq(remote); }
                    return true;
                }
                case Common.UserPingReq:
                {
                    // The list is read in one call, matching Proxy's single Write of pids.
                    List<int> pids; __msg.Read(out pids);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (UserPingReq != null) { UserPingReq(remote, pids); }
                    return true;
                }
                case Common.ReBattle:
                {
                    // ReBattle likewise carries nothing beyond the RmiID and the sender.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ReBattle != null) { ReBattle(remote); }
                    return true;
                }
                case Common.SendChat:
                {
                    // The chat text is passed on exactly as read; this class neither trims nor
                    // limits it.
                    string message; __msg.Read(out message);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (SendChat != null) { SendChat(remote, message); }
                    return true;
                }
                case Common.JoinFriendBattleReq:
                {
                    // Reads follow Proxy.JoinFriendBattleReq: uid, pid, stageId, isFriend.
                    string uid; __msg.Read(out uid);
                    int pid; __msg.Read(out pid);
                    int stageId; __msg.Read(out stageId);
                    bool isFriend; __msg.Read(out isFriend);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (JoinFriendBattleReq != null) { JoinFriendBattleReq(remote, uid, pid, stageId, isFriend); }
                    return true;
                }
                case Common.AcceptFriendBattleReq:
                {
                    string uid; __msg.Read(out uid);
                    int stageId; __msg.Read(out stageId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (AcceptFriendBattleReq != null) { AcceptFriendBattleReq(remote, uid, stageId); }
                    return true;
                }
                case Common.RefuseFriendBattleReq:
                {
                    string uid; __msg.Read(out uid);
                    // serverId is read between uid and stageId, its position in
                    // Proxy.RefuseFriendBattleReq.
                    int serverId; __msg.Read(out serverId);
                    int stageId; __msg.Read(out stageId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RefuseFriendBattleReq != null) { RefuseFriendBattleReq(remote, uid, serverId, stageId); }
                    return true;
                }
                case Common.NotifyCancelFriendBattle:
                {
                    // Same uid-then-stageId layout as AcceptFriendBattleReq; only the RmiID
                    // separates the two.
                    string uid; __msg.Read(out uid);
                    int stageId; __msg.Read(out stageId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyCancelFriendBattle != null) { NotifyCancelFriendBattle(remote, uid, stageId); }
                    return true;
                }
                case Common.RequestFriendList:
                {
                    // RequestFriendList is a bare request; the handler gets only the sender.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RequestFriendList != null) { RequestFriendList(remote); }
                    return true;
                }
                case Common.InviteInGameFriendReq:
                {
                    // pid is the only value this RMI carries.
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (InviteInGameFriendReq != null) { InviteInGameFriendReq(remote, pid); }
                    return true;
                }
                case Common.AcceptInviteInGameFriendReq:
                {
                    // uid then pid, as in RefuseInviteInGameFriendReq below.
                    string uid; __msg.Read(out uid);
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (AcceptInviteInGameFriendReq != null) { AcceptInviteInGameFriendReq(remote, uid, pid); }
                    return true;
                }
                case Common.RefuseInviteInGameFriendReq:
                {
                    string uid; __msg.Read(out uid);
                    int pid; __msg.Read(out pid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RefuseInviteInGameFriendReq != null) { RefuseInviteInGameFriendReq(remote, uid, pid); }
                    return true;
                }
                case Common.BlockFriendReq:
                {
                    // BlockFriendReq and UnBlockFriendReq both carry one uid string and differ
                    // only in the handler they reach.
                    string uid; __msg.Read(out uid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (BlockFriendReq != null) { BlockFriendReq(remote, uid); }
                    return true;
                }
                case Common.UnBlockFriendReq:
                {
                    string uid; __msg.Read(out uid);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (UnBlockFriendReq != null) { UnBlockFriendReq(remote, uid); }
                    return true;
                }
                case Common.ReqeuestSearchPlayer:
                {
                    // The search text is read as a string and passed on as is.
                    string text; __msg.Read(out text);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ReqeuestSearchPlayer != null) { ReqeuestSearchPlayer(remote, text); }
                    return true;
                }
                case Common.RequestOnlineFriendStageInfo:
                {
                    // RequestOnlineFriendStageInfo and StageUserCntReq below both arrive without
                    // arguments.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RequestOnlineFriendStageInfo != null) { RequestOnlineFriendStageInfo(remote); }
                    return true;
                }
                case Common.StageUserCntReq:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (StageUserCntReq != null) { StageUserCntReq(remote); }
                    return true;
                }
                case Common.PlaySlotMachineReq:
                {
                    // ticketType is cast to CommonDefine.SlotMachineTicketType at the call below.
                    int ticketType; __msg.Read(out ticketType);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (PlaySlotMachineReq != null) { PlaySlotMachineReq(remote, (CommonDefine.SlotMachineTicketType)ticketType); }
                    return true;
                }
                case Common.ReqeuestRouletteStart:
                {
                    // ReqeuestRouletteStart keeps the spelling of its Common constant; the case
                    // label and the field name must use it exactly for this to compile.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ReqeuestRouletteStart != null) { ReqeuestRouletteStart(remote); }
                    return true;
                }
                case Common.CollectChipReq:
                {
                    // collectType follows the same int-to-enum cast, to CommonDefine.CollectType.
                    int collectType; __msg.Read(out collectType);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (CollectChipReq != null) { CollectChipReq(remote, (CommonDefine.CollectType)collectType); }
                    return true;
                }
                case Common.BuyInGameEquipBallReq:
                {
                    int ballId; __msg.Read(out ballId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (BuyInGameEquipBallReq != null) { BuyInGameEquipBallReq(remote, ballId); }
                    return true;
                }
                case Common.ChangeInGameEquipBallReq:
                {
                    // pid is read before ballId, the order in which Proxy.ChangeInGameEquipBallReq
                    // writes them.
                    int pid; __msg.Read(out pid);
                    int ballId; __msg.Read(out ballId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ChangeInGameEquipBallReq != null) { ChangeInGameEquipBallReq(remote, pid, ballId); }
                    return true;
                }
                case Common.BuyInGameEquipPinReq:
                {
                    int pinId; __msg.Read(out pinId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (BuyInGameEquipPinReq != null) { BuyInGameEquipPinReq(remote, pinId); }
                    return true;
                }
                case Common.ChangeInGameEquipPinReq:
                {
                    // Same pid-first order as the ball case above, with pinId in place of ballId.
                    int pid; __msg.Read(out pid);
                    int pinId; __msg.Read(out pinId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ChangeInGameEquipPinReq != null) { ChangeInGameEquipPinReq(remote, pid, pinId); }
                    return true;
                }
                case Common.RefreshActorDataReq:
                {
                    // The int array comes back in one read, mirroring Proxy's single Write.
                    int[] changeActorData; __msg.Read(out changeActorData);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RefreshActorDataReq != null) { RefreshActorDataReq(remote, changeActorData); }
                    return true;
                }
                case Common.NotifyFacebookLogin:
                {
                    // facebookId is read before name; both are strings, so the order is the only
                    // thing keeping them apart.
                    string facebookId; __msg.Read(out facebookId);
                    string name; __msg.Read(out name);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyFacebookLogin != null) { NotifyFacebookLogin(remote, facebookId, name); }
                    return true;
                }
                case Common.NotifyFacebookInviteFriends:
                {
                    // The id list is read in one call as a List<string>.
                    List<string> facebookIds; __msg.Read(out facebookIds);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyFacebookInviteFriends != null) { NotifyFacebookInviteFriends(remote, facebookIds); }
                    return true;
                }
                case Common.NotifyFacebookLikeIt:
                {
                    // The Facebook and Twitter notifications from here to NotifyTwitterLogin carry
                    // no arguments, only the sender.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyFacebookLikeIt != null) { NotifyFacebookLikeIt(remote); }
                    return true;
                }
                case Common.NotifyFacebookFeedMsg:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyFacebookFeedMsg != null) { NotifyFacebookFeedMsg(remote); }
                    return true;
                }
                case Common.NotifyTwitterLogin:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyTwitterLogin != null) { NotifyTwitterLogin(remote); }
                    return true;
                }
                case Common.NotifyTwitterFeedMsg:
                {
                    // feedType is handed to the handler as a plain int with no cast.
                    int feedType; __msg.Read(out feedType);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyTwitterFeedMsg != null) { NotifyTwitterFeedMsg(remote, feedType); }
                    return true;
                }
                case Common.NotifyADReward:
                {
                    // NotifyADReward and NotifyADReward_CSItem are distinct RmiIDs with empty
                    // payloads, so each reaches only its own handler.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyADReward != null) { NotifyADReward(remote); }
                    return true;
                }
                case Common.NotifyADReward_CSItem:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyADReward_CSItem != null) { NotifyADReward_CSItem(remote); }
                    return true;
                }
                case Common.NotifyRate:
                {
                    // NotifyRate and VideoComplete also read nothing.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (NotifyRate != null) { NotifyRate(remote); }
                    return true;
                }
                case Common.VideoComplete:
                {
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (VideoComplete != null) { VideoComplete(remote); }
                    return true;
                }
                case Common.RequestRankingList:
                {
                    // type and listType are read as ints and cast to RankingType and
                    // RankingListType at the call; startIndex and endIndex follow in that order.
                    int type; __msg.Read(out type);
                    int listType; __msg.Read(out listType);
                    int startIndex; __msg.Read(out startIndex);
                    int endIndex; __msg.Read(out endIndex);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RequestRankingList != null) { RequestRankingList(remote, (RankingType)type, (RankingListType)listType, startIndex, endIndex); }
                    return true;
                }
                case Common.RequestRankingReward:
                {
                    // RequestRankingReward carries no arguments.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (RequestRankingReward != null) { RequestRankingReward(remote); }
                    return true;
                }
                case Common.CompleteAchievementReq:
                {
                    // achievementId is the only value; it is passed on without any range check
                    // here.
                    int achievementId; __msg.Read(out achievementId);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (CompleteAchievementReq != null) { CompleteAchievementReq(remote, achievementId); }
                    return true;
                }
                case Common.ChangeOptionReq:
                {
                    // optionId is read before the setting string, matching Proxy.ChangeOptionReq.
                    int optionId; __msg.Read(out optionId);
                    string setting; __msg.Read(out setting);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (ChangeOptionReq != null) { ChangeOptionReq(remote, optionId, setting); }
                    return true;
                }
                case Common.QuestionBoxReq:
                {
                    // QuestionBoxReq reads nothing and goes straight to the hook and handler.
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (QuestionBoxReq != null) { QuestionBoxReq(remote); }
                    return true;
                }
                case Common.SendBallPosition:
                {
                    // The three floats are read in x, y, z order, the order Proxy.SendBallPosition
                    // writes them.
                    float x; __msg.Read(out x);
                    float y; __msg.Read(out y);
                    float z; __msg.Read(out z);
                    if (BeforeRmiInvocation != null) { BeforeRmiInvocation(new BeforeRmiSummary { hostID = remote }); }
                    if (SendBallPosition != null) { SendBallPosition(remote, x, y, z); }
                    return true;
                }
            }
            // Reached only when no case matched; nothing has been read from the message, and false
            // reports the RmiID as not handled by this stub.
            return false;
        }
    }
}
