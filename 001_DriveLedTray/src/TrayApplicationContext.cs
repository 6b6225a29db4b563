/*
 * Runs the tray program's message loop. On construction it creates one Drive per fixed, ready
 * drive, shows its icon and starts its sampling, and it exposes itself through a static field so
 * Drive menus can end the program.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace DriveLedTray
{
    public class TrayApplicationContext : ApplicationContext
    {
        public static TrayApplicationContext Current;
        private Dictionary<string, Drive> driveIcons = new Dictionary<string, Drive>();

        public TrayApplicationContext()
        {
            // Set before the drives are built, since their Exit menu reaches the program through
            // Current.
            TrayApplicationContext.Current = this;
            this.CreateDrives();
        }

        public void Exit()
        {
            // Icons are hidden first so none remain in the tray after the loop stops.
            foreach (KeyValuePair<string, Drive> driveIcon in this.driveIcons)
                driveIcon.Value.notifyIcon.Visible = false;
            Application.Exit();
        }

        private void CreateDrives()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Fixed && drive.IsReady)
                {
                    // Keyed by the root's first character, e.g. "C:\" becomes "C".
                    string key = drive.Name[0].ToString();
                    Drive driveIcon = new Drive(key);
                    this.driveIcons.Add(key, driveIcon);
                    // Drawn before StartBlinking so the bitmap exists when the worker first paints
                    // on it.
                    driveIcon.DrawIcon();
                    driveIcon.StartBlinking();
                }
            }
        }
    }
}
