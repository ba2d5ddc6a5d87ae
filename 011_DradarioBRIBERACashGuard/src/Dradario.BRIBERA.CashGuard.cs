/*
 * Declares a series of int-backed enumerations, one per namespace block, all in the same
 * namespace. None of them has methods or shared state. Each is a standalone set of named integer
 * constants, so its numbers matter only where a value is cast to or from an integer or compared
 * with one. Members without an initializer take the previous value plus one, starting at zero.
 * Inserting, removing or reordering an unnumbered member therefore shifts every later value in
 * that enum.
 */
namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>
    /// The members run 0, 1 and 2 in order, so UNKNOWN is also what
    /// default(ACTCTX_COMPATIBILITY_ELEMENT_TYPE) and any zero-initialized field of this type
    /// yield.
    /// </summary>
    public enum ACTCTX_COMPATIBILITY_ELEMENT_TYPE
    {
        ACTCTX_COMPATIBILITY_ELEMENT_TYPE_UNKNOWN,
        ACTCTX_COMPATIBILITY_ELEMENT_TYPE_OS,
        ACTCTX_COMPATIBILITY_ELEMENT_TYPE_MITIGATION,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum ACTCTX_REQUESTED_RUN_LEVEL
    {
        ACTCTX_RUN_LEVEL_UNSPECIFIED,
        ACTCTX_RUN_LEVEL_AS_INVOKER,
        ACTCTX_RUN_LEVEL_HIGHEST_AVAILABLE,
        ACTCTX_RUN_LEVEL_REQUIRE_ADMIN,
        /// <summary>
        /// NUMBERS gets 4, one past REQUIRE_ADMIN, which equals the count of run levels declared
        /// before it; adding a run level above it would push it to 5.
        /// </summary>
        ACTCTX_RUN_LEVEL_NUMBERS,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum ASSOCCLASS
    {
        ASSOCCLASS_SHELL_KEY,
        ASSOCCLASS_PROGID_KEY,
        ASSOCCLASS_PROGID_STR,
        ASSOCCLASS_CLSID_KEY,
        ASSOCCLASS_CLSID_STR,
        ASSOCCLASS_APP_KEY,
        ASSOCCLASS_APP_STR,
        ASSOCCLASS_SYSTEM_STR,
        ASSOCCLASS_FOLDER,
        /// <summary>
        /// STAR ends the implicit sequence at 9, and ASSOCCLASS_SHELL_KEY, as 0, is the default
        /// value.
        /// </summary>
        ASSOCCLASS_STAR,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum DISK_CACHE_RETENTION_PRIORITY
    {
        EqualPriority,
        KeepPrefetchedData,
        KeepReadData,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum DISPLAYCONFIG_DEVICE_INFO_TYPE
    {
        /// <summary>
        /// Numbering starts at 1 here, so default(DISPLAYCONFIG_DEVICE_INFO_TYPE) is 0, which
        /// matches no member and makes Enum.IsDefined return false; the same holds for every other
        /// enum in this file that begins at 1.
        /// </summary>
        DISPLAYCONFIG_DEVICE_INFO_GET_SOURCE_NAME = 1,
        DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_NAME = 2,
        DISPLAYCONFIG_DEVICE_INFO_GET_TARGET_PREFERRED_MODE = 3,
        DISPLAYCONFIG_DEVICE_INFO_GET_ADAPTER_NAME = 4,
        DISPLAYCONFIG_DEVICE_INFO_SET_TARGET_PERSISTENCE = 5,
        /// <summary>
        /// As an int, -1 has all 32 bits set, so reinterpreting it as uint gives 4294967295, the
        /// largest 32-bit unsigned value.
        /// </summary>
        DISPLAYCONFIG_DEVICE_INFO_FORCE_UINT32 = -1,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum DISPLAYCONFIG_MODE_INFO_TYPE
    {
        DISPLAYCONFIG_MODE_INFO_TYPE_SOURCE = 1,
        DISPLAYCONFIG_MODE_INFO_TYPE_TARGET = 2,
        DISPLAYCONFIG_MODE_INFO_TYPE_FORCE_UINT32 = -1,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum DISPLAYCONFIG_ROTATION
    {
        DISPLAYCONFIG_ROTATION_IDENTITY = 1,
        DISPLAYCONFIG_ROTATION_ROTATE90 = 2,
        DISPLAYCONFIG_ROTATION_ROTATE180 = 3,
        DISPLAYCONFIG_ROTATION_ROTATE270 = 4,
        /// <summary>
        /// Like the other -1 members, this one sorts below every real rotation when compared as int
        /// but above them all when read as uint.
        /// </summary>
        DISPLAYCONFIG_ROTATION_FORCE_UINT32 = -1,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum DISPLAYCONFIG_TOPOLOGY_ID
    {
        /// <summary>
        /// The values are powers of two, yet the enum carries no Flags attribute, so a combined
        /// value such as 3 (INTERNAL | CLONE) formats as "3" rather than as member names.
        /// </summary>
        DISPLAYCONFIG_TOPOLOGY_INTERNAL = 1,
        DISPLAYCONFIG_TOPOLOGY_CLONE = 2,
        DISPLAYCONFIG_TOPOLOGY_EXTEND = 4,
        DISPLAYCONFIG_TOPOLOGY_EXTERNAL = 8,
        DISPLAYCONFIG_TOPOLOGY_FORCE_UINT32 = -1,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>
    /// Every member has an explicit value from 1 to 10, so reordering these lines leaves the
    /// numbers unchanged.
    /// </summary>
    public enum EPrintPropertyType
    {
        kPropertyTypeString = 1,
        kPropertyTypeInt32 = 2,
        kPropertyTypeInt64 = 3,
        kPropertyTypeByte = 4,
        kPropertyTypeTime = 5,
        kPropertyTypeDevMode = 6,
        kPropertyTypeSD = 7,
        kPropertyTypeNotificationReply = 8,
        kPropertyTypeNotificationOptions = 9,
        kPropertyTypeBuffer = 10,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum EPrintXPSJobOperation
    {
        kJobProduction = 1,
        kJobConsumption = 2,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum IMAGE_AUX_SYMBOL_TYPE
    {
        IMAGE_AUX_SYMBOL_TYPE_TOKEN_DEF = 1,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum IMPORT_OBJECT_NAME_TYPE
    {
        IMPORT_OBJECT_ORDINAL,
        IMPORT_OBJECT_NAME,
        IMPORT_OBJECT_NAME_NO_PREFIX,
        IMPORT_OBJECT_NAME_UNDECORATE,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum IMPORT_OBJECT_TYPE
    {
        IMPORT_OBJECT_CODE,
        IMPORT_OBJECT_DATA,
        IMPORT_OBJECT_CONST,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum LATENCY_TIME
    {
        LT_DONT_CARE,
        LT_LOWEST_LATENCY,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum PIPE_ATTRIBUTE_TYPE
    {
        PipeAttribute,
        PipeConnectionAttribute,
        PipeHandleAttribute,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum POWER_INFORMATION_LEVEL
    {
        /// <summary>
        /// Every member here is implicit, so values follow position: SystemPowerPolicyAc is 0,
        /// SystemBatteryState 5, ProcessorInformation 11 and SystemHiberFileSize 51.
        /// </summary>
        SystemPowerPolicyAc,
        SystemPowerPolicyDc,
        VerifySystemPolicyAc,
        VerifySystemPolicyDc,
        SystemPowerCapabilities,
        SystemBatteryState,
        SystemPowerStateHandler,
        ProcessorStateHandler,
        SystemPowerPolicyCurrent,
        AdministratorPowerPolicy,
        SystemReserveHiberFile,
        ProcessorInformation,
        SystemPowerInformation,
        ProcessorStateHandler2,
        LastWakeTime,
        LastSleepTime,
        SystemExecutionState,
        SystemPowerStateNotifyHandler,
        ProcessorPowerPolicyAc,
        ProcessorPowerPolicyDc,
        VerifyProcessorPowerPolicyAc,
        VerifyProcessorPowerPolicyDc,
        ProcessorPowerPolicyCurrent,
        SystemPowerStateLogging,
        SystemPowerLoggingEntry,
        SetPowerSettingValue,
        NotifyUserPowerSetting,
        PowerInformationLevelUnused0,
        PowerInformationLevelUnused1,
        SystemVideoState,
        TraceApplicationPowerMessage,
        TraceApplicationPowerMessageEnd,
        ProcessorPerfStates,
        ProcessorIdleStates,
        ProcessorCap,
        SystemWakeSource,
        SystemHiberFileInformation,
        TraceServicePowerMessage,
        ProcessorLoad,
        PowerShutdownNotification,
        MonitorCapabilities,
        SessionPowerInit,
        SessionDisplayState,
        PowerRequestCreate,
        PowerRequestAction,
        GetPowerRequestList,
        ProcessorInformationEx,
        NotifyUserModeLegacyPowerEvent,
        GroupPark,
        ProcessorIdleDomains,
        WakeTimerList,
        SystemHiberFileSize,
        /// <summary>
        /// PowerInformationLevelMaximum comes out as 52, one past the last real level; adding or
        /// removing any member above it shifts it and every value after the change.
        /// </summary>
        PowerInformationLevelMaximum,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum PRINT_EXECUTION_CONTEXT
    {
        PRINT_EXECUTION_CONTEXT_APPLICATION,
        PRINT_EXECUTION_CONTEXT_SPOOLER_SERVICE,
        PRINT_EXECUTION_CONTEXT_SPOOLER_ISOLATION_HOST,
        PRINT_EXECUTION_CONTEXT_FILTER_PIPELINE,
        PRINT_EXECUTION_CONTEXT_WOW64,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum PROXY_PHASE
    {
        PROXY_CALCSIZE,
        PROXY_GETBUFFER,
        PROXY_MARSHAL,
        PROXY_SENDRECEIVE,
        PROXY_UNMARSHAL,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum RPC_ADDRESS_CHANGE_TYPE
    {
        PROTOCOL_NOT_LOADED = 1,
        PROTOCOL_LOADED = 2,
        PROTOCOL_ADDRESS_CHANGE = 3,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum RpcProxyPerfCounters
    {
        RpcCurrentUniqueUser = 1,
        RpcBackEndConnectionAttempts = 2,
        RpcBackEndConnectionFailed = 3,
        RpcRequestsPerSecond = 4,
        RpcIncomingConnections = 5,
        RpcIncomingBandwidth = 6,
        RpcOutgoingBandwidth = 7,
        RpcAttemptedLbsDecisions = 8,
        RpcFailedLbsDecisions = 9,
        RpcAttemptedLbsMessages = 10,
        RpcFailedLbsMessages = 11,
        /// <summary>
        /// RpcLastCounter is 12, one past the final counter, and since all values are explicit,
        /// moving lines does not renumber anything.
        /// </summary>
        RpcLastCounter = 12,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum STUB_PHASE
    {
        STUB_UNMARSHAL,
        STUB_CALL_SERVER,
        STUB_MARSHAL,
        STUB_CALL_SERVER_NO_HRESULT,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum SYSGEOCLASS
    {
        /// <summary>
        /// NATION (16) is declared before REGION (14); declaration order has no effect on the
        /// values, but Enum.GetValues returns members sorted by value, so REGION comes first there.
        /// </summary>
        GEOCLASS_NATION = 16,
        GEOCLASS_REGION = 14,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum SYSNLS_FUNCTION
    {
        COMPARE_STRING = 1,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum SYSTEM_POWER_CONDITION
    {
        PoAc,
        PoDc,
        PoHot,
        /// <summary>
        /// PoConditionMaximum is 3, the count of conditions declared before it.
        /// </summary>
        PoConditionMaximum,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum XLAT_SIDE
    {
        XLAT_SERVER = 1,
        XLAT_CLIENT = 2,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _ACL_INFORMATION_CLASS
    {
        /// <summary>
        /// Only the first member is numbered, and AclSizeInformation continues from it as 2.
        /// </summary>
        AclRevisionInformation = 1,
        AclSizeInformation,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _APTTYPE
    {
        /// <summary>
        /// CURRENT is -1 while the others start at 0, so the default value of this enum is STA, not
        /// CURRENT.
        /// </summary>
        APTTYPE_CURRENT = -1,
        APTTYPE_STA = 0,
        APTTYPE_MTA = 1,
        APTTYPE_NA = 2,
        APTTYPE_MAINSTA = 3,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _AUDIT_EVENT_TYPE
    {
        AuditEventObjectAccess,
        AuditEventDirectoryServiceAccess,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _BIN_TYPES
    {
        RequestSize,
        RequestLocation,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _CHANGER_DEVICE_PROBLEM_TYPE
    {
        /// <summary>
        /// With DeviceProblemNone at 0, a zero-initialized value reads as having no problem.
        /// </summary>
        DeviceProblemNone = 0,
        DeviceProblemHardware = 1,
        DeviceProblemCHMError = 2,
        DeviceProblemDoorOpen = 3,
        DeviceProblemCalibrationError = 4,
        DeviceProblemTargetFailure = 5,
        DeviceProblemCHMMoveError = 6,
        DeviceProblemCHMZeroError = 7,
        DeviceProblemCartridgeInsertError = 8,
        DeviceProblemPositionError = 9,
        DeviceProblemSensorError = 10,
        DeviceProblemCartridgeEjectError = 11,
        DeviceProblemGripperError = 12,
        DeviceProblemDriveError = 13,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _CM_ERROR_CONTROL_TYPE
    {
        IgnoreError,
        NormalError,
        SevereError,
        /// <summary>
        /// CriticalError is 3 by position after IgnoreError at 0, so inserting a level between them
        /// would renumber it.
        /// </summary>
        CriticalError,
    }
}
namespace Dradario.BRIBERA.CashGuard
{
    public enum _CM_SERVICE_LOAD_TYPE
    {
        BootLoad,
        SystemLoad,
        AutoLoad,
        DemandLoad,
        /// <summary>
        /// DisableLoad ends the implicit run at 4, and BootLoad, as 0, is the default value.
        /// </summary>
        DisableLoad,
    }
}
