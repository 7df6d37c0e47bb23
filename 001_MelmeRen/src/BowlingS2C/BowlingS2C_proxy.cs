// The game's RMIs from game server to client: the proxy, which marshals each RMI's arguments into a Message and sends it (ProudNet's generated form).
using System.Collections.Generic;
using Nettention.Proud;
using Marshaler;
using MelmeRen;

namespace BowlingS2C
{
    /// <summary>
    /// Each public method builds a fresh Message, writes its arguments in parameter order and
    /// passes it to Send with the RMI's name and its id from Common; the method returns whatever
    /// Send returns. The Stub's case for the same id reads the fields back in exactly this order
    /// and with these types, so reordering or retyping one Write without the matching Read shifts
    /// every later field of that message.
    /// </summary>
    public class Proxy : RmiProxy
    {
        /// <summary>
        /// The hook receives the target list, the RMI's name and id, the context and the fully
        /// written message, all before RmiSend is called.
        /// </summary>
        public delegate bool NotifySendByProxyDelegate(HostID[] remotes, string rmiName, RmiID rmiID, RmiContext rmiContext, Message msg);
        /// <summary>
        /// Asked before each send (UnBrokenSocket.Client.NotifySendByProxy on the client, the session's
        /// resend queue on the server); the RMI goes out only when it answers true.
        /// </summary>
        public NotifySendByProxyDelegate NotifySendByProxy;

        /// <summary>
        /// Wraps the single target in a one-element array, because both the hook and RmiSend take a
        /// list of hosts. With no hook attached, every call goes straight to RmiSend. With a hook
        /// attached, a false answer ends the call with false and RmiSend is never reached, so
        /// callers cannot tell a held-back message from a failed send by the return value alone.
        /// </summary>
        bool Send(HostID remote, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
        {
            HostID[] remotes = new HostID[] { remote };
            // The hook runs only after every Write, so it sees the same complete message RmiSend
            // would get. The null check lets the proxy work when no hook is assigned.
            if (NotifySendByProxy != null && !NotifySendByProxy(remotes, rmiName, rmiID, rmiContext, msg)) { return false; }
            return RmiSend(remotes, rmiContext, msg, rmiName, rmiID);
        }

        /// <summary>
        /// Writes a bool, a long and a string in that order; the stub's LoginAck case reads them
        /// back with the same three types.
        /// </summary>
        public bool LoginAck(HostID remote, RmiContext rmiContext, bool isSuccess, long serverTime, string countryCode)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(serverTime);
            __msg.Write(countryCode);
            return Send(remote, rmiContext, __msg, "LoginAck", Common.LoginAck);
        }

        public bool NotifyServerMessage(HostID remote, RmiContext rmiContext, string title, string message)
        {
            Message __msg = new Message();
            __msg.Write(title);
            __msg.Write(message);
            return Send(remote, rmiContext, __msg, "NotifyServerMessage", Common.NotifyServerMessage);
        }

        /// <summary>
        /// The port goes out as an int after the address string; the stub reads the string first
        /// and then the int.
        /// </summary>
        public bool NotifyNextServer(HostID remote, RmiContext rmiContext, string serverIp, int serverPort)
        {
            Message __msg = new Message();
            __msg.Write(serverIp);
            __msg.Write(serverPort);
            return Send(remote, rmiContext, __msg, "NotifyNextServer", Common.NotifyNextServer);
        }

        /// <summary>
        /// cash and chip go out as long and the other four values as int. The stub reads each with
        /// the same type, so widening or narrowing one of them on only one side misaligns every
        /// value written after it.
        /// </summary>
        public bool NotifyActorData(HostID remote, RmiContext rmiContext, int level, int exp, long cash, long chip, int ticket, int ladderPoint)
        {
            Message __msg = new Message();
            __msg.Write(level);
            __msg.Write(exp);
            __msg.Write(cash);
            __msg.Write(chip);
            __msg.Write(ticket);
            __msg.Write(ladderPoint);
            return Send(remote, rmiContext, __msg, "NotifyActorData", Common.NotifyActorData);
        }

