/*
 * Translates agent codes into DefragStatus. ToDefragClientType splits a running info state byte
 * into a queued flag and a status, and ResponseMessageToDefragStatus maps a start response message
 * id. DefragStatus numbers its members independently of the byte codes, so every value is mapped
 * case by case and none is cast. DriveState holds the run state and pause flag that Drive derives
 * from these.
 */
using System;

using GALMEDEX.V23_0.CommunicationMessages;

namespace GALMEDEX.V23_0.DefragSocketClient
{
    internal static class TypeConverter
    {
        /// <summary>
        /// Returns false for an unrecognized state, with NONE as the status. IsQueued is still set
        /// from the flag bit in that case.
        /// </summary>
        public static Boolean ToDefragClientType(byte bDefragState, out DefragStatus defragStatus, out Boolean IsQueued)
        {
            // Example: 0x41 gives IsQueued true and leaves 1, which maps to ANALYSIS.
            IsQueued = ((bDefragState & DEFRAG_STATE.DEFRAG_STATE_QUEUED_FLAG) != 0);
            // ~ promotes the flag to int (-65), so the AND clears bit 6 before the cast back to
            // byte. Example: 97 minus 64 leaves 33, automatic thorough defragmentation.
            byte bMaskState = (byte)(bDefragState & ~DEFRAG_STATE.DEFRAG_STATE_QUEUED_FLAG);

            switch (bMaskState)
            {
                case DEFRAG_STATE.DEFRAG_STATE_NONE: defragStatus = DefragStatus.NONE; break;
                case DEFRAG_STATE.DEFRAG_STATE_ANALYSIS: defragStatus = DefragStatus.ANALYSIS; break;
                case DEFRAG_STATE.DEFRAG_STATE_CHECKDISK: defragStatus = DefragStatus.TOOLS_CHKDSK; break;
                case DEFRAG_STATE.DEFRAG_STATE_BACKGROUND_MONITORING: defragStatus = DefragStatus.BACKGROUND_MONITORING; break;
                case DEFRAG_STATE.DEFRAG_STATE_SELECTED_FILES: defragStatus = DefragStatus.DEFRAG_SELECTED_FILES; break;
                case DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE: defragStatus = DefragStatus.DEFRAG_OPTIMIZE; break;
                case DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE_QUICK: defragStatus = DefragStatus.DEFRAG_OPTIMIZE_QUICK; break;
                case DEFRAG_STATE.DEFRAG_STATE_OPTIMIZE_COMPLETE: defragStatus = DefragStatus.DEFRAG_OPTIMIZE_COMPLETE; break;
                case DEFRAG_STATE.DEFRAG_STATE_OLD_SPACE: defragStatus = DefragStatus.DEFRAG_OLD_SPACE; break;
                case DEFRAG_STATE.DEFRAG_STATE_OLD_COMPLETE_NAME: defragStatus = DefragStatus.DEFRAG_OLD_COMPLETE_NAME; break;
                case DEFRAG_STATE.DEFRAG_STATE_OLD_COMPLETE_MODIFIED: defragStatus = DefragStatus.DEFRAG_OLD_COMPLETE_MODIFIED; break;
                case DEFRAG_STATE.DEFRAG_STATE_OLD_COMPLETE_ACCESS: defragStatus = DefragStatus.DEFRAG_OLD_COMPLETE_ACCESS; break;
                case DEFRAG_STATE.DEFRAG_STATE_OLD_STEALTH: defragStatus = DefragStatus.DEFRAG_OLD_STEALTH; break;
                case DEFRAG_STATE.DEFRAG_STATE_AUTO_DEFRAGMENTATION_FAST: defragStatus = DefragStatus.AUTO_DEFRAGMENTATION_FAST; break;
                case DEFRAG_STATE.DEFRAG_STATE_AUTO_DEFRAGMENTATION_THOROUGH: defragStatus = DefragStatus.AUTO_DEFRAGMENTATION_THOROUGH; break;
                case DEFRAG_STATE.DEFRAG_STATE_SSD_TRIM: defragStatus = DefragStatus.TOOLS_SSD_TRIM; break;
                case DEFRAG_STATE.DEFRAG_STATE_WIPE_FREE_SPACE: defragStatus = DefragStatus.TOOLS_WIPE_FREE_SPACE; break;
                case DEFRAG_STATE.DEFRAG_STATE_THIN_PROVISIONING_OPTIMIZATION: defragStatus = DefragStatus.TOOLS_THIN_PROVISIONING_OPTIMIZATION; break;
                // Codes 51 to 53 and any unlisted value land here.
                default: defragStatus = DefragStatus.NONE; return false;
            }
            return true;
        }

