/*
 * Tracks friend-battle challenges on the client: one the player sends and one that arrives from
 * the server. Init registers a network callback that stores an incoming challenge's opponent,
 * stage, deadline and optional server switch, then opens the match UI. Accepting copies the
 * received opponent and stage into the current slot. Refusing or a requester cancel clears the
 * received slot, and a requester cancel keeps that opponent for display. Deadlines are absolute
 * times on the realtimeSinceStartup clock, so remaining times are computed on each read and
 * clamped at zero.
 */
using UnityEngine;
using ProtocolCommon;

public class PlayWithFriendManager
{
    public class OpponentInfo
    {
        public string uid;
        public int pid;
        public string name;
        public string facebookId;
        public string countryCode;

        /// <summary>
        /// Copies every field so the current or cancel slot keeps its data after
        /// ClearRecieveFriendBattle nulls the received reference.
        /// </summary>
        public OpponentInfo(OpponentInfo info)
        {
            uid = info.uid;
            pid = info.pid;
            name = info.name;
            facebookId = info.facebookId;
            countryCode = info.countryCode;
        }

        public OpponentInfo(string _uid, int _pid, string _name, string _facebookId, string _countryCode)
        {
            uid = _uid;
            pid = _pid;
            name = _name;
            facebookId = _facebookId;
            countryCode = _countryCode;
        }

        /// <summary>
        /// True when facebookId is neither null nor empty.
        /// </summary>
        public bool isFacebookLogin { get { return string.IsNullOrEmpty(facebookId) == false; } }
    }

    private bool m_isMyChallange = false;
    private OpponentInfo m_currentOpponentInfo = null;
    private int m_currentStageID = 0;

    private bool m_isRecieved = false;
    private OpponentInfo m_receiveOpponentInfo = null;
    /// <summary>
    /// Absolute deadline: a challenge received at 100 s with 30 s remaining gives 130.
    /// </summary>
    private float m_receiveEndTime = 0.0f;
    private int m_receiveStageID = 0;
    private int m_receiveServerID = 0;

    private bool m_isChangeServer = false;
    private string m_serverIP = string.Empty;
    private int m_port = 0;

    private OpponentInfo m_cancelOpponentInfo = null;

    private float m_playFriendBattleWaitingEndTime = 0.0f;

    private static PlayWithFriendManager s_instance = null;

    /// <summary>
    /// Created on first access; the constructor does no setup, so Init is still needed.
    /// </summary>
    public static PlayWithFriendManager Instance { get { if (s_instance == null) { s_instance = new PlayWithFriendManager(); } return s_instance; } }

    public PlayWithFriendManager()
    {
    }

    public void Init()
    {
        // Incoming challenges are ignored until this registration is done.
        BKNetwork.Instance.AddNotifyReceiveFriendBattle(NotifyReceiveFriendBattle);
    }

    public void ReadyFriendBattle(string uid, int pid, string nickName, string facebookId, string countryCode)
    {
        m_isMyChallange = true;
        m_currentOpponentInfo = new OpponentInfo(uid, pid, nickName, facebookId, countryCode);
        m_cancelOpponentInfo = null;
    }

    /// <summary>
    /// Sets the waiting deadline to now plus the configured period and discards any pending
    /// incoming challenge, so a later PlayRecieveFriendBattle returns without effect.
    /// </summary>
    public void PlayFriendBattle(string strFriendUID, int nStageID)
    {
        m_isMyChallange = true;
        m_currentStageID = nStageID;
        m_playFriendBattleWaitingEndTime = TimeHelper.realtimeSinceStartup + ShardConfigInfo.Instance.FriendBattleWaittingPeriod;
        ClearRecieveFriendBattle();
    }

    public void CancelFriendBattle()
    {
        // m_isMyChallange is left unchanged.
        m_currentOpponentInfo = null;
        m_cancelOpponentInfo = null;
        m_currentStageID = 0;
    }

    public void PlayRecieveFriendBattle()
    {
        // Checks the raw flag, not IsRecieved, so a challenge whose deadline has passed can still
        // be accepted here.
        if (m_isRecieved == false)
            return;

        m_isMyChallange = false;
        m_currentOpponentInfo = new OpponentInfo(m_receiveOpponentInfo);
        m_currentStageID = m_receiveStageID;
        ClearRecieveFriendBattle();
    }

    public void ClearRecieveFriendBattle()
    {
        m_isRecieved = false;
        m_receiveOpponentInfo = null;
        m_receiveStageID = 0;
        m_receiveEndTime = 0.0f;
        m_isChangeServer = false;
        m_serverIP = string.Empty;
        m_port = 0;
    }

    public void CancelFriendBattleFromRequester()
    {
        // Keeps a copy of the requester before clearing, so CancelOpponentInfo can show who
        // withdrew.
        if (m_receiveOpponentInfo != null)
            m_cancelOpponentInfo = new OpponentInfo(m_receiveOpponentInfo);

        ClearRecieveFriendBattle();
    }

    public void RefuseRecieveFriendBattle()
    {
        // If this player was the challenger, their own pending setup is dropped as well.
        if (m_isMyChallange)
            CancelFriendBattle();

        ClearRecieveFriendBattle();
    }

    private void NotifyReceiveFriendBattle(string uid, int pid, string name, string fbuid, string countryCode, int nStageID, int nRemainSec, int serverID, bool bChangeServer, string strServerIP, int nPort)
    {
        // A notification from the player already set as current opponent is ignored.
        if (m_currentOpponentInfo != null && uid == m_currentOpponentInfo.uid)
            return;

        m_isRecieved = true;
        m_receiveOpponentInfo = new OpponentInfo(uid, pid, name, fbuid, countryCode);
        m_receiveStageID = nStageID;
        m_receiveEndTime = TimeHelper.realtimeSinceStartup + nRemainSec;
        m_isChangeServer = bChangeServer;
        m_serverIP = strServerIP;
        m_port = nPort;
        m_receiveServerID = serverID;

        // A new challenge replaces any earlier cancel record.
        m_cancelOpponentInfo = null;

        PlayWithFriendsUI.Instance.OpenGameMatch();
    }

    public bool IsMyChallange { get { return m_isMyChallange; } }
    public OpponentInfo CurrentOpponentInfo { get { return m_currentOpponentInfo; } }
    public int CurrentStageID { get { return m_currentStageID; } }

    /// <summary>
    /// With a deadline of 130, this is true at 129.5 and false from 130 on, even though
    /// m_isRecieved stays set.
    /// </summary>
    public bool IsRecieved { get { return m_isRecieved && TimeHelper.realtimeSinceStartup < m_receiveEndTime; } }
    public OpponentInfo ReceiveOpponentInfo { get { return m_receiveOpponentInfo; } }
    public int ReceiveStageID { get { return m_receiveStageID; } }
    public int ReceiveServerID { get { return m_receiveServerID; } }
    /// <summary>
    /// The clamp returns 0 rather than a negative value once the deadline has passed.
    /// </summary>
    public float RecieveRemainTime { get { return Mathf.Max(0.0f, m_receiveEndTime - TimeHelper.realtimeSinceStartup); } }
    public float FriendBattleWaitingRemainTime { get { return Mathf.Max(0.0f, m_playFriendBattleWaitingEndTime - TimeHelper.realtimeSinceStartup); } }

    public OpponentInfo CancelOpponentInfo { get { return m_cancelOpponentInfo; } }

    public bool IsChangeServer { get { return m_isChangeServer; } }
    public string ServerIP { get { return m_serverIP; } }
    public int ServerPort { get { return m_port; } }
}
