/*
 * Declares plain enums whose names match native Windows, RPC and URL-moniker definitions, and
 * fixes every member to an explicit integer. There are no methods and no shared state; other code
 * only passes or compares these named constants. Because each member has its own number, moving
 * declarations around changes nothing. Changing a number changes what any code that reads the
 * value as an int sees.
 */
namespace Dradario.BRIBERA.CashGuard
{
	public enum _DEP_SYSTEM_POLICY_TYPE
	{
		DEPPolicyAlwaysOff = 0,
		DEPPolicyAlwaysOn = 1,
		DEPPolicyOptIn = 2,
		DEPPolicyOptOut = 3,
		/// <summary>
		/// DEPTotalPolicyCount is the count of the four real policies 0 to 3, not a policy itself,
		/// so a loop over policies must stop before it.
		/// </summary>
		DEPTotalPolicyCount = 4
	}

	public enum _DETECTION_TYPE
	{
		DetectNone = 0,
		DetectInt13 = 1,
		DetectExInt13 = 2
	}

	public enum _DEVICE_POWER_STATE
	{
		PowerDeviceUnspecified = 0,
		/// <summary>
		/// The device states D0 to D3 are numbered one above their D-digit, so D0 is 1 and D3 is 4.
		/// That leaves 0 for Unspecified and 5 as an upper bound.
		/// </summary>
		PowerDeviceD0 = 1,
		PowerDeviceD1 = 2,
		PowerDeviceD2 = 3,
		PowerDeviceD3 = 4,
		PowerDeviceMaximum = 5
	}

	public enum _ELEMENT_TYPE
	{
		AllElements = 0,
		ChangerTransport = 1,
		ChangerSlot = 2,
		ChangerIEPort = 3,
		ChangerDrive = 4,
		ChangerDoor = 5,
		ChangerKeypad = 6,
		/// <summary>
		/// ChangerMaxElement sits one past ChangerKeypad, so valid element kinds run 0 to 6 and 7
		/// works only as a bound.
		/// </summary>
		ChangerMaxElement = 7
	}

	public enum _ENLISTMENT_INFORMATION_CLASS
	{
		EnlistmentBasicInformation = 0,
		EnlistmentRecoveryInformation = 1,
		EnlistmentCrmInformation = 2
	}

	public enum _EXCEPTION_DISPOSITION
	{
		ExceptionContinueExecution = 0,
		ExceptionContinueSearch = 1,
		ExceptionNestedException = 2,
		ExceptionCollidedUnwind = 3
	}

	public enum _FILE_ID_TYPE
	{
		FileIdType = 0,
		ObjectIdType = 1,
		/// <summary>
		/// Each Maximum... member here and in the next few enums is an end marker one past the last
		/// real value. For example, FindExSearchMaxSearchOp is 3 after the options 0 to 2.
		/// </summary>
		MaximumFileIdType = 2
	}

	public enum _FINDEX_INFO_LEVELS
	{
		FindExInfoStandard = 0,
		FindExInfoBasic = 1,
		FindExInfoMaxInfoLevel = 2
	}

	public enum _FINDEX_SEARCH_OPS
	{
		FindExSearchNameMatch = 0,
		FindExSearchLimitToDirectories = 1,
		FindExSearchLimitToDevices = 2,
		FindExSearchMaxSearchOp = 3
	}

	public enum _GET_FILEEX_INFO_LEVELS
	{
		GetFileExInfoStandard = 0,
		GetFileExMaxInfoLevel = 1
	}

	public enum _HARDWARE_COUNTER_TYPE
	{
		PMCCounter = 0,
		MaxHardwareCounterType = 1
	}

	public enum _HEAP_INFORMATION_CLASS
	{
		HeapCompatibilityInformation = 0,
		HeapEnableTerminationOnCorruption = 1
	}

	public enum _IDL_CS_CONVERT
	{
		IDL_CS_NO_CONVERT = 0,
		IDL_CS_IN_PLACE_CONVERT = 1,
		IDL_CS_NEW_BUFFER_CONVERT = 2
	}

