/*
 * Declares C# enums that carry the names and integer values of Windows COM, OLE Automation,
 * structured-storage and RPC constants, so the numbers can be passed to or read from native calls.
 * Nothing here runs; each member's value has to stay equal to its native counterpart for such
 * calls to keep their meaning.
 */
namespace Dradario.BRIBERA.CashGuard
{
	public enum tagRpcLocalAddressFormat
	{
		rlafInvalid = 0,
		rlafIPv4 = 1,
		rlafIPv6 = 2
	}
	/// <summary>
	/// The first three values are exclusive choices, while SUSPENDED and SURROGATE are single bits
	/// that can be ORed on; for example, MULTIPLEUSE | SUSPENDED gives 5. SINGLEUSE is 0, so a
	/// bitwise test can never detect it.
	/// </summary>
	public enum tagREGCLS
	{
		REGCLS_SINGLEUSE = 0,
		REGCLS_MULTIPLEUSE = 1,
		REGCLS_MULTI_SEPARATE = 2,
		REGCLS_SUSPENDED = 4,
		REGCLS_SURROGATE = 8
	}
	public enum tagRPCOPT_SERVER_LOCALITY_VALUES
	{
		SERVER_LOCALITY_PROCESS_LOCAL = 0,
		SERVER_LOCALITY_MACHINE_LOCAL = 1,
		SERVER_LOCALITY_REMOTE = 2
	}
	public enum tagSERVERCALL
	{
		SERVERCALL_ISHANDLED = 0,
		SERVERCALL_REJECTED = 1,
		SERVERCALL_RETRYLATER = 2
	}
	/// <summary>
	/// Members other than DEFAULT are distinct bits and combine with OR; for example, OVERWRITE |
	/// CONSOLIDATE gives 9. DEFAULT is 0, which means no bit is set.
	/// </summary>
	public enum tagSTGC
	{
		STGC_DEFAULT = 0,
		STGC_OVERWRITE = 1,
		STGC_ONLYIFCURRENT = 2,
		STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
		STGC_CONSOLIDATE = 8
	}
	/// <summary>
	/// The values skip 2, so casting any number other than 1 or 3 yields an unnamed member.
	/// </summary>
	public enum tagOLEUPDATE
	{
		OLEUPDATE_ALWAYS = 1,
		OLEUPDATE_ONCALL = 3
	}
	public enum tagRpcCallClientLocality
	{
		rcclInvalid = 0,
		rcclLocal = 1,
		rcclRemote = 2,
		rcclClientUnknownLocality = 3
	}
	public enum tagShutdownType
	{
		IdleShutdown = 0,
		ForcedShutdown = 1
	}
	public enum tagUSERCLASSTYPE
	{
		USERCLASSTYPE_FULL = 1,
		USERCLASSTYPE_SHORT = 2,
		USERCLASSTYPE_APPNAME = 3
	}
	public enum tagPENDINGTYPE
	{
		PENDINGTYPE_TOPLEVEL = 1,
		PENDINGTYPE_NESTED = 2
	}
	public enum tagVARKIND
	{
		VAR_PERINSTANCE = 0,
		VAR_STATIC = 1,
		VAR_CONST = 2,
		VAR_DISPATCH = 3
	}
	public enum tagOLEVERBATTRIB
	{
		OLEVERBATTRIB_NEVERDIRTIES = 1,
		OLEVERBATTRIB_ONCONTAINERMENU = 2
	}
	public enum tagSTGTY
	{
		STGTY_STORAGE = 1,
		STGTY_STREAM = 2,
		STGTY_LOCKBYTES = 3,
		STGTY_PROPERTY = 4
	}
	public enum tagPENDINGMSG
	{
		PENDINGMSG_CANCELCALL = 0,
		PENDINGMSG_WAITNOPROCESS = 1,
		PENDINGMSG_WAITDEFPROCESS = 2
	}
	public enum tagSTATFLAG
	{
		STATFLAG_DEFAULT = 0,
		STATFLAG_NONAME = 1,
		STATFLAG_NOOPEN = 2
	}
	public enum tagOLEWHICHMK
	{
		OLEWHICHMK_CONTAINER = 1,
		OLEWHICHMK_OBJREL = 2,
		OLEWHICHMK_OBJFULL = 3
	}
	public enum tagRpcCallType
	{
		rctInvalid = 0,
		rctNormal = 1,
		rctTraining = 2,
		rctGuaranteed = 3
	}
	public enum tagSTDMSHLFLAGS
	{
		SMEXF_SERVER = 1,
		SMEXF_HANDLER = 2
	}
	public enum tagRPCOPT_PROPERTIES
	{
		COMBND_RPCTIMEOUT = 1,
		COMBND_SERVER_LOCALITY = 2
	}
	/// <summary>
	/// Picks the origin a seek offset is measured from: the start, the current position or the end
	/// of the stream.
	/// </summary>
	public enum tagSTREAM_SEEK
	{
		STREAM_SEEK_SET = 0,
		STREAM_SEEK_CUR = 1,
		STREAM_SEEK_END = 2
	}
	public enum tagSTGMOVE
	{
		STGMOVE_MOVE = 0,
		STGMOVE_COPY = 1,
		STGMOVE_SHALLOWCOPY = 2
	}
	public enum tagREGKIND
	{
		REGKIND_DEFAULT = 0,
		REGKIND_REGISTER = 1,
		REGKIND_NONE = 2
	}
	public enum tagSYSKIND
	{
		SYS_WIN16 = 0,
		SYS_WIN32 = 1,
		SYS_MAC = 2,
		SYS_WIN64 = 3
	}
	public enum tagOLERENDER
	{
		OLERENDER_NONE = 0,
		OLERENDER_DRAW = 1,
		OLERENDER_FORMAT = 2,
		OLERENDER_ASIS = 3
	}
}
