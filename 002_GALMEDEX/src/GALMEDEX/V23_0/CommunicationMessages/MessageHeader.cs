using System;
using System.IO;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region MessageHeader
	/// <summary>
	/// Leads every message: the command, a parameter and the 1-based drive selector. The body, if
	/// any, follows on the same stream.
	/// </summary>
	public class MessageHeader : Message
	{
		public UInt32 dwMessageId;
		public UInt32 dwParam2;
		public UInt32 dwDriveSelector;

		public override void Serialize(Stream outputStream)
		{
			BinaryWriter writer = new BinaryWriter(outputStream);

			writer.Write(dwMessageId);
			writer.Write(dwParam2);
			writer.Write(dwDriveSelector);
		}

		public override void Deserialize(Stream inputStream)
		{
			BinaryReader reader = new BinaryReader(inputStream);

			dwMessageId = reader.ReadUInt32();
			dwParam2 = reader.ReadUInt32();
			dwDriveSelector = reader.ReadUInt32();
		}
	}
	#endregion MessageHeader
}
