// Stand-in for the defragmentation agent, a server that isn't rebuilt here. It listens on
// 127.0.0.1:50300, speaks RegisterSocket's framing and answers each request GALMEDEX's Client sends
// with the response the Client handles, written with the library's own message classes. It
// defragments nothing: its drives are this machine's fixed, ready drives, and every action it is
// asked to start runs to its finish at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

using beldatec;
using beldatec.Sockets.Protocol;
using GALMEDEX.V23_0.CommunicationMessages;

namespace DefragAgent
{
    class Program
    {
        private const int DEFRAG_AGENT_PORT = 50300;
        /// <summary>
        /// Every drive is reported with these two fixed sizes, which make 4096-byte clusters
        /// whatever the disk's real geometry, so the cluster counts below are the drive's byte
        /// totals divided by 4096.
        /// </summary>
        private const uint BYTES_PER_SECTOR = 512;
        private const uint SECTORS_PER_CLUSTER = 8;

        /// <summary>
        /// The start requests and the state their running info reports; each response id is the
        /// request + 1.
        /// </summary>
        private static readonly Dictionary<uint, byte> StartStates = new Dictionary<uint, byte>
        {
            { MessageCommands.MSG_SREQ_START_ANALYSIS, DEFRAG_STATE.DEFRAG_STATE_ANALYSIS },
            { MessageCommands.MSG_SREQ_START_ANALYSIS_AND_CREATE_REPORT, DEFRAG_STATE.DEFRAG_STATE_ANALYSIS },
            { MessageCommands.MSG_SREQ_START_CHECKDISK, DEFRAG_STATE.DEFRAG_STATE_CHECKDISK },
            { MessageCommands.MSG_SREQ_DEFRAG_SELECTED_FILES, DEFRAG_STATE.DEFRAG_STATE_SELECTED_FILES },
            { MessageCommands.MSG_SREQ_START_OPTIMIZE, DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE },
            { MessageCommands.MSG_SREQ_START_OPTIMIZE_QUICK, DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE_QUICK },
            { MessageCommands.MSG_SREQ_START_OPTIMIZE_COMPLETE, DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE_COMPLETE },
            { MessageCommands.MSG_SREQ_START_OLD_SPACE, DEFRAG_STATE.DEFRAG_STATE_OLD_SPACE },
            { MessageCommands.MSG_SREQ_START_OLD_COMPLETE_NAME, DEFRAG_STATE.DEFRAG_STATE_OLD_COMPLETE_NAME },
            { MessageCommands.MSG_SREQ_START_OLD_COMPLETE_MODIFIED, DEFRAG_STATE.DEFRAG_STATE_OLD_COMPLETE_MODIFIED },
            { MessageCommands.MSG_SREQ_START_OLD_COMPLETE_ACCESS, DEFRAG_STATE.DEFRAG_STATE_OLD_COMPLETE_ACCESS },
            { MessageCommands.MSG_SREQ_START_OLD_STEALTH, DEFRAG_STATE.DEFRAG_STATE_OLD_STEALTH },
            { MessageCommands.MSG_SREQ_START_SSD_TRIM, DEFRAG_STATE.DEFRAG_STATE_SSD_TRIM },
            { MessageCommands.MSG_SREQ_START_WIPE_FREE_SPACE, DEFRAG_STATE.DEFRAG_STATE_WIPE_FREE_SPACE },
            { MessageCommands.MSG_SREQ_START_THIN_PROVISIONING_OPTIMIZATION, DEFRAG_STATE.DEFRAG_STATE_THIN_PROVISIONING_OPTIMIZATION }
        };

        /// <summary>
        /// The agent's own version, and the OS numbers of the machine it runs on.
        /// </summary>
        private class AgentVersion : MSG_VERSION
        {
            public AgentVersion()
            {
                m_vtAgentProductVersion.dwTagH = Vertag.MAKE_VERSION_TAG_H(23, 0, 1);
                m_vtAgentProductVersion.dwTagL = Vertag.MAKE_VERSION_TAG_L(0);
                m_vtAgentCompatibleProductVersion = m_vtAgentProductVersion;
                Version os = Environment.OSVersion.Version;
                m_OsVersion.dwMajorVersion = (uint)os.Major;
                m_OsVersion.dwMinorVersion = (uint)os.Minor;
                m_OsVersion.dwBuildNumber = (uint)os.Build;
                m_OsVersion.dwPlatformId = (uint)Environment.OSVersion.Platform;
            }
        }

