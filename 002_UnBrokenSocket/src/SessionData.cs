/*
 * Serialises the small control record that client and server exchange as ProudNet user messages,
 * apart from RMI traffic. Writing and reading use the same field order: type as an int, host ID,
 * guid, message, then the received count. Changing one side alone would misalign every field after
 * the change.
 */
using System;
using Nettention.Proud;

namespace UnBrokenSocket
{
    public class SessionData
    {
        public HostID hostID;
        public string guid;
        public string message;
        public SessionDataType type;
        public int recvedLastPacketIndex;

        public SessionData()
        {
            hostID = HostID.HostID_None;
            guid = "";
            message = "";
            type = SessionDataType.None;
            recvedLastPacketIndex = 0;
        }

        public static SessionData ByteArrayToSessionData(ByteArray byteArray)
        {
            Message msg = new Message(byteArray);

            SessionData data = new SessionData();
            int iType = 0;
            msg.Read(out iType);
            // An undefined type number leaves the type at None instead of casting it, and the
            // remaining fields are still read.
            if (Enum.IsDefined(typeof(SessionDataType), iType) == true)
            {
                data.type = (SessionDataType)iType;
            }
            
            msg.Read(ref data.hostID);
            msg.Read(out data.guid);
            msg.Read(out data.message);
            msg.Read(out data.recvedLastPacketIndex);

            return data;
        }

        public static ByteArray SessionDataToByteArray(SessionData data)
        {
            Message msg = new Message();
            msg.Write((int)data.type);
            msg.Write(data.hostID);
            msg.Write(data.guid);
            msg.Write(data.message);
            msg.Write(data.recvedLastPacketIndex);

            return msg.Data;
        }

        /// <summary>
        /// Builds a record with only the type set and every other field at its default, as used for
        /// Closed notices.
        /// </summary>
        public static ByteArray SessionDataToByteArray(SessionDataType type)
        {
            SessionData data = new SessionData();
            data.type = type;
            return SessionDataToByteArray(data);
        }
    }
}
