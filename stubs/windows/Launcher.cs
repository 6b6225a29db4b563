// Stand-in for Windows' LogicalDisk performance counters. Mono has no such category and keeps
// custom counters inside the process that made them, so this launcher creates the category, sets
// each drive's "% Disk Read Time" and "% Disk Write Time" from /proc/diskstats every second, and
// runs DriveLedTray.exe's entry point in this same process.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Launcher
{
    public static class Program
    {
        public const string Category = "LogicalDisk";
        public const string ReadTime = "% Disk Read Time";
        public const string WriteTime = "% Disk Write Time";

        /// <summary>
        /// Creates the category with the two counters the tray reads, unless it exists.
        /// </summary>
        public static void CreateCategory()
        {
            if (PerformanceCounterCategory.Exists(Category)) return;
            var counters = new CounterCreationDataCollection();
            counters.Add(new CounterCreationData(ReadTime, "Share of time the disks were reading", PerformanceCounterType.NumberOfItems32));
            counters.Add(new CounterCreationData(WriteTime, "Share of time the disks were writing", PerformanceCounterType.NumberOfItems32));
            PerformanceCounterCategory.Create(Category, "Logical disk activity", PerformanceCounterCategoryType.MultiInstance, counters);
        }

        /// <summary>
        /// Usage: Launcher.exe path\to\DriveLedTray.exe [switch]; returns the tray's exit code.
        /// </summary>
        static int Main(string[] args)
        {
            CreateCategory();
            var worker = new Thread(UpdateCounters) { IsBackground = true };
            worker.Start();
            return AppDomain.CurrentDomain.ExecuteAssembly(args[0], args.Skip(1).ToArray());
        }

        /// <summary>
        /// Each second, sets every drive's instance to the share (percent) of the last second in
        /// which the machine's disks were reading, resp. writing.
        /// </summary>
        private static void UpdateCounters()
        {
            var instances = DriveInfo.GetDrives().Select(d => d.Name[0] + ":").Distinct().ToArray();
            var read = instances.Select(i => new PerformanceCounter(Category, ReadTime, i, false)).ToArray();
            var write = instances.Select(i => new PerformanceCounter(Category, WriteTime, i, false)).ToArray();
            long[] last = ReadDiskTimes();
            var clock = Stopwatch.StartNew();
            while (true)
            {
                Thread.Sleep(1000);
                long[] now = ReadDiskTimes();
                long elapsed = Math.Max(1, clock.ElapsedMilliseconds);
                clock.Restart();
                foreach (var counter in read)
                    counter.RawValue = Math.Min(100, (now[0] - last[0]) * 100 / elapsed);
                foreach (var counter in write)
                    counter.RawValue = Math.Min(100, (now[1] - last[1]) * 100 / elapsed);
                last = now;
            }
        }

        /// <summary>
        /// The milliseconds spent reading and writing, summed over /proc/diskstats.
        /// </summary>
        private static long[] ReadDiskTimes()
        {
            long[] times = new long[2];
            foreach (string line in File.ReadAllLines("/proc/diskstats"))
            {
                string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                times[0] += long.Parse(fields[6]);
                times[1] += long.Parse(fields[10]);
            }
            return times;
        }
    }
}
