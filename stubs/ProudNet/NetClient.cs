// Replacement for ProudNet (Nettention.Proud): the client side; its handlers are raised from FrameMove on the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public class NetClient : NetCore
    {
        public delegate void JoinServerCompleteDelegate(ErrorInfo info, ByteArray replyFromServer);
        public delegate void LeaveServerDelegate(ErrorInfo errorInfo);

        public JoinServerCompleteDelegate JoinServerCompleteHandler;
        public LeaveServerDelegate LeaveServerHandler;

        public HostID LocalHostID { get; private set; }

        readonly ConcurrentQueue<Action> events = new ConcurrentQueue<Action>();
        Link link;
        bool disposed;

        /// <summary>
        /// Starts connecting and returns at once; JoinServerCompleteHandler tells the outcome from
        /// a later FrameMove.
        /// </summary>
        public bool Connect(NetConnectionParam param)
        {
            TcpClient tcp = new TcpClient();
            new Thread(() =>
            {
                bool connected = true;
                try { tcp.Connect(param.serverIP, param.serverPort); }
                catch (SocketException) { connected = false; }
                lock (events)
                {
                    if (disposed || !connected)
                    {
                        tcp.Close();
                        if (!disposed) { events.Enqueue(Ended); }
                        return;
                    }
                    Link l = link = new Link(tcp);
                    l.Start((kind, payload) => events.Enqueue(() => Received(kind, payload)),
                        () => events.Enqueue(() => { if (link == l) { Ended(); } }));
                }
            }) { IsBackground = true }.Start();
            return true;
        }

        public void FrameMove()
        {
            Action action;
            while (!disposed && events.TryDequeue(out action)) { action(); }
        }

        /// <summary>
        /// The rmiContext argument is ignored in this stub; ProudNet uses it to choose the
        /// reliability and encryption of the send.
        /// </summary>
        public bool SendUserMessage(HostID[] remotes, RmiContext rmiContext, byte[] payload)
        {
            return Send(remotes, Link.User, payload);
        }

        // Only the server is reachable from a client.
        internal override bool Send(HostID[] remotes, byte kind, byte[] payload)
        {
            Link l = link;
            return l != null && l.Send(kind, payload);
        }

        /// <summary>Closes the connection; no LeaveServerHandler follows.</summary>
        public void Disconnect()
        {
            lock (events)
            {
                if (link != null) { link.Close(); }
                link = null;
            }
        }

        public void Dispose()
        {
            Disconnect();
            disposed = true;
        }

        void Received(byte kind, byte[] payload)
        {
            if (kind != Link.Welcome)
            {
                Dispatch(HostID.HostID_Server, kind, payload);
                return;
            }
            LocalHostID = (HostID)BitConverter.ToInt32(payload, 0);
            if (JoinServerCompleteHandler != null)
                JoinServerCompleteHandler(new ErrorInfo { errorType = ErrorType.Ok, remote = HostID.HostID_Server }, new ByteArray());
        }

        // The connection failed or ended: before the server's welcome it is a failed join, after it a leave.
        void Ended()
        {
            link = null;
            ErrorInfo info = new ErrorInfo { remote = HostID.HostID_Server };
            if (LocalHostID == HostID.HostID_None)
            {
                info.errorType = ErrorType.TCPConnectFailure;
                if (JoinServerCompleteHandler != null) { JoinServerCompleteHandler(info, null); }
            }
            else
            {
                info.errorType = ErrorType.DisconnectFromRemote;
                if (LeaveServerHandler != null) { LeaveServerHandler(info); }
            }
        }
    }
}
