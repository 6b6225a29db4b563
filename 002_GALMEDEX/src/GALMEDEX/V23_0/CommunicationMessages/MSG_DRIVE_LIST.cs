/*
 * Sends the machine's battery flag and a counted list of drives. Each drive is written and read
 * through its own Serialize and Deserialize on the same stream, and each one carries its own
 * version header.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region MSG_DriveList
	/// <summary>
	/// List of all drivesglobal information
	/// </summary>
	public class MSG_DRIVE_LIST : Message
	{
		public bool bIsMachineInBatteryMode = false;

		public List<MSG_DRIVE> PartitionList = new List<MSG_DRIVE>();

		public override void Serialize(Stream outputStream)
		{
			BinaryWriter writer = new BinaryWriter(outputStream);
			
			writer.Write((uint)(bIsMachineInBatteryMode ? 1 : 0));
			// Int32 count, which the reader uses to know how many drive records follow.
			writer.Write(PartitionList.Count);

			foreach (MSG_DRIVE m in PartitionList)
			{
				m.Serialize(outputStream);
			}
		}

		public override void Deserialize(Stream inputStream)
		{
			BinaryReader reader = new BinaryReader(inputStream);
			UInt32 dwValue = reader.ReadUInt32();
			bIsMachineInBatteryMode = (1 == dwValue);
			int entries = reader.ReadInt32();
			// Clearing makes a repeated Deserialize replace the list. If a drive fails its version
			// check, the exception leaves the drives read so far in the list.
			PartitionList.Clear();

			for (int count = 0; count < entries; ++count)
			{
				MSG_DRIVE m = new MSG_DRIVE();
				m.Deserialize(inputStream);
				PartitionList.Add(m);
			}
		}
	}
	#endregion MSG_DRIVE_LIST
}
