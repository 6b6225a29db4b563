/*
 * Tests the GALMEDEX Client end to end over a loopback socket, with the test class itself playing
 * the agent: it accepts the Client's connection on port 50300, reads each request frame, and
 * writes response frames in RegisterSocket's format. Each callback records a line in _events, and
 * Next takes those lines one at a time with a timeout, so the assertions check both which
 * callbacks ran and the order they ran in. Most tests begin from ConnectWithDrives, the state a
 * Client reaches after its drive list has arrived. xUnit creates a fresh instance, and so a fresh
 * Client, for each test, and Dispose stops the listener so the port is free for the next one.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;

using beldatec.Sockets.Protocol;
using GALMEDEX.V23_0.CommunicationMessages;
using GALMEDEX.V23_0.DefragSocketClient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Client against a scripted agent listening on 127.0.0.1:50300; each callback adds a line to
    /// _events.
    /// </summary>
    public class ClientTests : IDisposable
    {
        private const int Timeout = 5000;
        private readonly TcpListener _agent = new TcpListener(IPAddress.Loopback, 50300);
        /// <summary>
        /// Callbacks arrive asynchronously to the test thread, so they are queued here and taken
        /// with a timeout instead of being checked at once.
        /// </summary>
        private readonly BlockingCollection<string> _events = new BlockingCollection<string>();
        private readonly Client _client;
        private TcpClient _conn;
        private BinaryReader _reader;

        public ClientTests()
        {
            _client = new Client(this,
                s => _events.Add("init"),
                s => _events.Add("loss"),
                s => _events.Add("options"),
                s => _events.Add("jobs"),
                s => _events.Add("drives"),
                (s, d, first) => _events.Add("bitmap " + State(d) + " " + first),
                (s, d) => _events.Add("update " + State(d)),
                (s, d) => _events.Add("pause on " + State(d)),
                (s, d) => _events.Add("pause off " + State(d)),
                (s, d) => _events.Add("stop " + State(d)),
                (s, d) => _events.Add("start " + d.msgDrive.VolumeName),
                (s, d) => _events.Add("finish " + State(d)),
                (s, d, first) => _events.Add("info " + State(d) + " " + first));
        }

        public void Dispose()
        {
            _client.Disconnect();
            // Tests that never call Connect leave _conn null.
            _conn?.Close();
            _agent.Stop();
        }

        private static string State(Drive d) => d.msgDrive.cDosDriveLetter + " " + d.driveState.State + (d.driveState.Paused ? " paused" : "");

        private string Next()
        {
            string e;
            // A timeout yields "nothing" instead of throwing, so a missing callback shows up as a
            // plain mismatch in the assertion that expected it.
            return _events.TryTake(out e, Timeout) ? e : "nothing";
        }

        private void Connect()
        {
            _agent.Start();
            _client.Connect();
            // Blocks until the Client's connection arrives. The receive timeout makes Receive fail
            // rather than hang when the Client sends less than a test expects.
            _conn = _agent.AcceptTcpClient();
            _conn.ReceiveTimeout = Timeout;
            _reader = new BinaryReader(_conn.GetStream());
        }

        /// <summary>
        /// Reads the next request's frame and returns its header: id, param2, drive selector.
        /// </summary>
        private uint[] Receive()
        {
            Assert.Equal((uint)MESSAGE_TYPE.MSGTYPE_USER, _reader.ReadUInt32());
            // Twelve bytes is exactly three UInt32 header words, so this asserts that every
            // request the Client sends has no body.
            Assert.Equal(12u, _reader.ReadUInt32());
            return new[] { _reader.ReadUInt32(), _reader.ReadUInt32(), _reader.ReadUInt32() };
        }

        /// <summary>
        /// Builds the same frame RegisterSocket expects: the type, the length, then the header
        /// followed by the optional body.
        /// </summary>
        private void Send(uint id, uint selector, Message body = null)
        {
            var data = new MemoryStream();
            new MessageHeader { dwMessageId = id, dwDriveSelector = selector }.Serialize(data);
            body?.Serialize(data);
            var writer = new BinaryWriter(_conn.GetStream());
            writer.Write((uint)MESSAGE_TYPE.MSGTYPE_USER);
            writer.Write((uint)data.Length);
            writer.Write(data.ToArray());
        }

        /// <summary>
        /// Connects, takes the six requests, answers the version and a list of drives C (selector 3)
        /// and D (selector 4), and takes the 2240 request of each.
        /// </summary>
        private void ConnectWithDrives()
        {
            Connect();
            // The Client's six opening requests are read and discarded before anything is
            // answered.
            for (int i = 0; i < 6; i++) Receive();
            Send(MessageCommands.MSG_SRSP_GET_SERVER_VERSION, 0, MessageTests.NewVersion());
            var list = new MSG_DRIVE_LIST();
            list.PartitionList.Add(MessageTests.NewDrive('C', "System"));
            list.PartitionList.Add(MessageTests.NewDrive('D', "Data"));
            Send(MessageCommands.MSG_SRSP_DRIVE_LIST, 0, list);
            Assert.Equal("drives", Next());
            // For each listed drive the Client sends one request 2240 whose param2 is the drive's
            // defrag selector and whose header selector is one more: C gives 2 and 3, D gives 3
            // and 4.
            Assert.Equal(new uint[] { 2240, 2, 3 }, Receive());
            Assert.Equal(new uint[] { 2240, 3, 4 }, Receive());
        }

        private static MSG_RUNNING_INFO Info(byte state) => new MSG_RUNNING_INFO { bState = state };

        [Fact]
        public void Connect_ReturnsQuietlyWithoutAgent_ThenSendsTheSixRequestsAndCommands()
        {
            _client.Connect();
            // With no agent listening, Connect returns without throwing, and sends report false
            // instead of raising an error.
            Assert.False(_client.SendMessageToDefragAgent(MessageCommands.MSG_SREQ_START_ANALYSIS, 0, 3));

            Connect();
            // Once connected, the Client sends these six header-only requests in exactly this
            // order.
            Assert.Equal(new uint[] { 2050, 2052, 2204, 2200, 2220, 2061 }, Enumerable.Range(0, 6).Select(i => Receive()[0]));
            Assert.True(_client.SendMessageToDefragAgent(MessageCommands.MSG_SREQ_START_ANALYSIS, 7, 3));
            // The request id 2100 matches MSG_SREQ_START_ANALYSIS, and the param2 of 7 and the
            // selector of 3 pass through unchanged.
            Assert.Equal(new uint[] { 2100, 7, 3 }, Receive());
        }

        [Fact]
        public void VersionAndDriveList_AreKeptAndDrivesRequested()
        {
            ConnectWithDrives();
            Assert.Equal(1234u, _client._msgVersion.GetAgentProductVersionBuild());
            Assert.Equal(2, _client._driveList.Count);
            // Defrag selector 3 finds D, and DriveIndex is the drive's position in the list the
            // agent sent.
            Assert.Equal("Data", _client._driveList.GetDriveByDefragSelector(3).msgDrive.VolumeName);
            Assert.Equal(1, _client._driveList.GetDriveByIndex(1).DriveIndex);
        }

        [Fact]
        public void RunningInfo_SetsDriveStateAndFirstCall()
        {
            ConnectWithDrives();
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 3, Info(DEFRAG_STATE.DEFRAG_STATE_NONE | DEFRAG_STATE.DEFRAG_STATE_QUEUED_FLAG));
            // A queued NONE state shows as STARTING. The first flag is true only for the first
            // running info of each drive, which is why D's first one below is true again.
            Assert.Equal("info C STARTING True", Next());
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 3, Info(DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE));
            Assert.Equal("info C RUNNING False", Next());
            // Background monitoring is reported as STOPPED, the same as NONE.
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 3, Info(DEFRAG_STATE.DEFRAG_STATE_BACKGROUND_MONITORING));
            Assert.Equal("info C STOPPED False", Next());
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 4, Info(DEFRAG_STATE.DEFRAG_STATE_SSD_TRIM));
            Assert.Equal("info D RUNNING True", Next());
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 4, Info(DEFRAG_STATE.DEFRAG_STATE_NONE));
            Assert.Equal("info D STOPPED False", Next());
        }

        [Fact]
        public void StartAction_ReplacesMsgDrive()
        {
            ConnectWithDrives();
            // The start response carries a MSG_DRIVE, which replaces the drive's msgDrive
            // wholesale, volume name included.
            Send(MessageCommands.MSG_SRSP_START_OPTIMIZE, 3, MessageTests.NewDrive('C', "Renamed"));
            Assert.Equal("start Renamed", Next());
            Assert.Equal("Renamed", _client._driveList.GetDriveByIndex(0).msgDrive.VolumeName);
        }

        [Fact]
        public void FinishPauseAndStop_SetDriveState()
        {
            ConnectWithDrives();
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 3, Info(DEFRAG_STATE.DEFRAG_STATE_ANALYSIS));
            Assert.Equal("info C RUNNING True", Next());
            // Pause on and pause off toggle only Paused. Both finish and stop clear Paused, but
            // finish leaves the state at RUNNING while stop sets it to STOPPED.
            Send(MessageCommands.MSG_SRSP_PAUSE_ON, 3);
            Assert.Equal("pause on C RUNNING paused", Next());
            Send(MessageCommands.MSG_SRSP_PAUSE_OFF, 3);
            Assert.Equal("pause off C RUNNING", Next());
            Send(MessageCommands.MSG_SRSP_PAUSE_ON, 3);
            Send(MessageCommands.MSG_SRSP_FINISH, 3);
            Assert.Equal("pause on C RUNNING paused", Next());
            Assert.Equal("finish C RUNNING", Next());
            Send(MessageCommands.MSG_SRSP_PAUSE_ON, 3);
            Send(MessageCommands.MSG_SRSP_STOP, 3);
            Assert.Equal("pause on C RUNNING paused", Next());
            Assert.Equal("stop C STOPPED", Next());
        }

        [Fact]
        public void MessagesBeforeDriveListOrForUnknownDrive_AreDropped()
        {
            Connect();
            // These two responses arrive before any drive list exists and raise no callback.
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 3, Info(DEFRAG_STATE.DEFRAG_STATE_NONE));
            Send(MessageCommands.MSG_SRSP_PAUSE_ON, 3);
            for (int i = 0; i < 6; i++) Receive();
            Send(MessageCommands.MSG_SRSP_DRIVE_LIST, 0, new MSG_DRIVE_LIST { PartitionList = { MessageTests.NewDrive('C', "") } });
            Assert.Equal("drives", Next());
            // Takes the single 2240 request sent for C, the only drive in the list.
            Receive();
            foreach (uint id in new uint[] { 2066, 2068, 2069, 2071, 2241, 2243 })
                Send(id, 5);
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 0, Info(DEFRAG_STATE.DEFRAG_STATE_NONE));
            Send(MessageCommands.MSG_SRSP_START_ANALYSIS, 5, MessageTests.NewDrive('E', ""));
            Send(MessageCommands.MSG_SRSP_RUNNING_INFO, 3, Info(DEFRAG_STATE.DEFRAG_STATE_NONE));
            // C's first running info still reports first as true, because the one sent before the
            // drive list was dropped rather than counted.
            Assert.Equal("info C STOPPED True", Next());
        }

        [Theory]
        [InlineData(MessageCommands.MSG_SRSP_RUNNING_INFO, MessageCommands.MSG_PRSP_BITMAP_COMPLETE)]
        [InlineData(MessageCommands.MSG_PRSP_BITMAP_COMPLETE, MessageCommands.MSG_SRSP_RUNNING_INFO)]
        public void InitializationCompleted_FiresOnceEveryFirstResponseIsIn(uint firstKind, uint lastKind)
        {
            ConnectWithDrives();
            Func<uint, string> name = id => id == MessageCommands.MSG_SRSP_RUNNING_INFO ? "info" : "bitmap";
            // Each kind of response must reach both drives; C gets lastKind twice, and init fires
            // only after lastKind finally reaches D, whichever kind comes first.
            foreach (var response in new[] { Tuple.Create(firstKind, 3u), Tuple.Create(firstKind, 4u), Tuple.Create(lastKind, 3u), Tuple.Create(lastKind, 3u), Tuple.Create(lastKind, 4u) })
                Send(response.Item1, response.Item2, response.Item1 == MessageCommands.MSG_SRSP_RUNNING_INFO ? Info(DEFRAG_STATE.DEFRAG_STATE_NONE) : null);
            Assert.Equal(new[] { name(firstKind) + " C STOPPED True", name(firstKind) + " D STOPPED True", name(lastKind) + " C STOPPED True", name(lastKind) + " C STOPPED False", name(lastKind) + " D STOPPED True", "init" },
                Enumerable.Range(0, 6).Select(i => Next()));
        }

        [Fact]
        public void OptionsJobListAndClusterViews_ReachTheirCallbacks()
        {
            ConnectWithDrives();
            // Options and job list are sent with selector 0, while the two cluster-view responses
            // name drive D.
            Send(MessageCommands.MSG_SRSP_GET_DEFRAG_OPTIONS, 0);
            Send(MessageCommands.MSG_SRSP_GET_JOB_LIST, 0);
            Send(MessageCommands.MSG_PRSP_BITMAP_COMPLETE, 4);
            Send(MessageCommands.MSG_PRSP_BITMAP_UPDATE_LIST, 4);
            Assert.Equal(new[] { "options", "jobs", "bitmap D STOPPED True", "update D STOPPED" }, Enumerable.Range(0, 4).Select(i => Next()));
        }

        [Fact]
        public void ConnectionLoss_IsReported()
        {
            Connect();
            // Closing the agent's side of the connection is reported to the Client as a loss.
            _conn.Close();
            Assert.Equal("loss", Next());
        }

        [Fact]
        public void Disconnect_SendsDisconnectAndLaterSendsFail()
        {
            Connect();
            for (int i = 0; i < 6; i++) Receive();
            _client.Disconnect();
            // Disconnect first sends request 2025 with both other words zero and only then closes,
            // which is why the following read sees the end of the stream.
            Assert.Equal(new uint[] { 2025, 0, 0 }, Receive());
            Assert.Equal(0, _conn.GetStream().Read(new byte[1], 0, 1));
            Assert.False(_client.SendMessageToDefragAgent(MessageCommands.MSG_SREQ_GET_SERVER_VERSION, 0, 0));
            string e;
            // No loss callback follows a deliberate Disconnect, not even within a further 300 ms.
            Assert.False(_events.TryTake(out e, 300));
        }

        [Fact]
        public void TypeConverter_MapsStateBytesAndResponseIds()
        {
            DefragStatus status;
            bool queued;
            // The test asserts that the state byte 69 maps to DEFRAG_OPTIMIZE with the queued flag
            // set, and that the SSD optimizer state has no client status, giving false and NONE.
            Assert.True(TypeConverter.ToDefragClientType(69, out status, out queued));
            Assert.Equal(DefragStatus.DEFRAG_OPTIMIZE, status);
            Assert.True(queued);
            Assert.True(TypeConverter.ToDefragClientType(DEFRAG_STATE.DEFRAG_STATE_CHECKDISK, out status, out queued));
            Assert.Equal(DefragStatus.TOOLS_CHKDSK, status);
            Assert.False(queued);
            Assert.False(TypeConverter.ToDefragClientType(DEFRAG_STATE.DEFRAG_STATE_SSD_OPTIMIZER, out status, out queued));
            Assert.Equal(DefragStatus.NONE, status);

            Assert.Equal(DefragStatus.ANALYSIS, TypeConverter.ResponseMessageToDefragStatus(2104));
            Assert.Equal(DefragStatus.TOOLS_CHKDSK, TypeConverter.ResponseMessageToDefragStatus(2106));
            Assert.Equal(DefragStatus.TOOLS_THIN_PROVISIONING_OPTIMIZATION, TypeConverter.ResponseMessageToDefragStatus(2165));
            // 2100 is the start-analysis request id rather than a response id, so it maps to NONE.
            Assert.Equal(DefragStatus.NONE, TypeConverter.ResponseMessageToDefragStatus(2100));
        }
    }
}
