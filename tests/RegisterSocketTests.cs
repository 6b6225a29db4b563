/*
 * Tests RegisterSocket against a TcpListener on loopback, using a port the system picks. The
 * constructor connects with three callbacks, for user frames, question frames and connection loss.
 * Each callback writes a line into _events, then the peer connection is accepted. Next waits up to
 * 5 s for one line. Frames are a uint type, a uint length and the body bytes, as PeerSends writes
 * them and UserFrameEachWay reads them. Check prefixes a line with "wrong sender " when a callback
 * gets a sender other than _socket.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;

using beldatec.Sockets;
using beldatec.Sockets.Protocol;
using Xunit;

namespace Tests
{
    public class RegisterSocketTests : IDisposable
    {
        private const int Timeout = 5000;
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly BlockingCollection<string> _events = new BlockingCollection<string>();
        private RegisterSocket _socket;
        private TcpClient _peer;

        public RegisterSocketTests()
        {
            _listener.Start();
            // Connect comes before AcceptTcpClient: the pending connection waits in the listener,
            // while calling Accept first would block for good.
            _socket = RegisterSocket.Connect("127.0.0.1", ((IPEndPoint)_listener.LocalEndpoint).Port,
                (s, data) => _events.Add(Check(s) + "user " + new StreamReader(data).ReadToEnd()),
                (s, txn, data) => _events.Add(Check(s) + "question " + (txn != null) + " " + new StreamReader(data).ReadToEnd()),
                s => _events.Add(Check(s) + "loss"));
            _peer = _listener.AcceptTcpClient();
        }

        public void Dispose()
        {
            _peer.Close();
            _listener.Stop();
        }

        private string Check(object sender) => sender == _socket ? "" : "wrong sender ";

        private string Next()
        {
            string e;
            // On timeout it returns "nothing", so a missing event fails an assertion instead of
            // hanging the test.
            return _events.TryTake(out e, Timeout) ? e : "nothing";
        }

        private void PeerSends(MESSAGE_TYPE type, string text)
        {
            var writer = new BinaryWriter(_peer.GetStream());
            writer.Write((uint)type);
            // text.Length equals the ASCII byte count written after it.
            writer.Write((uint)text.Length);
            writer.Write(System.Text.Encoding.ASCII.GetBytes(text));
        }

        [Fact]
        public void UserFrameEachWay()
        {
            Assert.True(_socket.Connected);
            var body = new MemoryStream(new byte[] { 1, 2, 3 });
            // The position is left at the end, yet the frame carries all 3 bytes, so SendMessage
            // sends the whole buffer.
            body.Position = 3;
            _socket.SendMessage(body);
            _peer.ReceiveTimeout = Timeout;
            var reader = new BinaryReader(_peer.GetStream());
            Assert.Equal((uint)MESSAGE_TYPE.MSGTYPE_USER, reader.ReadUInt32());
            Assert.Equal(3u, reader.ReadUInt32());
            Assert.Equal(new byte[] { 1, 2, 3 }, reader.ReadBytes(3));

            PeerSends(MESSAGE_TYPE.MSGTYPE_USER, "hello");
            Assert.Equal("user hello", Next());
        }

        [Fact]
        public void QuestionFrameGoesToTransactionHandler()
        {
            PeerSends(MESSAGE_TYPE.MSGTYPE_QUESTION, "why");
            // "True" means the question handler got a non-null transaction.
            Assert.Equal("question True why", Next());
        }

        [Fact]
        public void PeerCloseIsReportedOnce()
        {
            _peer.Close();
            Assert.Equal("loss", Next());
            Assert.False(_socket.Connected);
            // Sending after the loss must not raise a second loss event within 300 ms.
            _socket.SendMessage(new MemoryStream(new byte[1]));
            string e;
            Assert.False(_events.TryTake(out e, 300));
        }

        [Fact]
        public void DisconnectReportsNoLoss()
        {
            _socket.Disconnect();
            Assert.False(_socket.Connected);
            _peer.ReceiveTimeout = Timeout;
            // A read of 0 bytes shows the peer saw the connection closed.
            Assert.Equal(0, _peer.GetStream().Read(new byte[1], 0, 1));
            string e;
            Assert.False(_events.TryTake(out e, 300));
        }

        [Fact]
        public void ConnectReturnsNullWhenNothingListens()
        {
            var port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _listener.Stop();
            // The handlers can be null here because Connect fails and returns null instead of
            // throwing.
            Assert.Null(RegisterSocket.Connect("127.0.0.1", port, null, null, null));
        }
    }
}
