using System;

namespace GALMEDEX.V23_0.CommunicationMessages
{
	#region Direct Commands for Messages
	/// <summary>
	/// All message types that may be send between Service and GUI
	/// </summary>
	public sealed class MessageCommands
	{
		#region Constructors
		/// <summary>
		/// The constructor holds no state; every value lives in a public constant, so callers read
		/// MessageCommands.X without creating an instance.
		/// </summary>
		public MessageCommands()
		{
		}
		#endregion

		#region Members
		// #####################################################################
		// -- Base for general Server-Client communication (2000...)
		//		contains basic functionality
		private const UInt32 MSG_BASE					= 2000;
		/// <summary>
		/// Command codes are absolute numbers on the wire, computed as a group base plus an offset.
		/// Changing a base or an offset renumbers every code after it, so the service must change
		/// in step with the GUI.
		/// </summary>
		public const UInt32 MSG_ERROR_MSG_UNKNOWN		= MSG_BASE + 2;			// Error Response
		public const UInt32 MSG_ERROR_MSG_NOT_IMPLEMENTED = MSG_BASE + 3;		// Error Response
		public const UInt32 MSG_ERROR_MSG_WRONG_VERSION	= MSG_BASE + 4;
		public const UInt32 MSG_ERROR_SERVER_PANIC		= MSG_BASE + 5;
		public const UInt32 MSG_EVT_LOG_MESSAGE			= MSG_BASE + 6;
		public const UInt32 MSG_SERVER_SHUTDOWN			= MSG_BASE + 7;

		// #####################################################################
		// -- Base for connection management (2...)
		//		contains Connection and Session Management
		private const UInt32 MSG_CONNECTION_BASE			= MSG_BASE + 25;
		/// <summary>
		/// The connection group starts at 2025, so these codes run from 2025 to 2028 and sit
		/// between the general codes (2002 to 2007) and the control group at 2050.
		/// </summary>
		public const UInt32 MSG_SREQ_DISCONNECT				= MSG_CONNECTION_BASE + 0;
		public const UInt32 MSG_SREQ_DISCONNECT_DEFRAG_LITE	= MSG_CONNECTION_BASE + 1;
		public const UInt32 MSG_SREQ_PING					= MSG_CONNECTION_BASE + 2;
		public const UInt32 MSG_SRSP_PING					= MSG_CONNECTION_BASE + 3;

		// #####################################################################
		// --Base for control section (50...)
		//		here the GUI can gather necessary information from the server,
		//		change the servers state, ...
		private const UInt32 MSG_CONTROL_BASE					= MSG_BASE + 50;
		/// <summary>
		/// The control group starts at 2050. Offsets 3, 4, 6 to 9, 13 and 14 are unused, so new
		/// control codes can take those numbers without clashing.
		/// </summary>
		public const UInt32 MSG_SREQ_GET_SERVER_VERSION			= MSG_CONTROL_BASE + 0;
		public const UInt32 MSG_SRSP_GET_SERVER_VERSION			= MSG_CONTROL_BASE + 1;
		public const UInt32 MSG_SREQ_ASSIGN_BITMAP_SOCKET		= MSG_CONTROL_BASE + 2;
		public const UInt32 MSG_SREQ_LICENSE					= MSG_CONTROL_BASE + 5;
		public const UInt32 MSG_SREQ_REFRESH_DRIVE_LIST			= MSG_CONTROL_BASE + 10;
		public const UInt32 MSG_SREQ_GET_DRIVE_LIST				= MSG_CONTROL_BASE + 11;
		public const UInt32 MSG_SRSP_DRIVE_LIST					= MSG_CONTROL_BASE + 12;
		public const UInt32 MSG_SRSP_RUNNING_INFO				= MSG_CONTROL_BASE + 15;
		public const UInt32 MSG_SRSP_FINISH						= MSG_CONTROL_BASE + 16;
		public const UInt32 MSG_SREQ_PAUSE						= MSG_CONTROL_BASE + 17;
		public const UInt32 MSG_SRSP_PAUSE_ON					= MSG_CONTROL_BASE + 18;
		public const UInt32 MSG_SRSP_PAUSE_OFF					= MSG_CONTROL_BASE + 19;
		public const UInt32 MSG_SREQ_STOP						= MSG_CONTROL_BASE + 20;
		public const UInt32 MSG_SRSP_STOP						= MSG_CONTROL_BASE + 21;

