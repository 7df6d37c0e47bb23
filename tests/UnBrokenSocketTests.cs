using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Nettention.Proud;
using StandIn.Server;
using UnBrokenSocket;
using Xunit;

public class UnBrokenSocketTests
{
    /// <summary>
    /// The server handler and Send must use the same RMI id for messages to reach the handler.
    /// </summary>
    static readonly RmiID Say = (RmiID)100;

    static void Pump(Client c, Func<bool> until)
    {
        // A fixed 10-second deadline turns a stuck wait into a failed assert instead of a hang.
        // Sleep(1) keeps the loop from spinning.
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!until())
        {
            Assert.True(DateTime.Now < end, "timed out");
            c.FrameMove();
            Thread.Sleep(1);
        }
    }

    // What a game proxy does for each RMI: record it with the client, send it only when certified.
    static bool Send(Client c, RmiProxy proxy, string text)
    {
        Message msg = new Message();
        msg.Write(text);
        HostID[] to = { HostID.HostID_Server };
        // Because of &&, the proxy send is skipped when the client refuses to record the message.
        // The drop and overflow tests rely on that false result.
        return c.NotifySendByProxy(to, "Say", Say, RmiContext.SecureReliableSend, msg)
            && proxy.RmiSend(to, RmiContext.SecureReliableSend, msg, "Say", Say);
    }

    static int FreePort()
    {
        // Port 0 lets the OS pick a free loopback port. Stopping the listener right away leaves a
        // port with nothing listening on it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    static ConnectionParam Param(int port, RmiProxy proxy)
    {
        ConnectionParam param = new ConnectionParam { attachProxy = proxy };
        param.param.serverIP = "127.0.0.1";
        param.param.serverPort = (ushort)port;
        return param;
    }

    [Fact]
    public void ClientResendsUnconfirmedMessagesAfterADrop()
    {
        ServerHost host = ServerHost.Start();
        try
        {
            List<string> said = new List<string>();
            Session session = null;
            // The handler keeps the last sender's session, so the test can drop exactly that
            // connection. said and session are guarded by the lock and read from the test thread.
            host.Game.Handle(Say, (s, m) => { string t; m.Read(out t); lock (said) { session = s; said.Add(t); } });

            Client c = new Client();
            RmiProxy proxy = new RmiProxy();
            int joined = 0, unhappyBegin = 0, unhappyEnd = 0;
            c.OnJoinServerComplete += info => joined++;
            c.OnUnHappyNetworkBegin += t => unhappyBegin++;
            c.OnUnHappyNetworkEnd += (b, e) => unhappyEnd++;

            Assert.True(c.Connection(Param(host.GamePort, proxy)));
            Pump(c, () => joined == 1);
            Assert.True(Send(c, proxy, "a"));
            Assert.True(Send(c, proxy, "b"));
            Pump(c, () => { lock (said) { return said.Count == 2; } });

            host.Game.Net.CloseConnection(session.HostID);
            Pump(c, () => unhappyBegin == 1);
            Assert.False(Send(c, proxy, "c"));   // reconnecting: kept for later
            // Waits for both the reconnection to end and the third message, so "c" must arrive
            // after the resend.
            Pump(c, () => { lock (said) { return unhappyEnd == 1 && said.Count >= 3; } });

            // a and b arrive once each and in order, so the messages the server had already
            // confirmed are not sent twice.
            Assert.Equal(new[] { "a", "b", "c" }, said);
            // Reconnecting does not raise a second join.
            Assert.Equal(1, joined);
            c.Close();
        }
        finally { host.Stop(); }
    }

    [Fact]
    public void QueueConfirmsRejectsTooLargeGapsAndListsWhatToResend()
    {
        CustomMessageQueue q = new CustomMessageQueue();
        for (int i = 0; i < 4; i++)
            q.NotifySendByProxy(HostID.HostID_Server, "Say", Say, RmiContext.SecureReliableSend, new Message());

        // Four messages are queued, as indices 1 to 4. Confirming up to 2 drops the first two,
        // leaving 2.
        Assert.True(q.RecvLastPacketFromTarget(2));
        Assert.Equal(2, q.QueueCount);
        // 5 is past the highest sent index of 4, so it is rejected and the confirmed mark stays at
        // 2.
        Assert.False(q.RecvLastPacketFromTarget(5));
        Assert.Equal(2, q.lastPacketFromTarget);
        // A reconnection that reports 3 received gets back only index 4. Reporting 4 means nothing
        // is left, which gives null.
        Assert.Equal(new[] { 4 }, q.ReSendListByReConnection(3).Select(m => m.index));
        Assert.Null(q.ReSendListByReConnection(4));
    }

    [Fact]
    public void ClientGivesUpAfterTheTotalReconnectionDelay()
    {
        int port = FreePort();

        Client c = new Client();
        ConnectionParam param = Param(port, null);
        // A delay of 1 on a port with nothing listening, so every attempt fails.
        param.reConnectionDelay = 1;
        ErrorInfo left = null;
        c.OnLeaveServer += info => left = info;
        DateTime start = DateTime.Now;

        Assert.True(c.Connection(param));
        Pump(c, () => left != null);

        Assert.InRange((DateTime.Now - start).TotalSeconds, 1.9, 5);   // retried after the 2 s wait, then gave up
        Assert.Equal(ErrorType.TCPConnectFailure, left.errorType);
        // Once the client has given up, FrameMove returns false.
        Assert.False(c.FrameMove());
    }

    // A first connect that fails and is retried once the server is up still opens a new session.
    [Fact]
    public void ClientJoinsAServerStartedAfterItsFirstConnect()
    {
        int port = FreePort();

        Client c = new Client();
        int joined = 0;
        c.OnJoinServerComplete += info => joined++;
        Assert.True(c.Connection(Param(port, new RmiProxy())));
        // The wait ends once the client reports that it is waiting to reconnect after the first
        // connect failed.
        Pump(c, () => c.IsConnectWating());   // the first connect failed: reconnecting

        // The server starts on the very port the client keeps retrying.
        ServerHost host = ServerHost.Start(0, port);
        try
        {
            Pump(c, () => joined == 1);
            c.Close();
        }
        finally { host.Stop(); }
    }

    // A server that drops each connection before certifying it: the client gives up after its third try.
    [Fact]
    public void ClientGivesUpOnAServerThatDropsEachConnection()
    {
        NetServer server = new NetServer();
        int connects = 0;
        // Each client message counts as a connection attempt and is answered by closing that
        // connection, so the client never gets past it.
        server.ReceivedUserMessageHandler = (sender, context, payload) => { connects++; server.CloseConnection(sender); };
        server.Start(0);
        try
        {
            Client c = new Client();
            ErrorInfo left = null;
            c.OnLeaveServer += info => left = info;
            Assert.True(c.Connection(Param(server.Port, null)));
            Pump(c, () => left != null);
            // Three received messages show the client tried three times before it left.
            Assert.Equal(3, connects);
            Assert.False(c.FrameMove());
        }
        finally { server.Stop(); }
    }

    [Fact]
    public void TooManyUnconfirmedMessagesCloseTheSession()
    {
        ServerHost host = ServerHost.Start();
        try
        {
            Client c = new Client();
            RmiProxy proxy = new RmiProxy();
            ConnectionParam param = Param(host.GamePort, proxy);
            // Allows three unconfirmed messages.
            param.accRecvPacketOverCount = 3;
            bool joined = false;
            ErrorInfo left = null;
            c.OnJoinServerComplete += info => joined = true;
            c.OnLeaveServer += info => left = info;
            c.Connection(param);
            Pump(c, () => joined);

            // No FrameMove in between, so the server's confirmations are not read.
            Assert.True(Send(c, proxy, "1") && Send(c, proxy, "2") && Send(c, proxy, "3"));
            // The fourth send is refused. With no FrameMove in between, the leave event has
            // already fired inside this call, so left is set without pumping.
            Assert.False(Send(c, proxy, "4"));
            Assert.Equal(ErrorType.Unexpected, left.errorType);
            Assert.False(c.FrameMove());
        }
        finally { host.Stop(); }
    }

    [Fact]
    public void CloseEndsTheSessionOnTheServer()
    {
        ServerHost host = ServerHost.Start();
        try
        {
            Session closed = null;
            host.Game.SessionClosed = s => closed = s;
            Client c = new Client();
            bool joined = false;
            int left = 0;
            c.OnJoinServerComplete += info => joined = true;
            c.OnLeaveServer += info => left++;
            ConnectionParam param = Param(host.GamePort, new RmiProxy());
            c.Connection(param);
            Pump(c, () => joined);

            c.Close();
            // A second Close does nothing more: the leave count stays at 1.
            c.Close();
            Assert.Equal(1, left);
            Assert.False(c.FrameMove());
            // A closed client cannot connect again with the same parameters.
            Assert.False(c.Connection(param));
            DateTime end = DateTime.Now.AddSeconds(5);
            // SessionClosed runs on the server side, so it is polled with Volatile.Read for up to
            // 5 seconds.
            while (Volatile.Read(ref closed) == null && DateTime.Now < end) { Thread.Sleep(1); }
            Assert.NotNull(closed);
        }
        finally { host.Stop(); }
    }
}
