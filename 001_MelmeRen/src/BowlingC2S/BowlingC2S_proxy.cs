// The game's RMIs from client to game server: the proxy, which marshals each RMI's arguments into a Message and sends it (ProudNet's generated form).
using System.Collections.Generic;
using Nettention.Proud;
using Marshaler;
using MelmeRen;

namespace BowlingC2S
{
    /// <summary>
    /// Builds and sends the client's requests to the game server, one Message per call. Every
    /// public method creates an empty Message, writes its arguments into it in parameter order, and
    /// passes it to the private Send together with the call's name and its Common RmiID. Send lets
    /// the NotifySendByProxy hook refuse the call and otherwise hands it to the inherited RmiSend.
    /// The Stub class dispatches on the same RmiIDs and reads the arguments back in the same order.
    /// Each sequence of writes here is therefore a wire format shared with one case of
    /// Stub.ProcessReceivedMessage, and the two must change together.
    /// </summary>
    public class Proxy : RmiProxy
    {
        /// <summary>
        /// Hook signature: it receives the target array, the call's name and RmiID, the context and
        /// the Message with all arguments already written, so it sees the finished payload before
        /// RmiSend is reached; its bool result decides whether the call goes out.
        /// </summary>
        public delegate bool NotifySendByProxyDelegate(HostID[] remotes, string rmiName, RmiID rmiID, RmiContext rmiContext, Message msg);
        /// <summary>
        /// Asked before each send (UnBrokenSocket.Client.NotifySendByProxy on the client, the session's
        /// resend queue on the server); the RMI goes out only when it answers true.
        /// </summary>
        public NotifySendByProxyDelegate NotifySendByProxy;

        /// <summary>
        /// Shared tail of every RMI method below. It returns false without sending when the hook
        /// answers false, and otherwise returns whatever RmiSend reports, so a caller's false can
        /// mean either a refusal by the hook or a failed send.
        /// </summary>
        bool Send(HostID remote, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
        {
            // Both the hook and RmiSend take an array of targets, so the single remote is wrapped
            // in a one-element array, and that same array instance is given to both.
            HostID[] remotes = new HostID[] { remote };
            // The null test comes first, so with no hook assigned every call goes straight to
            // RmiSend; a false answer returns before RmiSend, so a refused call is never sent from
            // here.
            if (NotifySendByProxy != null && !NotifySendByProxy(remotes, rmiName, rmiID, rmiContext, msg)) { return false; }
            // Both the readable name and the numeric RmiID are passed on; on the receiving side
            // Stub chooses its case by the RmiID alone, so the name string does not affect
            // dispatch.
            return RmiSend(remotes, rmiContext, msg, rmiName, rmiID);
        }

        /// <summary>
        /// The payload is the uid string alone; Stub's LoginReq case reads exactly one string back.
        /// </summary>
        public bool LoginReq(HostID remote, RmiContext rmiContext, string uid)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            return Send(remote, rmiContext, __msg, "LoginReq", Common.LoginReq);
        }

        public bool JoinLane(HostID remote, RmiContext rmiContext, CommonDefine.GameMode gameMode, int stageId, bool isNewMatch)
        {
            Message __msg = new Message();
            // Enums travel as int: Stub reads an int and casts it back to CommonDefine.GameMode,
            // and that cast accepts any int, whether it names a defined member or not.
            __msg.Write((int)gameMode);
            // gameMode and stageId are both ints on the wire, so swapping these two writes, or the
            // two matching reads in Stub, would still deserialize but hand each value to the wrong
            // parameter.
            __msg.Write(stageId);
            __msg.Write(isNewMatch);
            return Send(remote, rmiContext, __msg, "JoinLane", Common.JoinLane);
        }

        public bool LeaveLane(HostID remote, RmiContext rmiContext)
        {
            // Calls without arguments send an empty Message; the RmiID alone tells Stub what was
            // called, and its case reads nothing.
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "LeaveLane", Common.LeaveLane);
        }

