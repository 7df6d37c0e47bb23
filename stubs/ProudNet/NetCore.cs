// Replacement for ProudNet (Nettention.Proud): what client and server share (handlers, proxies, stubs, framing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Nettention.Proud
{
    public abstract class NetCore
    {
        public delegate void ExceptionDelegate(HostID remoteID, Exception e);
        public delegate void ErrorInfoDelegate(ErrorInfo errorInfo);
        public delegate void NoRmiProcessedDelegate(RmiID rmiID);
        public delegate void ReceiveUserMessageDelegate(HostID sender, RmiContext rmiContext, ByteArray payload);

        public ExceptionDelegate ExceptionHandler;
        /// <summary>
        /// This stub never raises ErrorHandler, WarningHandler or InformationHandler, while
        /// ProudNet reports errors, warnings and information through them.
        /// </summary>
        public ErrorInfoDelegate ErrorHandler;
        public ErrorInfoDelegate WarningHandler;
        public ErrorInfoDelegate InformationHandler;
        public NoRmiProcessedDelegate NoRmiProcessedHandler;
        public ReceiveUserMessageDelegate ReceivedUserMessageHandler;

        readonly List<RmiStub> stubs = new List<RmiStub>();

        public void AttachProxy(RmiProxy proxy)
        {
            if (proxy != null) { proxy.core = this; }
        }

        public void AttachStub(RmiStub stub)
        {
            if (stub != null) { stubs.Add(stub); }
        }

        internal abstract bool Send(HostID[] remotes, byte kind, byte[] payload);

        internal bool SendRmi(HostID[] remotes, RmiID rmiID, Message msg)
        {
            byte[] body = msg.Data.data;
            byte[] payload = new byte[4 + body.Length];
            BitConverter.GetBytes((int)rmiID).CopyTo(payload, 0);
            body.CopyTo(payload, 4);
            return Send(remotes, Link.Rmi, payload);
        }

        // A user message goes to ReceivedUserMessageHandler; an RMI to the first stub that takes it.
        internal void Dispatch(HostID sender, byte kind, byte[] payload)
        {
            try
            {
                if (kind == Link.User)
                {
                    if (ReceivedUserMessageHandler != null)
                        ReceivedUserMessageHandler(sender, RmiContext.SecureReliableSend, new ByteArray(payload));
                    return;
                }
                RmiID rmiID = (RmiID)BitConverter.ToInt32(payload, 0);
                Message msg = new Message(new ByteArray(payload[4..]));
                foreach (RmiStub stub in stubs)
                {
                    if (stub.ProcessReceivedMessage(sender, rmiID, msg)) { return; }
                }
                if (NoRmiProcessedHandler != null) { NoRmiProcessedHandler(rmiID); }
            }
            catch (Exception e) when (ExceptionHandler != null)
            {
                ExceptionHandler(sender, e);
            }
        }
    }

    public class RmiProxy
    {
        internal NetCore core;

        public bool RmiSend(HostID[] remotes, RmiContext rmiContext, Message msg, string rmiName, RmiID rmiID)
        {
            // rmiContext and rmiName are ignored in this stub; every RMI is sent the same way,
            // whatever context ProudNet would apply.
            return core != null && core.SendRmi(remotes, rmiID, msg);
        }
    }

    public abstract class RmiStub
    {
        /// <summary>Returns false when the RMI is not one of this stub's.</summary>
        public abstract bool ProcessReceivedMessage(HostID remote, RmiID rmiID, Message msg);
    }

    /// <summary>
    /// One TCP connection carrying frames: int32 length, one kind byte, payload. A thread reads the
    /// frames (from Start) and hands each to onFrame; onClosed runs once when the connection ends.
    /// </summary>
    sealed class Link
    {
        public const byte Welcome = 0, User = 1, Rmi = 2;

        readonly TcpClient tcp;
        readonly NetworkStream stream;

        public Link(TcpClient tcp)
        {
            this.tcp = tcp;
            stream = tcp.GetStream();
        }

        public void Start(Action<byte, byte[]> onFrame, Action onClosed)
        {
            new Thread(() => Read(onFrame, onClosed)) { IsBackground = true }.Start();
        }

        public bool Send(byte kind, byte[] payload)
        {
            byte[] frame = new byte[5 + payload.Length];
            BitConverter.GetBytes(payload.Length + 1).CopyTo(frame, 0);
            frame[4] = kind;
            payload.CopyTo(frame, 5);
            try
            {
                lock (stream) { stream.Write(frame, 0, frame.Length); }
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        public void Close()
        {
            tcp.Close();
        }

        void Read(Action<byte, byte[]> onFrame, Action onClosed)
        {
            byte[] head = new byte[5];
            try
            {
                while (true)
                {
                    stream.ReadExactly(head, 0, 5);
                    byte[] payload = new byte[BitConverter.ToInt32(head, 0) - 1];
                    stream.ReadExactly(payload, 0, payload.Length);
                    onFrame(head[4], payload);
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
            }
            tcp.Close();
            onClosed();
        }
    }
}
