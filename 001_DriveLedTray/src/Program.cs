/*
 * Entry point that either edits this program's entry in the current user's Run registry key and
 * exits with a status code, or starts the tray application when no other process with the same
 * name is running.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace DriveLedTray
{
    static class Program
    {
        private static RegistryKey rkApp;

        [STAThread]
        static int Main(string[] args)
        {
            // Opened writable because SetRunOnStart and DeleteRunOnStart change it.
            rkApp = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);

            // An unknown first argument falls through to a normal start.
            if (args.Count() > 0)
            {
                if (args[0].Equals("IsRunOnStart"))
                {
                    return IsRunOnStart();
                }
                else if (args[0].Equals("SetRunOnStart"))
                {
                    return SetRunOnStart();
                }
                else if (args[0].Equals("DeleteRunOnStart"))
                {
                    return DeleteRunOnStart();
                }
            }


            Process proc = Process.GetCurrentProcess();
            // The count includes this process, so more than one means another instance is already
            // running.
            int count = Process.GetProcesses().Where(p =>
                p.ProcessName == proc.ProcessName).Count();

            if (count > 1)
            { return 0; }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new TrayApplicationContext());
            return 0;
        }

        private static int IsRunOnStart()
        {
            // The answer is the exit code: 1 when the "DriveLED" value exists, 0 when it does not.
            if (rkApp.GetValue("DriveLED") == null)
                return 0;
            else return 1;
        }

        private static int SetRunOnStart()
        {
            rkApp.SetValue("DriveLED", Application.ExecutablePath);
            return 0;
        }

        private static int DeleteRunOnStart()
        {
            // Passing false avoids an exception when the value is already absent.
            rkApp.DeleteValue("DriveLED", false);
            return 0;
        }
    }
}
