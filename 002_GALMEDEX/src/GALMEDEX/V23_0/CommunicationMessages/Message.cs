using System.IO;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region Message
	/// <summary>
	/// Base of all messages: each one writes and reads its own fields on a stream.
	/// </summary>
	public abstract class Message
	{
		public abstract void Serialize(Stream outputStream);

		public abstract void Deserialize(Stream inputStream);
	}
	#endregion Message
}
