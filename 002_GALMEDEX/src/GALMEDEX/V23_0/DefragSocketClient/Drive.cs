/*
 * Holds one partition's latest MSG_DRIVE and MSG_RUNNING_INFO, plus the run state and pause flag
 * derived from them. Client calls Update and the Notify methods under its lock as agent messages
 * arrive, then hands the Drive to its callbacks.
 */
using System;
using System.Linq;

using GALMEDEX.V23_0.CommunicationMessages;

namespace GALMEDEX.V23_0.DefragSocketClient
{
    /// <summary>
    /// Represents a logical partition on this computer.
    /// </summary>
    public class Drive
    {
        /// <summary>
        /// Position of this drive in its DriveList.
        /// </summary>
        public readonly int DriveIndex;
        public readonly uint dwDefragDriveSelector;

        // Public acceable items
        public MSG_DRIVE msgDrive;
        /// <summary>
        /// Stays null until the first running info arrives; Client relies on this to recognize a
        /// drive's first call.
        /// </summary>
        public MSG_RUNNING_INFO msgRunningInfo;

        // Derived from the MSG_RUNNING_INFO message
        public DefragStatus defragStatus = DefragStatus.NONE;
        public Boolean defragActionIsQueued = false;
        public DriveState driveState = new DriveState();

        public Drive( int drvIndex, MSG_DRIVE msgDrive)
        {
            this.DriveIndex = drvIndex;
            this.msgDrive = msgDrive;
            // The selector is the drive letter's offset from 'A', so D gives 3. It is fixed here
            // even when NotifyStartAction later replaces msgDrive.
            dwDefragDriveSelector = msgDrive.dwLetter - 'A';
        }

        public void Update(MSG_RUNNING_INFO msgRunningInfo)
        {
            this.msgRunningInfo = msgRunningInfo;

            TypeConverter.ToDefragClientType(msgRunningInfo.bState, out this.defragStatus, out this.defragActionIsQueued);
            // A queued action counts as STARTING whatever its status; Paused is not touched by
            // Update.
            if (this.defragActionIsQueued == true)
            {
                this.driveState.State = DriveState.RunState.STARTING;
                return;
            }

            // NONE (which includes any unrecognized state code) and background monitoring count as
            // stopped; every other status counts as running.
            switch (defragStatus)
            {
                case DefragStatus.NONE:
                case DefragStatus.BACKGROUND_MONITORING:
                    this.driveState.State = DriveState.RunState.STOPPED;
                    break;

                default:
                    this.driveState.State = DriveState.RunState.RUNNING;
                    break;
            }
        }

        public void NotifyStartAction(DefragStatus stat, MSG_DRIVE msgDrive)
        {
            this.msgDrive = msgDrive;
        }

        public void NotifySubActionFinalized()
        {
            driveState.Paused = false;
        }

        public void NotifyStop()
        {
            // Stopping also clears the pause flag.
            driveState.State = DriveState.RunState.STOPPED;
            driveState.Paused = false;
        }

        public void NotifyPauseOn()
        {
            driveState.Paused = true;
        }

        public void NotifyPauseOff()
        {
            driveState.Paused = false;
        }
    }
}