        /// <summary>
        /// The enum is written as its int value, so the wire carries only the number; the stub
        /// reads an int and casts it back to CommonDefine.InGameItem. Example: an item whose
        /// underlying value is 4 goes out as the int 4 and comes back as the member with value 4.
        /// </summary>
        public bool NotifyItemCount(HostID remote, RmiContext rmiContext, CommonDefine.InGameItem item, int count)
        {
            Message __msg = new Message();
            __msg.Write((int)item);
            __msg.Write(count);
            return Send(remote, rmiContext, __msg, "NotifyItemCount", Common.NotifyItemCount);
        }

        /// <summary>
        /// isSuccess leads and the ball id follows; the pin variant below uses the same two-field
        /// layout with pinId.
        /// </summary>
        public bool BuyInGameEquipBallAck(HostID remote, RmiContext rmiContext, bool isSuccess, int ballId)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(ballId);
            return Send(remote, rmiContext, __msg, "BuyInGameEquipBallAck", Common.BuyInGameEquipBallAck);
        }

        public bool BuyInGameEquipPinAck(HostID remote, RmiContext rmiContext, bool isSuccess, int pinId)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(pinId);
            return Send(remote, rmiContext, __msg, "BuyInGameEquipPinAck", Common.BuyInGameEquipPinAck);
        }

        /// <summary>
        /// pid comes first here, unlike the Buy acks, which lead with isSuccess; each stub case
        /// follows its own RMI's order.
        /// </summary>
        public bool ChangeInGameEquipBallAck(HostID remote, RmiContext rmiContext, int pid, int ballId)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(ballId);
            return Send(remote, rmiContext, __msg, "ChangeInGameEquipBallAck", Common.ChangeInGameEquipBallAck);
        }

        public bool ChangeInGameEquipPinAck(HostID remote, RmiContext rmiContext, int pid, int pinId)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(pinId);
            return Send(remote, rmiContext, __msg, "ChangeInGameEquipPinAck", Common.ChangeInGameEquipPinAck);
        }

        /// <summary>
        /// Same bool-then-int layout as the two friend battle acks; the stub decodes each one in
        /// its own case, keyed by id.
        /// </summary>
        public bool JoinLaneAck(HostID remote, RmiContext rmiContext, bool isSuccess, int errorCode)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(errorCode);
            return Send(remote, rmiContext, __msg, "JoinLaneAck", Common.JoinLaneAck);
        }

        /// <summary>
        /// Uses the same int-for-enum scheme as NotifyItemCount: BKNetwork.LaneState travels as its
        /// underlying number and the stub casts it back.
        /// </summary>
        public bool NotifyLaneState(HostID remote, RmiContext rmiContext, BKNetwork.LaneState laneState)
        {
            Message __msg = new Message();
            __msg.Write((int)laneState);
            return Send(remote, rmiContext, __msg, "NotifyLaneState", Common.NotifyLaneState);
        }

        /// <summary>
        /// Writes 21 values, so this is the message most exposed to ordering slips. rankingTier is
        /// the only byte; chip, totalWinningChip and rankingScore are long; and the achievementIds
        /// array comes last. The stub's NotifyPlayerInfo case reads them in this same sequence.
        /// </summary>
        public bool NotifyPlayerInfo(HostID remote, RmiContext rmiContext, bool isAutoPlayer, string uid, int pid, int level, int exp, string name, long chip, string countryCode, int ballId, int pinId, int winCount, int playCount, int currentWinStreak, int maxWinStreak, long totalWinningChip, bool isFacebookLogin, string facebookId, byte rankingTier, int ranking, long rankingScore, int[] achievementIds)
        {
            Message __msg = new Message();
            __msg.Write(isAutoPlayer);
            __msg.Write(uid);
            __msg.Write(pid);
            __msg.Write(level);
            __msg.Write(exp);
            __msg.Write(name);
            __msg.Write(chip);
            __msg.Write(countryCode);
            __msg.Write(ballId);
            __msg.Write(pinId);
            __msg.Write(winCount);
            __msg.Write(playCount);
            __msg.Write(currentWinStreak);
            __msg.Write(maxWinStreak);
            __msg.Write(totalWinningChip);
            __msg.Write(isFacebookLogin);
            __msg.Write(facebookId);
            __msg.Write(rankingTier);
            __msg.Write(ranking);
            __msg.Write(rankingScore);
            // The int array is handed to Write as a whole. The overload that takes int[] decides
            // how its length and elements are encoded, and the stub must read it with the matching
            // overload.
            __msg.Write(achievementIds);
            return Send(remote, rmiContext, __msg, "NotifyPlayerInfo", Common.NotifyPlayerInfo);
        }

        public bool NotifyPlayGame(HostID remote, RmiContext rmiContext, int firstPid, int entryChip)
        {
            Message __msg = new Message();
            __msg.Write(firstPid);
            __msg.Write(entryChip);
            return Send(remote, rmiContext, __msg, "NotifyPlayGame", Common.NotifyPlayGame);
        }

        public bool NotifyGameBonusRate(HostID remote, RmiContext rmiContext, int rate)
        {
            Message __msg = new Message();
            __msg.Write(rate);
            return Send(remote, rmiContext, __msg, "NotifyGameBonusRate", Common.NotifyGameBonusRate);
        }

        /// <summary>
        /// pinFallCount and the pinStates array are both sent as given. This method does not derive
        /// one from the other, so any agreement between them comes from the caller.
        /// </summary>
        public bool NotifyPlayResult(HostID remote, RmiContext rmiContext, int pid, int score, int pinFallCount, bool[] pinStates, bool isGutter)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(score);
            __msg.Write(pinFallCount);
            __msg.Write(pinStates);
            __msg.Write(isGutter);
            return Send(remote, rmiContext, __msg, "NotifyPlayResult", Common.NotifyPlayResult);
        }

        public bool NotifyNextPlayer(HostID remote, RmiContext rmiContext, int pid)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "NotifyNextPlayer", Common.NotifyNextPlayer);
        }

        /// <summary>
        /// endType is written as a byte, unlike the other enums in this proxy, which go out as int;
        /// the stub reads a byte for it. Example: an end type with underlying value 2 is sent as
        /// the single byte 2, and nextEntryChip follows as a long.
        /// </summary>
        public bool NotifyGameResult(HostID remote, RmiContext rmiContext, BowlingKingCommon.eLaneEndType endType, int winnerPid, long nextEntryChip)
        {
            Message __msg = new Message();
            __msg.Write((byte)endType);
            __msg.Write(winnerPid);
            __msg.Write(nextEntryChip);
            return Send(remote, rmiContext, __msg, "NotifyGameResult", Common.NotifyGameResult);
        }

        public bool UseItemAck(HostID remote, RmiContext rmiContext, int pid, bool isSuccess, int itemId, int remainCount)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(isSuccess);
            __msg.Write(itemId);
            __msg.Write(remainCount);
            return Send(remote, rmiContext, __msg, "UseItemAck", Common.UseItemAck);
        }

        public bool RollBackFrameAck(HostID remote, RmiContext rmiContext, bool isSuccess, int startFrame)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(startFrame);
            return Send(remote, rmiContext, __msg, "RollBackFrameAck", Common.RollBackFrameAck);
        }

        /// <summary>
        /// The whole dictionary is passed to a single Write; the stub reads it back as
        /// Dictionary&lt;int, int&gt; with one Read.
        /// </summary>
        public bool UserPingAck(HostID remote, RmiContext rmiContext, Dictionary<int, int> pings)
        {
            Message __msg = new Message();
            __msg.Write(pings);
            return Send(remote, rmiContext, __msg, "UserPingAck", Common.UserPingAck);
        }

        public bool ReBattleAck(HostID remote, RmiContext rmiContext, int pid)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "ReBattleAck", Common.ReBattleAck);
        }

        /// <summary>
        /// No arguments are written, so the message is empty and the RMI id alone tells the stub
        /// which handler to call.
        /// </summary>
        public bool NotifyExpiredReBattleWaittingTime(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyExpiredReBattleWaittingTime", Common.NotifyExpiredReBattleWaittingTime);
        }

        public bool NotifyLeavePlayer(HostID remote, RmiContext rmiContext, int pid)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "NotifyLeavePlayer", Common.NotifyLeavePlayer);
        }

        public bool NotifySendChat(HostID remote, RmiContext rmiContext, int pid, string message)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(message);
            return Send(remote, rmiContext, __msg, "NotifySendChat", Common.NotifySendChat);
        }

        public bool JoinFriendBattleAck(HostID remote, RmiContext rmiContext, bool isSuccess, int errorCode)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(errorCode);
            return Send(remote, rmiContext, __msg, "JoinFriendBattleAck", Common.JoinFriendBattleAck);
        }

        public bool AcceptFriendBattleAck(HostID remote, RmiContext rmiContext, bool isSuccess, int errorCode)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(errorCode);
            return Send(remote, rmiContext, __msg, "AcceptFriendBattleAck", Common.AcceptFriendBattleAck);
        }

        /// <summary>
        /// Eleven values in a fixed order: uid through countryCode, then stageId, remainSec and
        /// serverId, then isChangeServer followed by the address string and port. The stub reads
        /// them back in the same order.
        /// </summary>
        public bool NotifyReceiveFriendBattle(HostID remote, RmiContext rmiContext, string uid, int pid, string name, string facebookId, string countryCode, int stageId, int remainSec, int serverId, bool isChangeServer, string serverIp, int serverPort)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            __msg.Write(pid);
            __msg.Write(name);
            __msg.Write(facebookId);
            __msg.Write(countryCode);
            __msg.Write(stageId);
            __msg.Write(remainSec);
            __msg.Write(serverId);
            __msg.Write(isChangeServer);
            __msg.Write(serverIp);
            __msg.Write(serverPort);
            return Send(remote, rmiContext, __msg, "NotifyReceiveFriendBattle", Common.NotifyReceiveFriendBattle);
        }

        /// <summary>
        /// Like NotifyExpiredReBattleWaittingTime, this sends an empty message whose meaning rests
        /// on its id.
        /// </summary>
        public bool NotifyCancelFriendBattle(HostID remote, RmiContext rmiContext)
        {
            Message __msg = new Message();
            return Send(remote, rmiContext, __msg, "NotifyCancelFriendBattle", Common.NotifyCancelFriendBattle);
        }

        /// <summary>
        /// The list and its elements are written by the Write overload that accepts
        /// List&lt;CFriendInfo&gt;. The stub must read with the overload for the same type, or the
        /// elements come back misaligned.
        /// </summary>
        public bool FriendListAck(HostID remote, RmiContext rmiContext, List<CFriendInfo> friends)
        {
            Message __msg = new Message();
            __msg.Write(friends);
            return Send(remote, rmiContext, __msg, "FriendListAck", Common.FriendListAck);
        }

        /// <summary>
        /// A single CFriendInfo goes through its own Write overload, separate from the list form
        /// used by FriendListAck.
        /// </summary>
        public bool NotifyFriendInfo(HostID remote, RmiContext rmiContext, CFriendInfo friend)
        {
            Message __msg = new Message();
            __msg.Write(friend);
            return Send(remote, rmiContext, __msg, "NotifyFriendInfo", Common.NotifyFriendInfo);
        }

        public bool NotifyDeleteFriend(HostID remote, RmiContext rmiContext, string uid)
        {
            Message __msg = new Message();
            __msg.Write(uid);
            return Send(remote, rmiContext, __msg, "NotifyDeleteFriend", Common.NotifyDeleteFriend);
        }

        public bool InviteInGameFriendAck(HostID remote, RmiContext rmiContext, string name, int pid)
        {
            Message __msg = new Message();
            __msg.Write(name);
            __msg.Write(pid);
            return Send(remote, rmiContext, __msg, "InviteInGameFriendAck", Common.InviteInGameFriendAck);
        }

        public bool SearchPlayerAck(HostID remote, RmiContext rmiContext, List<CSearchPlayerInfo> players)
        {
            Message __msg = new Message();
            __msg.Write(players);
            return Send(remote, rmiContext, __msg, "SearchPlayerAck", Common.SearchPlayerAck);
        }

        /// <summary>
        /// A dictionary whose values are lists of strings is written in one call; this nested
        /// collection relies on the overload for exactly this type.
        /// </summary>
        public bool NotifyOnlineFriendStageInfo(HostID remote, RmiContext rmiContext, Dictionary<int, List<string>> stageUsers)
        {
            Message __msg = new Message();
            __msg.Write(stageUsers);
            return Send(remote, rmiContext, __msg, "NotifyOnlineFriendStageInfo", Common.NotifyOnlineFriendStageInfo);
        }

        public bool StageUserCntAck(HostID remote, RmiContext rmiContext, Dictionary<int, int> userCounts)
        {
            Message __msg = new Message();
            __msg.Write(userCounts);
            return Send(remote, rmiContext, __msg, "StageUserCntAck", Common.StageUserCntAck);
        }

        public bool NotifyStagePlayCnt(HostID remote, RmiContext rmiContext, Dictionary<int, int> playCounts)
        {
            Message __msg = new Message();
            __msg.Write(playCounts);
            return Send(remote, rmiContext, __msg, "NotifyStagePlayCnt", Common.NotifyStagePlayCnt);
        }

        /// <summary>
        /// ticketType sits third, written as an int between errorCode and iconId; the stub reads an
        /// int there and casts it back to SlotMachineTicketType.
        /// </summary>
        public bool PlaySlotMachineAck(HostID remote, RmiContext rmiContext, bool isSuccess, int errorCode, CommonDefine.SlotMachineTicketType ticketType, int iconId, int basePrize, int bonus)
        {
            Message __msg = new Message();
            __msg.Write(isSuccess);
            __msg.Write(errorCode);
            __msg.Write((int)ticketType);
            __msg.Write(iconId);
            __msg.Write(basePrize);
            __msg.Write(bonus);
            return Send(remote, rmiContext, __msg, "PlaySlotMachineAck", Common.PlaySlotMachineAck);
        }

        /// <summary>
        /// resultType goes out as an int before the CReward object, which is written by its own
        /// overload.
        /// </summary>
        public bool RouletteStartAck(HostID remote, RmiContext rmiContext, RouletteResultType resultType, CReward reward)
        {
            Message __msg = new Message();
            __msg.Write((int)resultType);
            __msg.Write(reward);
            return Send(remote, rmiContext, __msg, "RouletteStartAck", Common.RouletteStartAck);
        }

        public bool CollectChipAck(HostID remote, RmiContext rmiContext, int remainSec)
        {
            Message __msg = new Message();
            __msg.Write(remainSec);
            return Send(remote, rmiContext, __msg, "CollectChipAck", Common.CollectChipAck);
        }

        /// <summary>
        /// Both enums are written as int, back to back, before itemId and count. Swapping the two
        /// reads on the receiving side would still decode without error but give each enum the
        /// other's value.
        /// </summary>
        public bool NotifyPayReward(HostID remote, RmiContext rmiContext, CommonDefine.RewardType rewardType, CommonDefine.RewardCostType rewardCostType, int itemId, int count)
        {
            Message __msg = new Message();
            __msg.Write((int)rewardType);
            __msg.Write((int)rewardCostType);
            __msg.Write(itemId);
            __msg.Write(count);
            return Send(remote, rmiContext, __msg, "NotifyPayReward", Common.NotifyPayReward);
        }

        /// <summary>
        /// The two enums are separated by remainTime here, so this order differs from
        /// NotifyPayReward: rewardType, remainTime, rewardCostType, cost, itemId.
        /// </summary>
        public bool NotifyPayPeriodicReward(HostID remote, RmiContext rmiContext, CommonDefine.PeriodicRewardType rewardType, int remainTime, CommonDefine.RewardCostType rewardCostType, int cost, int itemId)
        {
            Message __msg = new Message();
            __msg.Write((int)rewardType);
            __msg.Write(remainTime);
            __msg.Write((int)rewardCostType);
            __msg.Write(cost);
            __msg.Write(itemId);
            return Send(remote, rmiContext, __msg, "NotifyPayPeriodicReward", Common.NotifyPayPeriodicReward);
        }

        /// <summary>
        /// remainSeconds is a long while seasonNumber and rewardFreeSet are int; type is written
        /// first, as an int.
        /// </summary>
        public bool NotifySeasonInfo(HostID remote, RmiContext rmiContext, RankingType type, int seasonNumber, long remainSeconds, int rewardFreeSet)
        {
            Message __msg = new Message();
            __msg.Write((int)type);
            __msg.Write(seasonNumber);
            __msg.Write(remainSeconds);
            __msg.Write(rewardFreeSet);
            return Send(remote, rmiContext, __msg, "NotifySeasonInfo", Common.NotifySeasonInfo);
        }

        public bool NotifyMyRankingInfo(HostID remote, RmiContext rmiContext, CRankingInfo info)
        {
            Message __msg = new Message();
            __msg.Write(info);
            return Send(remote, rmiContext, __msg, "NotifyMyRankingInfo", Common.NotifyMyRankingInfo);
        }

        public bool NotifyRankingHistory(HostID remote, RmiContext rmiContext, CRankingUserHistory history)
        {
            Message __msg = new Message();
            __msg.Write(history);
            return Send(remote, rmiContext, __msg, "NotifyRankingHistory", Common.NotifyRankingHistory);
        }

        /// <summary>
        /// Three enums are written as int, in the order resultType, type, listType, followed by the
        /// list of CRankingUserData.
        /// </summary>
        public bool RankingListAck(HostID remote, RmiContext rmiContext, RankingListResultType resultType, RankingType type, RankingListType listType, List<CRankingUserData> list)
        {
            Message __msg = new Message();
            __msg.Write((int)resultType);
            __msg.Write((int)type);
            __msg.Write((int)listType);
            __msg.Write(list);
            return Send(remote, rmiContext, __msg, "RankingListAck", Common.RankingListAck);
        }

        public bool NotifyMission(HostID remote, RmiContext rmiContext, int missionId)
        {
            Message __msg = new Message();
            __msg.Write(missionId);
            return Send(remote, rmiContext, __msg, "NotifyMission", Common.NotifyMission);
        }

        public bool NotifyMissionProgress(HostID remote, RmiContext rmiContext, int progress, bool isComplete)
        {
            Message __msg = new Message();
            __msg.Write(progress);
            __msg.Write(isComplete);
            return Send(remote, rmiContext, __msg, "NotifyMissionProgress", Common.NotifyMissionProgress);
        }

        public bool QuestionBoxAck(HostID remote, RmiContext rmiContext, int pid, int questionBoxId)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(questionBoxId);
            return Send(remote, rmiContext, __msg, "QuestionBoxAck", Common.QuestionBoxAck);
        }

        /// <summary>
        /// pid is followed by three floats x, y and z. The stub reads the same four values in this
        /// order and passes them on separately, not as a vector.
        /// </summary>
        public bool NotifyBallPosition(HostID remote, RmiContext rmiContext, int pid, float x, float y, float z)
        {
            Message __msg = new Message();
            __msg.Write(pid);
            __msg.Write(x);
            __msg.Write(y);
            __msg.Write(z);
            return Send(remote, rmiContext, __msg, "NotifyBallPosition", Common.NotifyBallPosition);
        }
    }
}
