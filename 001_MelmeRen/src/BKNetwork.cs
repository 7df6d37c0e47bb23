/*
 * Keeps the app's one game-server session and turns game calls into RMIs and RMIs back into game
 * state. Instance builds a scene-surviving object and binds every stub handler once; Connect then
 * creates a UnBrokenSocket Client, attaches the shared proxy and stub to it, and Update pumps it
 * each frame with FrameMove. A completed join sends LoginReq, LoginAck sets IsLogin and the server
 * clock, and a leave event clears all session state. Requests go out through m_proxy to the server
 * host with one secure reliable context. Incoming RMIs either update managers such as
 * AccountManager, FriendManager and RankManager directly, or are forwarded to the Action fields
 * and Add/Delete delegate lists the phases and UI fill in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Nettention.Proud;
using UnBrokenSocket;
using MelmeRen;

/// <summary>
/// The game server connection: a session kept alive across drops by UnBrokenSocket.Client, pumped
/// every frame by Update. Each request sends one RMI; each RMI from the server feeds the managers or
/// calls the delegates the phases set.
/// </summary>
public class BKNetwork : MonoBehaviour
{
	/// <summary>
	/// Connecting is set by Connect and by an accepted ChangeServer, Connected on join,
	/// Disconnected by Disconnect, by a leave and by a failed login (which calls Disconnect); None
	/// holds only until the first Connect.
	/// </summary>
	public enum NetState
	{
		None,
		Connecting,
		Connected,
		Disconnected,
	}

	/// <summary>
	/// The lane as the server reports it: WaitPlayer until every player joined, WaitAction until each
	/// finished the match animation, Ready until each is set, then Game.
	/// </summary>
	public enum LaneState
	{
		/// <summary>
		/// None is also the local value between lanes: Connect, Disconnect, a leave, JoinLane,
		/// LeaveLane and the friend battle requests all reset to it, and only NotifyLaneState moves
		/// it on.
		/// </summary>
		None,
		WaitPlayer,
		WaitAction,
		Ready,
		Game,
	}

	/// <summary>
	/// These five are multicast lists kept through the Add/Delete methods, unlike the public Action
	/// fields below, which a phase assigns directly and so replaces any earlier listener.
	/// </summary>
	public delegate void CollectChipAckDelegate();
	public delegate void UseItemAckDelegate(int nPID, bool bResult, int nItemID, int nRemainCnt);
	public delegate void NotifySendChatDelegate(int nUserPID, string strMessage);
	public delegate void NotifyPayRewardDelegate(CommonDefine.RewardType rewardType, CommonDefine.RewardCostType rewardCostType, int itemId, int count);
	public delegate void NotifyReceiveFriendBattleDelegate(string uid, int pid, string name, string fbuid, string countryCode, int nStageID, int nRemainSec, int serverID, bool bChangeServer, string strServerIP, int nPort);

	// Set by the phases; one listener each.
	public Action<bool, int> JoinLaneAck;
	public Action<bool, int> JoinFriendBattleAck;
	public Action<bool, int> AcceptFriendBattleAck;
	/// <summary>
	/// Receives pid, score, fall count, pin states and gutter flag, in the order the stub handler
	/// passes them on.
	/// </summary>
	public Action<int, int, int, bool[], bool> NotifyPlayResult;
	public Action<int> NotifyNextPlayer;
	public Action<BowlingKingCommon.eLaneEndType, int, long> NotifyGameResult;
	public Action<Dictionary<int, int>> UserPingAck;
	public Action<bool, int> RollBackFrameAck;
	public Action<int> ReBattleAck;
	public Action NotifyExpiredReBattleWaittingTime;
	public Action<bool, int, CommonDefine.SlotMachineTicketType, int, int, int> PlaySlotMachineAck;
	public Action<RouletteResultType, CReward> RouletteStartAck;
	public Action<List<CSearchPlayerInfo>> SearchPlayerAck;
	public Action<int, int> QuestionBoxAck;
	public Action<int, float, float, float> NotifyBallPosition;

	/// <summary>
	/// Null while nothing is added, so every invocation checks for null first; each added delegate
	/// is called in the order it was added.
	/// </summary>
	private CollectChipAckDelegate m_collectChipAck;
	private UseItemAckDelegate m_useItemAck;
	private NotifySendChatDelegate m_notifySendChat;
	private NotifyPayRewardDelegate m_notifyPayReward;
	private NotifyReceiveFriendBattleDelegate m_notifyReceiveFriendBattle;

	/// <summary>
	/// Every request goes to the server host with this same context.
	/// </summary>
	private const HostID server = HostID.HostID_Server;
	private static readonly RmiContext context = RmiContext.SecureReliableSend;

	/// <summary>
	/// The current session; null before Connect, after Disconnect and after OnLeaveServer. The join
	/// and leave handlers compare against it to drop events from a client that has been replaced.
	/// </summary>
	private Client m_client;
	/// <summary>
	/// Proxy and stub live as long as this component and are reattached to every new Client in
	/// Connect; the stub's handlers are bound only once, in Instance.
	/// </summary>
	private BowlingC2S.Proxy m_proxy = new BowlingC2S.Proxy();
	private BowlingS2C.Stub m_stub = new BowlingS2C.Stub();
	/// <summary>
	/// Kept so OnJoinServerComplete can log in again after ChangeServer, when no uid is passed.
	/// </summary>
	private string m_uid = string.Empty;

	private NetState m_netState = NetState.None;
	private bool m_isConnected;
	private bool m_isLogin;
	private LaneState m_laneState = LaneState.None;
	/// <summary>
	/// Until LoginAck, m_serverTimeAt is 0, so ServerTime reads as the local time this object was
	/// made plus the seconds since startup.
	/// </summary>
	private DateTime m_serverTime = DateTime.Now;
	private float m_serverTimeAt;
	// Never notified: the first stage select asks at once.
	private float m_lastNotifyOnlineFriendsTime = -BowlingDefine.requestOnlineFriendStageInfoDelayTime;
	/// <summary>
	/// Empty means no move is pending; NotifyNextServer fills it and ChangeNextServer empties it.
	/// </summary>
	private string m_nextServerIP = string.Empty;
	private int m_nextServerPort;

	private static BKNetwork s_instance;
	public static BKNetwork Instance
	{
		get
		{
			// Created on first use only; BindStub runs just here, so the stub handlers are set
			// once for the app's life, and DontDestroyOnLoad keeps the session across scene loads.
			if (s_instance == null)
			{
				GameObject go = new GameObject("_BKNetwork");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<BKNetwork>();
				s_instance.BindStub();
			}
			return s_instance;
		}
	}

	public bool IsConnected { get { return m_isConnected; } }
	public bool IsLogin { get { return m_isLogin; } }
	public NetState CurrentNetState { get { return m_netState; } }
	public LaneState CurrentLaneState { get { return m_laneState; } }
	/// <summary>The server's clock: the time it sent at login plus the time played since.</summary>
	public DateTime ServerTime { get { return m_serverTime.AddSeconds(TimeHelper.realtimeSinceStartup - m_serverTimeAt); } }
	/// <summary>realtimeSinceStartup when the server last sent the online friends' stages.</summary>
	public float LastNotifyOnlineFriendsTime { get { return m_lastNotifyOnlineFriendsTime; } }
	/// <summary>True once the server named another server to move to (ChangeNextServer).</summary>
	public bool IsReadyNextServer { get { return !string.IsNullOrEmpty(m_nextServerIP); } }

	/// <summary>
	/// The only place the client is pumped: FrameMove runs once per frame while a client exists,
	/// and nothing happens between Connect and Disconnect without it.
	/// </summary>
	void Update()
	{
		if (m_client != null)
		{
			m_client.FrameMove();
		}
	}

	#region Connection
	/// <summary>
	/// Starts a new session with the server; once joined, logs in with the uid (IsLogin). A failure
	/// ends in CurrentNetState Disconnected.
	/// </summary>
	public void Connect(string uid, string ip, int port)
	{
		// All flags are reset before the new client exists, so IsConnected and IsLogin describe
		// only the new session. A previous m_client is replaced here without Close.
		m_uid = uid;
		m_netState = NetState.Connecting;
		m_isConnected = false;
		m_isLogin = false;
		m_laneState = LaneState.None;

		Client client = new Client();
		m_client = client;
		// The events of a replaced client are ignored.
		client.OnJoinServerComplete += info => { if (m_client == client) { OnJoinServerComplete(); } };
		client.OnLeaveServer += info => { if (m_client == client) { OnLeaveServer(info); } };
		// Log and exception events are not filtered by the current-client check, so a replaced
		// client still writes to the log.
		client.OnDebugLog += log => Debug.Log("BKNetwork: " + log);
		client.OnException += e => Debug.LogException(e);

		// Because proxy and stub are shared, their send and receive hooks must be pointed at each
		// new client before Connection is called.
		m_proxy.NotifySendByProxy = client.NotifySendByProxy;
		m_stub.BeforeRmiInvocation = client.NotifyRecvByStub;

		ConnectionParam param = new ConnectionParam();
		param.param.serverIP = ip;
		// The int port is cast to ushort, so values above 65535 wrap: 70000 becomes 4464.
		param.param.serverPort = (ushort)port;
		param.attachProxy = m_proxy;
		param.attachStub = m_stub;
		client.Connection(param);
	}

	/// <summary>Ends the session on both sides; no disconnect popup follows.</summary>
	public void Disconnect()
	{
		// m_client is cleared before Close, so the closed client's leave event fails the m_client
		// == client check and OnLeaveServer, with its popup, never runs.
		Client client = m_client;
		m_client = null;
		if (client != null)
		{
			client.Close();
		}
		m_isConnected = false;
		m_isLogin = false;
		m_laneState = LaneState.None;
		m_netState = NetState.Disconnected;
	}

	/// <summary>Moves the session to another server (a friend battle there); IsLogin is false until the login there is answered.</summary>
	public void ChangeServer(string ip, ushort port)
	{
		// Flags change only when the client accepts the move; on false nothing changes.
		// m_isConnected stays true, and OnJoinServerComplete logs in again with the stored uid.
		if (m_client != null && m_client.ChangeServer(ip, port))
		{
			m_isLogin = false;
			m_laneState = LaneState.None;
			m_netState = NetState.Connecting;
		}
	}

	/// <summary>Moves to the server the current one named (NotifyNextServer).</summary>
	public void ChangeNextServer()
	{
		// The address is read and then cleared before the move, so IsReadyNextServer turns false
		// even when ChangeServer refuses or m_client is null.
		string ip = m_nextServerIP;
		m_nextServerIP = string.Empty;
		ChangeServer(ip, (ushort)m_nextServerPort);
	}

	/// <summary>The first join, and the join after a ChangeServer: log in there.</summary>
	void OnJoinServerComplete()
	{
		m_isConnected = true;
		m_netState = NetState.Connected;
		// Uses the uid stored by Connect; the answer arrives in OnLoginAck.
		m_proxy.LoginReq(server, context, m_uid);
	}

	/// <summary>The session is over (the client gave up reconnecting or the server closed it).</summary>
	void OnLeaveServer(ErrorInfo info)
	{
		// Read before the flags are cleared, since the popup below depends on whether this session
		// had logged in.
		bool wasLogin = m_isLogin;
		m_client = null;
		m_isConnected = false;
		m_isLogin = false;
		m_laneState = LaneState.None;
		m_netState = NetState.Disconnected;

		// At the title PhaseTitle reports the failure itself.
		if (wasLogin && PopupUI.Instance != null)
		{
			// Confirming the popup calls OnDisconnectOk, which logs the account out.
			PopupUI.Instance.OpenDisconnect(OnDisconnectOk);
		}
	}

	void OnDisconnectOk()
	{
		AccountManager.Instance.Logout();
	}
	#endregion

	#region Requests
	public void JoinLane(CommonDefine.GameMode gameMode, int stageId, bool isNewMatch)
	{
		// A new lane starts from None, so a phase never sees the previous lane's state.
		m_laneState = LaneState.None;
		// The join result comes back through the JoinLaneAck Action, and the lane's progress
		// through NotifyLaneState.
		m_proxy.JoinLane(server, context, gameMode, stageId, isNewMatch);
	}

	/// <summary>Leaving sets the lane state to None at once.</summary>
	public void LeaveLane()
	{
		m_laneState = LaneState.None;
		m_proxy.LeaveLane(server, context);
	}

	/// <summary>
	/// None of these three has an ack bound in BindStub; their effect shows only as
	/// CurrentLaneState changes driven by NotifyLaneState.
	/// </summary>
	public void GameReadyActionComplete() { m_proxy.GameReadyActionComplete(server, context); }
	public void GameReadyComplete() { m_proxy.GameReadyComplete(server, context); }
	public void StartRound() { m_proxy.StartRound(server, context); }

	public void SendScore(int score, int pinFallCount, int fallCount, bool[] pinStates, bool isGutter)
	{
		m_proxy.SendScore(server, context, score, pinFallCount, fallCount, pinStates, isGutter);
	}

	/// <summary>
	/// Answered by UseItemAck, which goes to the listeners added with AddUseItemAck.
	/// </summary>
	public void UseItem(CommonDefine.InGameItem item, bool isPurchase) { m_proxy.UseItem(server, context, item, isPurchase); }
	/// <summary>
	/// Answered through the RollBackFrameAck Action.
	/// </summary>
	public void RollBackFrameReq() { m_proxy.RollBackFrameReq(server, context); }
	public void QuestionBoxReq() { m_proxy.QuestionBoxReq(server, context); }
	public void SendBallPosition(float x, float y, float z) { m_proxy.SendBallPosition(server, context, x, y, z); }
	/// <summary>
	/// Answered through UserPingAck with a dictionary keyed by int.
	/// </summary>
	public void UserPingReq(List<int> pids) { m_proxy.UserPingReq(server, context, pids); }
	/// <summary>
	/// Answered through OnReBattleAck.
	/// </summary>
	public void ReBattle() { m_proxy.ReBattle(server, context); }
	public void SendChat(string message) { m_proxy.SendChat(server, context, message); }

	/// <summary>
	/// Resets the lane state like JoinLane does; the answer goes to the JoinFriendBattleAck Action.
	/// </summary>
	public void JoinFriendBattleReq(string uid, int pid, int stageId, bool isFriend)
	{
		m_laneState = LaneState.None;
		m_proxy.JoinFriendBattleReq(server, context, uid, pid, stageId, isFriend);
	}

	public void AcceptFriendBattleReq(string uid, int stageId)
	{
		m_laneState = LaneState.None;
		m_proxy.AcceptFriendBattleReq(server, context, uid, stageId);
	}

	public void RefuseFriendBattleReq(string uid, int serverId, int stageId) { m_proxy.RefuseFriendBattleReq(server, context, uid, serverId, stageId); }

	/// <summary>
	/// Also resets the lane state, since the lane being joined is given up.
	/// </summary>
	public void NotifyCancelFriendBattle(string uid, int stageId)
	{
		m_laneState = LaneState.None;
		m_proxy.NotifyCancelFriendBattle(server, context, uid, stageId);
	}

	/// <summary>Answered through FriendManager.SetFriendInfos.</summary>
	public void RequestFriendList() { m_proxy.RequestFriendList(server, context); }
	public void InviteInGameFriendReq(int pid) { m_proxy.InviteInGameFriendReq(server, context, pid); }
	public void AcceptInviteInGameFriendReq(string uid, int pid) { m_proxy.AcceptInviteInGameFriendReq(server, context, uid, pid); }
	public void RefuseInviteInGameFriendReq(string uid, int pid) { m_proxy.RefuseInviteInGameFriendReq(server, context, uid, pid); }
	public void BlockFriendReq(string uid) { m_proxy.BlockFriendReq(server, context, uid); }
	public void UnBlockFriendReq(string uid) { m_proxy.UnBlockFriendReq(server, context, uid); }
	/// <summary>
	/// Answered through the SearchPlayerAck Action.
	/// </summary>
	public void ReqeuestSearchPlayer(string text) { m_proxy.ReqeuestSearchPlayer(server, context, text); }
	/// <summary>
	/// Answered by NotifyOnlineFriendStageInfo, which also stamps LastNotifyOnlineFriendsTime.
	/// </summary>
	public void RequestOnlineFriendStageInfo() { m_proxy.RequestOnlineFriendStageInfo(server, context); }
	/// <summary>
	/// Answered by StageUserCntAck, which writes each entry into StageInfoManager.
	/// </summary>
	public void StageUserCntReq() { m_proxy.StageUserCntReq(server, context); }

	public void PlaySlotMachineReq(CommonDefine.SlotMachineTicketType ticketType) { m_proxy.PlaySlotMachineReq(server, context, ticketType); }
	public void ReqeuestRouletteStart() { m_proxy.ReqeuestRouletteStart(server, context); }
	public void CollectChipReq(CommonDefine.CollectType collectType) { m_proxy.CollectChipReq(server, context, collectType); }
	/// <summary>
	/// Answered by BuyInGameEquipBallAck, which adds the ball only when the server reports success.
	/// </summary>
	public void BuyInGameEquipBallReq(int ballId) { m_proxy.BuyInGameEquipBallReq(server, context, ballId); }
	public void ChangeInGameEquipBallReq(int pid, int ballId) { m_proxy.ChangeInGameEquipBallReq(server, context, pid, ballId); }
	public void BuyInGameEquipPinReq(int pinId) { m_proxy.BuyInGameEquipPinReq(server, context, pinId); }
	public void ChangeInGameEquipPinReq(int pid, int pinId) { m_proxy.ChangeInGameEquipPinReq(server, context, pid, pinId); }

	public void RefreshActorDataReq(CommonDefine.ChangeActorData[] changeActorData)
	{
		// Each enum entry is sent as its int value in the same order; an empty array sends an
		// empty list.
		int[] types = new int[changeActorData.Length];
		for (int i = 0; i < types.Length; i++)
		{
			types[i] = (int)changeActorData[i];
		}
		m_proxy.RefreshActorDataReq(server, context, types);
	}

	public void NotifyFacebookLogin(string facebookId, string name) { m_proxy.NotifyFacebookLogin(server, context, facebookId, name); }
	public void NotifyFacebookInviteFriends(List<string> facebookIds) { m_proxy.NotifyFacebookInviteFriends(server, context, facebookIds); }
	public void NotifyFacebookLikeIt() { m_proxy.NotifyFacebookLikeIt(server, context); }
	public void NotifyFacebookFeedMsg() { m_proxy.NotifyFacebookFeedMsg(server, context); }
	public void NotifyTwitterLogin() { m_proxy.NotifyTwitterLogin(server, context); }
	public void NotifyTwitterFeedMsg(int feedType) { m_proxy.NotifyTwitterFeedMsg(server, context, feedType); }
	public void NotifyADReward() { m_proxy.NotifyADReward(server, context); }
	public void NotifyADReward_CSItem() { m_proxy.NotifyADReward_CSItem(server, context); }
	public void NotifyRate() { m_proxy.NotifyRate(server, context); }
	public void VideoComplete() { m_proxy.VideoComplete(server, context); }

	/// <summary>
	/// Both indexes are passed unchanged; the list comes back in RankingListAck and goes to
	/// RankManager.
	/// </summary>
	public void RequestRankingList(RankingType type, RankingListType listType, int startIndex, int endIndex)
	{
		m_proxy.RequestRankingList(server, context, type, listType, startIndex, endIndex);
	}

	public void RequestRankingReward() { m_proxy.RequestRankingReward(server, context); }
	public void CompleteAchievementReq(int achievementId) { m_proxy.CompleteAchievementReq(server, context, achievementId); }
	public void ChangeOptionReq(int optionId, string setting) { m_proxy.ChangeOptionReq(server, context, optionId, setting); }
	#endregion

	#region Listeners
	/// <summary>
	/// Removing a delegate that was never added leaves the list unchanged; one added twice is
	/// called twice.
	/// </summary>
	public void AddCollectChipAck(CollectChipAckDelegate callback) { m_collectChipAck += callback; }
	public void DeleteCollectChipAck(CollectChipAckDelegate callback) { m_collectChipAck -= callback; }
	public void AddUseItemAck(UseItemAckDelegate callback) { m_useItemAck += callback; }
	public void DeleteUseItemAck(UseItemAckDelegate callback) { m_useItemAck -= callback; }
	public void AddNotifySendChatDelegate(NotifySendChatDelegate callback) { m_notifySendChat += callback; }
	public void DeleteNotifySendChatDelegate(NotifySendChatDelegate callback) { m_notifySendChat -= callback; }
	public void AddNotifyPayReward(NotifyPayRewardDelegate callback) { m_notifyPayReward += callback; }
	public void DeleteNotifyPayReward(NotifyPayRewardDelegate callback) { m_notifyPayReward -= callback; }
	/// <summary>
	/// Only an add is offered for this list, so listeners stay until the component is gone.
	/// </summary>
	public void AddNotifyReceiveFriendBattle(NotifyReceiveFriendBattleDelegate callback) { m_notifyReceiveFriendBattle += callback; }
	#endregion

	#region Server to client
	void BindStub()
	{
		// Handlers ignore the remote host id; each one either writes straight into a manager or
		// forwards to a listener after a null check, so with no listener set the message is
		// dropped.
		m_stub.LoginAck = OnLoginAck;
		m_stub.NotifyServerMessage = (remote, title, message) => { if (PopupUI.Instance != null) PopupUI.Instance.OpenServerMessage(title, message, null); };
		// Only records the address; the move happens when a caller invokes ChangeNextServer.
		m_stub.NotifyNextServer = (remote, ip, port) => { m_nextServerIP = ip; m_nextServerPort = port; };
		m_stub.NotifyActorData = OnNotifyActorData;
		m_stub.NotifyItemCount = (remote, item, count) => AccountManager.Instance.SetInGameItemCount(item, count);
		m_stub.BuyInGameEquipBallAck = (remote, ok, ballId) => { if (ok) EquipmentManager.Instance.AddBall(ballId); };
		m_stub.BuyInGameEquipPinAck = (remote, ok, pinId) => { if (ok) EquipmentManager.Instance.AddPin(pinId); };
		// The change acks name the player; only this account's pid changes local equipment, other
		// players' changes are ignored here.
		m_stub.ChangeInGameEquipBallAck = (remote, pid, ballId) => { if (pid == AccountManager.Instance.PID) EquipmentManager.Instance.ChangeBall(ballId); };
		m_stub.ChangeInGameEquipPinAck = (remote, pid, pinId) => { if (pid == AccountManager.Instance.PID) EquipmentManager.Instance.ChangePin(pinId); };

		m_stub.JoinLaneAck = (remote, ok, error) => { if (JoinLaneAck != null) JoinLaneAck(ok, error); };
		// Overwrites whatever local reset a request made, so the server's state wins once it
		// arrives.
		m_stub.NotifyLaneState = (remote, state) => m_laneState = state;
		m_stub.NotifyPlayerInfo = OnNotifyPlayerInfo;
		// PlayGame is told whether this client's pid is the one that plays first.
		m_stub.NotifyPlayGame = (remote, firstPid, entryChip) => BowlingPlayerManager.Instance.PlayGame(firstPid == AccountManager.Instance.PID, entryChip);
		m_stub.NotifyGameBonusRate = (remote, rate) => BowlingGameSystem.Instance.SetCurrentGameBonusRate(rate);
		m_stub.NotifyPlayResult = (remote, pid, score, fall, pins, gutter) => { if (NotifyPlayResult != null) NotifyPlayResult(pid, score, fall, pins, gutter); };
		m_stub.NotifyNextPlayer = (remote, pid) => { if (NotifyNextPlayer != null) NotifyNextPlayer(pid); };
		m_stub.NotifyGameResult = (remote, endType, winner, entry) => { if (NotifyGameResult != null) NotifyGameResult(endType, winner, entry); };
		m_stub.UseItemAck = (remote, pid, ok, itemId, remain) => { if (m_useItemAck != null) m_useItemAck(pid, ok, itemId, remain); };
		m_stub.RollBackFrameAck = (remote, ok, frame) => { if (RollBackFrameAck != null) RollBackFrameAck(ok, frame); };
		m_stub.UserPingAck = (remote, pings) => { if (UserPingAck != null) UserPingAck(pings); };
		m_stub.QuestionBoxAck = (remote, pid, id) => { if (QuestionBoxAck != null) QuestionBoxAck(pid, id); };
		m_stub.NotifyBallPosition = (remote, pid, x, y, z) => { if (NotifyBallPosition != null) NotifyBallPosition(pid, x, y, z); };
		m_stub.ReBattleAck = OnReBattleAck;
		m_stub.NotifyExpiredReBattleWaittingTime = remote => { if (NotifyExpiredReBattleWaittingTime != null) NotifyExpiredReBattleWaittingTime(); };
		m_stub.NotifyLeavePlayer = OnNotifyLeavePlayer;
		m_stub.NotifySendChat = OnNotifySendChat;

		m_stub.JoinFriendBattleAck = (remote, ok, error) => { if (JoinFriendBattleAck != null) JoinFriendBattleAck(ok, error); };
		m_stub.AcceptFriendBattleAck = (remote, ok, error) => { if (AcceptFriendBattleAck != null) AcceptFriendBattleAck(ok, error); };
		m_stub.NotifyReceiveFriendBattle = (remote, uid, pid, name, fbuid, country, stageId, remainSec, serverId, changeServer, ip, port) =>
		{
			if (m_notifyReceiveFriendBattle != null) m_notifyReceiveFriendBattle(uid, pid, name, fbuid, country, stageId, remainSec, serverId, changeServer, ip, port);
		};
		m_stub.NotifyCancelFriendBattle = remote => PlayWithFriendManager.Instance.CancelFriendBattleFromRequester();
		m_stub.FriendListAck = OnFriendListAck;
		m_stub.NotifyFriendInfo = OnNotifyFriendInfo;
		m_stub.NotifyDeleteFriend = OnNotifyDeleteFriend;
		m_stub.InviteInGameFriendAck = (remote, name, pid) => { if (PopupUI.Instance != null) PopupUI.Instance.OpenAddFriendRequest(name, pid); };
		m_stub.SearchPlayerAck = (remote, players) => { if (SearchPlayerAck != null) SearchPlayerAck(players); };
		m_stub.NotifyOnlineFriendStageInfo = (remote, stageUsers) =>
		{
			FriendManager.Instance.SetStageUsers(stageUsers);
			m_lastNotifyOnlineFriendsTime = TimeHelper.realtimeSinceStartup;
		};
		// Each entry's key and value are passed as they are, one SetUserCount call per entry.
		m_stub.StageUserCntAck = (remote, counts) => { foreach (KeyValuePair<int, int> c in counts) StageInfoManager.Instance.SetUserCount(c.Key, c.Value); };
		m_stub.NotifyStagePlayCnt = (remote, counts) => { foreach (KeyValuePair<int, int> c in counts) StageManager.Instance.SetStagePlayCnt(c.Key, c.Value); };

		m_stub.PlaySlotMachineAck = (remote, ok, error, ticketType, iconId, basePrize, bonus) =>
		{
			if (PlaySlotMachineAck != null) PlaySlotMachineAck(ok, error, ticketType, iconId, basePrize, bonus);
		};
		m_stub.RouletteStartAck = (remote, result, reward) => { if (RouletteStartAck != null) RouletteStartAck(result, reward); };
		m_stub.CollectChipAck = (remote, remainSec) =>
		{
			// The remaining time is stored before listeners run, so they read the new value.
			AccountManager.Instance.SetRemainCollectTime(remainSec);
			if (m_collectChipAck != null) m_collectChipAck();
		};
		m_stub.NotifyPayReward = OnNotifyPayReward;
		m_stub.NotifyPayPeriodicReward = (remote, rewardType, remainTime, costType, cost, itemId) =>
		{
			AccountRewardManager.Instance.RewardPeriodic(rewardType, remainTime);
			if (PopupUI.Instance != null) PopupUI.Instance.OpenRewardPopup(costType, cost, itemId);
		};

		m_stub.NotifySeasonInfo = (remote, type, seasonNumber, remainSeconds, freeSet) =>
		{
			RankingSeasonInfo info = new RankingSeasonInfo();
			info.Type = type;
			info.SeasonNumber = seasonNumber;
			// Seconds become a TimeSpan: 90 gives 1 minute 30 seconds.
			info.timeSpan = TimeSpan.FromSeconds(remainSeconds);
			info.RewardFreeSet = freeSet;
			RankManager.Instance.SetSeasonInfo(info);
		};
		m_stub.NotifyMyRankingInfo = (remote, info) => RankManager.Instance.SetMyInfo(info);
		m_stub.NotifyRankingHistory = (remote, history) => RankManager.Instance.SetMyHistoryInfo(history);
		m_stub.RankingListAck = (remote, result, type, listType, list) => RankManager.Instance.SetRankingList(result, type, listType, list);
		m_stub.NotifyMission = (remote, missionId) => MissionManager.Instance.SetCurrentMission(missionId);
		// MissionManager needs the mission the server named (an id its table knows).
		m_stub.NotifyMissionProgress = (remote, progress, isComplete) => { if (MissionManager.Instance.CurrentMissionInfo != null) MissionManager.Instance.NotifyMissionProgress(progress, isComplete); };
	}

	void OnLoginAck(HostID remote, bool isSuccess, long serverTime, string countryCode)
	{
		// A refused login calls Disconnect, so the state ends as Disconnected and no disconnect
		// popup opens.
		if (!isSuccess)
		{
			Disconnect();
			return;
		}
		// The server time arrives as DateTime ticks; stamping realtimeSinceStartup now lets
		// ServerTime advance with it, so 30 seconds later it reads the login time plus 30 seconds.
		m_serverTime = new DateTime(serverTime);
		m_serverTimeAt = TimeHelper.realtimeSinceStartup;
		AccountManager.Instance.SetCountryCode(countryCode);
		AccountManager.Instance.Online();
		// Set last, after the country code and Online, so IsLogin is true only once the account is
		// updated.
		m_isLogin = true;
	}

	void OnNotifyActorData(HostID remote, int level, int exp, long cash, long chip, int ticket, int ladderPoint)
	{
		AccountManager.Instance.SetLevel(level);
		AccountManager.Instance.SetExp(exp);
		AccountManager.Instance.SetCash(cash);
		AccountManager.Instance.SetChip(chip);
		AccountManager.Instance.SetTicket(ticket);
		AccountManager.Instance.SetLadderPoint(ladderPoint);
	}

	void OnNotifyPlayerInfo(HostID remote, bool isAutoPlayer, string uid, int pid, int level, int exp, string name, long chip, string countryCode, int ballId, int pinId,
		int winCount, int playCount, int currentWinStreak, int maxWinStreak, long totalWinningChip, bool isFacebookLogin, string facebookId,
		byte rankingTier, int ranking, long rankingScore, int[] achievementIds)
	{
		BowlingPlayerManager.Instance.SetPlayerInfo(isAutoPlayer, uid, pid, level, exp, name, chip, countryCode, ballId, pinId, winCount, playCount,
			currentWinStreak, maxWinStreak, totalWinningChip, isFacebookLogin, facebookId, rankingTier, ranking, rankingScore);
		// Achievement ids go to AchievementManager; all other fields go to the player manager.
		AchievementManager.Instance.LoadOpponentCompleteAchievementList(achievementIds);
	}

	void OnReBattleAck(HostID remote, int pid)
	{
		// The pid may be unknown to the player manager; the ReBattleAck Action still fires.
		BowlingPlayer player = BowlingPlayerManager.Instance.GetPlayer(pid);
		if (player != null)
		{
			player.ReMatch();
		}
		if (ReBattleAck != null)
		{
			ReBattleAck(pid);
		}
	}

	void OnNotifyLeavePlayer(HostID remote, int pid)
	{
		BowlingPlayer player = BowlingPlayerManager.Instance.GetPlayer(pid);
		if (player != null)
		{
			player.Out();
		}
	}

	void OnNotifySendChat(HostID remote, int pid, string message)
	{
		// The player's chat reaction runs before listeners get the message; an unknown pid skips
		// only the reaction.
		BowlingPlayer player = BowlingPlayerManager.Instance.GetPlayer(pid);
		if (player != null)
		{
			player.Chat();
		}
		if (m_notifySendChat != null)
		{
			m_notifySendChat(pid, message);
		}
	}

	void OnNotifyPayReward(HostID remote, CommonDefine.RewardType rewardType, CommonDefine.RewardCostType costType, int itemId, int count)
	{
		// Order is reward, popup, then listeners; the popup gets count in its cost argument.
		AccountRewardManager.Instance.Reward(rewardType);
		if (PopupUI.Instance != null)
		{
			PopupUI.Instance.OpenRewardPopup(costType, count, itemId);
		}
		if (m_notifyPayReward != null)
		{
			m_notifyPayReward(rewardType, costType, itemId, count);
		}
	}

	static FriendInfo ToFriendInfo(CFriendInfo c)
	{
		// LastLoginTime is read as DateTime ticks; isOnline is set afterwards because the
		// constructor does not take it.
		FriendInfo info = new FriendInfo(c.UserUID, c.UserPID, (CommonDefine.FriendType)c.FriendType, c.FacebookUID, c.CountryCode,
			c.IsAccept, c.IsBlocked, new DateTime(c.LastLoginTime));
		info.isOnline = c.IsOnline;
		return info;
	}

	void OnFriendListAck(HostID remote, List<CFriendInfo> friends)
	{
		List<FriendInfo> infos = new List<FriendInfo>();
		foreach (CFriendInfo c in friends)
		{
			infos.Add(ToFriendInfo(c));
		}
		// Builds a fresh list of every friend the server sent and hands it to FriendManager in one
		// call.
		FriendManager.Instance.SetFriendInfos(infos);
	}

	/// <summary>
	/// A new friend or request, or a change of one. An open friend screen is told what changed (an
	/// accepted request leaves the request list, a block swaps the slot's buttons; it rebuilds its
	/// lists when it opens); a friend coming online is announced.
	/// </summary>
	void OnNotifyFriendInfo(HostID remote, CFriendInfo c)
	{
		PlayWithFriendsUI ui = PlayWithFriendsUI.Instance;
		bool isOpen = ui != null && ui.IsOpen;
		FriendInfo info = FriendManager.Instance.GetFriendInfo(c.UserUID);
		// An unknown uid is added; the open screen is rebuilt only if it is already an accepted
		// friend, so a new pending request is stored without touching it.
		if (info == null)
		{
			info = ToFriendInfo(c);
			FriendManager.Instance.AddFriendInfo(info);
			if (isOpen && info.isAccept) ui.RecreateFriendListSlot();
			return;
		}

		// All three changes are measured against the stored info before it is overwritten;
		// accepted counts only a change from not accepted to accepted.
		bool accepted = !info.isAccept && c.IsAccept;
		bool blockChanged = info.isBlocked != c.IsBlocked;
		bool onlineChanged = info.isOnline != c.IsOnline;
		info.isAccept = c.IsAccept;
		info.isBlocked = c.IsBlocked;
		info.isOnline = c.IsOnline;
		if (isOpen && accepted)
		{
			ui.DeleteAddFriendSlot(info.uid);
		}
		if (isOpen && (accepted || onlineChanged))
		{
			ui.RecreateFriendListSlot();
		}
		else if (isOpen && blockChanged)
		{
			// The slot is found by its name, made from the state before the change.
			ui.RefreshFriendListSlotButton(info, !info.isBlocked);
		}
		// Checks only that the screen exists, not that it is open, so an accepted friend coming
		// online is announced even while the friend screen is closed.
		if (ui != null && onlineChanged && info.isOnline && info.isAccept)
		{
			ui.OpenFriendOnline(info);
		}
	}

	void OnNotifyDeleteFriend(HostID remote, string uid)
	{
		// Looked up before removal so the open screen can tell an accepted friend from a pending
		// request.
		FriendInfo info = FriendManager.Instance.GetFriendInfo(uid);
		FriendManager.Instance.RemoveFriendInfo(uid);
		if (info != null && PlayWithFriendsUI.Instance != null && PlayWithFriendsUI.Instance.IsOpen)
		{
			if (info.isAccept) PlayWithFriendsUI.Instance.RecreateFriendListSlot();
			else PlayWithFriendsUI.Instance.DeleteAddFriendSlot(uid);
		}
	}
	#endregion
}
