/*
 * Builds one Drive per partition of a drive list message, in message order, and finds a drive
 * either by position or by defrag selector.
 */
using GALMEDEX.V23_0.CommunicationMessages;

namespace GALMEDEX.V23_0.DefragSocketClient
{
    public class DriveList
    {
        public readonly int Count;
        Drive[] _arrDrive;

        public DriveList(MSG_DRIVE_LIST msgDriveList)
        {
            this.Count = msgDriveList.PartitionList.Count;
            this._arrDrive = new Drive[Count];
            
            for (int i = 0; i < Count; i++)
            {
                _arrDrive[i] = new Drive(i, msgDriveList.PartitionList[i]);
            }
        }
        public Drive GetDriveByIndex(int idx)
        {
            // An index at or past Count gives null; a negative index is passed to the array.
            if (idx >= Count) return null;
            return _arrDrive[idx];
        }

        /// <summary>
        /// Linear search; if two drives share a selector, the first one wins. Returns null when no
        /// drive matches.
        /// </summary>
        public Drive GetDriveByDefragSelector(uint dwDefragDriveSelector)
        {
            for (int i = 0; i < Count; i++)
            {
                var drv = _arrDrive[i];
                if (drv.dwDefragDriveSelector == dwDefragDriveSelector) return drv;
            }
            return null;
        }
    }
}
