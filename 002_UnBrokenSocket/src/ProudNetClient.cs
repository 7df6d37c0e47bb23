/*
 * Wraps a ProudNet NetClient in a state machine that reconnects after socket errors and resends
 * RMIs the server has not acknowledged. Connection enters FirstConnection, and a successful join
 * leads to Connected, where session data is sent. The server's Success reply then leads to
 * Certified. Errors and leaves go through SocketError into ReConnection, which retries at once or
 * after a ReConnectionWait until its limits are spent, and then it goes to Closed. FrameMove must
 * be called repeatedly, and the message queue only learns of traffic through NotifySendByProxy and
 * NotifyRecvByStub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nettention.Proud;
using System.Diagnostics;

namespace UnBrokenSocket
{
    public class Client
    {
        public delegate void ExceptionDelegate(Exception e);
        /// <summary>
        /// Each public event forwards add and remove to a private delegate field below. Handlers
        /// are invoked through those fields, and a null field means nobody subscribed.
        /// </summary>
        public event ExceptionDelegate OnException { add { this.ExceptionInvoker += value; } remove { this.ExceptionInvoker -= value; } }

        public delegate void DebugLogDelegate(string log);
        public event DebugLogDelegate OnDebugLog { add { this.DebugLogInvoker += value; } remove { this.DebugLogInvoker -= value; } }

        public delegate void ErrorDelegate(ErrorInfo errorInfo);
        public event ErrorDelegate OnError { add { this.ErrorInvoker += value; } remove { this.ErrorInvoker -= value; } }

        public delegate void JoinServerCompleteDelegate(ErrorInfo info);
        public event JoinServerCompleteDelegate OnJoinServerComplete { add { this.JoinServerCompleteInvoker += value; } remove { this.JoinServerCompleteInvoker -= value; } }

        public delegate void LeaveServerDelegate(ErrorInfo info);
        public event LeaveServerDelegate OnLeaveServer { add { this.LeaveServerInvoker += value; } remove { this.LeaveServerInvoker -= value; } }

        public delegate void NoRmiProcessedDelegate(RmiID rmiID);
        public event NoRmiProcessedDelegate OnNoRmiProcessed { add { this.NoRmiProcessedInvoker += value; } remove { this.NoRmiProcessedInvoker -= value; } }

        public delegate void UnHappyNetworkBeginDelegate(DateTime startTime);
        public event UnHappyNetworkBeginDelegate OnUnHappyNetworkBegin { add { this.UnHappyNetworkBeginInvoker += value; } remove { this.UnHappyNetworkBeginInvoker -= value; } }

        public delegate void UnHappyNetworkEndDelegate(DateTime startTime, DateTime endTime);
        public event UnHappyNetworkEndDelegate OnUnHappyNetworkEnd { add { this.UnHappyNetworkEndInvoker += value; } remove { this.UnHappyNetworkEndInvoker -= value; } }

        public delegate void ChangeServerBeginDelegate(DateTime time);
        public event ChangeServerBeginDelegate OnChangeServerBegin { add { this.ChangeServerBeginInvoker += value; } remove { this.ChangeServerBeginInvoker -= value; } }
        
        public delegate void ChangeServerEndDelegate(DateTime time);
        public event ChangeServerEndDelegate OnChangeServerEnd { add { this.ChangeServerEndInvoker += value; } remove { this.ChangeServerEndInvoker -= value; } }

        private ExceptionDelegate ExceptionInvoker;
        private DebugLogDelegate DebugLogInvoker;
        private ErrorDelegate ErrorInvoker;
        private JoinServerCompleteDelegate JoinServerCompleteInvoker;
        private LeaveServerDelegate LeaveServerInvoker;
        private NoRmiProcessedDelegate NoRmiProcessedInvoker;
        private UnHappyNetworkBeginDelegate UnHappyNetworkBeginInvoker;
        private UnHappyNetworkEndDelegate UnHappyNetworkEndInvoker;
        private ChangeServerBeginDelegate ChangeServerBeginInvoker;
        private ChangeServerEndDelegate ChangeServerEndInvoker;

        NetClient client = null;
        ConnectionParam connectionParam = null;
        /// <summary>
        /// Acknowledgement bookkeeping for this session. Init replaces it when the server is
        /// changed, so unacknowledged messages are not carried over to the new server.
        /// </summary>
        CustomMessageQueue messageQueue = new CustomMessageQueue();
        /// <summary>
        /// Holds the server's Success reply once certified. Its fields are echoed back in
        /// OnConnected.
        /// </summary>
        SessionData sessionData = new SessionData();

        ErrorInfo noneErrorInfo = new ErrorInfo();
        State oldState = State.None;
        State state = State.None;
        /// <summary>
        /// The state that led into SocketError. It is kept because SocketError moves straight on to
        /// ReConnection, which would otherwise hide whether the failure came from Connected.
        /// </summary>
        State stateBeforeSocketError = State.None;
        DateTime stateChangedTime = DateTime.Now;
        DateTime oldStateChangedTime = DateTime.Now;

        /// <summary>
        /// True until the first Certified. It chooses FirstConnection or ReConnection in
        /// OnConnected, and chooses between the JoinServerComplete event and the resend step on
        /// Certified.
        /// </summary>
        bool firstConnection = true;
        int reconnectionCount = 0;
        /// <summary>
        /// The total counts seconds spent across states since the last Certified and is checked
        /// against reConnectionDelay. The wait delay is the pause used by ReConnectionWait.
        /// </summary>
        double reconnectionTotalDelay = 0;
        double reconnectionWaitDelay = 0;

        bool unHappyNetwork = false;
        DateTime unHappyNetworkBeginTime = DateTime.Now;
        bool isChangeServer = false;

        private void Init()
        {
            // Creates a new NetClient, default parameters, an empty queue and empty session data,
            // then resets the state fields. The NetClient made here is disposed and replaced by
            // OnConnection on the next connect.
            client = new NetClient();
            connectionParam = new ConnectionParam();
            messageQueue = new CustomMessageQueue();
            sessionData = new SessionData();
            InitState();
        }

        public void Close()
        {
            DebugLog("Client Closing....");
            
            if (state != State.Closed)
            {
                // The Closed notice goes out before the state change because OnClosed disconnects
                // and disposes the client.
                var byteArray = SessionData.SessionDataToByteArray(SessionDataType.Closed);
                if (client != null) { client.SendUserMessage(new List<HostID> { HostID.HostID_Server }.ToArray(), RmiContext.SecureReliableSend, byteArray.data); }

                ChangeState(State.Closed, new ErrorInfo());
            }
        }
        public bool Connection(ConnectionParam param)
        {
            // Only a client still in None can start. After Closed the state stays Closed, so this
            // returns false.
            if (state != State.None) { return false;  }

            connectionParam = param;

            return ChangeState(State.FirstConnection, null);
        }

        public bool ChangeServer(string changeServerIP, ushort changePort)
        {
            if (state != State.Certified) { return false;  }

            if (client != null)
            {
                var byteArray = SessionData.SessionDataToByteArray(SessionDataType.Closed);
                client.SendUserMessage(new List<HostID> { HostID.HostID_Server }.ToArray(), RmiContext.SecureReliableSend, byteArray.data);

                client.Disconnect();
                client.Dispose();
                client = null;
                DebugLog("Socket Closed....");
            }

            // ConnectionParam is a class, so this keeps the caller's proxy, stub and limits across
            // Init, which resets the field to defaults. Only the address and port are overwritten,
            // on that same object.
            ConnectionParam newParam = connectionParam;
            Init();
            // Set after Init because InitState clears it. ChangeState then raises
            // ChangeServerBegin on FirstConnection and ChangeServerEnd on the next Certified.
            isChangeServer = true;
            newParam.param.serverIP = changeServerIP;
            newParam.param.serverPort = changePort;
            connectionParam = newParam;
            // InitState left the state at None, so this transition is accepted. firstConnection is
            // true again, so certification on the new server raises JoinServerComplete instead of
            // resending.
            return ChangeState(State.FirstConnection, null);
        }

        /// <summary>
        /// Active states pump the NetClient so its handlers run, and ReConnectionWait polls the
        /// retry timer. None and Closed return false.
        /// </summary>
        public bool FrameMove()
        {
            switch (state)
            {
                case State.FirstConnection:
                case State.ReConnection:
                case State.Connected:
                case State.Certified:
                case State.SocketError:
                    if (client != null) { client.FrameMove(); }
                    break;

                case State.ReConnectionWait:
                    OnReConnectionWaitCheck();
                    break;

                default:
                    return false;
            }
            return true;
        }

        public void NotifyRecvByStub(BeforeRmiSummary rmi)
        {
            int recvCount = messageQueue.NotifyRecvByStub(rmi);
            // Every accRecvPacketCount-th received RMI (30, 60, 90 with the default of 30) sends
            // the running total to the server as RecvedLastPacketIndex. That is the same kind of
            // report this client uses to trim its own queue. The count must be nonzero because it
            // is the divisor.
            if (recvCount > 0 && recvCount % connectionParam.accRecvPacketCount == 0)
            {
                SessionData data = new SessionData();
                data.hostID = rmi.hostID;
                data.type = SessionDataType.RecvedLastPacketIndex;
                data.recvedLastPacketIndex = recvCount;

                var byteArray = SessionData.SessionDataToByteArray(data);
                client.SendUserMessage(
                    new List<HostID> { HostID.HostID_Server }.ToArray()
                    , RmiContext.SecureReliableSend, byteArray.data);

                DebugLog(string.Format("NotifyRecvByStub ... HostID : {0}   Count : {1}", rmi.hostID, recvCount));
            }
           
        }
        public bool NotifySendByProxy(HostID[] remotes, string rmiName, RmiID rmiID, RmiContext rmiContext, Message msg)
        {
            if (state == State.None || state == State.Closed) { return false; }
           
            // Only the first remote is recorded, so a resend goes to that one host.
            HostID remote = remotes[0];
            int sendCount = messageQueue.NotifySendByProxy(remote, rmiName, rmiID, rmiContext, msg);
            // The queue grows until the server acknowledges. Once more than accRecvPacketOverCount
            // messages are outstanding (150 by default), the client closes instead of buffering
            // further.
            if (sendCount > 0 && sendCount > connectionParam.accRecvPacketOverCount)
            {
                ErrorInfo info = new ErrorInfo();
                info.errorType = ErrorType.Unexpected;
                info.comment = string.Format("NotifySendByProxy ... OverCount HostID : {0}   Count : {1}", remote, sendCount); ;                
                ChangeState(State.Closed, info);
                return false;
            }

            // Messages are queued in every open state so they can be resent after reconnection,
            // but true comes back only while Certified.
            return state == State.Certified;
        }

        public void ProudNet_JoinServerComplete(ErrorInfo info, ByteArray replyFromServer)
        {
            string log = string.Format("JoinServerComplete HostID : {0} ErrorType : {1}", info.remote, info.errorType.ToString());
            DebugLog(log);

            // Success moves to Connected, which sends session data. Failure goes straight to
            // ReConnection, which counts the attempt and may wait or give up.
            if (info.errorType == ErrorType.Ok)
            {                
                DebugLog(string.Format("Succeed to connet server. Allocated HostID={0} \n", client.LocalHostID));
                // 연결 성공
                ChangeState(State.Connected, info);
            }
            else
            {
                // 연결 실패, 재연결 시도 로직
                DebugLog(string.Format("Fail to connet server. ReConnection\n"));
                ChangeState(State.ReConnection, info);
            }
        }


        public void ProudNet_ReceiveUserMessageDelegate(HostID sender, RmiContext rmiContext, ByteArray payload)
        {
            // An unknown type number decodes as None and matches no case below, so it is ignored.
            SessionData data = SessionData.ByteArrayToSessionData(payload);
            if (data == null) { return; }

            switch(data.type)
            {
                case SessionDataType.Success:
                    DebugLog("Server Auth Successed \n");
                    // The reply replaces sessionData. Its guid is echoed back on the next connect,
                    // and its recvedLastPacketIndex decides how far the queue is trimmed before
                    // resending.
                    sessionData = data;
                    ChangeState(State.Certified, noneErrorInfo);
                    break;
                case SessionDataType.Reject:
                    DebugLog("Server Auth Reject \n");
                    Closed();
                    break;

                case SessionDataType.RecvedLastPacketIndex:
                {
                    // A report larger than the number of queued messages leaves the queue
                    // untouched and is only logged.
                    if (messageQueue.RecvLastPacketFromTarget(data.recvedLastPacketIndex) == false)
                    {
                        DebugLog(string.Format("RecvLastPacketFromTarget OverCount .. Msg Count {0}.. < {1} - {2} ", messageQueue.QueueCount, data.recvedLastPacketIndex, messageQueue.lastPacketFromTarget));
                    }
                    else
                    {
                        DebugLog(string.Format("RecvLastPacketFromTarget MsgCount {0} LastIndex {1} ", messageQueue.QueueCount, data.recvedLastPacketIndex));
                    }
                }
                break;
            }
        }

        void Closed()
        {
            DebugLog("Client Closed.... By Server");
            
            // Reached on the server's Reject, so unlike Close no Closed notice is sent back.
            if (state != State.Closed)
            {                
                ChangeState(State.Closed, new ErrorInfo());
            }            
        }
        void DebugLog(string log)
        {
            if (DebugLogInvoker != null)
                DebugLogInvoker(log);
        }

        bool OnConnection()
        {
                DebugLog(string.Format("OnConnection .. "));
                // Any previous NetClient is torn down first, so each attempt starts with a new
                // object and a new set of handlers.
                if (client != null)
                {
                    client.Disconnect();
                    client.Dispose();
                    client = null;
                }

                client = new NetClient();

                client.AttachProxy(connectionParam.attachProxy);
                client.AttachStub(connectionParam.attachStub);

                client.JoinServerCompleteHandler = new NetClient.JoinServerCompleteDelegate(ProudNet_JoinServerComplete);
                client.ExceptionHandler = new NetCore.ExceptionDelegate(ProudNetClient_Exception);
                client.ErrorHandler = new NetCore.ErrorInfoDelegate(ProudNetClient_Error);
                client.WarningHandler = new NetCore.ErrorInfoDelegate(ProudNetClient_Warning);
                client.InformationHandler = new NetCore.ErrorInfoDelegate(ProudNetClient_Info);
                client.LeaveServerHandler = new NetClient.LeaveServerDelegate(ProudNetClient_LeaveServer);
                client.NoRmiProcessedHandler = new NetCore.NoRmiProcessedDelegate(ProudNetClient_NoRmiProcessed);
                client.ReceivedUserMessageHandler = new NetCore.ReceiveUserMessageDelegate(ProudNet_ReceiveUserMessageDelegate);

                // Returns whether the connect request was accepted. The outcome arrives later
                // through ProudNet_JoinServerComplete while FrameMove pumps the client.
                return client.Connect(connectionParam.param);
        }

        void ProudNetClient_Error(ErrorInfo errorInfo)
        {
            if (ErrorInvoker != null)
            {
                ErrorInvoker(errorInfo);                  
            }            
            // Subscribers hear about the error first. The error is then treated as a socket
            // failure, which starts reconnection.
            ChangeState(State.SocketError, errorInfo);
        }
        void ProudNetClient_Exception(HostID remoteID, Exception e)
        {
            if (ExceptionInvoker != null)
            {
                ExceptionInvoker(e);
            }            

            ErrorInfo info = new ErrorInfo();
            info.errorType = ErrorType.ExceptionFromUserFunction;
            info.comment = e.ToString() + "\r\n    -- " + e.StackTrace.ToString();
            // An exception from a handler ends the session outright, with no reconnection attempt.
            ChangeState(State.Closed, info);
        }

        void ProudNetClient_Info(ErrorInfo info)
        {
            if (DebugLogInvoker != null)
            {
                DebugLogInvoker(info.ToString());
            }
        }

        void ProudNetClient_LeaveServer(ErrorInfo info)
        {
            DebugLog(string.Format("LeaveServer.... ErrorType : {0} Detail : {1} ", info.errorType.ToString(), info.detailType.ToString()));

            // 소켓 에러 리턴 처리
            switch (info.errorType)
            {
                case ErrorType.ConnectServerSuccessful:
                    ChangeState(State.SocketError, info);
                    break;

                default:
                    ChangeState(State.SocketError, info);
                    break;
            }                           
        }

        void ProudNetClient_NoRmiProcessed(RmiID rmiID)
        {
            if (NoRmiProcessedInvoker != null)
            {
                NoRmiProcessedInvoker(rmiID);
            }
        }

        void ProudNetClient_Warning(ErrorInfo info)
        {
            if (DebugLogInvoker != null)
            {
                DebugLogInvoker(info.ToString());
            }            
        }
        public bool IsConnectWating()
        {
            // True while a socket is joined but not yet certified, or while a reconnect attempt is
            // under way.
            return state == State.Connected || state == State.ReConnection;
        }
        
        void InitState()
        {
            noneErrorInfo = new ErrorInfo();
            oldState = State.None;
            state = State.None;
            stateChangedTime = DateTime.Now;
            oldStateChangedTime = DateTime.Now;

            firstConnection = true;
            reconnectionCount = 0;
            reconnectionTotalDelay = 0;
            reconnectionWaitDelay = 0;

            unHappyNetwork = false;
            unHappyNetworkBeginTime = DateTime.Now; 
            isChangeServer = false;
        }
        bool ChangeState(State change_state, ErrorInfo info)
        {
            DebugLog(string.Format("ChangeState : {0} -> {1}", state, change_state));
            
            // A state is never re-entered, except ReConnection, which re-enters itself after each
            // failed join.
            if (state == change_state && state != State.ReConnection)
            {                
                DebugLog(string.Format("재연결이 아닌경우는 해당 로직을 탈 수 없다."));
                return false;
            }

            oldState = state;
            // oldStateChangedTime now holds when the previous state began. OnReConnection uses it
            // to measure how long that state lasted.
            oldStateChangedTime = stateChangedTime;

            state = change_state;
            stateChangedTime = DateTime.Now;

            // 비정상적인 네트워크 상태가 시작 되었을때
            if (oldState == State.Certified && change_state != State.Closed)
            {
                DebugLog(string.Format("UnHappyNetworkBegin ---- !!!!!!"));
                if (UnHappyNetworkBeginInvoker != null)
                {
                    unHappyNetwork = true;
                    unHappyNetworkBeginTime = DateTime.Now;
                    UnHappyNetworkBeginInvoker(unHappyNetworkBeginTime);
                }
            }
            // 비정상적인 네트워크 상태가 해결되었을때
            else if (unHappyNetwork && change_state == State.Certified)
            {
                DebugLog(string.Format("UnHappyNetworkEnd ---- !!!!!!"));
                if (UnHappyNetworkEndInvoker != null)
                {
                    unHappyNetwork = false;
                    UnHappyNetworkEndInvoker(unHappyNetworkBeginTime, DateTime.Now);
                }
            }

            if (isChangeServer)
            {
                switch (state)
                {
                    case State.FirstConnection:
                        DebugLog(string.Format("ChangeServerBegin ---- !!!!!!"));
                        if (ChangeServerBeginInvoker != null)
                            ChangeServerBeginInvoker(DateTime.Now);
                        break;
                    case State.Certified:
                        DebugLog(string.Format("ChangeServerEnd ---- !!!!!!"));
                        isChangeServer = false;
                        if (ChangeServerEndInvoker != null)
                            ChangeServerEndInvoker(DateTime.Now);
                        break;
                }
            }

            // Several cases call ChangeState again. One call can therefore pass through
            // SocketError and ReConnection into ReConnectionWait or Closed before returning.
            switch (change_state)
            {
                case State.FirstConnection:
                    return OnConnection();

                case State.Connected:
                    return OnConnected();

                case State.SocketError:
                    // Records what failed before oldState is overwritten by the immediate move to
                    // ReConnection.
                    stateBeforeSocketError = oldState;
                    return ChangeState(State.ReConnection, info);
            
                case State.ReConnection:
                    if (OnReConnection(info) == false)
                    {
                        // OnReConnection returns false when a retry limit is reached or the
                        // connect request is refused. Either way the client closes.
                        return ChangeState(State.Closed, info);
                    }
                    break;

                case State.Certified:
                    if (firstConnection == true)
                    {
                        OnFirstConnectionSuccessed();
                    }
                    else
                    {
                        OnReConnectionSuccessed();
                    }

                    // Counters are reset so the next outage gets a fresh retry budget.
                    firstConnection = false;
                    reconnectionCount = 0;
                    reconnectionTotalDelay = 0;

                    break;

                case State.Closed:
                    return OnClosed(info);
            }

            return true;
        }

        bool OnClosed(ErrorInfo info)
        {
            // Subscribers hear about the close before the socket is disconnected and disposed.
            if (LeaveServerInvoker != null)
            {
                LeaveServerInvoker(info);
            }
          
            if (client != null)
            {
                client.Disconnect();
                client.Dispose();
                client = null;
                DebugLog("Socket Closed....");
            }
            
            return true;
        }
        bool OnConnected()
        {
            // Tells the server whether this is a new or a resumed session, along with how many
            // RMIs this client has received so far.
            sessionData.type = firstConnection ? SessionDataType.FirstConnection : SessionDataType.ReConnection;
            sessionData.recvedLastPacketIndex = messageQueue.recvPacketCount;            
            var byteArray = SessionData.SessionDataToByteArray(sessionData);
            client.SendUserMessage(
                new List<HostID> { HostID.HostID_Server }.ToArray()
                , RmiContext.SecureReliableSend, byteArray.data);

            return true;
        }

        void OnReConnectionWaitCheck()
        {
            // stateChangedTime is when ReConnectionWait began. Example: a wait of 1.6 s starts the
            // next attempt on the first FrameMove that comes more than 1.6 s later.
            if ((DateTime.Now - stateChangedTime).TotalSeconds > this.reconnectionWaitDelay)
            {
                ChangeState(State.ReConnection, noneErrorInfo);
            }            
        }

        bool OnReConnection(ErrorInfo errorInfo)
        {
            DebugLog(string.Format("Connection Request.... State : {0} ReConnection Count : {1} ", state.ToString(), reconnectionCount));
            
            reconnectionCount++;

            // 연결된 에러로 죽은거면 로비 종료
            if ((oldState == State.Connected || (oldState == State.SocketError && stateBeforeSocketError == State.Connected)) && reconnectionCount > 2)
            {
                return false;;
            }

            // How long the client stayed in the previous state. It is added to the total that is
            // checked against reConnectionDelay.
            TimeSpan oldDelay = DateTime.Now - oldStateChangedTime;

            this.reconnectionTotalDelay += oldDelay.TotalSeconds;

            // Only a repeated ReConnection, meaning a failed join, is throttled. Past
            // reConnectionDelay seconds in total (30 by default) it gives up, and a failure that
            // came back in under 2 seconds waits out the rest. Example: a join failed after 0.4 s,
            // so reconnectionWaitDelay is 1.6 s.
            if (oldState == State.ReConnection)
            {
                DebugLog(string.Format("OnReConnection {0} > {1} ", this.reconnectionTotalDelay, connectionParam.reConnectionDelay));
                if (reconnectionTotalDelay > connectionParam.reConnectionDelay)
                {                   
                    DebugLog(string.Format("Connection Request.... Time Over {0} > {1} ", this.reconnectionTotalDelay, this.connectionParam.reConnectionDelay));
                    return false;
                }
                // 2초안에 리턴된경우
                else if (oldDelay.TotalSeconds < 2)
                {
                    this.reconnectionWaitDelay = 2 - oldDelay.TotalSeconds;
                    ChangeState(State.ReConnectionWait, noneErrorInfo);
                    return true;
                }
            }

            // Otherwise a new connect starts at once. This covers the first attempt after a socket
            // error and the attempt after a finished wait.
            return OnConnection();
        }

        bool OnFirstConnectionSuccessed()
        {
            if (JoinServerCompleteInvoker != null)
            {
                JoinServerCompleteInvoker(noneErrorInfo);
            }
            
            return true;
        }

        bool OnReConnectionSuccessed()
        {
            // Drops the messages the server's Success reply counted as received. The rest are
            // resent through the attached proxy in their original order.
            List<CustomMessage> list = messageQueue.ReSendListByReConnection(sessionData.recvedLastPacketIndex);
            if (list != null && list.Count > 0)
            {
                foreach(CustomMessage msg in list)
                {
                    connectionParam.attachProxy.RmiSend(new List<HostID> { msg.hostID }.ToArray(), msg.rmiContext, msg.msg, msg.rmiName, msg.rmiID);                   
                    DebugLog(string.Format("ReConnection ReSend.... HostID : {0}  Index : {1}", msg.hostID, msg.index));
                }
            }

            return true;
        }
    }
   
    public enum State
    {
        None,   // 기본

        // 여기서 부터는 재연결 로직이 동작한다.
        FirstConnection,
        ReConnection,
        ReConnectionWait,   // 재연결 대기 (서버 기동전 클라가 업데이트 연결에 실패한경우 2초 대기후 진행)

        // 여기서 부터는 정상적인 상태
        Connected, 
        /// <summary>
        /// Reached only on the server's Success reply, and the only state in which
        /// NotifySendByProxy returns true.
        /// </summary>
        Certified,

        // 비정상 상태
        SocketError,
        Closed, // 종료상태
    }

    public enum SessionDataType
    {
        None,
        FirstConnection,
        ReConnection,
        Success,
        Reject,
        RecvedLastPacketIndex,

        Closed,
    }

    public class ConnectionParam
    {
        public ConnectionParam()
        {
            this.param = new NetConnectionParam();
            // reConnectionDelay is in seconds of total reconnection time. accRecvPacketOverCount
            // is derived once here (30 gives 150), so changing accRecvPacketCount later does not
            // update it.
            this.reConnectionDelay = 30;
            this.accRecvPacketCount = 30; // 통신간격에 맞춰서 설정
            this.accRecvPacketOverCount = this.accRecvPacketCount * 5;
        }

        public NetConnectionParam param { get; set; }
        public RmiProxy attachProxy { get; set; }
        public RmiStub attachStub { get; set; }
        public int reConnectionDelay { get; set; }

        public int accRecvPacketCount { get; set;  }
        public int accRecvPacketOverCount { get; set; }
    }
}
