/*
 * Converts one drive's description to and from a fixed binary layout. The layout is a version
 * number, identity fields, thirteen flags, cluster and MFT geometry, and then the volume and
 * file-system names. Serialize and Deserialize must handle the fields in the same order and
 * widths, because nothing in the stream marks where one field ends. Deserialize throws when the
 * leading version differs from Version. Each name is sent as a byte count that includes a
 * terminator, with both counts placed ahead of both names, followed by the UTF-16 characters and a
 * null character.
 */
using System;
using System.Text;
using System.IO;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region MSG_Drive
	/// <summary>
	/// General informations about a single drive
	/// </summary>
	public class MSG_DRIVE : Message
	{
		#region Members
		/// <summary>
		/// Written as the first uint32 and compared on read, so sender and reader must carry the
		/// same value or Deserialize rejects the message.
		/// </summary>
		public const UInt32 Version = 5;

		public Guid VolumeGUID = Guid.Empty;
		public byte bType = 0; // One of: HD=0, FD=1, CDROM=2 or CDR=3
		public byte bDefragState = 0; // One of: Notdefragmentable=0, Defragmentable=1, Busy=2, Finished=3 or Undefragmentable=4
		public UInt32 dwLetter; //!< index inside the vector of all drives
		public UInt32 dwVolumeSerialNumber = 0x0;
		public string VolumeName = string.Empty;
		public string FileSystemName = string.Empty;
		/// <summary>
		/// Sent as a 32-bit value, but Deserialize keeps only its low 8 bits.
		/// </summary>
		public char cDosDriveLetter = '\0';
		public bool bIsVolumeSnapshotted = false;
		public bool bIsNonRotational = false;
		public bool bIsThinProvisioned = false;
		public bool bIsTRIMSupported = false;
		public bool bIsExternalDrive = false;
		public bool bHasForeignShadowCopyContainers = false;
		public bool bIsControllerInIdeMode = false;
		public bool bIsKnownBadControllerDriverCombination = false;
		public bool bIsSystemDrive = false;
		public bool bAreDefragmentationZonesEnabled = false;
		public bool bIsRecurringDefragmentationEnabled = false;
		public bool bIsRecurringSSDTrimEnabled = false;
		public bool bIsRecurringThinProvisioningOptimizationEnabled = false;
		public UInt32 dwMaximumComponentLength;
		public UInt32 dwFileSystemFlags;
		public UInt32 dwSectorsPerCluster;
		public UInt32 dwBytesPerSector;
		public UInt64 ullNumberOfFreeClusters;
		public UInt64 ullTotalNumberOfClusters;
		public UInt32 ulBytesPerMFTRecord;
		public UInt32 ulClustersPerMFTRecord;
		public UInt64 ullMFTLength;
		public UInt64 ullMFTStart;
		public UInt64 ullMFTMirrorStart;
		public UInt64 ullMFTZoneStart;
		public UInt64 ullMFTZoneEnd;
		#endregion Members

		#region Methods
		public override void Serialize(Stream outputStream)
		{
			// Unicode encoding makes each char two bytes, which matches the (Length + 1) * 2 byte
			// counts below. The writer is not disposed, because disposing a BinaryWriter closes
			// the stream, and MSG_DRIVE_LIST keeps writing to it.
			BinaryWriter writer = new BinaryWriter(outputStream, System.Text.Encoding.Unicode);

			writer.Write(Version);

			writer.Write(dwLetter);
			writer.Write(bType);
			writer.Write(bDefragState);
			writer.Write(dwVolumeSerialNumber);
			writer.Write((uint)cDosDriveLetter);
			writer.Write(VolumeGUID.ToByteArray());
			// Each flag takes a full uint32 of 0 or 1, and the reader treats only exactly 1 as
			// true.
			writer.Write((uint)(bIsVolumeSnapshotted ? 1 : 0));
			writer.Write((uint)(bIsNonRotational ? 1 : 0));
			writer.Write((uint)(bIsThinProvisioned ? 1 : 0));
			writer.Write((uint)(bIsTRIMSupported ? 1 : 0));
			writer.Write((uint)(bIsExternalDrive ? 1 : 0));
			writer.Write((uint)(bHasForeignShadowCopyContainers ? 1 : 0));
			writer.Write((uint)(bIsControllerInIdeMode ? 1 : 0));
			writer.Write((uint)(bIsKnownBadControllerDriverCombination ? 1 : 0));
			writer.Write((uint)(bIsSystemDrive ? 1 : 0));
			writer.Write((uint)(bAreDefragmentationZonesEnabled ? 1 : 0));
			writer.Write((uint)(bIsRecurringDefragmentationEnabled ? 1 : 0));
			writer.Write((uint)(bIsRecurringSSDTrimEnabled ? 1 : 0));
			writer.Write((uint)(bIsRecurringThinProvisioningOptimizationEnabled ? 1 : 0));
			writer.Write(dwMaximumComponentLength);
			writer.Write(dwFileSystemFlags);
			writer.Write(dwSectorsPerCluster);
			writer.Write(dwBytesPerSector);
			writer.Write(ullNumberOfFreeClusters);
			writer.Write(ullTotalNumberOfClusters);
			writer.Write(ulBytesPerMFTRecord);
			writer.Write(ulClustersPerMFTRecord);
			writer.Write(ullMFTLength);
			writer.Write(ullMFTStart);
			writer.Write(ullMFTMirrorStart);
			writer.Write(ullMFTZoneStart);
			writer.Write(ullMFTZoneEnd);
			// Byte length including the terminator; for example, "Data" gives (4 + 1) * 2 = 10.
			// Both counts come before both strings, so the reader must read both counts first.
			writer.Write((VolumeName.Length + 1) * 2);
			writer.Write((FileSystemName.Length + 1) * 2);
			// An empty name writes no characters, only the terminator, so its count is 2, never 0.
			if (0 != VolumeName.Length)
			{
				Char[] ca = VolumeName.ToCharArray();
				writer.Write(ca);
			}
			writer.Write('\0');
			if (0 != FileSystemName.Length)
			{
				Char[] ca = FileSystemName.ToCharArray();
				writer.Write(ca);
			}
			writer.Write('\0');
		}

		public override void Deserialize(Stream inputStream)
		{
			BinaryReader reader = new BinaryReader(inputStream, System.Text.Encoding.Unicode);
			// dwVersion is reused as scratch for every uint32 read below, and the starting value
			// is overwritten at once.
			UInt32 dwVersion = 123456;

			dwVersion = reader.ReadUInt32();

			// Only the version has been read at this point, so a mismatch throws before any field
			// of this object changes.
			if (Version != dwVersion)
				throw new System.Exception();
			dwLetter = reader.ReadUInt32();
			bType = reader.ReadByte();
			bDefragState = reader.ReadByte();
			dwVolumeSerialNumber = reader.ReadUInt32();
			dwVersion = reader.ReadUInt32();
			// Keeps the low byte only: 'C' (0x43) round-trips, but a code point above 0xFF does
			// not.
			cDosDriveLetter = (char)(dwVersion & 0x000000ff);
			// Read through Helper directly from the stream, at the position where Serialize wrote
			// the 16 bytes of Guid.ToByteArray.
			VolumeGUID = Helper.DeserializeGuid(inputStream);

			dwVersion = reader.ReadUInt32();
			// Any value other than 1, such as 2, reads as false.
			bIsVolumeSnapshotted = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsNonRotational = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsThinProvisioned = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsTRIMSupported = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsExternalDrive = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bHasForeignShadowCopyContainers = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsControllerInIdeMode = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsKnownBadControllerDriverCombination = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsSystemDrive = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bAreDefragmentationZonesEnabled = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsRecurringDefragmentationEnabled = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsRecurringSSDTrimEnabled = (1 == dwVersion);
			dwVersion = reader.ReadUInt32();
			bIsRecurringThinProvisioningOptimizationEnabled = (1 == dwVersion);
			dwMaximumComponentLength = reader.ReadUInt32();
			dwFileSystemFlags = reader.ReadUInt32();
			dwSectorsPerCluster = reader.ReadUInt32();
			dwBytesPerSector = reader.ReadUInt32();
			ullNumberOfFreeClusters = reader.ReadUInt64();
			ullTotalNumberOfClusters = reader.ReadUInt64();
			ulBytesPerMFTRecord = reader.ReadUInt32();
			ulClustersPerMFTRecord = reader.ReadUInt32();
			ullMFTLength = reader.ReadUInt64();
			ullMFTStart = reader.ReadUInt64();
			ullMFTMirrorStart = reader.ReadUInt64();
			ullMFTZoneStart = reader.ReadUInt64();
			ullMFTZoneEnd = reader.ReadUInt64();

			int volumenameLength = reader.ReadInt32();
			int filesystemnameLength = reader.ReadInt32();
			if (volumenameLength != 0)
			{
				// Turns the byte count into characters minus the terminator: 10 gives 4
				// characters, and ReadChar then consumes the null. A count of 2 reads an empty
				// name.
				char[] arr = reader.ReadChars((volumenameLength / 2) - 1);
				VolumeName = new string(arr);
				reader.ReadChar();
			}
			else
			{
				// A count of 0 reads no terminator at all, unlike the count of 2 that Serialize
				// writes for an empty name.
				VolumeName = String.Empty;
			}
			if (filesystemnameLength != 0)
			{
				char[] arr = reader.ReadChars((filesystemnameLength / 2) - 1);
				FileSystemName = new string(arr);
				reader.ReadChar();
			}
			else
			{
				FileSystemName = String.Empty;
			}
		}
		#endregion Methods
	}
	#endregion MSG_Drive
}
