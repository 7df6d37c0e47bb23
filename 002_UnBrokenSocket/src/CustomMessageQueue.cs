/*
 * Keeps a client's outgoing RMI messages until the peer confirms it has received them, and counts
 * the RMIs that come in. Each sent message gets the next number from seedIndex and joins the back
 * of the queue. When the peer reports its running received count, that many messages leave the
 * front. After a reconnection, whatever is left is handed back for resending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nettention.Proud;

namespace UnBrokenSocket
{
    public class CustomMessage
    {
        public int index;
        public HostID hostID;
        public RmiContext rmiContext;
        public Message msg;

        public string rmiName;
        public RmiID rmiID;

        public CustomMessage(int _index, HostID _hostID, string _rmiName, RmiID _rmiID, RmiContext _rmiContext, Message _msg)
        {
            index = _index;
            hostID = _hostID;
            rmiContext = _rmiContext;
            msg = _msg;
            rmiName = _rmiName;
            rmiID = _rmiID;
        }
    }

    public class CustomMessageQueue
    {
        public int seedIndex;
        public int lastPacketFromTarget;
        public int recvPacketCount;
        Queue<CustomMessage> msgs;

        public int QueueCount { get { return msgs.Count; } }

        public CustomMessageQueue()
        {
            seedIndex = 1;
            lastPacketFromTarget = 0;
            recvPacketCount = 0;
            msgs = new Queue<CustomMessage>();
        }

        /// <summary>
        /// Numbers the message 1, 2, 3 and so on from seedIndex. Returns the queue length, which
        /// the client checks against its overflow limit.
        /// </summary>
        public int NotifySendByProxy(HostID hostID, string rmiName, RmiID rmiID, RmiContext rmiContext, Message msg)
        {
            CustomMessage cMsg = new CustomMessage(seedIndex++, hostID, rmiName, rmiID, rmiContext, msg);
            if (cMsg != null)
            {
                msgs.Enqueue(cMsg);
            }
            return msgs.Count;
        }

        public int NotifyRecvByStub(BeforeRmiSummary rmi)
        {
            recvPacketCount++;
            return recvPacketCount;
        }

        // 재연결 처리 
        public List<CustomMessage> ReSendListByReConnection(int recvedLastPacketIndex)
        {
            // Trims acknowledged messages first. If that report is rejected as too large, the
            // whole queue comes back. The result is a copy of the queue, or null when nothing is
            // left.
            RecvLastPacketFromTarget(recvedLastPacketIndex);
            if (msgs.Count > 0)
            {
                return msgs.ToList();
            }
            return null;
        }
        // 상대방이 마지막으로 받은 패킷 처리
        public bool RecvLastPacketFromTarget(int lastIndex)
        {
            // The report is a running total, so the gap is how many queued messages are newly
            // acknowledged. Example: lastPacketFromTarget is 30, the report is 60 and 45 messages
            // are queued, so the gap is 30, 30 are dequeued and 15 remain. If the gap is larger
            // than the queue, nothing changes and false is returned.
            int gap = lastIndex - lastPacketFromTarget;
            if (msgs.Count < gap)
            {
                return false;
            }
            lastPacketFromTarget = lastIndex;
            while(gap > 0)
            {
                msgs.Dequeue();
                gap--;
            }
            return true;
        }
    }
}