		// #####################################################################
		// --Base for message type 'operations' (100...)
		//		here the GUI can ask the server to do something (e.g. start,stop, analyze, etc.)
		private const UInt32 MSG_OPERATION_BASE							= MSG_BASE + 100;
		/// <summary>
		/// The operation group starts at 2100 and its subgroups are based on MSG_OPERATION_BASE,
		/// not MSG_BASE. Zone defragmentation is 2120, old defragmentation 2140 and tools 2160, so
		/// each subgroup has 20 codes of room.
		/// </summary>
		public const UInt32 MSG_SREQ_START_ANALYSIS						= MSG_OPERATION_BASE + 0; // request start analysis
		public const UInt32 MSG_SRSP_START_ANALYSIS						= MSG_OPERATION_BASE + 1; // response start analysis
		public const UInt32 MSG_SREQ_START_ANALYSIS_ALL_DRIVES			= MSG_OPERATION_BASE + 2; // request start analysis of all available volumes
		public const UInt32 MSG_SREQ_START_ANALYSIS_AND_CREATE_REPORT	= MSG_OPERATION_BASE + 3;
		public const UInt32 MSG_SRSP_START_ANALYSIS_AND_CREATE_REPORT	= MSG_OPERATION_BASE + 4;
		public const UInt32 MSG_SREQ_START_CHECKDISK					= MSG_OPERATION_BASE + 5; // request start checkdisk
		public const UInt32 MSG_SRSP_START_CHECKDISK					= MSG_OPERATION_BASE + 6; // response start checkdisk
		public const UInt32 MSG_SREQ_DEFRAG_SELECTED_FILES				= MSG_OPERATION_BASE + 7;
		public const UInt32 MSG_SRSP_DEFRAG_SELECTED_FILES				= MSG_OPERATION_BASE + 8;
		public const UInt32 MSG_SREQ_START_ANALYSIS_IF_NO_ANALYZE_DATA   = MSG_OPERATION_BASE + 11;
		public const UInt32 MSG_SREQ_START_ANALYSIS_ALL_DRIVES_IF_NO_ANALYZE_DATA = MSG_OPERATION_BASE + 12;

		// --Base for message type 'zone defragmentation' (120...)
		private const UInt32 MSG_ZONE_DEFRAGMENTATION_BASE				= MSG_OPERATION_BASE + 20;
		/// <summary>
		/// These resolve to 2120 through 2125. A request and its response are always consecutive
		/// numbers, with the request on the even offset.
		/// </summary>
		public const UInt32 MSG_SREQ_START_OPTIMIZE						= MSG_ZONE_DEFRAGMENTATION_BASE + 0; // request start optimization online
		public const UInt32 MSG_SRSP_START_OPTIMIZE						= MSG_ZONE_DEFRAGMENTATION_BASE + 1; // response start optimization online
		public const UInt32 MSG_SREQ_START_OPTIMIZE_QUICK				= MSG_ZONE_DEFRAGMENTATION_BASE + 2; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OPTIMIZE_QUICK				= MSG_ZONE_DEFRAGMENTATION_BASE + 3; // response start optimization Offline
		public const UInt32 MSG_SREQ_START_OPTIMIZE_COMPLETE			= MSG_ZONE_DEFRAGMENTATION_BASE + 4; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OPTIMIZE_COMPLETE			= MSG_ZONE_DEFRAGMENTATION_BASE + 5; // response start optimization Offline


