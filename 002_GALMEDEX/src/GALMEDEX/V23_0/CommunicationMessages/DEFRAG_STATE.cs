/*
 * Byte codes for a drive's defragmentation state as carried in a running info message;
 * TypeConverter masks off the queued flag and maps what remains to DefragStatus.
 */
namespace GALMEDEX.V23_0.CommunicationMessages
{
    public static class DEFRAG_STATE
    {
        public const byte DEFRAG_STATE_NONE = 0;
        public const byte DEFRAG_STATE_ANALYSIS = 1;
        public const byte DEFRAG_STATE_CHECKDISK = 2;
        public const byte DEFRAG_STATE_BACKGROUND_MONITORING = 3;
        public const byte DEFRAG_STATE_SELECTED_FILES = 4;
        public const byte DEFRAG_STATE_OPTIMIZE = 5;
        public const byte DEFRAG_STATE_OPTIMIZE_QUICK = 6;
        public const byte DEFRAG_STATE_OPTIMIZE_COMPLETE = 7;
        /// <summary>
        /// The codes fall into separate ranges (0 to 7, 16 to 20, 32 to 33, 48 to 53), so they are
        /// not contiguous and cannot be used as an array index.
        /// </summary>
        public const byte DEFRAG_STATE_OLD_SPACE = 16;
        public const byte DEFRAG_STATE_OLD_COMPLETE_NAME = 17;
        public const byte DEFRAG_STATE_OLD_COMPLETE_MODIFIED = 18;
        public const byte DEFRAG_STATE_OLD_COMPLETE_ACCESS = 19;
        public const byte DEFRAG_STATE_OLD_STEALTH = 20;
        public const byte DEFRAG_STATE_AUTO_DEFRAGMENTATION_FAST = 32;
        public const byte DEFRAG_STATE_AUTO_DEFRAGMENTATION_THOROUGH = 33;
        public const byte DEFRAG_STATE_SSD_TRIM = 48;
        public const byte DEFRAG_STATE_WIPE_FREE_SPACE = 49;
        public const byte DEFRAG_STATE_THIN_PROVISIONING_OPTIMIZATION = 50;
        /// <summary>
        /// TypeConverter has no case for 51, 52 or 53, so these come out as DefragStatus.NONE and
        /// its result is false.
        /// </summary>
        public const byte DEFRAG_STATE_DISK_CLEANER_SCAN = 51;
        public const byte DEFRAG_STATE_DISK_CLEANER_OPTIMIZE = 52;
        public const byte DEFRAG_STATE_SSD_OPTIMIZER = 53;
        /// <summary>
        /// Bit 0x40 is ORed onto a state code to mark it queued; every other code here is below 64,
        /// so clearing the bit restores the state. Example: 65 is analysis, queued.
        /// </summary>
        public const byte DEFRAG_STATE_QUEUED_FLAG = 64;
    }
}