        public bool GameReadyActionComplete(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "GameReadyActionComplete", Common.GameReadyActionComplete);
        }

        public bool GameReadyComplete(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "GameReadyComplete", Common.GameReadyComplete);
        }

        public bool StartRound(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "StartRound", Common.StartRound);
        }

        /// <summary>
        /// Five values in a fixed order: score, pinFallCount and fallCount as ints, then the
        /// pinStates array, then isGutter; Stub's SendScore case reads them back in exactly this
        /// order.
        /// </summary>
        public bool SendScore(HostID remote, RmiContext rmiContext, int score, int pinFallCount, int fallCount, bool[] pinStates, bool isGutter)
        {
            Message __msg = new Message();
            __msg.Write(score);
            __msg.Write(pinFallCount);
            __msg.Write(fallCount);
            // The bool array is written as a single value through an array overload of Write, and
            // Stub reads it back with the bool[] form of Read, so changing the element type means
            // changing both sides.
            __msg.Write(pinStates);
            __msg.Write(isGutter);
            return Send(remote, rmiContext, __msg, "SendScore", Common.SendScore);
        }

        public bool UseItem(HostID remote, RmiContext rmiContext, CommonDefine.InGameItem item, bool isPurchase)
        {
            Message __msg = new Message();
            // The item enum is written as int and cast back to CommonDefine.InGameItem in Stub
            // without a range check; isPurchase follows it.
            __msg.Write((int)item);
            __msg.Write(isPurchase);
            return Send(remote, rmiContext, __msg, "UseItem", Common.UseItem);
        }

        public bool RollBackFrameReq(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "RollBackFrameReq", Common.RollBackFrameReq);
        }

        public bool UserPingReq(HostID remote, RmiContext rmiContext, List<int> pids)
        {
            Message __msg = new Message();
            // The whole list is written as one value and read back by Stub into a List<int> in a
            // single Read.
            __msg.Write(pids);
            return Send(remote, rmiContext, __msg, "UserPingReq", Common.UserPingReq);
        }

        public bool ReBattle(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "ReBattle", Common.ReBattle);
        }

        public bool SendChat(HostID remote, RmiContext rmiContext, string message)
        {
            Message __msg = new Message();
            __msg.Write(message);
            return Send(remote, rmiContext, __msg, "SendChat", Common.SendChat);
        }

        /// <summary>
        /// Order is uid, pid, stageId, isFriend; pid and stageId are both ints, so transposing them
        /// here or in Stub would not be caught when reading.
        /// </summary>
        public bool JoinFriendBattleReq(HostID remote, RmiContext rmiContext, string uid, int pid, int stageId, bool isFriend)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            __msg.Write(pid);
            __msg.Write(stageId);
            __msg.Write(isFriend);
            return Send(remote, rmiContext, __msg, "JoinFriendBattleReq", Common.JoinFriendBattleReq);
        }

        public bool AcceptFriendBattleReq(HostID remote, RmiContext rmiContext, string uid, int stageId)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            __msg.Write(stageId);
            return Send(remote, rmiContext, __msg, "AcceptFriendBattleReq", Common.AcceptFriendBattleReq);
        }

        public bool RefuseFriendBattleReq(HostID remote, RmiContext rmiContext, string uid, int serverId, int stageId)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            // Unlike AcceptFriendBattleReq, this payload carries serverId between uid and stageId,
            // and Stub reads it in that middle position.
            __msg.Write(serverId);
            __msg.Write(stageId);
            return Send(remote, rmiContext, __msg, "RefuseFriendBattleReq", Common.RefuseFriendBattleReq);
        }

        public bool NotifyCancelFriendBattle(HostID remote, RmiContext rmiContext, string uid, int stageId)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            __msg.Write(stageId);
            return Send(remote, rmiContext, __msg, "NotifyCancelFriendBattle", Common.NotifyCancelFriendBattle);
        }

        public bool RequestFriendList(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "RequestFriendList", Common.RequestFriendList);
        }

        public bool InviteInGameFriendReq(HostID remote, RmiContext rmiContext, int pid)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "InviteInGameFriendReq", Common.InviteInGameFriendReq);
        }

        /// <summary>
        /// AcceptInviteInGameFriendReq and RefuseInviteInGameFriendReq share the same uid-then-pid
        /// layout, so the RmiID is the only thing that tells them apart.
        /// </summary>
        public bool AcceptInviteInGameFriendReq(HostID remote, RmiContext rmiContext, string uid, int pid)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "AcceptInviteInGameFriendReq", Common.AcceptInviteInGameFriendReq);
        }

        public bool RefuseInviteInGameFriendReq(HostID remote, RmiContext rmiContext, string uid, int pid)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "RefuseInviteInGameFriendReq", Common.RefuseInviteInGameFriendReq);
        }

        public bool BlockFriendReq(HostID remote, RmiContext rmiContext, string uid)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            return Send(remote, rmiContext, __msg, "BlockFriendReq", Common.BlockFriendReq);
        }

        public bool UnBlockFriendReq(HostID remote, RmiContext rmiContext, string uid)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            return Send(remote, rmiContext, __msg, "UnBlockFriendReq", Common.UnBlockFriendReq);
        }

        /// <summary>
        /// The method, the name string and the Common constant share this spelling; renaming the
        /// constant alone breaks the build, but the string literal can drift without any error.
        /// </summary>
        public bool ReqeuestSearchPlayer(HostID remote, RmiContext rmiContext, string text)
        {
            Message __msg = new Message();
            __msg.Write(text);
            return Send(remote, rmiContext, __msg, "ReqeuestSearchPlayer", Common.ReqeuestSearchPlayer);
        }

        public bool RequestOnlineFriendStageInfo(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "RequestOnlineFriendStageInfo", Common.RequestOnlineFriendStageInfo);
        }

        public bool StageUserCntReq(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "StageUserCntReq", Common.StageUserCntReq);
        }

        public bool PlaySlotMachineReq(HostID remote, RmiContext rmiContext, CommonDefine.SlotMachineTicketType ticketType)
        {
            Message __msg = new Message();
            // The ticket type is sent as int and cast back to CommonDefine.SlotMachineTicketType
            // in Stub.
            __msg.Write((int)ticketType);
            return Send(remote, rmiContext, __msg, "PlaySlotMachineReq", Common.PlaySlotMachineReq);
        }

        public bool ReqeuestRouletteStart(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "ReqeuestRouletteStart", Common.ReqeuestRouletteStart);
        }

        public bool CollectChipReq(HostID remote, RmiContext rmiContext, CommonDefine.CollectType collectType)
        {
            Message __msg = new Message();
            // Same int encoding as the other enums; Stub casts it to CommonDefine.CollectType.
            __msg.Write((int)collectType);
            return Send(remote, rmiContext, __msg, "CollectChipReq", Common.CollectChipReq);
        }

        public bool BuyInGameEquipBallReq(HostID remote, RmiContext rmiContext, int ballId)
        {
            Message __msg = new Message();
            __msg.Write(ballId);
            return Send(remote, rmiContext, __msg, "BuyInGameEquipBallReq", Common.BuyInGameEquipBallReq);
        }

        public bool ChangeInGameEquipBallReq(HostID remote, RmiContext rmiContext, int pid, int ballId)
        {
            Message __msg = new Message();
            // pid is written before ballId; both are ints, so the order here and in Stub is the
            // only thing keeping them apart.
            __msg.Write(pid);
            __msg.Write(ballId);
            return Send(remote, rmiContext, __msg, "ChangeInGameEquipBallReq", Common.ChangeInGameEquipBallReq);
        }

        public bool BuyInGameEquipPinReq(HostID remote, RmiContext rmiContext, int pinId)
        {
            Message __msg = new Message();
            __msg.Write(pinId);
            return Send(remote, rmiContext, __msg, "BuyInGameEquipPinReq", Common.BuyInGameEquipPinReq);
        }

        public bool ChangeInGameEquipPinReq(HostID remote, RmiContext rmiContext, int pid, int pinId)
        {
            Message __msg = new Message();
            // Same pid-then-id layout as ChangeInGameEquipBallReq, with pinId in place of ballId.
            __msg.Write(pid);
            __msg.Write(pinId);
            return Send(remote, rmiContext, __msg, "ChangeInGameEquipPinReq", Common.ChangeInGameEquipPinReq);
        }

        public bool RefreshActorDataReq(HostID remote, RmiContext rmiContext, int[] changeActorData)
        {
            Message __msg = new Message();
            // The int array goes out as one value, and Stub reads it back with the int[] form of
            // Read.
            __msg.Write(changeActorData);
            return Send(remote, rmiContext, __msg, "RefreshActorDataReq", Common.RefreshActorDataReq);
        }

        public bool NotifyFacebookLogin(HostID remote, RmiContext rmiContext, string facebookId, string name)
        {
            Message __msg = new Message();
            __msg.Write(facebookId);
            __msg.Write(name);
            return Send(remote, rmiContext, __msg, "NotifyFacebookLogin", Common.NotifyFacebookLogin);
        }

        public bool NotifyFacebookInviteFriends(HostID remote, RmiContext rmiContext, List<string> facebookIds)
        {
            Message __msg = new Message();
            // The list of ids is written as one value; Stub reads it back as a List<string>.
            __msg.Write(facebookIds);
            return Send(remote, rmiContext, __msg, "NotifyFacebookInviteFriends", Common.NotifyFacebookInviteFriends);
        }

        public bool NotifyFacebookLikeIt(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyFacebookLikeIt", Common.NotifyFacebookLikeIt);
        }

        public bool NotifyFacebookFeedMsg(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyFacebookFeedMsg", Common.NotifyFacebookFeedMsg);
        }

        public bool NotifyTwitterLogin(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyTwitterLogin", Common.NotifyTwitterLogin);
        }

        public bool NotifyTwitterFeedMsg(HostID remote, RmiContext rmiContext, int feedType)
        {
            Message __msg = new Message();
            // feedType is a plain int, not an enum, so Stub passes it to its handler without any
            // cast.
            __msg.Write(feedType);
            return Send(remote, rmiContext, __msg, "NotifyTwitterFeedMsg", Common.NotifyTwitterFeedMsg);
        }

        public bool NotifyADReward(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyADReward", Common.NotifyADReward);
        }

        public bool NotifyADReward_CSItem(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyADReward_CSItem", Common.NotifyADReward_CSItem);
        }

        public bool NotifyRate(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyRate", Common.NotifyRate);
        }

        public bool VideoComplete(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "VideoComplete", Common.VideoComplete);
        }

        public bool RequestRankingList(HostID remote, RmiContext rmiContext, RankingType type, RankingListType listType, int startIndex, int endIndex)
        {
            Message __msg = new Message();
            // Two enums, each written as int, then the index pair; startIndex and endIndex are
            // passed as given, with no check here on their order or sign.
            __msg.Write((int)type);
            __msg.Write((int)listType);
            __msg.Write(startIndex);
            __msg.Write(endIndex);
            return Send(remote, rmiContext, __msg, "RequestRankingList", Common.RequestRankingList);
        }

        public bool RequestRankingReward(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "RequestRankingReward", Common.RequestRankingReward);
        }

        public bool CompleteAchievementReq(HostID remote, RmiContext rmiContext, int achievementId)
        {
            Message __msg = new Message();
            __msg.Write(achievementId);
            return Send(remote, rmiContext, __msg, "CompleteAchievementReq", Common.CompleteAchievementReq);
        }

        public bool ChangeOptionReq(HostID remote, RmiContext rmiContext, int optionId, string setting)
        {
            Message __msg = new Message();
            // optionId comes before setting; Stub reads an int and then a string in that order.
            __msg.Write(optionId);
            __msg.Write(setting);
            return Send(remote, rmiContext, __msg, "ChangeOptionReq", Common.ChangeOptionReq);
        }

        public bool QuestionBoxReq(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "QuestionBoxReq", Common.QuestionBoxReq);
        }

        public bool SendBallPosition(HostID remote, RmiContext rmiContext, float x, float y, float z)
        {
            Message __msg = new Message();
            // Coordinates are written as three floats in x, y, z order, and Stub reads them back
            // into x, y, z in the same order.
            __msg.Write(x);
            __msg.Write(y);
            __msg.Write(z);
            return Send(remote, rmiContext, __msg, "SendBallPosition", Common.SendBallPosition);
        }
    }
}