		// --Base for message type 'old defragmentation' (140...)
		// Deprecated but maintained for backward compatibility for a while.
		private const UInt32 MSG_OLD_DEFRAGMENTATION_BASE				= MSG_OPERATION_BASE + 40;
		/// <summary>
		/// These resolve to 2140 through 2151. The comments on these lines repeat the wording of
		/// the zone group and do not tell the modes apart; use the constant names to do that.
		/// </summary>
		public const UInt32 MSG_SREQ_START_OLD_SPACE					= MSG_OLD_DEFRAGMENTATION_BASE + 0; // request start optimization online
		public const UInt32 MSG_SRSP_START_OLD_SPACE					= MSG_OLD_DEFRAGMENTATION_BASE + 1; // response start optimization online
		public const UInt32 MSG_SREQ_START_OLD_COMPLETE_NAME			= MSG_OLD_DEFRAGMENTATION_BASE + 2; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OLD_COMPLETE_NAME			= MSG_OLD_DEFRAGMENTATION_BASE + 3; // response start optimization Offline
		public const UInt32 MSG_SREQ_START_OLD_COMPLETE_MODIFIED		= MSG_OLD_DEFRAGMENTATION_BASE + 4; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OLD_COMPLETE_MODIFIED		= MSG_OLD_DEFRAGMENTATION_BASE + 5; // response start optimization Offline
		public const UInt32 MSG_SREQ_START_OLD_COMPLETE_ACCESS			= MSG_OLD_DEFRAGMENTATION_BASE + 6; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OLD_COMPLETE_ACCESS			= MSG_OLD_DEFRAGMENTATION_BASE + 7; // response start optimization Offline
		public const UInt32 MSG_SREQ_START_OLD_STEALTH					= MSG_OLD_DEFRAGMENTATION_BASE + 8; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OLD_STEALTH					= MSG_OLD_DEFRAGMENTATION_BASE + 9; // response start optimization Offline
		public const UInt32 MSG_SREQ_START_OLD_SOLID					= MSG_OLD_DEFRAGMENTATION_BASE + 10; // request start optimization Offline
		public const UInt32 MSG_SRSP_START_OLD_SOLID					= MSG_OLD_DEFRAGMENTATION_BASE + 11; // response start optimization Offline

		// --Base for message type 'tools' (160...)
		private const UInt32 MSG_TOOLS_BASE						= MSG_OPERATION_BASE + 60;
		/// <summary>
		/// The tools group runs from 2160 to 2171, which stays under the options group at 2200.
		/// </summary>
		public const UInt32 MSG_SREQ_START_SSD_TRIM				= MSG_TOOLS_BASE + 0; // request start SSD Trim
		public const UInt32 MSG_SRSP_START_SSD_TRIM				= MSG_TOOLS_BASE + 1; // response start SSD Trim
		public const UInt32 MSG_SREQ_START_WIPE_FREE_SPACE		= MSG_TOOLS_BASE + 2; // request start wipe free space
		public const UInt32 MSG_SRSP_START_WIPE_FREE_SPACE		= MSG_TOOLS_BASE + 3; // response start wipe free space
		public const UInt32 MSG_SREQ_START_THIN_PROVISIONING_OPTIMIZATION	= MSG_TOOLS_BASE + 4; // request start optimize thin provisioning
		public const UInt32 MSG_SRSP_START_THIN_PROVISIONING_OPTIMIZATION	= MSG_TOOLS_BASE + 5; // response start optimize thin provisioning
		public const UInt32 MSG_SREQ_START_DISK_CLEANER_SCAN	= MSG_TOOLS_BASE + 6; // request start disk cleaner
		public const UInt32 MSG_SRSP_START_DISK_CLEANER_SCAN	= MSG_TOOLS_BASE + 7; // response start disk cleaner
		public const UInt32 MSG_SREQ_START_DISK_CLEANER_OPTIMIZE = MSG_TOOLS_BASE + 8; // request start disk cleaner
		public const UInt32 MSG_SRSP_START_DISK_CLEANER_OPTIMIZE = MSG_TOOLS_BASE + 9; // response start disk cleaner
		public const UInt32 MSG_SREQ_START_SSD_OPTIMIZER		= MSG_TOOLS_BASE + 10; // request start SSD optimizer
		public const UInt32 MSG_SRSP_START_SSD_OPTIMIZER		= MSG_TOOLS_BASE + 11; // response start SSD optimizer

