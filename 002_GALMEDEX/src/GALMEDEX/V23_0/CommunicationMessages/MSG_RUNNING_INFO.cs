/*
 * Carries a progress snapshot of a running operation, made of counters, loads, the current file
 * name and a checkdisk flag, in a fixed binary order. Unlike MSG_DRIVE it has no version header,
 * so both sides must agree on the exact field order and widths.
 */
using System;
using System.Text;
using System.IO;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region MSG_Running_Info
	/// <summary>
	/// Return values of state, percentdone, filename, etc.
	/// </summary>
	public class MSG_RUNNING_INFO : Message
	{
		#region Members
		public byte bState;
		public byte bPercentDone;
		public UInt32 dwEstimatedRemainingSeconds;
		public UInt64 ullFiles;
		public UInt64 ullDirectories;
		public UInt64 ullTotalFileSystemEntries;
		public UInt64 ullFragmentedFiles;
		public UInt64 ullDefragmentedFiles;
		public UInt64 ullMovedFiles;
		public UInt64 ullMovedBytes;
		public float fFileFragmentationPercent;
		public UInt64 ullClustersInFragments;
		public UInt64 ullFreeSpaceFragments;
		public byte bTotalIoLoad;
		public byte bDefragIoLoad;
		public byte bTotalCpuLoad;
		public byte bDefragCpuLoad;
		public UInt64 ullMemoryConsumption;
		public string FileName = string.Empty;
		public bool bCheckdiskError;
		#endregion Members

		#region Methods
		public override void Serialize(Stream outputStream)
		{
			// Unicode encoding writes FileName as two-byte UTF-16 units, matching the (Length + 1)
			// * 2 count.
			BinaryWriter writer = new BinaryWriter(outputStream, System.Text.Encoding.Unicode);

			writer.Write(bState);
			writer.Write(bPercentDone);
			writer.Write(dwEstimatedRemainingSeconds);
			writer.Write(ullFiles);
			writer.Write(ullDirectories);
			writer.Write(ullTotalFileSystemEntries);
			writer.Write(ullFragmentedFiles);
			writer.Write(ullDefragmentedFiles);
			writer.Write(ullMovedFiles);
			writer.Write(ullMovedBytes);
			// A 4-byte float, read back with ReadSingle.
			writer.Write(fFileFragmentationPercent);
			writer.Write(ullClustersInFragments);
			writer.Write(ullFreeSpaceFragments);
			writer.Write(bTotalIoLoad);
			writer.Write(bDefragIoLoad);
			writer.Write(bTotalCpuLoad);
			writer.Write(bDefragCpuLoad);
			writer.Write(ullMemoryConsumption);
			// Byte count including the terminator: "a.txt" gives (5 + 1) * 2 = 12, and an empty
			// name gives 2.
			writer.Write((FileName.Length + 1) * 2);
			if (0 != FileName.Length)
			{
				Char[] ca = FileName.ToCharArray();
				writer.Write(ca);
			}
			writer.Write('\0');

			// Written after the name, so the reader must consume the name and its terminator
			// before it reaches this flag.
			writer.Write((uint)(bCheckdiskError ? 1 : 0));
		}

		public override void Deserialize(Stream inputStream)
		{
			BinaryReader reader = new BinaryReader(inputStream, System.Text.Encoding.Unicode);

			bState = reader.ReadByte();
			bPercentDone = reader.ReadByte();
			dwEstimatedRemainingSeconds = reader.ReadUInt32();
			ullFiles = reader.ReadUInt64();
			ullDirectories = reader.ReadUInt64();
			ullTotalFileSystemEntries = reader.ReadUInt64();
			ullFragmentedFiles = reader.ReadUInt64();
			ullDefragmentedFiles = reader.ReadUInt64();
			ullMovedFiles = reader.ReadUInt64();
			ullMovedBytes = reader.ReadUInt64();
			fFileFragmentationPercent = reader.ReadSingle();
			ullClustersInFragments = reader.ReadUInt64();
			ullFreeSpaceFragments = reader.ReadUInt64();
			bTotalIoLoad = reader.ReadByte();
			bDefragIoLoad = reader.ReadByte();
			bTotalCpuLoad = reader.ReadByte();
			bDefragCpuLoad = reader.ReadByte();
			ullMemoryConsumption = reader.ReadUInt64();
			// Converts bytes to characters minus the terminator: 12 gives 5 characters, and
			// ReadChar then consumes the null. A count of 0 skips reading any terminator.
			int size = reader.ReadInt32();
			if (size != 0)
			{
				char[] arr = reader.ReadChars((size / 2) - 1);
				FileName = new string(arr);
				reader.ReadChar();
			}
			else
			{
				FileName = String.Empty;
			}
			// Only exactly 1 means true; any other value reads as false.
			UInt32 dwValue = reader.ReadUInt32();
			bCheckdiskError = (1 == dwValue);
		}
		#endregion Methods
	}
	#endregion MSG_Running_Info
}
