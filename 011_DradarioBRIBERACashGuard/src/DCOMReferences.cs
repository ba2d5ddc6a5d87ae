/*
 * Declares the managed signatures of native callbacks and a set of integer enumerations that
 * mirror COM and OLE constants. There are sixteen delegate types, all marked for the cdecl
 * convention, and they fall into four groups by name prefix. The groups reuse five callback
 * shapes: cash level, cash session, error, level warning and status. Only the registerEvents23
 * group has all five. A delegate instance handed to native code must stay referenced from managed
 * code for as long as native code may call it, or the garbage collector can reclaim it and leave
 * native code holding a dangling pointer.
 */
namespace Dradario.BRIBERA.CashGuard {
    
    
    /// <summary>
    /// Under cdecl the caller pops the arguments, so the native side must declare this callback
    /// with the same convention or the stack is left unbalanced after every call. The In markers
    /// state that data flows only from native code into the handler.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents23CG_cgCashLevelCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int denomination, [System.Runtime.InteropServices.InAttribute()] short numberOf, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    /// <summary>
    /// Argument order differs between shapes: infoType comes before amount here, while the status
    /// shapes put amount first. Marshaling matches arguments by position and type, not by name, so
    /// a handler must follow the native declaration exactly.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents23CG_cgCashSessionCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] short infoType, [System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    /// <summary>
    /// errorText and extInfo arrive as ByteArrayPtr rather than string, so no string conversion
    /// takes place at the boundary and any decoding is left to the handler.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents23CG_cgErrorCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int errorCode, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr errorText, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    /// <summary>
    /// With seven arguments, the level-warning shape is the widest, and it appears only in the
    /// registerEvents23 and registerEvents3 groups.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents23CG_cgLevelWarningCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] short warningType, [System.Runtime.InteropServices.InAttribute()] int denomination, [System.Runtime.InteropServices.InAttribute()] short numberOf, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr typeString, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr denominationString, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr warningMessage, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    /// <summary>
    /// The status shape is the only one without an extInfo argument, and it is present in all four
    /// groups.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents23CG_cgStatusCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] short status, [System.Runtime.InteropServices.InAttribute()] short mode);
    
    /// <summary>
    /// The registerEvents2 group repeats the registerEvents23 signatures but has no level-warning
    /// delegate. Delegates with identical signatures are still distinct C# types, so an instance of
    /// one cannot be assigned to another without wrapping its target in a new delegate.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents2CG_cgCashLevelCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int denomination, [System.Runtime.InteropServices.InAttribute()] short numberOf, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents2CG_cgCashSessionCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] short infoType, [System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents2CG_cgErrorCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int errorCode, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr errorText, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents2CG_cgStatusCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] short status, [System.Runtime.InteropServices.InAttribute()] short mode);
    
    /// <summary>
    /// The registerEvents3 group has no cash-level delegate.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents3CG_cgCashSessionCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] short infoType, [System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents3CG_cgErrorCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int errorCode, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr errorText, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents3CG_cgLevelWarningCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] short warningType, [System.Runtime.InteropServices.InAttribute()] int denomination, [System.Runtime.InteropServices.InAttribute()] short numberOf, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr typeString, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr denominationString, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr warningMessage, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEvents3CG_cgStatusCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] short status, [System.Runtime.InteropServices.InAttribute()] short mode);
    
