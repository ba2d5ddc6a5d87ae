// Windows SDK enumerations that the wrapper generator named (the 4-byte wrapper structs in this
// folder convert to and from them) but did not declare. Members and values as in the Windows headers.
namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>COM apartment type qualifier (objidl.h)</summary>
	public enum _APTTYPEQUALIFIER
	{
		/// <summary>
		/// The values run in order from 0 to 5. NONE is also the value of an unset field of this
		/// enum.
		/// </summary>
		APTTYPEQUALIFIER_NONE = 0,
		APTTYPEQUALIFIER_IMPLICIT_MTA = 1,
		APTTYPEQUALIFIER_NA_ON_MTA = 2,
		APTTYPEQUALIFIER_NA_ON_STA = 3,
		APTTYPEQUALIFIER_NA_ON_IMPLICIT_MTA = 4,
		APTTYPEQUALIFIER_NA_ON_MAINSTA = 5
	}
	/// <summary>BINDF, URL moniker bind flags (urlmon.h)</summary>
	public enum __MIDL_IBindStatusCallback_0003
	{
		/// <summary>
		/// Each BINDF member is a single bit, so flags combine with bitwise OR. The enum has no
		/// [Flags] attribute, so ToString of a combination prints the number rather than names:
		/// ASYNCHRONOUS | NO_UI is 0x1 | 0x800 = 0x801 = 2049.
		/// </summary>
		BINDF_ASYNCHRONOUS = 0x1,
		BINDF_ASYNCSTORAGE = 0x2,
		BINDF_NOPROGRESSIVERENDERING = 0x4,
		BINDF_OFFLINEOPERATION = 0x8,
		BINDF_GETNEWESTVERSION = 0x10,
		BINDF_NOWRITECACHE = 0x20,
		BINDF_NEEDFILE = 0x40,
		BINDF_PULLDATA = 0x80,
		BINDF_IGNORESECURITYPROBLEM = 0x100,
		BINDF_RESYNCHRONIZE = 0x200,
		BINDF_HYPERLINK = 0x400,
		BINDF_NO_UI = 0x800,
		BINDF_SILENTOPERATION = 0x1000,
		BINDF_PRAGMA_NO_CACHE = 0x2000,
		BINDF_GETCLASSOBJECT = 0x4000,
		/// <summary>
		/// The reserved bit keeps its place, so the later members stay at their own bit positions.
		/// </summary>
		BINDF_RESERVED_1 = 0x8000,
		BINDF_FREE_THREADED = 0x10000,
		BINDF_DIRECT_READ = 0x20000,
		BINDF_FORMS_SUBMIT = 0x40000,
		BINDF_GETFROMCACHE_IF_NET_FAIL = 0x80000,
		BINDF_FROMURLMON = 0x100000,
		BINDF_FWD_BACK = 0x200000,
		BINDF_PREFERDEFAULTHANDLER = 0x400000,
		BINDF_ENFORCERESTRICTED = 0x800000
	}
	/// <summary>BINDINFO_OPTIONS, bind information options (urlmon.h)</summary>
	public enum __MIDL_IBindStatusCallback_0005
	{
		/// <summary>
		/// These options start at bit 16 (0x10000); no member of this enum uses the bits below it.
		/// </summary>
		BINDINFO_OPTIONS_WININETFLAG = 0x10000,
		BINDINFO_OPTIONS_ENABLE_UTF8 = 0x20000,
		BINDINFO_OPTIONS_DISABLE_UTF8 = 0x40000,
		BINDINFO_OPTIONS_USE_IE_ENCODING = 0x80000,
		BINDINFO_OPTIONS_BINDTOOBJECT = 0x100000,
		BINDINFO_OPTIONS_SECURITYOPTOUT = 0x200000,
		BINDINFO_OPTIONS_IGNOREMIMETEXTPLAIN = 0x400000,
		BINDINFO_OPTIONS_USEBINDSTRINGCREDS = 0x800000,
		BINDINFO_OPTIONS_IGNOREHTTPHTTPSREDIRECTS = 0x1000000,
		BINDINFO_OPTIONS_IGNORE_SSLERRORS_ONCE = 0x2000000,
		/// <summary>
		/// No member takes 0x4000000 (bit 26), the bit between IGNORE_SSLERRORS_ONCE and
		/// WPC_DOWNLOADBLOCKED.
		/// </summary>
		BINDINFO_WPC_DOWNLOADBLOCKED = 0x8000000,
		BINDINFO_WPC_LOGGING_ENABLED = 0x10000000,
		BINDINFO_OPTIONS_ALLOWCONNECTDATA = 0x20000000,
		BINDINFO_OPTIONS_DISABLEAUTOREDIRECTS = 0x40000000,
		/// <summary>
		/// 0x80000000 is above int.MaxValue, so the unchecked cast turns it into int.MinValue,
		/// -2147483648, which has the same 32-bit pattern.
		/// </summary>
		BINDINFO_OPTIONS_SHDOCVW_NAVIGATE = unchecked((int)0x80000000)
	}
	/// <summary>BSCF, bind status callback flags (urlmon.h)</summary>
	public enum __MIDL_IBindStatusCallback_0006
	{
		/// <summary>
		/// These are seven one-bit members from 0x1 to 0x40, so every combination lies between 0
		/// and 0x7F = 127.
		/// </summary>
		BSCF_FIRSTDATANOTIFICATION = 0x1,
		BSCF_INTERMEDIATEDATANOTIFICATION = 0x2,
		BSCF_LASTDATANOTIFICATION = 0x4,
		BSCF_DATAFULLYAVAILABLE = 0x8,
		BSCF_AVAILABLEDATASIZEUNKNOWN = 0x10,
		BSCF_SKIPDRAINDATAFORFILEURLS = 0x20,
		BSCF_64BITLENGTHDOWNLOAD = 0x40
	}
	/// <summary>Disk media types (winioctl.h)</summary>
	public enum _MEDIA_TYPE
	{
		/// <summary>
		/// Unknown = 0 is the value of an unset field of this type.
		/// </summary>
		Unknown = 0,
		F5_1Pt2_512 = 1,
		F3_1Pt44_512 = 2,
		F3_2Pt88_512 = 3,
		F3_20Pt8_512 = 4,
		F3_720_512 = 5,
		F5_360_512 = 6,
		F5_320_512 = 7,
		F5_320_1024 = 8,
		F5_180_512 = 9,
		F5_160_512 = 10,
		/// <summary>
		/// RemovableMedia and FixedMedia (11 and 12) sit among the other formats, and the list goes
		/// on after them up to 25.
		/// </summary>
		RemovableMedia = 11,
		FixedMedia = 12,
		F3_120M_512 = 13,
		F3_640_512 = 14,
		F5_640_512 = 15,
		F5_720_512 = 16,
		F3_1Pt2_512 = 17,
		F3_1Pt23_1024 = 18,
		F5_1Pt23_1024 = 19,
		F3_128Mb_512 = 20,
		F3_230Mb_512 = 21,
		F8_256_128 = 22,
		F3_200Mb_512 = 23,
		F3_240M_512 = 24,
		/// <summary>
		/// 25 = 0x19 is the last member. _STORAGE_MEDIA_TYPE starts at 0x20, so 0x1A to 0x1F belong
		/// to neither enum.
		/// </summary>
		F3_32M_512 = 25
	}
	/// <summary>Storage media types, continuing _MEDIA_TYPE from 0x20 (winioctl.h)</summary>
	public enum _STORAGE_MEDIA_TYPE
	{
		/// <summary>
		/// The values run without a gap from 0x20 to 0x5E, which is 63 members. A number below 0x20
		/// is a _MEDIA_TYPE value and has no name in this enum.
		/// </summary>
		DDS_4mm = 0x20,
		MiniQic = 0x21,
		Travan = 0x22,
		QIC = 0x23,
		MP_8mm = 0x24,
		AME_8mm = 0x25,
		AIT1_8mm = 0x26,
		DLT = 0x27,
		NCTP = 0x28,
		IBM_3480 = 0x29,
		IBM_3490E = 0x2A,
		IBM_Magstar_3590 = 0x2B,
		IBM_Magstar_MP = 0x2C,
		STK_DATA_D3 = 0x2D,
		SONY_DTF = 0x2E,
		DV_6mm = 0x2F,
		DMI = 0x30,
		SONY_D2 = 0x31,
		CLEANER_CARTRIDGE = 0x32,
		CD_ROM = 0x33,
		CD_R = 0x34,
		CD_RW = 0x35,
		DVD_ROM = 0x36,
		DVD_R = 0x37,
		DVD_RW = 0x38,
		MO_3_RW = 0x39,
		MO_5_WO = 0x3A,
		MO_5_RW = 0x3B,
		MO_5_LIMDOW = 0x3C,
		PC_5_WO = 0x3D,
		PC_5_RW = 0x3E,
		PD_5_RW = 0x3F,
		ABL_5_WO = 0x40,
		PINNACLE_APEX_5_RW = 0x41,
		SONY_12_WO = 0x42,
		PHILIPS_12_WO = 0x43,
		HITACHI_12_WO = 0x44,
		CYGNET_12_WO = 0x45,
		KODAK_14_WO = 0x46,
		MO_NFR_525 = 0x47,
		NIKON_12_RW = 0x48,
		IOMEGA_ZIP = 0x49,
		IOMEGA_JAZ = 0x4A,
		SYQUEST_EZ135 = 0x4B,
		SYQUEST_EZFLYER = 0x4C,
		SYQUEST_SYJET = 0x4D,
		AVATAR_F2 = 0x4E,
		MP2_8mm = 0x4F,
		DST_S = 0x50,
		DST_M = 0x51,
		DST_L = 0x52,
		VXATape_1 = 0x53,
		VXATape_2 = 0x54,
		STK_9840 = 0x55,
		LTO_Ultrium = 0x56,
		LTO_Accelis = 0x57,
		DVD_RAM = 0x58,
		AIT_8mm = 0x59,
		ADR_1 = 0x5A,
		ADR_2 = 0x5B,
		STK_9940 = 0x5C,
		SAIT = 0x5D,
		VXATape = 0x5E
	}
	/// <summary>Process/thread attribute numbers (winbase.h)</summary>
	public enum _PROC_THREAD_ATTRIBUTE_NUM
	{
		/// <summary>
		/// The attributes are numbered 0 to 7 in order.
		/// </summary>
		ProcThreadAttributeParentProcess = 0,
		ProcThreadAttributeExtendedFlags = 1,
		ProcThreadAttributeHandleList = 2,
		ProcThreadAttributeGroupAffinity = 3,
		ProcThreadAttributePreferredNode = 4,
		ProcThreadAttributeIdealProcessor = 5,
		ProcThreadAttributeUmsThread = 6,
		ProcThreadAttributeMitigationPolicy = 7,
		/// <summary>
		/// ProcThreadAttributeMax = 8 equals the count of the attributes above; it names no
		/// attribute of its own.
		/// </summary>
		ProcThreadAttributeMax = 8
	}
	/// <summary>Advise flags (objidl.h)</summary>
	public enum tagADVF
	{
		/// <summary>
		/// The ADVF bits are 1, 2, 4 and 64, and the ADVFCACHE members take 8, 16 and 32 in
		/// between. Every member is therefore a distinct bit, and members of both groups can be
		/// ORed into one value.
		/// </summary>
		ADVF_NODATA = 1,
		ADVF_PRIMEFIRST = 2,
		ADVF_ONLYONCE = 4,
		ADVF_DATAONSTOP = 64,
		ADVFCACHE_NOHANDLER = 8,
		ADVFCACHE_FORCEBUILTIN = 16,
		ADVFCACHE_ONSAVE = 32
	}
	/// <summary>Calling conventions of type information (oaidl.h)</summary>
	public enum tagCALLCONV
	{
		/// <summary>
		/// CC_FASTCALL = 0 is also the value of an unset field of this enum.
		/// </summary>
		CC_FASTCALL = 0,
		CC_CDECL = 1,
		CC_MSCPASCAL = 2,
		/// <summary>
		/// This is an alias: CC_PASCAL and CC_MSCPASCAL are both 2, so ToString of 2 may give
		/// either name.
		/// </summary>
		CC_PASCAL = CC_MSCPASCAL,
		CC_MACPASCAL = 3,
		CC_STDCALL = 4,
		CC_FPFASTCALL = 5,
		CC_SYSCALL = 6,
		CC_MPWCDECL = 7,
		CC_MPWPASCAL = 8,
		/// <summary>
		/// CC_MAX = 9 is one past the last convention, an upper bound rather than a convention.
		/// </summary>
		CC_MAX = 9
	}
	/// <summary>XML DOM node types (msxml.h)</summary>
	public enum tagDOMNodeType
	{
		/// <summary>
		/// NODE_INVALID = 0 names no node type; the node types proper run from 1 to 12.
		/// </summary>
		NODE_INVALID = 0,
		NODE_ELEMENT = 1,
		NODE_ATTRIBUTE = 2,
		NODE_TEXT = 3,
		NODE_CDATA_SECTION = 4,
		NODE_ENTITY_REFERENCE = 5,
		NODE_ENTITY = 6,
		NODE_PROCESSING_INSTRUCTION = 7,
		NODE_COMMENT = 8,
		NODE_DOCUMENT = 9,
		NODE_DOCUMENT_TYPE = 10,
		NODE_DOCUMENT_FRAGMENT = 11,
		NODE_NOTATION = 12
	}
	/// <summary>Storage medium types (objidl.h)</summary>
	public enum tagTYMED
	{
		/// <summary>
		/// The TYMED values are single bits that combine with OR. TYMED_NULL = 0 is the empty set
		/// and, although listed last, is the value of an unset field.
		/// </summary>
		TYMED_HGLOBAL = 0x1,
		TYMED_FILE = 0x2,
		TYMED_ISTREAM = 0x4,
		TYMED_ISTORAGE = 0x8,
		TYMED_GDI = 0x10,
		TYMED_MFPICT = 0x20,
		TYMED_ENHMF = 0x40,
		TYMED_NULL = 0
	}
	/// <summary>Type flags of type information (oaidl.h)</summary>
	public enum tagTYPEFLAGS
	{
		/// <summary>
		/// These are fifteen one-bit flags from 0x1 to 0x4000, so all of them set at once give
		/// 0x7FFF = 32767.
		/// </summary>
		TYPEFLAG_FAPPOBJECT = 0x1,
		TYPEFLAG_FCANCREATE = 0x2,
		TYPEFLAG_FLICENSED = 0x4,
		TYPEFLAG_FPREDECLID = 0x8,
		TYPEFLAG_FHIDDEN = 0x10,
		TYPEFLAG_FCONTROL = 0x20,
		TYPEFLAG_FDUAL = 0x40,
		TYPEFLAG_FNONEXTENSIBLE = 0x80,
		TYPEFLAG_FOLEAUTOMATION = 0x100,
		TYPEFLAG_FRESTRICTED = 0x200,
		TYPEFLAG_FAGGREGATABLE = 0x400,
		TYPEFLAG_FREPLACEABLE = 0x800,
		TYPEFLAG_FDISPATCHABLE = 0x1000,
		TYPEFLAG_FREVERSEBIND = 0x2000,
		TYPEFLAG_FPROXY = 0x4000
	}
	/// <summary>Class lookup specifiers (objbase.h)</summary>
	public enum tagTYSPEC
	{
		/// <summary>
		/// The values run in order from 0 to 6; each is a single choice, not a bit to combine.
		/// </summary>
		TYSPEC_CLSID = 0,
		TYSPEC_FILEEXT = 1,
		TYSPEC_MIMETYPE = 2,
		TYSPEC_FILENAME = 3,
		TYSPEC_PROGID = 4,
		TYSPEC_PACKAGENAME = 5,
		TYSPEC_OBJECTID = 6
	}
	/// <summary>XML element types of the old MSXML object model (msxml.h)</summary>
	public enum tagXMLEMEM_TYPE
	{
		/// <summary>
		/// The values run in order from 0 to 6, the same range as tagTYSPEC but a separate type, so
		/// casting between the two compiles only with an explicit cast.
		/// </summary>
		XMLELEMTYPE_ELEMENT = 0,
		XMLELEMTYPE_TEXT = 1,
		XMLELEMTYPE_COMMENT = 2,
		XMLELEMTYPE_DOCUMENT = 3,
		XMLELEMTYPE_DTD = 4,
		XMLELEMTYPE_PI = 5,
		XMLELEMTYPE_OTHER = 6
	}
}
