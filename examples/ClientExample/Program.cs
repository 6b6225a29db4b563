/*
 * Runs one session of the GALMEDEX Client against the agent that the failure message below names
 * as localhost:50300. Main connects, then blocks on the step event, which the drive-list, finish
 * and stop callbacks set, so each later request waits until the previous phase has answered or
 * five seconds have passed. The lambdas print what arrives, and null fills the callback slots the
 * example does not use.
 */
using System;
using System.Threading;

using GALMEDEX.V23_0.CommunicationMessages;
using GALMEDEX.V23_0.DefragSocketClient;

namespace ClientExample
{
    /// <summary>
    /// Connects to the defragmentation agent, lists its drives, analyses the first one, pauses and
    /// stops it, and prints what arrives.
    /// </summary>
    class Program
    {
        private static Client client;
        private static readonly AutoResetEvent step = new AutoResetEvent(false);
        /// <summary>
        /// Guards the init callback so that "initialization completed" prints only once, even if
        /// the callback fires again.
        /// </summary>
        private static bool initialized = false;

        static int Main()
        {
            // The null slots are the sender, the options, the job list and the two cluster-view
            // callbacks; the order matches the one the tests use.
            client = new Client(
                null,
                s => { if (!initialized) Console.WriteLine("initialization completed"); initialized = true; },
                s => Console.WriteLine("connection lost"),
                null,
                null,
                s => { PrintDriveList(); step.Set(); },
                null,
                null,
                (s, drv) => Console.WriteLine("pause on " + Letter(drv)),
                (s, drv) => Console.WriteLine("pause off " + Letter(drv)),
                (s, drv) => { Console.WriteLine("stop " + Letter(drv) + " " + drv.driveState.State); step.Set(); },
                (s, drv) => Console.WriteLine("start action " + Letter(drv)),
                (s, drv) => { Console.WriteLine("finish " + Letter(drv)); step.Set(); },
                (s, drv, first) => Console.WriteLine("running info " + Letter(drv) + " " + drv.defragStatus + ", " + drv.driveState.State + (first ? " (first)" : "")));

            client.Connect();
            // Connect returns without error even when nothing listens, so the absence of a drive
            // list after five seconds is the only sign of failure here.
            if (!step.WaitOne(5000))
            {
                Console.WriteLine("Nothing answered at localhost:50300.");
                return 1;
            }

            Drive drive = client._driveList.GetDriveByIndex(0);
            if (drive != null)
            {
                // The header's drive selector is one more than dwDefragDriveSelector; drive C,
                // whose selector is 2, goes out as 3.
                client.SendMessageToDefragAgent(MessageCommands.MSG_SREQ_START_ANALYSIS, 0, drive.dwDefragDriveSelector + 1);
                step.WaitOne(5000);
                // Pause and stop go out back to back, and only stop's callback sets step, so the
                // pause replies are printed without being waited for.
                client.SendMessageToDefragAgent(MessageCommands.MSG_SREQ_PAUSE, 0, drive.dwDefragDriveSelector + 1);
                client.SendMessageToDefragAgent(MessageCommands.MSG_SREQ_STOP, 0, drive.dwDefragDriveSelector + 1);
                step.WaitOne(5000);
            }
            client.Disconnect();
            return 0;
        }

        private static string Letter(Drive drv)
        {
            return drv.msgDrive.cDosDriveLetter + ":";
        }

        private static void PrintDriveList()
        {
            MSG_VERSION v = client._msgVersion;
            Console.WriteLine("agent version {0}.{1}.{2}.{3}, OS {4}.{5}.{6}",
                v.GetAgentProductVersionMajor(), v.GetAgentProductVersionMinor(), v.GetAgentProductVersionBuild(), v.GetAgentProductVersionSubBuild(),
                v.m_OsVersion.dwMajorVersion, v.m_OsVersion.dwMinorVersion, v.m_OsVersion.dwBuildNumber);
            for (int i = 0; i < client._driveList.Count; i++)
            {
                MSG_DRIVE d = client._driveList.GetDriveByIndex(i).msgDrive;
                // The size is clusters × sectors per cluster × bytes per sector; 1000 clusters of
                // 8 sectors of 512 bytes give 4,096,000 bytes.
                ulong size = d.ullTotalNumberOfClusters * d.dwSectorsPerCluster * d.dwBytesPerSector;
                Console.WriteLine("drive {0}: {1}, {2} bytes", d.cDosDriveLetter, d.FileSystemName, size);
            }
        }
    }
}
