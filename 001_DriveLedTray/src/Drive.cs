/*
 * Shows disk activity for one drive letter as a tray icon. A background worker samples the
 * LogicalDisk read-time and write-time counters for that letter about once a second. Through the
 * UI thread's synchronization context it repaints the read or write light on a cached 16x16
 * bitmap, then turns the bitmap into a fresh NotifyIcon icon. The static parts (black fill,
 * letter, outline, corner shadows) are drawn once on first access. The lights are painted over
 * them in place, so each light keeps its last state until its next sample.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace DriveLedTray
{
    /// <summary>
    /// One tray indicator per drive letter: a 16x16 bitmap with the letter on top and a read light
    /// (left) and write light (right) along the bottom, redrawn on the UI thread each time a worker
    /// thread samples the counters.
    /// </summary>
    public class Drive
    {
        private string name;
        /// <summary>
        /// The instance name is set in the constructor; any value above zero lights the read light
        /// for that pass.
        /// </summary>
        private PerformanceCounter readPC = new PerformanceCounter("LogicalDisk", "% Disk Read Time");
        private PerformanceCounter writePC = new PerformanceCounter("LogicalDisk", "% Disk Write Time");
        /// <summary>
        /// Public so TrayApplicationContext.Exit can hide it before the program ends.
        /// </summary>
        public NotifyIcon notifyIcon = new NotifyIcon();
        private BackgroundWorker blinkWorker = new BackgroundWorker();
        /// <summary>
        /// The thread that creates the Drive and runs the message loop; the worker draws through it.
        /// </summary>
        private readonly SynchronizationContext uiContext;
        private readonly Pen cornerShadowPen = new Pen(Color.FromArgb(255, 106, 106, 106));
        /// <summary>
        /// White outline on a dark taskbar, black on a light one; checked once per Drive at
        /// construction, so a later theme change is not picked up.
        /// </summary>
        private readonly Pen driveTrayPen = new Pen(Drive.IsDarkTaskbar() ? Color.White : Color.Black);
        private readonly Rectangle driveTrayRect = new Rectangle(0, 0, 15, 15);
        private readonly RectangleF driveNameRect = new RectangleF(0.0f, 0.0f, 16f, 10f);
        private readonly StringFormat driveNameFormat = new StringFormat(StringFormat.GenericTypographic)
        {
            Alignment = StringAlignment.Center
        };
        private readonly Font driveNameFont = new Font("Segoe UI", 7.0f);
        private readonly Brush readBrush = new SolidBrush(readColor);
        private readonly Brush readCornerBrush = new SolidBrush(readCornerColor);
        private readonly Brush writeBrush = new SolidBrush(writeColor);
        private readonly Brush writeCornerBrush = new SolidBrush(writeCornerColor);
        private readonly Brush bgBrush = new SolidBrush(bgColor);
        private readonly Brush bgCornerBrush = new SolidBrush(bgCornerColor);
        /// <summary>
        /// The read light spans x 2..6 and y 11..13, and the write light spans x 9..13 on the same
        /// rows, leaving columns 7 and 8 empty between them.
        /// </summary>
        private readonly Rectangle readRectangle = new Rectangle(2, 11, 5, 3);
        private readonly Rectangle writeRectangle = new Rectangle(9, 11, 5, 3);
        /// <summary>
        /// Static, so they are set before any instance field initializer builds the brushes from
        /// them; each corner colour is a darker shade used on that light's four corner pixels.
        /// </summary>
        private static Color readColor = Color.FromArgb(255, 204, 105, 55);
        private static Color readCornerColor = Color.FromArgb(255, 154, 92, 61);
        private static Color writeColor = Color.FromArgb(255, 124, 204, 54);
        private static Color writeCornerColor = Color.FromArgb(255, 104, 154, 60);
        /// <summary>
        /// Background and its corner shade are both black, like the tray fill, so an idle light
        /// disappears into the background.
        /// </summary>
        private static Color bgColor = Color.Black;
        private static Color bgCornerColor = Color.Black;
        private Bitmap driveBitmap;

        public Drive(string _name)
        {
            this.name = _name;
            // Counter instances are named like "C:" for drive "C".
            this.readPC.InstanceName = _name + ":";
            this.writePC.InstanceName = _name + ":";
            this.blinkWorker.WorkerSupportsCancellation = true;
            this.blinkWorker.DoWork += new DoWorkEventHandler(this.BlinkWorker_DoWork);
            this.uiContext = new WindowsFormsSynchronizationContext();
        }

        public void StartBlinking() => this.blinkWorker.RunWorkerAsync();

        public void DrawIcon()
        {
            // GetHicon makes an unmanaged icon handle from the bitmap as last painted, with both
            // lights in their current state; DestroyIcon at the end releases it.
            IntPtr hicon = this.DriveBitmap.GetHicon();
            Icon icon = Icon.FromHandle(hicon);
            // The resource strings take the drive root as their format argument, e.g. "C:\" for
            // name "C".
            string exploreText = string.Format(Properties.Resources.Explore, this.name + ":\\");
            string exitText = string.Format(Properties.Resources.Exit, this.name + ":\\");
            // Copying into a new Icon keeps the tray icon valid after DestroyIcon releases the
            // handle it was made from; the icon it replaces is disposed.
            Icon previousIcon = this.notifyIcon.Icon;
            this.notifyIcon.Icon = new Icon(icon, icon.Size);
            this.notifyIcon.Visible = true;
            previousIcon?.Dispose();
            // The menu is built on the first draw and kept, so an open menu is never replaced.
            this.notifyIcon.ContextMenu = this.notifyIcon.ContextMenu ?? new ContextMenu(new MenuItem[2]
            {
                new MenuItem(exploreText, (sender, e) =>
                {
                    // Starting a process on a folder path has the shell open that drive's root.
                    Process.Start(this.name + ":\\");
                }),
                new MenuItem(exitText, (sender, e) => this.Exit())
            });
            // The wrapper and the handle are freed on every draw; since this runs twice a second,
            // skipping this would leave a handle behind each time.
            icon.Dispose();
            Drive.DestroyIcon(hicon);
        }

        private void Exit() => TrayApplicationContext.Current.Exit();

        /// <summary>
        /// Runs off the UI thread; each pass samples both counters and has read and write redrawn
        /// separately on the UI thread, so the icon is rebuilt twice per second.
        /// </summary>
        private void BlinkWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The loop ends only when cancellation is requested on blinkWorker; otherwise it runs
            // for the life of the process.
            while (!this.blinkWorker.CancellationPending)
            {
                // NextValue reports the average since the previous call, so the first call on each
                // counter returns 0 and the first pass shows both lights off.
                if (this.readPC.NextValue() > 0.0) { this.Blink(true, true, false); } else { this.Blink(false, true, false); }
                if (this.writePC.NextValue() > 0.0) { this.Blink(true, false, true); } else { this.Blink(false, false, true); }
                Thread.Sleep(1000);
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// Bound by ordinal export rather than by name; the declared names are used as they stand.
        /// </summary>
        [DllImport("uxtheme.dll", EntryPoint = "#95")]
        public static extern uint GetImmersiveColorFromColorSetEx(
          uint dwImmersiveColorSet,
          uint dwImmersiveColorType,
          bool bIgnoreHighContrast,
          uint dwHighContrastCacheMode);

        [DllImport("uxtheme.dll", EntryPoint = "#96")]
        public static extern uint GetImmersiveColorTypeFromName(IntPtr pName);

        [DllImport("uxtheme.dll", EntryPoint = "#98")]
        public static extern uint GetImmersiveUserColorSetPreference(
          bool bForceCheckRegistry,
          bool bSkipCheckOnFail);

        public Bitmap DriveBitmap
        {
            get
            {
                // Builds the static background the first time; later reads return the same bitmap,
                // which Blink keeps painting on.
                if (this.driveBitmap == null) { this.RefreshBitmap(); }
                return this.driveBitmap;
            }
        }

        private void DrawCornerShadow(Graphics g)
        {
            // Each call draws a two-pixel diagonal into one corner, e.g. (0,0) to (1,1), over the
            // square outline.
            g.DrawLine(this.cornerShadowPen, 0, 0, 1, 1);
            g.DrawLine(this.cornerShadowPen, 0, 15, 1, 14);
            g.DrawLine(this.cornerShadowPen, 15, 0, 14, 1);
            g.DrawLine(this.cornerShadowPen, 15, 15, 14, 14);
        }

        private void RefreshBitmap()
        {
            // Replaces the bitmap without any lights; they appear only after the worker's next
            // pass paints them.
            this.driveBitmap = new Bitmap(16, 16);
            Graphics graphics = Graphics.FromImage(this.driveBitmap);
            graphics.SmoothingMode = SmoothingMode.None;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // The fill covers x and y 0..14, and the outline then draws at 0 and 15, so the whole
            // 16x16 area is covered.
            graphics.FillRectangle(Brushes.Black, this.driveTrayRect);
            // The letter is centred in the top 10 rows, above the lights that start at row 11.
            graphics.DrawString(this.name, this.driveNameFont, Brushes.White, this.driveNameRect, this.driveNameFormat);
            graphics.DrawRectangle(this.driveTrayPen, this.driveTrayRect);
            this.DrawCornerShadow(graphics);
            graphics.Flush();
            graphics.Dispose();
        }

        private void DrawReadCorner(Graphics g, Brush brush)
        {
            // These four pixels are the corners of readRectangle, overdrawn with the darker shade
            // so the light's corners differ from its middle.
            g.FillRectangle(brush, 2, 11, 1, 1);
            g.FillRectangle(brush, 2, 13, 1, 1);
            g.FillRectangle(brush, 6, 11, 1, 1);
            g.FillRectangle(brush, 6, 13, 1, 1);
        }

        private void DrawWriteCorner(Graphics g, Brush brush)
        {
            // Corners of writeRectangle: x 9 and 13 on rows 11 and 13.
            g.FillRectangle(brush, 9, 11, 1, 1);
            g.FillRectangle(brush, 9, 13, 1, 1);
            g.FillRectangle(brush, 13, 11, 1, 1);
            g.FillRectangle(brush, 13, 13, 1, 1);
        }

        private void DrawRead(Graphics g, bool active)
        {
            // The corner shade must follow the fill, or the fill would cover it.
            g.FillRectangle(active ? this.readBrush : this.bgBrush, this.readRectangle);
            this.DrawReadCorner(g, active ? this.readCornerBrush : this.bgCornerBrush);
        }

        private void DrawWrite(Graphics g, bool active)
        {
            g.FillRectangle(active ? this.writeBrush : this.bgBrush, this.writeRectangle);
            this.DrawWriteCorner(g, active ? this.writeCornerBrush : this.bgCornerBrush);
        }

        /// <summary>
        /// Exactly one of read or write is true per call; active picks the lit or background colour
        /// for that light only. Called from the worker, it draws on the UI thread and waits for it.
        /// </summary>
        private void Blink(bool active, bool read, bool write)
        {
            // Drawing on the UI thread keeps the bitmap and NotifyIcon from being touched by two
            // threads at once.
            this.uiContext.Send(state =>
            {
                Graphics g = Graphics.FromImage(this.driveBitmap);
                if (read) { this.DrawRead(g, active); }
                if (write) { this.DrawWrite(g, active); }
                g.Flush();
                g.Dispose();
                // DrawIcon reads the same bitmap, so the light just painted shows in the tray
                // straight away.
                this.DrawIcon();
            }, null);
        }

        private static bool IsDarkTaskbar()
        {
            // Names are marshalled as null-terminated UTF-16 strings for the ordinal imports and
            // freed once the colours are read.
            IntPtr systemBackgroundName = Marshal.StringToHGlobalUni("ImmersiveSystemBackground");
            IntPtr darkThemeBackgroundName = Marshal.StringToHGlobalUni("ImmersiveSystemBackgroundDarkTheme");
            IntPtr lightThemeBackgroundName = Marshal.StringToHGlobalUni("ImmersiveSystemBackgroundLightTheme");
            uint setPreference = Drive.GetImmersiveUserColorSetPreference(false, false);
            uint systemBackground = Drive.GetImmersiveColorFromColorSetEx(setPreference, Drive.GetImmersiveColorTypeFromName(systemBackgroundName), false, 0U);
            uint darkThemeBackground = Drive.GetImmersiveColorFromColorSetEx(setPreference, Drive.GetImmersiveColorTypeFromName(darkThemeBackgroundName), false, 0U);
            uint lightThemeBackground = Drive.GetImmersiveColorFromColorSetEx(setPreference, Drive.GetImmersiveColorTypeFromName(lightThemeBackgroundName), false, 0U);
            Marshal.FreeHGlobal(systemBackgroundName);
            Marshal.FreeHGlobal(darkThemeBackgroundName);
            Marshal.FreeHGlobal(lightThemeBackgroundName);
            // Dark when the current system background matches the dark-theme background colour.
            return systemBackground == darkThemeBackground;
        }
    }
}
