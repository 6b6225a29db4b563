/*
 * Tests for the drive-light tray program, each run in one of three ways. Some start the program
 * through a bash script, to check the single-instance rule and the Run-value switches under a
 * temporary HOME. Some build a Drive directly, to check the icon, its menu and the read and write
 * lights driven by performance counters. One builds TrayApplicationContext, to check the icon set.
 * Every NotifyIcon made in this process goes into _icons so Dispose can free it after the test.
 * Pixel and WaitFor always read whichever icon the drive holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using DriveLedTray;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs under Xvfb with the native stand-ins on LD_LIBRARY_PATH and the font alias, as the
    /// README's test command sets them.
    /// </summary>
    public class DriveLedTrayTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of this class for each test, so this list only ever holds the
        /// icons of one test.
        /// </summary>
        private readonly List<NotifyIcon> _icons = new List<NotifyIcon>();

        public void Dispose()
        {
            foreach (var icon in _icons)
                icon.Dispose();
        }

        private static Color Pixel(Drive drive, int x, int y)
        {
            // ToBitmap makes a new bitmap on each call, and it is disposed here. Reading the icon
            // afresh each time means a redraw that swaps the icon is seen.
            using (var bitmap = drive.notifyIcon.Icon.ToBitmap())
                return bitmap.GetPixel(x, y);
        }

        /// <summary>
        /// Waits up to five seconds for the pixel to take the colour, handling the drive's redraws
        /// meanwhile, as the program's message loop does.
        /// </summary>
        private static bool WaitFor(Drive drive, int x, int y, Color color)
        {
            var clock = Stopwatch.StartNew();
            // The colours are compared through ToArgb because Color equality also compares the
            // known-colour name, so a pixel from GetPixel would never equal Color.Black.
            while (Pixel(drive, x, y).ToArgb() != color.ToArgb())
            {
                if (clock.ElapsedMilliseconds > 5000) return false;
                // Without DoEvents, redraws sent through this thread's messages would never run
                // and every wait would fail. Polling every 100 ms gives about 50 checks before the
                // 5000 ms limit.
                Application.DoEvents();
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Four levels above the test binaries. The script path and the expected exe path in the
        /// switches test are both resolved from here.
        /// </summary>
        private static readonly string top = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        private static Process Start(string arguments)
        {
            // The arguments follow the script path, so an empty string starts the program with no
            // switch.
            return Process.Start(new ProcessStartInfo("bash", "stubs/windows/DriveLedTray.sh " + arguments) { WorkingDirectory = top, UseShellExecute = false });
        }

        [Fact]
        public void SecondCopy_ExitsAtOnce()
        {
            using (var first = Start(""))
            {
                try
                {
                    // A false result means the first copy is still running after 3 s, so it stayed
                    // up.
                    Assert.False(first.WaitForExit(3000));
                    using (var second = Start(""))
                    {
                        // The second copy must finish within 10 s and return 0 while the first
                        // keeps running.
                        Assert.True(second.WaitForExit(10000));
                        Assert.Equal(0, second.ExitCode);
                    }
                    Assert.False(first.HasExited);
                }
                finally
                {
                    // Disposing a Process object does not stop the process, so cleanup kills every
                    // process named Launcher by name.
                    foreach (var launcher in Process.GetProcessesByName("Launcher"))
                        launcher.Kill();
                }
            }
        }

        [Fact]
        public void Switches_SetReportAndDeleteTheRunValue()
        {
            // A fresh GUID-named HOME keeps the Mono registry file of this test apart from the
            // user's and from other runs.
            string home = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(home);
            string values = Path.Combine(home, ".mono/registry/CurrentUser/software/microsoft/windows/currentversion/run/values.xml");
            // Runs the script with one switch under the temporary HOME, allows up to 30 s and
            // returns the exit code.
            Func<string, int> run = s =>
            {
                var start = new ProcessStartInfo("bash", "stubs/windows/DriveLedTray.sh " + s) { WorkingDirectory = top, UseShellExecute = false };
                start.EnvironmentVariables["HOME"] = home;
                using (var process = Process.Start(start))
                {
                    Assert.True(process.WaitForExit(30000));
                    return process.ExitCode;
                }
            };
            try
            {
                // The order matters: after setting, the file must hold the name and the full exe
                // path as element text, and IsRunOnStart must return 1. After deleting,
                // IsRunOnStart must return 0. A second delete, with nothing left to remove, must
                // still return 0.
                Assert.Equal(0, run("SetRunOnStart"));
                Assert.Contains("DriveLED", File.ReadAllText(values));
                Assert.Contains(">" + top + "/001_DriveLedTray/src/bin/Debug/net48/DriveLedTray.exe<", File.ReadAllText(values));
                Assert.Equal(1, run("IsRunOnStart"));
                Assert.Equal(0, run("DeleteRunOnStart"));
                Assert.DoesNotContain("DriveLED", File.ReadAllText(values));
                Assert.Equal(0, run("IsRunOnStart"));
                Assert.Equal(0, run("DeleteRunOnStart"));
            }
            finally
            {
                // The registry file and its folders are removed recursively even when an assertion
                // failed.
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void DrawIcon_ShowsTheLetterAndTheMenu()
        {
            var drive = new Drive("C");
            _icons.Add(drive.notifyIcon);
            drive.DrawIcon();
            Assert.True(drive.notifyIcon.Visible);
            // The menu must hold exactly these two items in this order.
            Assert.Equal(new[] { "Explore C:\\", "Exit" }, drive.notifyIcon.ContextMenu.MenuItems.Cast<MenuItem>().Select(m => m.Text));
            // The test counts pixels brighter than 0.3 in the box x 2–13, y 1–9, which is 108
            // pixels. More than 3 lit counts as the letter being drawn.
            int lit = 0;
            for (int x = 2; x < 14; x++)
                for (int y = 1; y < 10; y++)
                    if (Pixel(drive, x, y).GetBrightness() > 0.3) lit++;
            Assert.True(lit > 3, lit + " pixels of the letter drawn");

            // A redraw keeps the menu and disposes the icon it replaces.
            var icon = drive.notifyIcon.Icon;
            var menu = drive.notifyIcon.ContextMenu;
            drive.DrawIcon();
            Assert.Same(menu, drive.notifyIcon.ContextMenu);
            // ToBitmap on the replaced icon must throw, which shows the redraw disposed it.
            Assert.Throws<ObjectDisposedException>(() => icon.ToBitmap());
        }

        [Fact]
        public void Lights_FollowTheCounters()
        {
            // The category must exist before the writable counters below open their "L:" instance,
            // which matches the drive letter "L".
            Launcher.Program.CreateCategory();
            using (var read = new PerformanceCounter(Launcher.Program.Category, Launcher.Program.ReadTime, "L:", false))
            using (var write = new PerformanceCounter(Launcher.Program.Category, Launcher.Program.WriteTime, "L:", false))
            {
                var drive = new Drive("L");
                _icons.Add(drive.notifyIcon);
                drive.DrawIcon();
                read.RawValue = 30;
                drive.StartBlinking();
                // Row 12 holds the lights: x 4 must take the read colour while x 11 stays black.
                Assert.True(WaitFor(drive, 4, 12, Color.FromArgb(204, 105, 55)));
                Assert.Equal(Color.Black.ToArgb(), Pixel(drive, 11, 12).ToArgb());
                // When reads stop and writes start, the right light must come on and the left
                // light must go dark. Each check waits for a redraw.
                read.RawValue = 0;
                write.RawValue = 100;
                Assert.True(WaitFor(drive, 11, 12, Color.FromArgb(124, 204, 54)));
                Assert.True(WaitFor(drive, 4, 12, Color.Black));
                write.RawValue = 0;
                Assert.True(WaitFor(drive, 11, 12, Color.Black));
            }
        }

        [Fact]
        public void TrayApplicationContext_ShowsAnIconPerFixedDrive_AndExitHidesThem()
        {
            var context = new TrayApplicationContext();
            // The private driveIcons field is read through reflection; it is keyed by drive
            // letter.
            var drives = (Dictionary<string, Drive>)typeof(TrayApplicationContext).GetField("driveIcons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
            _icons.AddRange(drives.Values.Select(d => d.notifyIcon));
            // DriveInfo names look like "C:\", so the first character is the letter. Only fixed
            // drives that are ready are expected.
            var expected = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Fixed && d.IsReady).Select(d => d.Name.Substring(0, 1));
            // Both sides are sorted because Dictionary keys carry no set order.
            Assert.Equal(expected.OrderBy(n => n), drives.Keys.OrderBy(n => n));
            Assert.All(drives.Values, d => Assert.True(d.notifyIcon.Visible));
            // Exit must hide the icons; they stay in _icons, so Dispose still frees them.
            context.Exit();
            Assert.All(drives.Values, d => Assert.False(d.notifyIcon.Visible));
        }
    }
}