	public enum _KTMOBJECT_TYPE
	{
		KTMOBJECT_TRANSACTION = 0,
		KTMOBJECT_TRANSACTION_MANAGER = 1,
		KTMOBJECT_RESOURCE_MANAGER = 2,
		KTMOBJECT_ENLISTMENT = 3,
		/// <summary>
		/// KTMOBJECT_INVALID closes the range, so 0 to 3 are the real object kinds.
		/// </summary>
		KTMOBJECT_INVALID = 4
	}

	public enum _LOGICAL_PROCESSOR_RELATIONSHIP
	{
		RelationProcessorCore = 0,
		RelationNumaNode = 1,
		RelationCache = 2,
		RelationProcessorPackage = 3,
		RelationGroup = 4,
		/// <summary>
		/// RelationAll equals 0xFFFF and stands apart from the 0 to 4 sequence, so a range check on
		/// 0 to 4 would reject it.
		/// </summary>
		RelationAll = 65535
	}

	public enum _MANDATORY_LEVEL
	{
		MandatoryLevelUntrusted = 0,
		MandatoryLevelLow = 1,
		MandatoryLevelMedium = 2,
		MandatoryLevelHigh = 3,
		MandatoryLevelSystem = 4,
		MandatoryLevelSecureProcess = 5,
		/// <summary>
		/// MandatoryLevelCount counts the six levels 0 to 5 and is not a level.
		/// </summary>
		MandatoryLevelCount = 6
	}

	public enum _MEMORY_RESOURCE_NOTIFICATION_TYPE
	{
		LowMemoryResourceNotification = 0,
		HighMemoryResourceNotification = 1
	}

	public enum _MONITOR_DISPLAY_STATE
	{
		PowerMonitorOff = 0,
		PowerMonitorOn = 1,
		PowerMonitorDim = 2
	}

	public enum _NORM_FORM
	{
		NormalizationOther = 0,
		NormalizationC = 1,
		NormalizationD = 2,
		/// <summary>
		/// KC and KD jump to 5 and 6, so casting 3 or 4 to this enum gives a value with no name.
		/// </summary>
		NormalizationKC = 5,
		NormalizationKD = 6
	}

	public enum _PARTITION_STYLE
	{
		PARTITION_STYLE_MBR = 0,
		PARTITION_STYLE_GPT = 1,
		PARTITION_STYLE_RAW = 2
	}

	public enum _POWER_REQUEST_TYPE
	{
		PowerRequestDisplayRequired = 0,
		PowerRequestSystemRequired = 1,
		PowerRequestAwayModeRequired = 2
	}

	public enum _PRINTER_OPTION_FLAGS
	{
		/// <summary>
		/// These members are single bits meant to be combined with |. For example, NO_CACHE |
		/// CLIENT_CHANGE is 5. There is no FlagsAttribute, so ToString on 5 prints "5". There is
		/// also no zero member, so default(_PRINTER_OPTION_FLAGS) has no name.
		/// </summary>
		PRINTER_OPTION_NO_CACHE = 1,
		PRINTER_OPTION_CACHE = 2,
		PRINTER_OPTION_CLIENT_CHANGE = 4,
		PRINTER_OPTION_NO_CLIENT_DATA = 8
	}

	public enum _PRIORITY_HINT
	{
		/// <summary>
		/// Lower numbers mean lower priority here, the opposite of _TP_CALLBACK_PRIORITY below.
		/// </summary>
		IoPriorityHintVeryLow = 0,
		IoPriorityHintLow = 1,
		IoPriorityHintNormal = 2,
		MaximumIoPriorityHintType = 3
	}

	public enum _PROCESSOR_CACHE_TYPE
	{
		CacheUnified = 0,
		CacheInstruction = 1,
		CacheData = 2,
		CacheTrace = 3
	}

	public enum _RESOURCEMANAGER_INFORMATION_CLASS
	{
		ResourceManagerBasicInformation = 0,
		ResourceManagerCompletionInformation = 1
	}

	public enum _RPC_ASYNC_EVENT
	{
		RpcCallComplete = 0,
		RpcSendComplete = 1,
		RpcReceiveComplete = 2,
		RpcClientDisconnect = 3,
		RpcClientCancel = 4
	}