    /// <summary>
    /// The registerEvents group has only the cash-level, error and status shapes.
    /// </summary>
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEventsCG_cgCashLevelCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int denomination, [System.Runtime.InteropServices.InAttribute()] short numberOf, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEventsCG_cgErrorCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int errorCode, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr errorText, [System.Runtime.InteropServices.InAttribute()] PInvoker.Marshal.ByteArrayPtr extInfo);
    
    [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.Cdecl)]
    public delegate void registerEventsCG_cgStatusCall_DelegateHandler([System.Runtime.InteropServices.InAttribute()] int amount, [System.Runtime.InteropServices.InAttribute()] short status, [System.Runtime.InteropServices.InAttribute()] short mode);
    
    /// <summary>
    /// Values run from 0 to 4 in sequence, so a default-initialized field reads as
    /// Uri_HOST_UNKNOWN.
    /// </summary>
    public enum __MIDL_IUri_0002 {
        
        Uri_HOST_UNKNOWN = 0,
        Uri_HOST_DNS = 1,
        Uri_HOST_IPV4 = 2,
        Uri_HOST_IPV6 = 3,
        Uri_HOST_IDN = 4,
    }
    
    /// <summary>
    /// 256 and 4096 occupy separate bits, so combining both flags gives 4352.
    /// </summary>
    public enum _tagOIBDG_FLAGS {
        
        OIBDG_APARTMENTTHREADED = 256,
        OIBDG_DATAONLY = 4096,
    }
    
    public enum _tagPSUACTION {
        
        PSU_DEFAULT = 1,
        PSU_SECURITY_URL_ONLY = 2,
    }
    
    /// <summary>
    /// ServerApplication is 0, so an unset value reads as it.
    /// </summary>
    public enum tagApplicationType {
        
        ServerApplication = 0,
        LibraryApplication = 1,
    }
    
    public enum tagBINDSPEED {
        
        BINDSPEED_INDEFINITE = 1,
        BINDSPEED_MODERATE = 2,
        BINDSPEED_IMMEDIATE = 3,
    }
    
    public enum tagBIND_FLAGS {
        
        BIND_MAYBOTHERUSER = 1,
        BIND_JUSTTESTEXISTENCE = 2,
    }
    
    /// <summary>
    /// Numbering starts at 1, so a default value of 0 matches no member.
    /// </summary>
    public enum tagCALLTYPE {
        
        CALLTYPE_TOPLEVEL = 1,
        CALLTYPE_NESTED = 2,
        CALLTYPE_ASYNC = 3,
        CALLTYPE_TOPLEVEL_CALLPENDING = 4,
        CALLTYPE_ASYNC_CALLPENDING = 5,
    }
    
    /// <summary>
    /// COINIT_MULTITHREADED is 0, so a bit test against it is always zero and
    /// HasFlag(COINIT_MULTITHREADED) returns true for every value. Apartment threading (2) combined
    /// with DISABLE_OLE1DDE (4) gives 6.
    /// </summary>
    public enum tagCOINIT {
        
        COINIT_APARTMENTTHREADED = 2,
        
        COINIT_MULTITHREADED = 0,
        
        COINIT_DISABLE_OLE1DDE = 4,
        
        COINIT_SPEED_OVER_MEMORY = 8,
    }
    
    /// <summary>
    /// The four values run from 0 to 3 and each picks a different descriptor, so they are compared
    /// for equality, not combined.
    /// </summary>
    public enum tagCOMSD {
        
        SD_LAUNCHPERMISSIONS = 0,
        
        SD_ACCESSPERMISSIONS = 1,
        
        SD_LAUNCHRESTRICTIONS = 2,
        
        SD_ACCESSRESTRICTIONS = 3,
    }
    
    /// <summary>
    /// These are powers of two that can be OR-ed together; WAITALL | ALERTABLE is 3. Without a
    /// Flags attribute, ToString on a combined value prints the number rather than the member
    /// names.
    /// </summary>
    public enum tagCOWAIT_FLAGS {
        
        COWAIT_WAITALL = 1,
        COWAIT_ALERTABLE = 2,
        COWAIT_INPUTAVAILABLE = 4,
    }
    
    public enum tagDATADIR {
        
        DATADIR_GET = 1,
        DATADIR_SET = 2,
    }
    
    /// <summary>
    /// DCOM_NONE is 0 and is therefore the default state.
    /// </summary>
    public enum tagDCOM_CALL_STATE {
        
        DCOM_NONE = 0,
        DCOM_CALL_COMPLETE = 1,
        DCOM_CALL_CANCELED = 2,
    }
    
    public enum tagDISCARDCACHE {
        
        DISCARDCACHE_SAVEIFDIRTY = 0,
        DISCARDCACHE_NOSAVE = 1,
    }
    
    /// <summary>
    /// Each aspect is a distinct bit (1, 2, 4, 8), so several aspects can be carried in one value.
    /// </summary>
    public enum tagDVASPECT {
        
        DVASPECT_CONTENT = 1,
        DVASPECT_THUMBNAIL = 2,
        DVASPECT_ICON = 4,
        DVASPECT_DOCPRINT = 8,
    }
    
    public enum tagEXTCONN {
        
        EXTCONN_STRONG = 1,
        EXTCONN_WEAK = 2,
        EXTCONN_CALLABLE = 4,
    }
    
    /// <summary>
    /// eeptNone is 6, not 0, so a zero or default value of this enum matches no named member.
    /// </summary>
    public enum tagExtendedErrorParamTypes {
        
        eeptAnsiString = 1,
        eeptUnicodeString = 2,
        eeptLongVal = 3,
        eeptShortVal = 4,
        eeptPointerVal = 5,
        eeptNone = 6,
        eeptBinary = 7,
    }
    
    public enum tagFUNCKIND {
        
        FUNC_VIRTUAL = 0,
        FUNC_PUREVIRTUAL = 1,
        FUNC_NONVIRTUAL = 2,
        FUNC_STATIC = 3,
        FUNC_DISPATCH = 4,
    }
    
    /// <summary>
    /// Two names share the value 1. Converting 1 back to a name with ToString or Enum.GetName may
    /// return either of them, so compare these values numerically rather than by name.
    /// </summary>
    public enum tagGLOBALOPT_EH_VALUES {
        
        COMGLB_EXCEPTION_HANDLE = 0,
        COMGLB_EXCEPTION_DONOT_HANDLE_FATAL = 1,
        COMGLB_EXCEPTION_DONOT_HANDLE = 1,
        COMGLB_EXCEPTION_DONOT_HANDLE_ANY = 2,
    }
    
    public enum tagGLOBALOPT_PROPERTIES {
        
        COMGLB_EXCEPTION_HANDLING = 1,
        COMGLB_APPID = 2,
        COMGLB_RPC_THREADPOOL_SETTING = 3,
    }
    
    public enum tagGLOBALOPT_RPCTP_VALUES {
        
        COMGLB_RPC_THREADPOOL_SETTING_DEFAULT_POOL = 0,
        COMGLB_RPC_THREADPOOL_SETTING_PRIVATE_POOL = 1,
    }
    
    /// <summary>
    /// These values are powers of two; PROPERTYPUT | PROPERTYPUTREF gives 12.
    /// </summary>
    public enum tagINVOKEKIND {
        
        INVOKE_FUNC = 1,
        INVOKE_PROPERTYGET = 2,
        INVOKE_PROPERTYPUT = 4,
        INVOKE_PROPERTYPUTREF = 8,
    }
    
    /// <summary>
    /// The four flags are separate bits, so any mix of them fits in the range 0 to 15.
    /// </summary>
    public enum tagLIBFLAGS {
        
        LIBFLAG_FRESTRICTED = 1,
        LIBFLAG_FCONTROL = 2,
        LIBFLAG_FHIDDEN = 4,
        LIBFLAG_FHASDISKIMAGE = 8,
    }
    
    public enum tagLOCKTYPE {
        
        LOCK_WRITE = 1,
        LOCK_EXCLUSIVE = 2,
        LOCK_ONLYONCE = 4,
    }
    
    /// <summary>
    /// MEMCTX_UNKNOWN and MEMCTX_SAME are negative, so this value must be stored in a signed type;
    /// a non-negative check would reject both.
    /// </summary>
    public enum tagMEMCTX {
        
        MEMCTX_TASK = 1,
        MEMCTX_SHARED = 2,
        MEMCTX_MACSYSTEM = 3,
        MEMCTX_UNKNOWN = -1,
        MEMCTX_SAME = -2,
    }
    
    /// <summary>
    /// Each value is a small count shifted into the upper 16 bits: ONE is 3 &lt;&lt; 16 = 196608,
    /// TOUSER is 2 &lt;&lt; 16 = 131072, THROUGHUSER is 1 &lt;&lt; 16 = 65536, and ALL is 0.
    /// Because ONE equals TOUSER | THROUGHUSER, a bit test cannot tell them apart, so test for
    /// equality.
    /// </summary>
    public enum tagMKREDUCE {
        
        MKRREDUCE_ONE = 196608,
        MKRREDUCE_TOUSER = 131072,
        MKRREDUCE_THROUGHUSER = 65536,
        MKRREDUCE_ALL = 0,
    }
    
    /// <summary>
    /// Values run from 0 to 4 in sequence, with MSHCTX_LOCAL as the default.
    /// </summary>
    public enum tagMSHCTX {
        
        MSHCTX_LOCAL = 0,
        MSHCTX_NOSHAREDMEM = 1,
        MSHCTX_DIFFERENTMACHINE = 2,
        MSHCTX_INPROC = 3,
        MSHCTX_CROSSCTX = 4,
    }
    
    /// <summary>
    /// OLECLOSE_SAVEIFDIRTY is 0 and is therefore the default choice.
    /// </summary>
    public enum tagOLECLOSE {
        
        OLECLOSE_SAVEIFDIRTY = 0,
        OLECLOSE_NOSAVE = 1,
        OLECLOSE_PROMPTSAVE = 2,
    }
    
    /// <summary>
    /// Each option is its own bit; EMBEDDINGS | LINKS gives 3 and all five together give 31.
    /// </summary>
    public enum tagOLECONTF {
        
        OLECONTF_EMBEDDINGS = 1,
        OLECONTF_LINKS = 2,
        OLECONTF_OTHERS = 4,
        OLECONTF_ONLYUSER = 8,
        OLECONTF_ONLYIFRUNNING = 16,
    }
    
    /// <summary>
    /// These values run from 1 to 4 and are not bits, so they are compared for equality rather than
    /// combined.
    /// </summary>
    public enum tagOLEGETMONIKER {
        
        OLEGETMONIKER_ONLYIFTHERE = 1,
        OLEGETMONIKER_FORCEASSIGN = 2,
        OLEGETMONIKER_UNASSIGN = 3,
        OLEGETMONIKER_TEMPFORUSER = 4,
    }
    
    /// <summary>
    /// The only member is 1, so a default value of 0 matches no name.
    /// </summary>
    public enum tagOLELINKBIND {
        
        OLELINKBIND_EVENIFCLASSDIFF = 1,
    }
}