		// --Base for Options Config
		private const UInt32 MSG_OPTIONS_MANAGEMENT_BASE				= MSG_BASE + 200;
		/// <summary>
		/// The options group starts at 2200 and the job group at 2220. Each has 20 codes before the
		/// next base.
		/// </summary>
		public const UInt32 MSG_SREQ_GET_DEFRAG_OPTIONS					= MSG_OPTIONS_MANAGEMENT_BASE + 0;
		public const UInt32 MSG_SRSP_GET_DEFRAG_OPTIONS					= MSG_OPTIONS_MANAGEMENT_BASE + 1;
		public const UInt32 MSG_SREQ_SET_DEFRAG_OPTIONS					= MSG_OPTIONS_MANAGEMENT_BASE + 2;
		public const UInt32 MSG_SRSP_SET_DEFRAG_OPTIONS					= MSG_OPTIONS_MANAGEMENT_BASE + 3;
		public const UInt32 MSG_SREQ_GET_DEFAULT_VOLUME_OPTIONS			= MSG_OPTIONS_MANAGEMENT_BASE + 4;
		public const UInt32 MSG_SRSP_GET_DEFAULT_VOLUME_OPTIONS			= MSG_OPTIONS_MANAGEMENT_BASE + 5;
		public const UInt32 MSG_SREQ_GET_CURRENT_DEFRAG_RUN_OPTIONS		= MSG_OPTIONS_MANAGEMENT_BASE + 6;
		public const UInt32 MSG_SRSP_GET_CURRENT_DEFRAG_RUN_OPTIONS		= MSG_OPTIONS_MANAGEMENT_BASE + 7;
		public const UInt32 MSG_SREQ_SET_CURRENT_DEFRAG_RUN_OPTIONS		= MSG_OPTIONS_MANAGEMENT_BASE + 8;
		public const UInt32 MSG_SRSP_SET_CURRENT_DEFRAG_RUN_OPTIONS		= MSG_OPTIONS_MANAGEMENT_BASE + 9;

		// --Base for Job control
		private const UInt32 MSG_JOB_MANAGEMENT_BASE				= MSG_BASE + 220;
		public const UInt32 MSG_SREQ_GET_JOB_LIST					= MSG_JOB_MANAGEMENT_BASE + 0;
		public const UInt32 MSG_SRSP_GET_JOB_LIST					= MSG_JOB_MANAGEMENT_BASE + 1;
		public const UInt32 MSG_SREQ_ADD_JOB_LIST					= MSG_JOB_MANAGEMENT_BASE + 2;
		public const UInt32 MSG_SREQ_MOD_JOB_LIST					= MSG_JOB_MANAGEMENT_BASE + 3;
		public const UInt32 MSG_SREQ_DEL_JOB_LIST					= MSG_JOB_MANAGEMENT_BASE + 4;
		public const UInt32 MSG_SRSP_DEL_JOB_LIST					= MSG_JOB_MANAGEMENT_BASE + 5;

