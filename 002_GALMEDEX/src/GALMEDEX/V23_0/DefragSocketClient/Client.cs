/*
 * Keeps one RegisterSocket connection to an agent on localhost port 50300, sends it header-only
 * request messages, and decodes its replies in OnReceiveMessage, which dispatches by message id to
 * handlers that update the shared DriveList and then invoke the caller's delegates. Connect sends
 * six requests, ending with the drive list; the drive list reply in turn requests a full cluster
 * view for each drive. Initialization is reported once the version, the drive list, every drive's
 * first cluster view and every drive's first running info have arrived. Handlers update
 * _driveList, _msgVersion and _initSequence under _lock and call most delegates while still
 * holding it. Drive selectors on the wire are one higher than Drive.dwDefragDriveSelector, so
 * outgoing per-drive requests add 1 and incoming headers subtract 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;

using GALMEDEX.V23_0.CommunicationMessages;
using beldatec.Sockets;
using beldatec.Sockets.Protocol;

namespace GALMEDEX.V23_0.DefragSocketClient
{
    public sealed class Client
    {
        // communication data
        private const int DEFRAG_AGENT_PORT = 50300;
        private const string DEFRAG_AGENT_HOST_NAME = "localhost";
        /// <summary>
        /// Replaced by each Connect and set to null by Disconnect; SendMessageToDefragAgent copies
        /// it to a local before use.
        /// </summary>
        private RegisterSocket _socketDefrag; // Socket to DefragAgent

        // public data
        public DriveList _driveList;
        /// <summary>
        /// Holds the last server version reply; it stays null until one arrives.
        /// </summary>
        public MSG_VERSION _msgVersion=null;
        /// <summary>
        /// Public so callers can hold it while reading _driveList or _msgVersion. Monitor locks are
        /// reentrant, so a callback running on the receive thread can call back into this class
        /// without blocking on it.
        /// </summary>
        public readonly Object _lock= new Object();
        // internal runtime members
        private bool _IsInitSequenceCompleted = false;
        /// <summary>
        /// Records which initial responses have arrived on the current connection. Connect and
        /// Disconnect replace it.
        /// </summary>
        private InitSequence _initSequence = new InitSequence();
        /// <summary>
        /// IsInitSequenceCompleted is true only when all four Got flags are set. The two counters
        /// and the drive set decide when the two per-drive flags are set.
        /// </summary>
        private class InitSequence
        {
            public Boolean GotAgentVersion;
            public Boolean GotDriveList;
            public Boolean GotAllClusterViews;
            public int FullClusterViewCount;
            /// <summary>
            /// Drive does not override equality, so this set compares by reference. Because of
            /// that, Add returns true once per Drive object, and a new drive list, which creates
            /// new Drive objects, starts the count over.
            /// </summary>
            public HashSet<Drive> ClusterViewDrives = new HashSet<Drive>();
            public Boolean GotAllInitialRunningInfo;
            /// <summary>
            /// Incremented when a Drive's msgRunningInfo is still null, that is, once per Drive
            /// object.
            /// </summary>
            public int InitialRunningInfoCount;

            public InitSequence()
            {
                ;
            }

            public bool IsInitSequenceCompleted()
            {
                if( GotAgentVersion == false) return false;
                if( GotDriveList == false) return false;
                if( GotAllClusterViews == false) return false;
                if( GotAllInitialRunningInfo == false) return false;
                return true;
            }
        }

        // delegate declaration
        public delegate void DelegateInitializationCompleted(object sender);
        public delegate void DelegateConnectionLoss(object sender);
        public delegate void DelegateNewDefragOptions(object sender);
        public delegate void DelegateNewJobList(object sender);
        public delegate void DelegateNewDriveList(object sender);
        /// <summary>
        /// IsFirstCall is true for a drive's first full cluster view since the last drive list
        /// reply.
        /// </summary>
        public delegate void DelegateBitmapComplete(object sender, Drive drv,Boolean IsFirstCall);
        public delegate void DelegateBitmapUpdate(object sender, Drive drv);

        public delegate void DelegatePauseOn(object sender, Drive drv);
        public delegate void DelegatePauseOff(object sender, Drive drv);
        public delegate void DelegateStop(object sender, Drive drv);

        public delegate void DelegateStartAction(object sender, Drive drv);
        public delegate void DelegateSubActionFinalized(object sender, Drive drv);
        /// <summary>
        /// IsFirstCall is true when this Drive object had no running info before this message.
        /// </summary>
        public delegate void DelegateRunningInfo(object sender, Drive drv, Boolean IsFirstCall);

        /// <summary>
        /// Any of these delegates may be null; each OnNotify wrapper checks for null and skips the
        /// call.
        /// </summary>
        private DelegateInitializationCompleted _onNotifyInitializationCompleted = null;
        private DelegateConnectionLoss _onNotifyConnectionLoss = null;
        private DelegateNewDefragOptions _onNotifyNewDefragOptions = null;
        private DelegateNewJobList _onNotifyNewJobList = null;
        private DelegateNewDriveList _onNotifyNewDriveList = null;
        private DelegateBitmapComplete _onNotifyBitmapComplete = null;
        private DelegateBitmapUpdate _onNotifyBitmapUpdate = null;

        private DelegatePauseOn _onNotifyPauseOn = null;
        private DelegatePauseOff _onNotifyPauseOff = null;
        private DelegateStop _onNotifyStop = null;

        private DelegateStartAction _onNotifyStartAction = null;
        private DelegateSubActionFinalized _onNotifySubActionFinalized = null;
        private DelegateRunningInfo _onNotifyRunningInfo = null;
        private object _onNotifySender = null;
        
        /// <summary>
        /// Only stores the callbacks and the sender; no connection is made until Connect is called.
        /// </summary>
        public Client(
            object onNotifySender,
            DelegateInitializationCompleted onNotifyInitializationCompleted,
            DelegateConnectionLoss onNotifyConnectionLoss,
            DelegateNewDefragOptions onNotifyNewDefragOptions,
            DelegateNewJobList onNotifyNewJobList,
            DelegateNewDriveList onNotifyNewDriveList,
            DelegateBitmapComplete onNotifyBitmapComplete,
            DelegateBitmapUpdate onNotifyBitmapUpdate,
            DelegatePauseOn onNotifyPauseOn,
            DelegatePauseOff onNotifyPauseOff,
            DelegateStop onNotifyStop,
            DelegateStartAction onNotifyStartAction,
            DelegateSubActionFinalized onNotifySubActionFinalized,
            DelegateRunningInfo onNotifyRunningInfo
            )
        {
            _onNotifySender = onNotifySender;
            _onNotifyInitializationCompleted = onNotifyInitializationCompleted;
            _onNotifyConnectionLoss = onNotifyConnectionLoss;
            _onNotifyNewDefragOptions = onNotifyNewDefragOptions;
            _onNotifyNewJobList = onNotifyNewJobList;
            _onNotifyNewDriveList = onNotifyNewDriveList;
            _onNotifyBitmapComplete = onNotifyBitmapComplete;
            _onNotifyBitmapUpdate = onNotifyBitmapUpdate;
            _onNotifyPauseOn = onNotifyPauseOn;
            _onNotifyPauseOff = onNotifyPauseOff;
            _onNotifyStop = onNotifyStop;
            _onNotifyStartAction = onNotifyStartAction;
            _onNotifySubActionFinalized = onNotifySubActionFinalized;
            _onNotifyRunningInfo = onNotifyRunningInfo;
        }
        /// <summary>
        /// Only clears references; the finalizer does not close the socket.
        /// </summary>
        ~Client()
        {
            _onNotifyInitializationCompleted = null;
            _onNotifyConnectionLoss = null;
            _onNotifyNewDefragOptions = null;
            _onNotifyNewJobList = null;
            _onNotifyNewDriveList = null;
            _onNotifyBitmapComplete = null;
            _onNotifyBitmapUpdate = null;
            _onNotifyPauseOn = null;
            _onNotifyPauseOff = null;
            _onNotifyStop = null;
            _onNotifyStartAction = null;
            _onNotifySubActionFinalized = null;
            _onNotifyRunningInfo = null;
            _onNotifySender = null;
        }

        /// <summary>
        /// A previous socket is closed first. If RegisterSocket.Connect returns null, this returns
        /// before anything is sent and leaves the previous init state as it was.
        /// </summary>
        public void Connect()
        {
            lock (_lock)
            {
                if (_socketDefrag != null) _socketDefrag.Disconnect();
                // Connect
                _socketDefrag = RegisterSocket.Connect(
                    DEFRAG_AGENT_HOST_NAME,
                    DEFRAG_AGENT_PORT,
                    OnReceiveMessage,
                    OnReceiveTransactionRequest,
                    OnConnectionLoss
                    );
                if (_socketDefrag == null) return;

                // initialize subsystems
                _initSequence = new InitSequence();
                _IsInitSequenceCompleted = false;

                // Request server version
                RequestAgentVersion();

                // Request bitmap socket
                AssignBitmapSocket();

                // Request the default volume options
                RequestDefaultVolumeOptions();

                // Request the current defragmentation options
                RequestDefragOptions();

                // Initiate request for the job list
                RequestJobList();
            
                // Initiate request for the drive list
                RequestCurrentDriveList();
            }
        }

        /// <summary>
        /// If a socket exists, a disconnect message is sent before closing it. Whether or not one
        /// exists, the init state is reset.
        /// </summary>
        public void Disconnect()
        {
            lock (_lock)
            {

                if (_socketDefrag != null)
                {
                    // Send the disconnect message
                    SendMessageToDefragAgent(MessageCommands.MSG_SREQ_DISCONNECT, 0, 0);

                    // Disconnect
                    _socketDefrag.Disconnect();
                    _socketDefrag = null;
                }

                _initSequence = new InitSequence();
                _IsInitSequenceCompleted = false;
            }
        }

        public void RequestCurrentDriveList()
        {
            SendMessageToDefragAgent(MessageCommands.MSG_SREQ_GET_DRIVE_LIST, 0, 0);
        }

        public void RequestAgentVersion()
        {
            SendMessageToDefragAgent(MessageCommands.MSG_SREQ_GET_SERVER_VERSION, 0, 0);
        }
        public void AssignBitmapSocket()
        {
            SendMessageToDefragAgent(MessageCommands.MSG_SREQ_ASSIGN_BITMAP_SOCKET, 0, 0);
        }
        public void RequestDefaultVolumeOptions()
        {
            SendMessageToDefragAgent(MessageCommands.MSG_SREQ_GET_DEFAULT_VOLUME_OPTIONS,0,0);
        }
        public void RequestDefragOptions()
        {
            SendMessageToDefragAgent(MessageCommands.MSG_SREQ_GET_DEFRAG_OPTIONS,0,0);
        }
        public void RequestJobList()
        {
            SendMessageToDefragAgent(MessageCommands.MSG_SREQ_GET_JOB_LIST, 0, 0);
        }

        /// <summary>
        /// Sends only a serialized MessageHeader with no body. Returns false without sending when
        /// there is no socket or the socket reports it is not connected, and true once SendMessage
        /// returns. Both parameters are sent exactly as given, so per-drive callers must add 1 to
        /// the selector themselves.
        /// </summary>
        public bool SendMessageToDefragAgent(uint dwMessageId, uint dwParam2, uint dwDriveSelector)
        {
            // Read once, as Disconnect on another thread may set the field to null.
            var socketDefrag = _socketDefrag;
            if (socketDefrag == null) return false;
            if (!socketDefrag.Connected) return false;

            var hdr = new MessageHeader()
            {
                dwMessageId = dwMessageId,
                dwParam2 = dwParam2,
                dwDriveSelector = dwDriveSelector
            };

            var stream = new MemoryStream();
            hdr.Serialize(stream);
            socketDefrag.SendMessage(stream);

            return true;
        }

        // Responses
        private void OnReceiveSrspGetServerVersion(MSG_VERSION msgVersion)
        {
            // This sets GotAgentVersion but does not re-evaluate _IsInitSequenceCompleted; that
            // check happens only in the running info and bitmap complete handlers.
            lock (_lock)
            {
                _msgVersion = msgVersion;
                _initSequence.GotAgentVersion = true;
            }
        }

        /// <summary>
        /// Rebuilds the drive list, so every Drive starts again with no running info and no cluster
        /// view. It clears the per-drive progress in _initSequence and requests a full cluster view
        /// for each drive before telling the caller.
        /// </summary>
        private void OnReceiveSrspDriveList( MSG_DRIVE_LIST msgDriveList)
        {
            lock (_lock)
            {
                _driveList = new DriveList(msgDriveList);

                // Update the InitSequence
                _initSequence.GotDriveList = true;
                // The counts refer to the previous Drive objects, so they are cleared along with
                // the set.
                _initSequence.GotAllInitialRunningInfo = false;
                _initSequence.InitialRunningInfoCount = 0;
                _initSequence.GotAllClusterViews = false;
                _initSequence.FullClusterViewCount = 0;
                _initSequence.ClusterViewDrives.Clear();

                // Request the initial running info per drive
                for (int i = 0; i < _driveList.Count; i++)
                {
                    var drv = _driveList.GetDriveByIndex(i);
                    // The second argument carries the plain selector and the header selector
                    // carries it plus one, matching the minus one applied to incoming headers.
                    // Example: drive letter C gives selector 2, so the request carries 2 and 3.
                    SendMessageToDefragAgent(
                        MessageCommands.MSG_PREQ_BITMAP_COMPLETE,
                        drv.dwDefragDriveSelector,
                        drv.dwDefragDriveSelector+1);
                }
                OnNotifyNewDriveList();
            }
        }

        private void OnReceiveSrspRunningInfo( uint dwDriveSelector, MSG_RUNNING_INFO msgRunningInfo)
        {
            Boolean IsFirstCall = false;
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                // This must be read before Update, because Update sets msgRunningInfo.
                IsFirstCall = (drv.msgRunningInfo == null);
                drv.Update(msgRunningInfo);
                if (IsFirstCall == true)
                {
                    _initSequence.InitialRunningInfoCount++;
                    // Equality means only the first-call that reaches the count sets the flag.
                    // Example: with three drives, the third drive's first running info sets it.
                    if (_initSequence.InitialRunningInfoCount == _driveList.Count)
                    {
                        _initSequence.GotAllInitialRunningInfo=true;
                        _IsInitSequenceCompleted=_initSequence.IsInitSequenceCompleted();
                    }
                }
                // The running info callback fires before the initialization callback for the same
                // message.
                OnNotifyRunningInfo(drv, IsFirstCall);
                if (_IsInitSequenceCompleted == true) OnNotifyInitializationCompleted();
            }
        }
        
        /// <summary>
        /// Each drive's first full cluster view counts towards the init sequence, as its first
        /// running info does.
        /// </summary>
        private void OnReceivePrspBitmapComplete(uint dwDriveSelector)
        {
            Boolean IsFirstCall = false;
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                // HashSet.Add returns false for a drive already in the set, so repeated full views
                // for a drive do not raise the count.
                IsFirstCall = _initSequence.ClusterViewDrives.Add(drv);
                if (IsFirstCall == true)
                {
                    _initSequence.FullClusterViewCount++;
                    if (_initSequence.FullClusterViewCount == _driveList.Count)
                    {
                        _initSequence.GotAllClusterViews = true;
                        _IsInitSequenceCompleted = _initSequence.IsInitSequenceCompleted();
                    }
                }
                OnNotifyBitmapComplete(drv, IsFirstCall);
                if (_IsInitSequenceCompleted == true) OnNotifyInitializationCompleted();
            }
        }

        /// <summary>
        /// Only forwards the notification; no drive state changes.
        /// </summary>
        private void OnReceivePrspBitmapUpdate(uint dwDriveSelector)
        {
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                OnNotifyBitmapUpdate(drv);
            }
        }

        /// <summary>
        /// Clears the drive's paused flag and notifies the caller; the run state is left as it was.
        /// </summary>
        private void OnReceiveSrspFinish(uint dwPartition)
        {
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwPartition);
                if (drv == null) return;

                drv.NotifySubActionFinalized();
                OnNotifySubActionFinalized(drv);
            }
        }

        private void OnReceiveSrspStartAction(uint dwDriveSelector, uint dwMessageId, MSG_DRIVE msgDrive)
        {
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                // Each start response id is mapped to a DefragStatus; the Drive keeps the
                // MSG_DRIVE that came with the response.
                drv.NotifyStartAction(TypeConverter.ResponseMessageToDefragStatus(dwMessageId), msgDrive);
                OnNotifyStartAction(drv);
            }
        }

        private void OnReceiveSrspPauseOn(uint dwDriveSelector)
        {
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                drv.NotifyPauseOn();
                OnNotifyPauseOn(drv);
            }
        }

        private void OnReceiveSrspPauseOff(uint dwDriveSelector)
        {
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                drv.NotifyPauseOff();
                OnNotifyPauseOff(drv);
            }
        }
        private void OnReceiveSrspStop(uint dwDriveSelector)
        {
            lock (_lock)
            {
                if (_driveList == null) return;
                var drv = _driveList.GetDriveByDefragSelector(dwDriveSelector);
                if (drv == null) return;

                drv.NotifyStop();
                OnNotifyStop(drv);
            }
        }

        // These are direct links from the network receive handlers
        private void OnReceiveMessage(object sender, Stream data)
        {
            data.Position = 0;
            data.Seek(0, SeekOrigin.Begin);

            var hdr = new MessageHeader();
            hdr.Deserialize(data);

            switch( hdr.dwMessageId)
            {
                case MessageCommands.MSG_SRSP_GET_SERVER_VERSION:
                     var smsgVersion = new MSG_VERSION();
                     smsgVersion.Deserialize(data);
                     OnReceiveSrspGetServerVersion(smsgVersion);
                     break;

                case MessageCommands.MSG_SRSP_DRIVE_LIST:
                     var slstDrives = new MSG_DRIVE_LIST();
                    slstDrives.Deserialize(data);
                     OnReceiveSrspDriveList(slstDrives);
                     break;

                case MessageCommands.MSG_SRSP_RUNNING_INFO:
                    var srisp = new MSG_RUNNING_INFO();
                    srisp.Deserialize(data);
                    // Header selectors are one higher than Drive selectors, so 1 is subtracted
                    // before the lookup. The same applies to every per-drive case below.
                    OnReceiveSrspRunningInfo(hdr.dwDriveSelector - 1, srisp);
                    break;

                case MessageCommands.MSG_SRSP_FINISH:
                    OnReceiveSrspFinish(hdr.dwDriveSelector - 1);
                    break;

                case MessageCommands.MSG_SRSP_START_ANALYSIS:
                case MessageCommands.MSG_SRSP_START_ANALYSIS_AND_CREATE_REPORT:
                case MessageCommands.MSG_SRSP_START_CHECKDISK:
                case MessageCommands.MSG_SRSP_DEFRAG_SELECTED_FILES:
                case MessageCommands.MSG_SRSP_START_OPTIMIZE:
                case MessageCommands.MSG_SRSP_START_OPTIMIZE_QUICK:
                case MessageCommands.MSG_SRSP_START_OPTIMIZE_COMPLETE:
                case MessageCommands.MSG_SRSP_START_OLD_SPACE:
                case MessageCommands.MSG_SRSP_START_OLD_COMPLETE_NAME:
                case MessageCommands.MSG_SRSP_START_OLD_COMPLETE_MODIFIED:
                case MessageCommands.MSG_SRSP_START_OLD_COMPLETE_ACCESS:
                case MessageCommands.MSG_SRSP_START_OLD_STEALTH:
                case MessageCommands.MSG_SRSP_START_SSD_TRIM:
                case MessageCommands.MSG_SRSP_START_WIPE_FREE_SPACE:
                case MessageCommands.MSG_SRSP_START_THIN_PROVISIONING_OPTIMIZATION:
                {
                    var msgDrive=new MSG_DRIVE();
                    msgDrive.Deserialize(data);
                    OnReceiveSrspStartAction(hdr.dwDriveSelector - 1, hdr.dwMessageId, msgDrive);
                }
                break;

                case MessageCommands.MSG_SRSP_PAUSE_ON:
                    OnReceiveSrspPauseOn(hdr.dwDriveSelector - 1);
                    break;

                case MessageCommands.MSG_SRSP_PAUSE_OFF:
                    OnReceiveSrspPauseOff(hdr.dwDriveSelector - 1);
                    break;

                case MessageCommands.MSG_SRSP_STOP:
                    OnReceiveSrspStop(hdr.dwDriveSelector - 1);
                    break;

                // The reply body is not read here; the caller only learns that new options have
                // arrived.
                case MessageCommands.MSG_SRSP_GET_DEFRAG_OPTIONS:
                    lock (_lock) OnNotifyNewDefragOptions();
                    break;

                case MessageCommands.MSG_SRSP_GET_JOB_LIST:
                    lock (_lock) OnNotifyNewJobList();
                    break;

                case MessageCommands.MSG_PRSP_BITMAP_COMPLETE:
                    OnReceivePrspBitmapComplete(hdr.dwDriveSelector - 1);
                    break;

                case MessageCommands.MSG_PRSP_BITMAP_UPDATE_LIST:
                    OnReceivePrspBitmapUpdate(hdr.dwDriveSelector - 1);
                    break;

            }
        }

        /// <summary>
        /// Transaction requests are rewound and otherwise left unanswered.
        /// </summary>
        private void OnReceiveTransactionRequest(object sender, TransactionData txn, Stream data)
        {
            data.Position = 0;
        }

        // These are notification that are spawned by the handlers above
        private void OnNotifyInitializationCompleted()
        {
            // Each wrapper calls its delegate synchronously on the thread that called it, passing
            // the constructor's sender.
            if(_onNotifyInitializationCompleted==null) return;
            _onNotifyInitializationCompleted(_onNotifySender);
        }
        private void OnNotifyConnectionLoss()
        {
            if (_onNotifyConnectionLoss == null)return;
            _onNotifyConnectionLoss(_onNotifySender);
        }

        private void OnNotifyNewDefragOptions()
        {
            if (_onNotifyNewDefragOptions == null) return;
            _onNotifyNewDefragOptions(_onNotifySender);
        }

        private void OnNotifyNewJobList()
        {
            if (_onNotifyNewJobList == null) return;
            _onNotifyNewJobList(_onNotifySender);
        }

        private void OnNotifyBitmapComplete(Drive drv, Boolean IsFirstCall)
        {
            if (_onNotifyBitmapComplete == null) return;
            _onNotifyBitmapComplete(_onNotifySender, drv, IsFirstCall);
        }

        private void OnNotifyBitmapUpdate(Drive drv)
        {
            if (_onNotifyBitmapUpdate == null) return;
            _onNotifyBitmapUpdate(_onNotifySender, drv);
        }

        private void OnNotifyNewDriveList()
        {
            if (_onNotifyNewDriveList == null) return;
            _onNotifyNewDriveList(_onNotifySender);
        }

        private void OnNotifyPauseOn(Drive drv)
        {
            if (_onNotifyPauseOn == null) return;
            _onNotifyPauseOn(_onNotifySender,drv);
        }

        private void OnNotifyPauseOff(Drive drv)
        {
            if (_onNotifyPauseOff == null) return;          
            _onNotifyPauseOff(_onNotifySender,drv);
        }

        private void OnNotifyStop(Drive drv)
        {
            if (_onNotifyStop == null) return;
            _onNotifyStop(_onNotifySender,drv);
        }
        private void OnNotifyStartAction(Drive drv)
        {
            if (_onNotifyStartAction == null) return;
            _onNotifyStartAction(_onNotifySender, drv);
        }
     
        private void OnNotifySubActionFinalized(Drive drv)
        {
            if (_onNotifySubActionFinalized == null) return;
            _onNotifySubActionFinalized(_onNotifySender,drv);
        }

        private void OnNotifyRunningInfo(Drive drv,Boolean IsFirstCall)
        {
            if (_onNotifyRunningInfo == null) return;
            _onNotifyRunningInfo(_onNotifySender,drv,IsFirstCall);
        }

        /// <summary>
        /// Passed straight on without taking _lock; the socket field and init state stay as they
        /// were until Disconnect or Connect is called.
        /// </summary>
        private void OnConnectionLoss(object sender)
        {
            OnNotifyConnectionLoss();
        }
    }
}
