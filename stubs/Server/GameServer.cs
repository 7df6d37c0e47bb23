// Stand-in for the game server (not here): the server half of UnBrokenSocket's session, over the ProudNet replacement; the game's RMIs go to BowlingServer (or a handler given to Handle).
using System;
using System.Collections.Generic;
using System.Threading;
using Nettention.Proud;
using UnBrokenSocket;

namespace StandIn.Server
{
    /// <summary>One client's session; it outlives its connection so that a reconnect can resume it.</summary>
    public class Session
    {
        public HostID HostID;
        public string Guid;
        /// <summary>The player logged in on this session (LoginReq), or null.</summary>
        public string UID;
        public CustomMessageQueue Queue = new CustomMessageQueue();
    }

    /// <summary>
    /// Answers FirstConnection (a new session) and ReConnection (resume by guid, else Reject) with
    /// Success carrying the count of RMIs received; confirms receipts every AccRecvPacketCount RMIs;
    /// ends a session on Closed, or when a dropped client has not come back within ResumeSeconds.
    /// RMIs inside a session go to the handler registered for their id, else to the game's stub.
    /// </summary>
    public class GameServer
    {
        public delegate void RmiHandler(Session session, Message msg);

        public readonly NetServer Net = new NetServer();
        public int AccRecvPacketCount = 30;
        /// <summary>The client gives up reconnecting after 30 s (UnBrokenSocket's reConnectionDelay).</summary>
        public int ResumeSeconds = 35;
        public Action<Session> SessionClosed;
        /// <summary>The web server's account store (ServerHost shares it); lock it to use it.</summary>
        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly BowlingC2S.Stub C2S = new BowlingC2S.Stub();
        public readonly BowlingServer Bowling;

        readonly RmiProxy proxy = new RmiProxy();
        readonly BowlingS2C.Proxy s2c = new BowlingS2C.Proxy();
        readonly Dictionary<RmiID, RmiHandler> handlers = new Dictionary<RmiID, RmiHandler>();
        readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        readonly Dictionary<HostID, Session> byHost = new Dictionary<HostID, Session>();

        public GameServer(int port)
        {
            Net.AttachProxy(proxy);
            Net.AttachProxy(s2c);
            Net.AttachStub(new SessionStub(this));
            Net.ReceivedUserMessageHandler = OnSessionData;
            Net.ClientLeaveHandler = OnClientLeave;
            s2c.NotifySendByProxy = (remotes, rmiName, rmiID, rmiContext, msg) =>
            {
                Session session;
                if (!byHost.TryGetValue(remotes[0], out session)) { return false; }
                session.Queue.NotifySendByProxy(session.HostID, rmiName, rmiID, rmiContext, msg);
                return true;
            };
            Bowling = new BowlingServer(this, s2c, C2S);
            Net.ExceptionHandler = (remote, e) => Console.Error.WriteLine("game server: " + remote + ": " + e);
            Net.Start(port);
        }

        public int Port { get { return Net.Port; } }

        public void Stop()
        {
            Net.Stop();
        }

        public void Handle(RmiID rmiID, RmiHandler handler)
        {
            handlers[rmiID] = handler;
        }

        public Session SessionOf(HostID host)
        {
            Session session;
            return byHost.TryGetValue(host, out session) ? session : null;
        }

        /// <summary>True while the session's client is connected (not between a drop and its resume).</summary>
        public bool IsConnected(Session session)
        {
            return session != null && Net.IsConnected(session.HostID);
        }

        /// <summary>Sends an RMI to the session's client, kept until the client confirms it and resent after a reconnect.</summary>
        public void Send(Session session, string rmiName, RmiID rmiID, Message msg)
        {
            session.Queue.NotifySendByProxy(session.HostID, rmiName, rmiID, RmiContext.SecureReliableSend, msg);
            proxy.RmiSend(new HostID[] { session.HostID }, RmiContext.SecureReliableSend, msg, rmiName, rmiID);
        }

        void OnSessionData(HostID sender, RmiContext rmiContext, ByteArray payload)
        {
            SessionData data = SessionData.ByteArrayToSessionData(payload);
            Session session;
            switch (data.type)
            {
                case SessionDataType.FirstConnection:
                    session = new Session { Guid = System.Guid.NewGuid().ToString() };
                    sessions[session.Guid] = session;
                    Resume(session, sender, 0);
                    break;

                case SessionDataType.ReConnection:
                    if (sessions.TryGetValue(data.guid, out session))
                        Resume(session, sender, data.recvedLastPacketIndex);
                    else
                        Reply(sender, new SessionData { type = SessionDataType.Reject });
                    break;

                case SessionDataType.RecvedLastPacketIndex:
                    if (byHost.TryGetValue(sender, out session))
                        session.Queue.RecvLastPacketFromTarget(data.recvedLastPacketIndex);
                    break;

                case SessionDataType.Closed:
                    if (byHost.TryGetValue(sender, out session)) { End(session); }
                    Net.CloseConnection(sender);
                    break;
            }
        }

        void End(Session session)
        {
            byHost.Remove(session.HostID);
            sessions.Remove(session.Guid);
            Bowling.SessionEnded(session);
            if (SessionClosed != null) { SessionClosed(session); }
        }

        /// <summary>A dropped client that does not resume its session in time is gone.</summary>
        void OnClientLeave(HostID host)
        {
            Session session;
            if (!byHost.TryGetValue(host, out session)) { return; }
            Timer timer = null;
            timer = new Timer(state =>
            {
                timer.Dispose();
                lock (Net)
                {
                    if (session.HostID == host && sessions.ContainsKey(session.Guid)) { End(session); }
                }
            }, null, ResumeSeconds * 1000, Timeout.Infinite);
        }

        void Resume(Session session, HostID host, int recvedByClient)
        {
            byHost.Remove(session.HostID);
            session.HostID = host;
            byHost[host] = session;
            Reply(host, new SessionData { type = SessionDataType.Success, hostID = host, guid = session.Guid, recvedLastPacketIndex = session.Queue.recvPacketCount });

            List<CustomMessage> resend = session.Queue.ReSendListByReConnection(recvedByClient);
            if (resend == null) { return; }
            foreach (CustomMessage m in resend)
                proxy.RmiSend(new HostID[] { host }, m.rmiContext, m.msg, m.rmiName, m.rmiID);
        }

        void Reply(HostID host, SessionData data)
        {
            Net.SendUserMessage(new HostID[] { host }, RmiContext.SecureReliableSend, SessionData.SessionDataToByteArray(data).data);
        }

        class SessionStub : RmiStub
        {
            readonly GameServer server;

            public SessionStub(GameServer server) { this.server = server; }

            public override bool ProcessReceivedMessage(HostID remote, RmiID rmiID, Message msg)
            {
                Session session;
                if (!server.byHost.TryGetValue(remote, out session)) { return false; }

                int count = session.Queue.NotifyRecvByStub(new BeforeRmiSummary { hostID = remote });
                if (count % server.AccRecvPacketCount == 0)
                    server.Reply(remote, new SessionData { type = SessionDataType.RecvedLastPacketIndex, hostID = remote, recvedLastPacketIndex = count });

                RmiHandler handler;
                if (!server.handlers.TryGetValue(rmiID, out handler)) { return server.C2S.ProcessReceivedMessage(remote, rmiID, msg); }
                handler(session, msg);
                return true;
            }
        }
    }
}
