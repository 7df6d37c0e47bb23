// Replacement for ProudNet (Nettention.Proud): the server side, listening on 127.0.0.1; handlers run one at a time on its connection threads.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public class NetServer : NetCore
    {
        public delegate void ClientLeaveDelegate(HostID clientID);
        /// <summary>Raised (under the server's lock) when a client's connection ends, unless CloseConnection ended it.</summary>
        public ClientLeaveDelegate ClientLeaveHandler;

        readonly Dictionary<HostID, Link> links = new Dictionary<HostID, Link>();
        TcpListener listener;
        int lastHostID = (int)HostID.HostID_Server;

        public int Port { get; private set; }

        /// <summary>Listens on the port (0: a free one); each client gets a HostID and a welcome frame.</summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
            lock (this)
            {
                foreach (Link link in links.Values) { link.Close(); }
                links.Clear();
            }
        }

        public bool CloseConnection(HostID clientID)
        {
            lock (this)
            {
                Link link;
                if (!links.Remove(clientID, out link)) { return false; }
                link.Close();
                return true;
            }
        }

        public bool IsConnected(HostID clientID)
        {
            lock (this) { return links.ContainsKey(clientID); }
        }

        public bool SendUserMessage(HostID[] remotes, RmiContext rmiContext, byte[] payload)
        {
            // The rmiContext argument is ignored in this stub, unlike ProudNet, which uses it to
            // choose the reliability and encryption of the send.
            return Send(remotes, Link.User, payload);
        }

        internal override bool Send(HostID[] remotes, byte kind, byte[] payload)
        {
            lock (this)
            {
                bool sent = true;
                foreach (HostID remote in remotes)
                {
                    Link link;
                    sent &= links.TryGetValue(remote, out link) && link.Send(kind, payload);
                }
                return sent;
            }
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    lock (this)
                    {
                        HostID id = (HostID)(++lastHostID);
                        Link link = links[id] = new Link(tcp);
                        link.Send(Link.Welcome, BitConverter.GetBytes((int)id));
                        link.Start((kind, payload) => { lock (this) { Dispatch(id, kind, payload); } },
                            () => { lock (this) { if (links.Remove(id) && ClientLeaveHandler != null) { ClientLeaveHandler(id); } } });
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }
    }
}
