using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

using beldatec.Sockets.Protocol;

namespace beldatec.Sockets
{
	public delegate void DelegateReceiveMessage(object sender, Stream data);
	public delegate void DelegateReceiveTransactionRequest(object sender, TransactionData txn, Stream data);
	public delegate void DelegateConnectionLoss(object sender);

	/// <summary>
	/// TCP client that sends and receives frames: the MESSAGE_TYPE as UInt32, the body's length as
	/// UInt32, the body. A background thread hands each received frame to its handler, with this
	/// socket as the sender.
	/// </summary>
	public class RegisterSocket
	{
		private readonly TcpClient _client;
		private readonly NetworkStream _stream;
		private readonly Object _sendLock = new Object();
		private readonly DelegateReceiveMessage _onReceiveMessage;
		private readonly DelegateReceiveTransactionRequest _onReceiveTransactionRequest;
		private readonly DelegateConnectionLoss _onConnectionLoss;
		private int _closed = 0;

		private RegisterSocket(TcpClient client, DelegateReceiveMessage onReceiveMessage, DelegateReceiveTransactionRequest onReceiveTransactionRequest, DelegateConnectionLoss onConnectionLoss)
		{
			_client = client;
			_stream = client.GetStream();
			_onReceiveMessage = onReceiveMessage;
			_onReceiveTransactionRequest = onReceiveTransactionRequest;
			_onConnectionLoss = onConnectionLoss;
		}

		/// <summary>
		/// Returns the connected socket with its reader running, or null when no connection can be
		/// made.
		/// </summary>
		public static RegisterSocket Connect(string host, int port, DelegateReceiveMessage onReceiveMessage, DelegateReceiveTransactionRequest onReceiveTransactionRequest, DelegateConnectionLoss onConnectionLoss)
		{
			TcpClient client = new TcpClient();
			try
			{
				client.Connect(host, port);
			}
			catch (SocketException)
			{
				client.Close();
				return null;
			}

			RegisterSocket socket = new RegisterSocket(client, onReceiveMessage, onReceiveTransactionRequest, onConnectionLoss);
			Thread reader = new Thread(socket.ReadFrames);
			reader.IsBackground = true;
			reader.Start();
			return socket;
		}

		public bool Connected
		{
			get { return _closed == 0 && _client.Connected; }
		}

		/// <summary>
		/// Sends the stream's whole content, from its start, as one MSGTYPE_USER frame.
		/// </summary>
		public void SendMessage(Stream data)
		{
			MemoryStream body = new MemoryStream();
			data.Position = 0;
			data.CopyTo(body);

			MemoryStream frame = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(frame);
			writer.Write((UInt32)MESSAGE_TYPE.MSGTYPE_USER);
			writer.Write((UInt32)body.Length);
			writer.Write(body.ToArray());

			try
			{
				lock (_sendLock)
				{
					_stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
				}
			}
			catch (IOException)
			{
				Lost();
			}
			catch (ObjectDisposedException)
			{
				Lost();
			}
		}

		/// <summary>
		/// Closes the connection without reporting a loss.
		/// </summary>
		public void Disconnect()
		{
			if (Interlocked.Exchange(ref _closed, 1) != 0) return;
			_client.Close();
		}

		private void ReadFrames()
		{
			BinaryReader reader = new BinaryReader(_stream);
			try
			{
				while (true)
				{
					MESSAGE_TYPE type = (MESSAGE_TYPE)reader.ReadUInt32();
					int length = (int)reader.ReadUInt32();
					byte[] body = reader.ReadBytes(length);
					if (body.Length != length) throw new EndOfStreamException();

					if (type == MESSAGE_TYPE.MSGTYPE_USER)
						_onReceiveMessage(this, new MemoryStream(body));
					else if (type == MESSAGE_TYPE.MSGTYPE_QUESTION)
						_onReceiveTransactionRequest(this, new TransactionData(), new MemoryStream(body));
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			Lost();
		}

		/// <summary>
		/// Closes the connection and reports the loss once, unless Disconnect closed it first.
		/// </summary>
		private void Lost()
		{
			if (Interlocked.Exchange(ref _closed, 1) != 0) return;
			_client.Close();
			_onConnectionLoss(this);
		}
	}
}