        /// <summary>
        /// Both analysis responses map to ANALYSIS. Any other id, including ones not listed here,
        /// gives NONE.
        /// </summary>
        public static DefragStatus ResponseMessageToDefragStatus(uint dwMessageId)
        {
            switch (dwMessageId)
            {
                case MessageCommands.MSG_SRSP_START_ANALYSIS:
                    return DefragStatus.ANALYSIS;

                case MessageCommands.MSG_SRSP_START_ANALYSIS_AND_CREATE_REPORT:
                    return DefragStatus.ANALYSIS;

                case MessageCommands.MSG_SRSP_START_CHECKDISK:
                    return DefragStatus.TOOLS_CHKDSK;

                case MessageCommands.MSG_SRSP_DEFRAG_SELECTED_FILES:
                    return DefragStatus.DEFRAG_SELECTED_FILES;

                case MessageCommands.MSG_SRSP_START_OPTIMIZE:
                    return DefragStatus.DEFRAG_OPTIMIZE;

                case MessageCommands.MSG_SRSP_START_OPTIMIZE_QUICK:
                    return DefragStatus.DEFRAG_OPTIMIZE_QUICK;

                case MessageCommands.MSG_SRSP_START_OPTIMIZE_COMPLETE:
                    return DefragStatus.DEFRAG_OPTIMIZE_COMPLETE;

                case MessageCommands.MSG_SRSP_START_OLD_SPACE:
                    return DefragStatus.DEFRAG_OLD_SPACE;

                case MessageCommands.MSG_SRSP_START_OLD_COMPLETE_NAME:
                    return DefragStatus.DEFRAG_OLD_COMPLETE_NAME;

                case MessageCommands.MSG_SRSP_START_OLD_COMPLETE_MODIFIED:
                    return DefragStatus.DEFRAG_OLD_COMPLETE_MODIFIED;

                case MessageCommands.MSG_SRSP_START_OLD_COMPLETE_ACCESS:
                    return DefragStatus.DEFRAG_OLD_COMPLETE_ACCESS;

                case MessageCommands.MSG_SRSP_START_OLD_STEALTH:
                    return DefragStatus.DEFRAG_OLD_STEALTH;

                case MessageCommands.MSG_SRSP_START_SSD_TRIM:
                    return DefragStatus.TOOLS_SSD_TRIM;

                case MessageCommands.MSG_SRSP_START_WIPE_FREE_SPACE:
                    return DefragStatus.TOOLS_WIPE_FREE_SPACE;

                case MessageCommands.MSG_SRSP_START_THIN_PROVISIONING_OPTIMIZATION:
                    return DefragStatus.TOOLS_THIN_PROVISIONING_OPTIMIZATION;

                default:
                    return DefragStatus.NONE;
            }
        }
    }

    /// <summary>
    /// These numbers do not match the DEFRAG_STATE bytes; for example, byte 2 (check disk) becomes
    /// TOOLS_CHKDSK, which is 14. Neither converter produces TOOLS_DISK_CLEANER.
    /// </summary>
    public enum DefragStatus
    {
        NONE = 0,
        ANALYSIS = 1,
        BACKGROUND_MONITORING = 2,
        AUTO_DEFRAGMENTATION_FAST = 3,
        AUTO_DEFRAGMENTATION_THOROUGH = 4,
        DEFRAG_OPTIMIZE = 5,
        DEFRAG_OPTIMIZE_QUICK = 6,
        DEFRAG_OPTIMIZE_COMPLETE = 7,
        DEFRAG_OLD_SPACE = 8,
        DEFRAG_OLD_COMPLETE_NAME = 9,
        DEFRAG_OLD_COMPLETE_MODIFIED = 10,
        DEFRAG_OLD_COMPLETE_ACCESS = 11,
        DEFRAG_OLD_STEALTH = 12,
        DEFRAG_SELECTED_FILES = 13,
        TOOLS_CHKDSK = 14,
        TOOLS_SSD_TRIM = 15,
        TOOLS_WIPE_FREE_SPACE = 16,
        TOOLS_THIN_PROVISIONING_OPTIMIZATION = 17,
        TOOLS_DISK_CLEANER = 18
    }

    /// <summary>
    /// State and Paused are independent. Update sets only State, the pause and finish notifications
    /// set only Paused, and NotifyStop sets both.
    /// </summary>
    public class DriveState
    {
        public enum RunState
        {
            /// <summary>
            /// Because STOPPED is zero, a new DriveState starts stopped and unpaused.
            /// </summary>
            STOPPED=0,
            STARTING,
            RUNNING
        }
        public RunState State;
        public Boolean Paused;
    }
}
