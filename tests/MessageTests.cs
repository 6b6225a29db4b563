/*
 * Tests the binary Serialize and Deserialize of the communication message classes. RoundTrip
 * writes a message, reads it into a new instance, requires the whole stream to be read, and
 * requires the copy to write the same bytes again. NewDrive builds drive fixtures. NewVersion
 * builds its message by deserializing raw fields it writes itself, and the getter test then checks
 * those values come back through the getters. A separate test alters the first byte and expects
 * Deserialize to throw.
 */
using System;
using System.IO;

using GALMEDEX.V23_0.CommunicationMessages;
using Xunit;

namespace Tests
{
    public class MessageTests
    {
        /// <summary>
        /// Serializes, reads back to the end of the stream, and checks that the copy writes the
        /// same bytes again.
        /// </summary>
        private static T RoundTrip<T>(Message msg) where T : Message, new()
        {
            var stream = new MemoryStream();
            msg.Serialize(stream);
            // Rewinding is needed; otherwise Deserialize would start at the end of what was just
            // written.
            stream.Position = 0;
            var back = new T();
            back.Deserialize(stream);
            // Position equal to Length means Deserialize read every byte written, no fewer.
            Assert.Equal(stream.Length, stream.Position);
            var again = new MemoryStream();
            back.Serialize(again);
            // Comparing the bytes of the second write catches a field that is read but written
            // back wrongly, or not written at all.
            Assert.Equal(stream.ToArray(), again.ToArray());
            return back;
        }

        internal static MSG_DRIVE NewDrive(char letter, string volumeName)
        {
            // The cluster count 123456789012 is larger than 2^32 (4294967296), so cutting it to 32
            // bits would show in the round trip.
            return new MSG_DRIVE
            {
                dwLetter = letter,
                cDosDriveLetter = letter,
                VolumeGUID = Guid.NewGuid(),
                VolumeName = volumeName,
                FileSystemName = "NTFS",
                bIsNonRotational = true,
                bIsSystemDrive = true,
                ullTotalNumberOfClusters = 123456789012,
                ullMFTZoneEnd = 42
            };
        }

        [Fact]
        public void MsgDrive_RoundTrip()
        {
            var drive = NewDrive('C', "System");
            var back = RoundTrip<MSG_DRIVE>(drive);
            Assert.Equal(drive.VolumeGUID, back.VolumeGUID);
            Assert.Equal("System", back.VolumeName);
            Assert.Equal("NTFS", back.FileSystemName);
            Assert.Equal('C', back.cDosDriveLetter);
            Assert.True(back.bIsNonRotational && back.bIsSystemDrive);
            // bIsThinProvisioned is never set, so it must come back false.
            Assert.False(back.bIsThinProvisioned);
            Assert.Equal(123456789012UL, back.ullTotalNumberOfClusters);
            Assert.Equal(42UL, back.ullMFTZoneEnd);
        }

        [Fact]
        public void MsgDrive_ThrowsOnAnotherVersionWord()
        {
            var stream = new MemoryStream();
            NewDrive('C', "").Serialize(stream);
            var bytes = stream.ToArray();
            // The first byte of the output is overwritten with 4. Any exception type from
            // Deserialize passes.
            bytes[0] = 4;
            Assert.ThrowsAny<Exception>(() => new MSG_DRIVE().Deserialize(new MemoryStream(bytes)));
        }

        [Fact]
        public void MsgDriveList_RoundTrip()
        {
            var list = new MSG_DRIVE_LIST { bIsMachineInBatteryMode = true };
            list.PartitionList.Add(NewDrive('C', "System"));
            // The second drive has an empty VolumeName, so an empty string must also survive
            // inside a list.
            list.PartitionList.Add(NewDrive('D', ""));
            var back = RoundTrip<MSG_DRIVE_LIST>(list);
            Assert.True(back.bIsMachineInBatteryMode);
            Assert.Equal(2, back.PartitionList.Count);
            Assert.Equal('D', back.PartitionList[1].cDosDriveLetter);
            // Each NewDrive call draws a new GUID, so the copy is checked against the original's
            // second entry.
            Assert.Equal(list.PartitionList[1].VolumeGUID, back.PartitionList[1].VolumeGUID);
        }

        [Fact]
        public void MsgRunningInfo_RoundTrip()
        {
            // 1UL << 40 is 1099511627776, above 32 bits. 1.5f is exact in binary, so Assert.Equal
            // can compare the floats directly.
            var info = new MSG_RUNNING_INFO
            {
                bState = DEFRAG_STATE.DEFRAG_STATE_ANALYSIS,
                bPercentDone = 37,
                fFileFragmentationPercent = 1.5f,
                ullMemoryConsumption = 1UL << 40,
                FileName = @"C:\Windows\notepad.exe",
                bCheckdiskError = true
            };
            var back = RoundTrip<MSG_RUNNING_INFO>(info);
            Assert.Equal(DEFRAG_STATE.DEFRAG_STATE_ANALYSIS, back.bState);
            Assert.Equal(37, back.bPercentDone);
            Assert.Equal(1.5f, back.fFileFragmentationPercent);
            Assert.Equal(1UL << 40, back.ullMemoryConsumption);
            Assert.Equal(@"C:\Windows\notepad.exe", back.FileName);
            Assert.True(back.bCheckdiskError);
        }

        /// <summary>
        /// Version 23.0.1234.5, compatible 22.1.65535.7, on OS 10.0.19045.
        /// </summary>
        internal static MSG_VERSION NewVersion()
        {
            // The writer lays down twelve uint values, then three ushort values and one byte. By
            // the assertions below, the third ushort lands in wSuiteMask and the byte lands in
            // wProductType.
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (uint v in new uint[] { 23, 0, 1234, 5, 22, 1, 65535, 7, 10, 0, 19045, 2 })
                writer.Write(v);
            writer.Write((ushort)1); writer.Write((ushort)2); writer.Write((ushort)3); writer.Write((byte)4);
            // The stream is rewound so Deserialize reads the bytes just written.
            stream.Position = 0;
            var msg = new MSG_VERSION();
            msg.Deserialize(stream);
            return msg;
        }

        [Fact]
        public void MsgVersion_GettersReturnWhatDeserializePacked()
        {
            // RoundTrip also requires that the message built from raw fields serializes again to
            // identical bytes.
            var back = RoundTrip<MSG_VERSION>(NewVersion());
            Assert.Equal(new uint[] { 23, 0, 1234, 5 }, new[] { back.GetAgentProductVersionMajor(), back.GetAgentProductVersionMinor(), back.GetAgentProductVersionBuild(), back.GetAgentProductVersionSubBuild() });
            Assert.Equal(new uint[] { 22, 1, 65535, 7 }, new[] { back.GetAgentCompatibleProductVersionMajor(), back.GetAgentCompatibleProductVersionMinor(), back.GetAgentCompatibleProductVersionBuild(), back.GetAgentCompatibleProductVersionSubBuild() });
            Assert.Equal(19045u, back.m_OsVersion.dwBuildNumber);
            Assert.Equal(3, back.m_OsVersion.wSuiteMask);
            Assert.Equal(4, back.m_OsVersion.wProductType);
        }
    }
}
