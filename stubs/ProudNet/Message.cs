// Replacement for ProudNet (Nettention.Proud): messages, ids and the small data types its callers use.
using System;
using System.IO;
using System.Text;

namespace Nettention.Proud
{
    public enum HostID
    {
        HostID_None = 0,
        HostID_Server = 1,
    }

    // RMI numbers are chosen by the callers' proxies and stubs.
    public enum RmiID
    {
        RmiID_None = 0,
    }

    public enum ErrorType
    {
        Ok,
        Unexpected,
        ExceptionFromUserFunction,
        ConnectServerSuccessful,
        TCPConnectFailure,
        DisconnectFromRemote,
    }

    public class ErrorInfo
    {
        public ErrorType errorType;
        public ErrorType detailType;
        public HostID remote;
        public string comment = "";

        public override string ToString()
        {
            return string.Format("{0} ({1}) remote {2}: {3}", errorType, detailType, remote, comment);
        }
    }

    public class ByteArray
    {
        public byte[] data;

        public ByteArray() : this(new byte[0]) { }
        public ByteArray(byte[] bytes) { data = bytes; }
    }

    // Every frame goes over TCP, so all contexts are reliable.
    public class RmiContext
    {
        /// <summary>
        /// This is the only context, and nothing is encrypted in this stub, while ProudNet also
        /// offers plain and unreliable contexts and encrypts messages sent with its secure ones.
        /// </summary>
        public static readonly RmiContext SecureReliableSend = new RmiContext();
    }

    public class NetConnectionParam
    {
        public string serverIP = "127.0.0.1";
        public ushort serverPort;
    }

    public class BeforeRmiSummary
    {
        public HostID hostID;
    }

    /// <summary>
    /// Values written in order and read back in the same order (strings as length-prefixed UTF-8).
    /// </summary>
    public class Message
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter writer;
        readonly BinaryReader reader;

        public Message()
        {
            writer = new BinaryWriter(stream, Encoding.UTF8, true);
            reader = new BinaryReader(stream, Encoding.UTF8, true);
        }

        public Message(ByteArray data) : this()
        {
            stream.Write(data.data, 0, data.data.Length);
            stream.Position = 0;
        }

        public ByteArray Data { get { return new ByteArray(stream.ToArray()); } }

        public void Write(bool value) { writer.Write(value); }
        public void Write(byte value) { writer.Write(value); }
        public void Write(int value) { writer.Write(value); }
        public void Write(long value) { writer.Write(value); }
        public void Write(float value) { writer.Write(value); }
        public void Write(HostID value) { writer.Write((int)value); }
        public void Write(string value) { writer.Write(value ?? ""); }

        public void Read(out bool value) { value = reader.ReadBoolean(); }
        public void Read(out byte value) { value = reader.ReadByte(); }
        public void Read(out int value) { value = reader.ReadInt32(); }
        public void Read(out long value) { value = reader.ReadInt64(); }
        public void Read(out float value) { value = reader.ReadSingle(); }
        public void Read(ref HostID value) { value = (HostID)reader.ReadInt32(); }
        public void Read(out string value) { value = reader.ReadString(); }
    }
}