	public enum _RPC_HTTP_REDIRECTOR_STAGE
	{
		/// <summary>
		/// Numbering starts at 1, so the default value 0 of this enum has no name. The same holds
		/// for _SHRINK_VOLUME_REQUEST_TYPES, _TOKEN_ELEVATION_TYPE, _TOKEN_TYPE,
		/// _TRANSACTION_OUTCOME and _TRANSACTION_STATE.
		/// </summary>
		RPCHTTP_RS_REDIRECT = 1,
		RPCHTTP_RS_ACCESS_1 = 2,
		RPCHTTP_RS_SESSION = 3,
		RPCHTTP_RS_ACCESS_2 = 4,
		RPCHTTP_RS_INTERFACE = 5
	}

	public enum _RPC_NOTIFICATIONS
	{
		RpcNotificationCallNone = 0,
		RpcNotificationClientDisconnect = 1,
		RpcNotificationCallCancel = 2
	}

	public enum _RPC_NOTIFICATION_TYPES
	{
		RpcNotificationTypeNone = 0,
		RpcNotificationTypeEvent = 1,
		RpcNotificationTypeApc = 2,
		RpcNotificationTypeIoc = 3,
		RpcNotificationTypeHwnd = 4,
		RpcNotificationTypeCallback = 5
	}

	public enum _RTL_UMS_SCHEDULER_REASON
	{
		UmsSchedulerStartup = 0,
		UmsSchedulerThreadBlocked = 1,
		UmsSchedulerThreadYield = 2
	}

	public enum _RTL_UMS_THREAD_INFO_CLASS
	{
		/// <summary>
		/// Invalid at 0 and Max at 7 bracket the usable classes 1 to 6.
		/// </summary>
		UmsThreadInvalidInfoClass = 0,
		UmsThreadUserContext = 1,
		UmsThreadPriority = 2,
		UmsThreadAffinity = 3,
		UmsThreadTeb = 4,
		UmsThreadIsSuspended = 5,
		UmsThreadIsTerminated = 6,
		UmsThreadMaxInfoClass = 7
	}

	public enum _SC_ACTION_TYPE
	{
		SC_ACTION_NONE = 0,
		SC_ACTION_RESTART = 1,
		SC_ACTION_REBOOT = 2,
		SC_ACTION_RUN_COMMAND = 3
	}

	public enum _SC_ENUM_TYPE
	{
		/// <summary>
		/// This single-member enum, and the one after it, can name only 0.
		/// </summary>
		SC_ENUM_PROCESS_INFO = 0
	}

	public enum _SC_STATUS_TYPE
	{
		SC_STATUS_PROCESS_INFO = 0
	}

	public enum _SECURITY_IMPERSONATION_LEVEL
	{
		SecurityAnonymous = 0,
		SecurityIdentification = 1,
		SecurityImpersonation = 2,
		SecurityDelegation = 3
	}

	public enum _SHRINK_VOLUME_REQUEST_TYPES
	{
		ShrinkPrepare = 1,
		ShrinkCommit = 2,
		ShrinkAbort = 3
	}

	public enum _STORAGE_ASSOCIATION_TYPE
	{
		StorageIdAssocDevice = 0,
		StorageIdAssocPort = 1,
		StorageIdAssocTarget = 2
	}

	public enum _STORAGE_IDENTIFIER_CODE_SET
	{
		StorageIdCodeSetReserved = 0,
		StorageIdCodeSetBinary = 1,
		StorageIdCodeSetAscii = 2,
		StorageIdCodeSetUtf8 = 3
	}

	public enum _STORAGE_ID_NAA_FORMAT
	{
		/// <summary>
		/// The values 2, 3 and 5 leave gaps, so 4 and anything below 2 are unnamed.
		/// </summary>
		StorageIdNAAFormatIEEEExtended = 2,
		StorageIdNAAFormatIEEERegistered = 3,
		StorageIdNAAFormatIEEEERegisteredExtended = 5
	}

	public enum _STORAGE_PORT_CODE_SET
	{
		StoragePortCodeSetReserved = 0,
		StoragePortCodeSetStorport = 1,
		StoragePortCodeSetSCSIport = 2
	}