		// --Base for cluster view
		private const UInt32 MSG_CLUSTERVIEW_BASE					= MSG_BASE + 240;
		/// <summary>
		/// The cluster view group starts at 2240, so 2240, 2241 and 2243 to 2246 are used and 2242
		/// is left open. The file-system group at 2250 leaves only ten codes here.
		/// </summary>
		public const UInt32 MSG_PREQ_BITMAP_COMPLETE				= MSG_CLUSTERVIEW_BASE + 0;
		public const UInt32 MSG_PRSP_BITMAP_COMPLETE				= MSG_CLUSTERVIEW_BASE + 1;
		public const UInt32 MSG_PRSP_BITMAP_UPDATE_LIST				= MSG_CLUSTERVIEW_BASE + 3;
		public const UInt32 MSG_PREQ_SCALED_BITMAP_COMPLETE			= MSG_CLUSTERVIEW_BASE + 4;
		public const UInt32 MSG_PRSP_SCALED_BITMAP_COMPLETE			= MSG_CLUSTERVIEW_BASE + 5;
		public const UInt32 MSG_PREQ_SET_FRAGMENT_FILTER			= MSG_CLUSTERVIEW_BASE + 6;

		// --Base for file system information
		private const UInt32 MSG_FILE_SYSTEM_INFORMATION_BASE		= MSG_BASE + 250;
		/// <summary>
		/// These use the PREQ/PRSP prefix like the cluster view codes, while most other groups use
		/// SREQ/SRSP. Keep the prefix of the group you add to.
		/// </summary>
		public const UInt32 MSG_SREQ_ENUMERATE_HOST_DIRECTORY			= MSG_FILE_SYSTEM_INFORMATION_BASE + 0;
		public const UInt32 MSG_SRSP_ENUMERATE_HOST_DIRECTORY			= MSG_FILE_SYSTEM_INFORMATION_BASE + 1;
		public const UInt32 MSG_PREQ_BLOCK_INFO						= MSG_FILE_SYSTEM_INFORMATION_BASE + 4;
		public const UInt32 MSG_PRSP_BLOCK_INFO						= MSG_FILE_SYSTEM_INFORMATION_BASE + 5;
		public const UInt32 MSG_PREQ_FILE_STATISTICS				= MSG_FILE_SYSTEM_INFORMATION_BASE + 6;
		public const UInt32 MSG_PRSP_FILE_STATISTICS				= MSG_FILE_SYSTEM_INFORMATION_BASE + 7;
		public const UInt32 MSG_PREQ_FILE_INFO						= MSG_FILE_SYSTEM_INFORMATION_BASE + 8;
		public const UInt32 MSG_PRSP_FILE_INFO						= MSG_FILE_SYSTEM_INFORMATION_BASE + 9;

		// --Base for statstics
		private const UInt32 MSG_STATISTICS_HISTORY_BASE			= MSG_BASE + 270;
		/// <summary>
		/// The statistics group runs from 2270 to 2276. Its volume-level delete uses the VREQ/VRSP
		/// prefix.
		/// </summary>
		public const UInt32 MSG_SREQ_GET_STATISTICS_HISTORY_COLLECTION			= MSG_STATISTICS_HISTORY_BASE + 0;
		public const UInt32 MSG_SRSP_GET_STATISTICS_HISTORY_COLLECTION			= MSG_STATISTICS_HISTORY_BASE + 1;
		public const UInt32 MSG_SREQ_DELETE_STATISTICS_HISTORY_COLLECTION		= MSG_STATISTICS_HISTORY_BASE + 2;
		public const UInt32 MSG_SRSP_DELETE_STATISTICS_HISTORY_COLLECTION		= MSG_STATISTICS_HISTORY_BASE + 3;
		public const UInt32 MSG_SRSP_PUSH_STATISTICS_VOLUME_HISTORY				= MSG_STATISTICS_HISTORY_BASE + 4;
		public const UInt32 MSG_VREQ_DELETE_STATISTICS_VOLUME_HISTORY			= MSG_STATISTICS_HISTORY_BASE + 5;
		public const UInt32 MSG_VRSP_DELETE_STATISTICS_VOLUME_HISTORY			= MSG_STATISTICS_HISTORY_BASE + 6;