        static void Main()
        {
            var listener = new TcpListener(IPAddress.Loopback, DEFRAG_AGENT_PORT);
            listener.Start();
            Console.WriteLine("Defragmentation agent stand-in listening on 127.0.0.1:" + DEFRAG_AGENT_PORT);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Serve(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Answers the requests of one connection until the client disconnects or goes away.
        /// </summary>
        private static void Serve(Stream stream)
        {
            var reader = new BinaryReader(stream);
            var drives = new List<MSG_DRIVE>();
            var paused = new HashSet<uint>();
            while (true)
            {
                reader.ReadUInt32();
                var body = new MemoryStream(reader.ReadBytes((int)reader.ReadUInt32()));
                var hdr = new MessageHeader();
                hdr.Deserialize(body);
                MSG_DRIVE drive = drives.Find(d => d.dwLetter - 'A' + 1 == hdr.dwDriveSelector);
                byte state;

                switch (hdr.dwMessageId)
                {
                    case MessageCommands.MSG_SREQ_DISCONNECT:
                        return;

                    case MessageCommands.MSG_SREQ_GET_SERVER_VERSION:
                        Send(stream, MessageCommands.MSG_SRSP_GET_SERVER_VERSION, hdr, new AgentVersion());
                        break;

                    case MessageCommands.MSG_SREQ_GET_DRIVE_LIST:
                        var list = ReadDriveList();
                        drives = list.PartitionList;
                        Send(stream, MessageCommands.MSG_SRSP_DRIVE_LIST, hdr, list);
                        break;

                    case MessageCommands.MSG_PREQ_BITMAP_COMPLETE:
                        if (drive == null) break;
                        Send(stream, MessageCommands.MSG_SRSP_RUNNING_INFO, hdr, new MSG_RUNNING_INFO());
                        Send(stream, MessageCommands.MSG_PRSP_BITMAP_COMPLETE, hdr, null);
                        break;

                    case MessageCommands.MSG_SREQ_GET_DEFRAG_OPTIONS:
                        Send(stream, MessageCommands.MSG_SRSP_GET_DEFRAG_OPTIONS, hdr, null);
                        break;

                    case MessageCommands.MSG_SREQ_GET_JOB_LIST:
                        Send(stream, MessageCommands.MSG_SRSP_GET_JOB_LIST, hdr, null);
                        break;

                    case MessageCommands.MSG_SREQ_PAUSE:
                        if (drive == null) break;
                        if (paused.Add(hdr.dwDriveSelector))
                            Send(stream, MessageCommands.MSG_SRSP_PAUSE_ON, hdr, null);
                        else
                        {
                            paused.Remove(hdr.dwDriveSelector);
                            Send(stream, MessageCommands.MSG_SRSP_PAUSE_OFF, hdr, null);
                        }
                        break;

                    case MessageCommands.MSG_SREQ_STOP:
                        if (drive == null) break;
                        Send(stream, MessageCommands.MSG_SRSP_STOP, hdr, null);
                        break;

                    default:
                        if (drive == null || !StartStates.TryGetValue(hdr.dwMessageId, out state)) break;
                        Send(stream, hdr.dwMessageId + 1, hdr, drive);
                        Send(stream, MessageCommands.MSG_SRSP_RUNNING_INFO, hdr, new MSG_RUNNING_INFO() { bState = state });
                        Send(stream, MessageCommands.MSG_SRSP_FINISH, hdr, null);
                        Send(stream, MessageCommands.MSG_SRSP_RUNNING_INFO, hdr, new MSG_RUNNING_INFO());
                        break;
                }
            }
        }

        /// <summary>
        /// This machine's fixed, ready drives, lettered C, D, ... in the order DriveInfo gives them.
        /// </summary>
        private static MSG_DRIVE_LIST ReadDriveList()
        {
            var list = new MSG_DRIVE_LIST();
            foreach (DriveInfo info in DriveInfo.GetDrives())
            {
                if (info.DriveType != DriveType.Fixed || !info.IsReady) continue;
                // Letters are counted up from C in list order and are not taken from info.Name, so
                // they need not match the drive names the machine itself uses.
                char letter = (char)('C' + list.PartitionList.Count);
                list.PartitionList.Add(new MSG_DRIVE()
                {
                    dwLetter = letter,
                    cDosDriveLetter = letter,
                    VolumeName = info.VolumeLabel,
                    FileSystemName = info.DriveFormat,
                    dwBytesPerSector = BYTES_PER_SECTOR,
                    dwSectorsPerCluster = SECTORS_PER_CLUSTER,
                    ullTotalNumberOfClusters = (ulong)info.TotalSize / (BYTES_PER_SECTOR * SECTORS_PER_CLUSTER),
                    ullNumberOfFreeClusters = (ulong)info.TotalFreeSpace / (BYTES_PER_SECTOR * SECTORS_PER_CLUSTER)
                });
            }
            return list;
        }

        /// <summary>
        /// Sends one MSGTYPE_USER frame: the header with the request's drive selector, then the body.
        /// </summary>
        private static void Send(Stream stream, uint dwMessageId, MessageHeader request, Message body)
        {
            var data = new MemoryStream();
            new MessageHeader() { dwMessageId = dwMessageId, dwDriveSelector = request.dwDriveSelector }.Serialize(data);
            if (body != null) body.Serialize(data);

            var writer = new BinaryWriter(stream);
            writer.Write((uint)MESSAGE_TYPE.MSGTYPE_USER);
            writer.Write((uint)data.Length);
            writer.Write(data.ToArray());
        }
    }
}