	public enum _STORAGE_QUERY_TYPE
	{
		PropertyStandardQuery = 0,
		PropertyExistsQuery = 1,
		PropertyMaskQuery = 2,
		PropertyQueryMaxDefined = 3
	}

	public enum _STREAM_INFO_LEVELS
	{
		FindStreamInfoStandard = 0,
		FindStreamInfoMaxInfoLevel = 1
	}

	public enum _TAPE_DRIVE_PROBLEM_TYPE
	{
		TapeDriveProblemNone = 0,
		TapeDriveReadWriteWarning = 1,
		TapeDriveReadWriteError = 2,
		TapeDriveReadWarning = 3,
		TapeDriveWriteWarning = 4,
		TapeDriveReadError = 5,
		TapeDriveWriteError = 6,
		TapeDriveHardwareError = 7,
		TapeDriveUnsupportedMedia = 8,
		TapeDriveScsiConnectionError = 9,
		TapeDriveTimetoClean = 10,
		TapeDriveCleanDriveNow = 11,
		TapeDriveMediaLifeExpired = 12,
		TapeDriveSnappedTape = 13
	}

	public enum _THDTYPE
	{
		THDTYPE_BLOCKMESSAGES = 0,
		THDTYPE_PROCESSMESSAGES = 1
	}

	public enum _TOKEN_ELEVATION_TYPE
	{
		TokenElevationTypeDefault = 1,
		TokenElevationTypeFull = 2,
		TokenElevationTypeLimited = 3
	}

	public enum _TOKEN_TYPE
	{
		TokenPrimary = 1,
		TokenImpersonation = 2
	}

	public enum _TP_CALLBACK_PRIORITY
	{
		/// <summary>
		/// HIGH is 0 and LOW is 2, so a smaller number means higher priority. INVALID at 3 closes
		/// the range.
		/// </summary>
		TP_CALLBACK_PRIORITY_HIGH = 0,
		TP_CALLBACK_PRIORITY_NORMAL = 1,
		TP_CALLBACK_PRIORITY_LOW = 2,
		TP_CALLBACK_PRIORITY_INVALID = 3
	}

	public enum _TRANSACTIONMANAGER_INFORMATION_CLASS
	{
		TransactionManagerBasicInformation = 0,
		TransactionManagerLogInformation = 1,
		TransactionManagerLogPathInformation = 2,
		/// <summary>
		/// Recovery (4) is declared before OnlineProbe (3). Only the assigned numbers matter, so
		/// the values are still 0 to 5 with no gap.
		/// </summary>
		TransactionManagerRecoveryInformation = 4,
		TransactionManagerOnlineProbeInformation = 3,
		TransactionManagerOldestTransactionInformation = 5
	}

	public enum _TRANSACTION_INFORMATION_CLASS
	{
		TransactionBasicInformation = 0,
		TransactionPropertiesInformation = 1,
		TransactionEnlistmentInformation = 2,
		TransactionSuperiorEnlistmentInformation = 3,
		TransactionBindInformation = 4,
		TransactionDTCPrivateInformation = 5
	}

	public enum _TRANSACTION_OUTCOME
	{
		TransactionOutcomeUndetermined = 1,
		TransactionOutcomeCommitted = 2,
		TransactionOutcomeAborted = 3
	}

	public enum _TRANSACTION_STATE
	{
		TransactionStateNormal = 1,
		TransactionStateIndoubt = 2,
		TransactionStateCommittedNotify = 3
	}

	public enum _URLZONEREG
	{
		URLZONEREG_DEFAULT = 0,
		URLZONEREG_HKLM = 1,
		URLZONEREG_HKCU = 2
	}

	public enum _USER_MARSHAL_CB_TYPE
	{
		USER_MARSHAL_CB_BUFFER_SIZE = 0,
		USER_MARSHAL_CB_MARSHALL = 1,
		USER_MARSHAL_CB_UNMARSHALL = 2,
		USER_MARSHAL_CB_FREE = 3
	}