		// --Base for new report management
		private const UInt32 MSG_NEW_REPORT_MANAGEMENT_BASE							= MSG_BASE + 280;
		/// <summary>
		/// The new-report group starts at 2280, and some pairs here share numbers.
		/// PUSH_NEW_REPORT_WITH_EXTENSIONS equals SREQ_DELETE_NEW_REPORTS (2286), and
		/// SREQ_GET_NEW_REPORT_VOLUME_ACTION_EXTENSION equals SRSP_DELETE_NEW_REPORTS (2287). A
		/// switch on the code cannot hold both members of such a pair as separate case labels.
		/// </summary>
		public const UInt32 MSG_SREQ_GET_NEW_REPORT_HEADER_COLLECTION			    = MSG_NEW_REPORT_MANAGEMENT_BASE + 0;
		public const UInt32 MSG_SRSP_GET_NEW_REPORT_HEADER_COLLECTION			    = MSG_NEW_REPORT_MANAGEMENT_BASE + 1;

		public const UInt32 MSG_SREQ_GET_NEW_REPORTS_NO_EXTENSION			        = MSG_NEW_REPORT_MANAGEMENT_BASE + 2;
		public const UInt32 MSG_SRSP_GET_NEW_REPORTS_NO_EXTENSION					= MSG_NEW_REPORT_MANAGEMENT_BASE + 3;

		public const UInt32 MSG_SREQ_GET_NEW_REPORTS_WITH_EXTENSIONS			    = MSG_NEW_REPORT_MANAGEMENT_BASE + 4;
		public const UInt32 MSG_SRSP_GET_NEW_REPORTS_WITH_EXTENSIONS				= MSG_NEW_REPORT_MANAGEMENT_BASE + 5;

		public const UInt32 MSG_SREQ_DELETE_NEW_REPORTS							    = MSG_NEW_REPORT_MANAGEMENT_BASE + 6;
		public const UInt32 MSG_SRSP_DELETE_NEW_REPORTS								= MSG_NEW_REPORT_MANAGEMENT_BASE + 7;

		public const UInt32 MSG_SRSP_PUSH_NEW_REPORT_WITH_EXTENSIONS				= MSG_NEW_REPORT_MANAGEMENT_BASE + 6;

		public const UInt32 MSG_SREQ_GET_NEW_REPORT_VOLUME_ACTION_EXTENSION			= MSG_NEW_REPORT_MANAGEMENT_BASE + 7;
		public const UInt32 MSG_SRSP_GET_NEW_REPORT_VOLUME_ACTION_EXTENSION			= MSG_NEW_REPORT_MANAGEMENT_BASE + 8;

		public const UInt32 MSG_SREQ_GET_NEW_REPORT_EXTENSION						= MSG_NEW_REPORT_MANAGEMENT_BASE + 9;
		public const UInt32 MSG_SRSP_GET_NEW_REPORT_EXTENSION						= MSG_NEW_REPORT_MANAGEMENT_BASE + 10;

		// --Base for drive information
		private const UInt32 MSG_DRIVE_INFORMATION_BASE				= MSG_BASE + 300;
		/// <summary>
		/// The drive information group starts at 2300 and currently holds only the SMART status
		/// query and its reply.
		/// </summary>
		public const UInt32 MSG_PREQ_QUERY_SMART_STATUS			= MSG_DRIVE_INFORMATION_BASE + 0;
		public const UInt32 MSG_PRSP_QUERY_SMART_STATUS			= MSG_DRIVE_INFORMATION_BASE + 1;
		#endregion

		/// <summary>
		/// These values are not message codes and do not follow the base-plus-offset scheme.
		/// </summary>
		public const uint ACTIVITYGUARD_OFF = 100;
		public const uint ACTIVITYGUARD_AUTO_SENSE = 0;
		/// <summary>
		/// 0xffffffff is UInt32.MaxValue, so no real interval can be mistaken for the automatic
		/// setting.
		/// </summary>
		public const uint GALMEDEX_THRESHOLD_INTERVALL_AUTO = 0xffffffff;
		public const string GALMEDEX_PARTITION_NAME_SYSTEM = "System";
		public const string GALMEDEX_PARTITION_NAME_DATA = "Data";
	}
	#endregion Direct Commands for Messages
}
