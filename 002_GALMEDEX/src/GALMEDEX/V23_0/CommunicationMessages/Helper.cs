using System;
using System.IO;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region Helper
	public static class Helper
	{
		/// <summary>
		/// Reads the 16 bytes of Guid.ToByteArray() straight from the stream.
		/// </summary>
		public static Guid DeserializeGuid(Stream inputStream)
		{
			byte[] bytes = new byte[16];
			int read = 0;
			while (read < bytes.Length)
			{
				int n = inputStream.Read(bytes, read, bytes.Length - read);
				if (n == 0)
					throw new EndOfStreamException();
				read += n;
			}
			return new Guid(bytes);
		}
	}
	#endregion Helper
}