	public enum _WRITE_CACHE_CHANGE
	{
		/// <summary>
		/// Unknown is 0 in this enum and the three after it, so a zero-initialised field or
		/// default(T) reads as Unknown rather than as a real setting.
		/// </summary>
		WriteCacheChangeUnknown = 0,
		WriteCacheNotChangeable = 1,
		WriteCacheChangeable = 2
	}

	public enum _WRITE_CACHE_ENABLE
	{
		WriteCacheEnableUnknown = 0,
		WriteCacheDisabled = 1,
		WriteCacheEnabled = 2
	}

	public enum _WRITE_CACHE_TYPE
	{
		WriteCacheTypeUnknown = 0,
		WriteCacheTypeNone = 1,
		WriteCacheTypeWriteBack = 2,
		WriteCacheTypeWriteThrough = 3
	}

	public enum _WRITE_THROUGH
	{
		WriteThroughUnknown = 0,
		WriteThroughNotSupported = 1,
		WriteThroughSupported = 2
	}


	public enum __MIDL_IAuthenticateEx_0001
	{
		/// <summary>
		/// The members are separate bits, so PROXY | HTTP is 5 and all three together make 7.
		/// </summary>
		AUTHENTICATEF_PROXY = 1,
		AUTHENTICATEF_BASIC = 2,
		AUTHENTICATEF_HTTP = 4
	}

	public enum __MIDL_IBindStatusCallbackEx_0001
	{
		/// <summary>
		/// The usable flags occupy bits 0 to 3 and the reserved ones bits 29 to 31, so the two
		/// groups never overlap when combined.
		/// </summary>
		BINDF2_DISABLEBASICOVERHTTP = 0x00000001,
		BINDF2_DISABLEAUTOCOOKIEHANDLING = 0x00000002,
		BINDF2_READ_DATA_GREATER_THAN_4GB = 0x00000004,
		BINDF2_DISABLE_HTTP_REDIRECT_XSECURITYID = 0x00000008,
		BINDF2_RESERVED_3 = 0x20000000,
		BINDF2_RESERVED_2 = 0x40000000,
		/// <summary>
		/// 0x80000000 exceeds int.MaxValue, and the enum's underlying type is int. The unchecked
		/// cast therefore stores int.MinValue (-2147483648), and this member compares as negative.
		/// </summary>
		BINDF2_RESERVED_1 = unchecked((int)0x80000000)
	}

	public enum __MIDL_IBindStatusCallback_0001
	{
		BINDVERB_GET = 0,
		BINDVERB_POST = 1,
		BINDVERB_PUT = 2,
		BINDVERB_CUSTOM = 3,
		BINDVERB_RESERVED1 = 4
	}

	public enum __MIDL_IBindStatusCallback_0002
	{
		BINDINFOF_URLENCODESTGMEDDATA = 0x00000001,
		BINDINFOF_URLENCODEDEXTRAINFO = 0x00000002
	}

	public enum __MIDL_IBindStatusCallback_0004
	{
		URL_ENCODING_NONE = 0,
		/// <summary>
		/// The two encoding options are bits 28 and 29 and NONE is 0, so they can share a word with
		/// low-bit flags without clashing.
		/// </summary>
		URL_ENCODING_ENABLE_UTF8 = 0x10000000,
		URL_ENCODING_DISABLE_UTF8 = 0x20000000
	}

	public enum __MIDL_IInternetSecurityManager_0002
	{
		PUAFOUT_DEFAULT = 0,
		PUAFOUT_ISLOCKZONEPOLICY = 1
	}

	public enum __MIDL_IInternetSecurityManager_0003
	{
		SZM_CREATE = 0,
		SZM_DELETE = 1
	}

	public enum __MIDL_IInternetZoneManager_0001
	{
		/// <summary>
		/// These members are lengths, not alternatives. Code that needs the number has to cast to
		/// int, for example (int)MAX_ZONE_PATH gives 260.
		/// </summary>
		MAX_ZONE_PATH = 260,
		MAX_ZONE_DESCRIPTION = 200
	}

	public enum __MIDL_IMonikerProp_0001
	{
		MIMETYPEPROP = 0,
		USE_SRC_URL = 1,
		CLASSIDPROP = 2,
		TRUSTEDDOWNLOADPROP = 3,
		POPUPLEVELPROP = 4
	}
}
