/*
 * Wraps four enums, tagSTGMOVE, tagSTATFLAG, tagTYSPEC and _STORAGE_MEDIA_TYPE, in 4-byte structs
 * that can be used wherever the raw enum is expected. Each wrapper holds one private enum field,
 * converts implicitly to and from that enum, and hands equality, hashing, formatting, IConvertible
 * conversions and ordering to the wrapped value, so a wrapper and its raw enum behave alike. The
 * static readonly fields repeat the enum members so callers can name them through the wrapper
 * type. PSTORAGE_MEDIA_TYPE is a typed ArrayPtr over _STORAGE_MEDIA_TYPE whose constructors
 * forward to the base class, and whose factory methods turn a null input into a null result.
 */
using System;
using System.Runtime.InteropServices;

namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>
    /// Sequential layout with Size=4 sets the marshalled size to 4 bytes, so in native layouts this
    /// wrapper takes the space of one 32-bit value whatever the field needs.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct  STGMOVE : PInvoker.Marshal.ITypedef<tagSTGMOVE>, IConvertible, IComparable
    {
        /// <summary>
        /// These are static readonly fields, not constants, so they cannot be used as switch case
        /// labels or attribute arguments. Their type is the raw enum, so assigning one to a STGMOVE
        /// goes through the implicit conversion below.
        /// </summary>
        public static readonly tagSTGMOVE STGMOVE_MOVE = tagSTGMOVE.STGMOVE_MOVE;
        public static readonly tagSTGMOVE STGMOVE_COPY = tagSTGMOVE.STGMOVE_COPY;
        public static readonly tagSTGMOVE STGMOVE_SHALLOWCOPY = tagSTGMOVE.STGMOVE_SHALLOWCOPY;
        /// <summary>
        /// This is the only state. A default(STGMOVE) holds the enum value 0, whether or not
        /// tagSTGMOVE names a member for it.
        /// </summary>
        private tagSTGMOVE _value;
        /// <summary>
        /// The value is stored as given, with no check that it is a defined member, so a number
        /// cast to tagSTGMOVE passes through unchanged.
        /// </summary>
        public STGMOVE(tagSTGMOVE value)
        {
            _value = value;
        }
        public tagSTGMOVE Value
        {
            get
            {
                return _value;
            }
        }
        /// <summary>
        /// Both conversions are implicit and cannot fail, so STGMOVE and tagSTGMOVE can be swapped
        /// freely in assignments and calls.
        /// </summary>
        public static implicit operator STGMOVE(tagSTGMOVE q)
        {
            return new STGMOVE(q);
        }
        public static implicit operator tagSTGMOVE(STGMOVE q)
        {
            return q.Value;
        }
        /// <summary>
        /// Any ITypedef&lt;tagSTGMOVE&gt; is accepted, not only a STGMOVE. A null argument gives a
        /// wrapper holding default(tagSTGMOVE), the value 0, instead of throwing.
        /// </summary>
        public static STGMOVE FromTypedef(PInvoker.Marshal.ITypedef<tagSTGMOVE> q)
        {
            return new STGMOVE((q == null ? (tagSTGMOVE) new tagSTGMOVE() : q.Value));
        }
        /// <summary>
        /// This returns the enum's own hash, so a wrapper and its raw value hash alike, which
        /// matches Equals treating them as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
        /// <summary>
        /// Equality holds only against another STGMOVE or a boxed tagSTGMOVE. A boxed int with the
        /// same number gives false, because its runtime type is Int32.
        /// </summary>
        public override bool Equals(object value)
        {
            if (value == null)
            {
                return false;
            }
            // The exact type test means a boxed STGMOVE is unboxed and the two enum fields are
            // compared by their underlying values.
            if ((value.GetType() == typeof(STGMOVE)))
            {
                return (_value == ((STGMOVE)value)._value);
            }
            // For a raw enum, the enum's own Equals does the comparison. For example, new
            // STGMOVE(STGMOVE_COPY).Equals(STGMOVE_COPY) is true.
            if ((value.GetType() == typeof(tagSTGMOVE)))
            {
                return _value.Equals(value);
            }
            return false;
        }
        /// <summary>
        /// Enum.ToString gives the member name, so wrapping STGMOVE_COPY prints "STGMOVE_COPY". An
        /// undefined value prints as its number.
        /// </summary>
        public override string ToString()
        {
            return _value.ToString();
        }
        /// <summary>
        /// The IConvertible members are explicit, so they are reached through a cast to
        /// IConvertible or through the Convert class. Enum.GetTypeCode reports the underlying
        /// integral type, not an enum code.
        /// </summary>
        TypeCode System.IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }
        bool System.IConvertible.ToBoolean(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }
        char System.IConvertible.ToChar(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }
        sbyte System.IConvertible.ToSByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }
        byte System.IConvertible.ToByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }
        short System.IConvertible.ToInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }
        ushort System.IConvertible.ToUInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }
        /// <summary>
        /// Convert.ToInt32(someStgmove) arrives here and returns the underlying number of the
        /// wrapped enum.
        /// </summary>
        int System.IConvertible.ToInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }
        uint System.IConvertible.ToUInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }
        long System.IConvertible.ToInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }
        ulong System.IConvertible.ToUInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }
        float System.IConvertible.ToSingle(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }
        double System.IConvertible.ToDouble(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }
        decimal System.IConvertible.ToDecimal(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }
        DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }
        string System.IConvertible.ToString(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }
        /// <summary>
        /// ToType is where Convert.ChangeType lands. The target type and format provider go to the
        /// enum unchanged, so a target the enum cannot produce fails in the same way.
        /// </summary>
        object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }
        /// <summary>
        /// Enum.CompareTo returns 1 for null, and it throws ArgumentException for any other type,
        /// including plain integers.
        /// </summary>
        int System.IComparable.CompareTo(object value1)
        {
            // The comparison is done by the enum's own CompareTo, which takes a boxed tagSTGMOVE,
            // so a boxed STGMOVE is unwrapped first.
            return ((IComparable)_value).CompareTo(value1 is STGMOVE ? (object)((STGMOVE)value1)._value : value1);
        }
    }
    /// <summary>
    /// This has the same 4-byte sequential layout and the same delegate-everything shape as
    /// STGMOVE, here around tagSTATFLAG.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct  STATFLAG : PInvoker.Marshal.ITypedef<tagSTATFLAG>, IConvertible, IComparable
    {
        /// <summary>
        /// These flags are exposed as raw tagSTATFLAG values and become STATFLAG through the
        /// implicit conversion. Being readonly rather than const, they cannot serve as case labels.
        /// </summary>
        public static readonly tagSTATFLAG STATFLAG_DEFAULT = tagSTATFLAG.STATFLAG_DEFAULT;
        public static readonly tagSTATFLAG STATFLAG_NONAME = tagSTATFLAG.STATFLAG_NONAME;
        public static readonly tagSTATFLAG STATFLAG_NOOPEN = tagSTATFLAG.STATFLAG_NOOPEN;
        private tagSTATFLAG _value;
        public STATFLAG(tagSTATFLAG value)
        {
            _value = value;
        }
        public tagSTATFLAG Value
        {
            get
            {
                return _value;
            }
        }
        public static implicit operator STATFLAG(tagSTATFLAG q)
        {
            return new STATFLAG(q);
        }
        public static implicit operator tagSTATFLAG(STATFLAG q)
        {
            return q.Value;
        }
        /// <summary>
        /// A null ITypedef&lt;tagSTATFLAG&gt; gives a STATFLAG holding default(tagSTATFLAG), the
        /// value 0. Otherwise the interface's Value is copied in.
        /// </summary>
        public static STATFLAG FromTypedef(PInvoker.Marshal.ITypedef<tagSTATFLAG> q)
        {
            return new STATFLAG((q == null ? (tagSTATFLAG) new tagSTATFLAG() : q.Value));
        }
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
        /// <summary>
        /// Equality is true only for another STATFLAG or a boxed tagSTATFLAG with the same value.
        /// Null and every other type give false.
        /// </summary>
        public override bool Equals(object value)
        {
            if (value == null)
            {
                return false;
            }
            if ((value.GetType() == typeof(STATFLAG)))
            {
                return (_value == ((STATFLAG)value)._value);
            }
            if ((value.GetType() == typeof(tagSTATFLAG)))
            {
                return _value.Equals(value);
            }
            return false;
        }
        public override string ToString()
        {
            return _value.ToString();
        }
        /// <summary>
        /// GetTypeCode comes from the enum, so Convert treats this wrapper like its underlying
        /// integral type.
        /// </summary>
        TypeCode System.IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }
        bool System.IConvertible.ToBoolean(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }
        char System.IConvertible.ToChar(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }
        sbyte System.IConvertible.ToSByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }
        byte System.IConvertible.ToByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }
        short System.IConvertible.ToInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }
        ushort System.IConvertible.ToUInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }
        int System.IConvertible.ToInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }
        uint System.IConvertible.ToUInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }
        long System.IConvertible.ToInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }
        ulong System.IConvertible.ToUInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }
        float System.IConvertible.ToSingle(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }
        double System.IConvertible.ToDouble(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }
        decimal System.IConvertible.ToDecimal(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }
        DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }
        string System.IConvertible.ToString(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }
        object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }
        /// <summary>
        /// A null argument orders this instance after it (result 1). A boxed int or any unrelated
        /// type makes the enum's CompareTo throw.
        /// </summary>
        int System.IComparable.CompareTo(object value1)
        {
            // The enum's CompareTo takes only a boxed tagSTATFLAG, so a boxed STATFLAG is
            // unwrapped first.
            return ((IComparable)_value).CompareTo(value1 is STATFLAG ? (object)((STATFLAG)value1)._value : value1);
        }
    }
    /// <summary>
    /// This wraps tagTYSPEC in a 4-byte sequential struct. All behaviour is handed to the enum
    /// field, in the same way as the other wrappers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct  TYSPEC : PInvoker.Marshal.ITypedef<tagTYSPEC>, IConvertible, IComparable
    {
        /// <summary>
        /// These are readonly copies of the tagTYSPEC members, typed as the enum. Assigning one to
        /// a TYSPEC converts it implicitly.
        /// </summary>
        public static readonly tagTYSPEC TYSPEC_CLSID = tagTYSPEC.TYSPEC_CLSID;
        public static readonly tagTYSPEC TYSPEC_FILEEXT = tagTYSPEC.TYSPEC_FILEEXT;
        public static readonly tagTYSPEC TYSPEC_MIMETYPE = tagTYSPEC.TYSPEC_MIMETYPE;
        public static readonly tagTYSPEC TYSPEC_FILENAME = tagTYSPEC.TYSPEC_FILENAME;
        public static readonly tagTYSPEC TYSPEC_PROGID = tagTYSPEC.TYSPEC_PROGID;
        public static readonly tagTYSPEC TYSPEC_PACKAGENAME = tagTYSPEC.TYSPEC_PACKAGENAME;
        public static readonly tagTYSPEC TYSPEC_OBJECTID = tagTYSPEC.TYSPEC_OBJECTID;
        private tagTYSPEC _value;
        public TYSPEC(tagTYSPEC value)
        {
            _value = value;
        }
        public tagTYSPEC Value
        {
            get
            {
                return _value;
            }
        }
        public static implicit operator TYSPEC(tagTYSPEC q)
        {
            return new TYSPEC(q);
        }
        public static implicit operator tagTYSPEC(TYSPEC q)
        {
            return q.Value;
        }
        /// <summary>
        /// If q is null, the result wraps default(tagTYSPEC), the value 0. Otherwise it wraps
        /// q.Value, whichever ITypedef implementation supplied it.
        /// </summary>
        public static TYSPEC FromTypedef(PInvoker.Marshal.ITypedef<tagTYSPEC> q)
        {
            return new TYSPEC((q == null ? (tagTYSPEC) new tagTYSPEC() : q.Value));
        }
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
        /// <summary>
        /// Only TYSPEC and boxed tagTYSPEC can compare equal. Because of the exact type tests,
        /// subclasses do not apply, and boxed integers never match.
        /// </summary>
        public override bool Equals(object value)
        {
            if (value == null)
            {
                return false;
            }
            if ((value.GetType() == typeof(TYSPEC)))
            {
                return (_value == ((TYSPEC)value)._value);
            }
            if ((value.GetType() == typeof(tagTYSPEC)))
            {
                return _value.Equals(value);
            }
            return false;
        }
        public override string ToString()
        {
            return _value.ToString();
        }
        TypeCode System.IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }
        bool System.IConvertible.ToBoolean(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }
        char System.IConvertible.ToChar(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }
        sbyte System.IConvertible.ToSByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }
        byte System.IConvertible.ToByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }
        short System.IConvertible.ToInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }
        ushort System.IConvertible.ToUInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }
        int System.IConvertible.ToInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }
        uint System.IConvertible.ToUInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }
        long System.IConvertible.ToInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }
        ulong System.IConvertible.ToUInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }
        float System.IConvertible.ToSingle(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }
        double System.IConvertible.ToDouble(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }
        decimal System.IConvertible.ToDecimal(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }
        DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }
        string System.IConvertible.ToString(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }
        object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }
        /// <summary>
        /// Null sorts before this instance and non-enum types throw, as Enum.CompareTo does.
        /// </summary>
        int System.IComparable.CompareTo(object value1)
        {
            // The enum's CompareTo accepts a boxed tagTYSPEC, so a boxed TYSPEC is unwrapped first.
            return ((IComparable)_value).CompareTo(value1 is TYSPEC ? (object)((TYSPEC)value1)._value : value1);
        }
    }
    /// <summary>
    /// Sequential layout with Size=4 keeps this wrapper 4 bytes in native layouts. It carries one
    /// _STORAGE_MEDIA_TYPE and hands every operation to it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct  STORAGE_MEDIA_TYPE : PInvoker.Marshal.ITypedef<_STORAGE_MEDIA_TYPE>, IConvertible, IComparable
    {
        /// <summary>
        /// Each field copies one _STORAGE_MEDIA_TYPE member and keeps the enum type, so DVD_R, for
        /// example, converts to STORAGE_MEDIA_TYPE through the implicit operator when assigned.
        /// </summary>
        public static readonly _STORAGE_MEDIA_TYPE DDS_4mm = _STORAGE_MEDIA_TYPE.DDS_4mm;
        public static readonly _STORAGE_MEDIA_TYPE MiniQic = _STORAGE_MEDIA_TYPE.MiniQic;
        public static readonly _STORAGE_MEDIA_TYPE Travan = _STORAGE_MEDIA_TYPE.Travan;
        public static readonly _STORAGE_MEDIA_TYPE QIC = _STORAGE_MEDIA_TYPE.QIC;
        public static readonly _STORAGE_MEDIA_TYPE MP_8mm = _STORAGE_MEDIA_TYPE.MP_8mm;
        public static readonly _STORAGE_MEDIA_TYPE AME_8mm = _STORAGE_MEDIA_TYPE.AME_8mm;
        public static readonly _STORAGE_MEDIA_TYPE AIT1_8mm = _STORAGE_MEDIA_TYPE.AIT1_8mm;
        public static readonly _STORAGE_MEDIA_TYPE DLT = _STORAGE_MEDIA_TYPE.DLT;
        public static readonly _STORAGE_MEDIA_TYPE NCTP = _STORAGE_MEDIA_TYPE.NCTP;
        public static readonly _STORAGE_MEDIA_TYPE IBM_3480 = _STORAGE_MEDIA_TYPE.IBM_3480;
        public static readonly _STORAGE_MEDIA_TYPE IBM_3490E = _STORAGE_MEDIA_TYPE.IBM_3490E;
        public static readonly _STORAGE_MEDIA_TYPE IBM_Magstar_3590 = _STORAGE_MEDIA_TYPE.IBM_Magstar_3590;
        public static readonly _STORAGE_MEDIA_TYPE IBM_Magstar_MP = _STORAGE_MEDIA_TYPE.IBM_Magstar_MP;
        public static readonly _STORAGE_MEDIA_TYPE STK_DATA_D3 = _STORAGE_MEDIA_TYPE.STK_DATA_D3;
        public static readonly _STORAGE_MEDIA_TYPE SONY_DTF = _STORAGE_MEDIA_TYPE.SONY_DTF;
        public static readonly _STORAGE_MEDIA_TYPE DV_6mm = _STORAGE_MEDIA_TYPE.DV_6mm;
        public static readonly _STORAGE_MEDIA_TYPE DMI = _STORAGE_MEDIA_TYPE.DMI;
        public static readonly _STORAGE_MEDIA_TYPE SONY_D2 = _STORAGE_MEDIA_TYPE.SONY_D2;
        public static readonly _STORAGE_MEDIA_TYPE CLEANER_CARTRIDGE = _STORAGE_MEDIA_TYPE.CLEANER_CARTRIDGE;
        public static readonly _STORAGE_MEDIA_TYPE CD_ROM = _STORAGE_MEDIA_TYPE.CD_ROM;
        public static readonly _STORAGE_MEDIA_TYPE CD_R = _STORAGE_MEDIA_TYPE.CD_R;
        public static readonly _STORAGE_MEDIA_TYPE CD_RW = _STORAGE_MEDIA_TYPE.CD_RW;
        public static readonly _STORAGE_MEDIA_TYPE DVD_ROM = _STORAGE_MEDIA_TYPE.DVD_ROM;
        public static readonly _STORAGE_MEDIA_TYPE DVD_R = _STORAGE_MEDIA_TYPE.DVD_R;
        public static readonly _STORAGE_MEDIA_TYPE DVD_RW = _STORAGE_MEDIA_TYPE.DVD_RW;
        public static readonly _STORAGE_MEDIA_TYPE MO_3_RW = _STORAGE_MEDIA_TYPE.MO_3_RW;
        public static readonly _STORAGE_MEDIA_TYPE MO_5_WO = _STORAGE_MEDIA_TYPE.MO_5_WO;
        public static readonly _STORAGE_MEDIA_TYPE MO_5_RW = _STORAGE_MEDIA_TYPE.MO_5_RW;
        public static readonly _STORAGE_MEDIA_TYPE MO_5_LIMDOW = _STORAGE_MEDIA_TYPE.MO_5_LIMDOW;
        public static readonly _STORAGE_MEDIA_TYPE PC_5_WO = _STORAGE_MEDIA_TYPE.PC_5_WO;
        public static readonly _STORAGE_MEDIA_TYPE PC_5_RW = _STORAGE_MEDIA_TYPE.PC_5_RW;
        public static readonly _STORAGE_MEDIA_TYPE PD_5_RW = _STORAGE_MEDIA_TYPE.PD_5_RW;
        public static readonly _STORAGE_MEDIA_TYPE ABL_5_WO = _STORAGE_MEDIA_TYPE.ABL_5_WO;
        public static readonly _STORAGE_MEDIA_TYPE PINNACLE_APEX_5_RW = _STORAGE_MEDIA_TYPE.PINNACLE_APEX_5_RW;
        public static readonly _STORAGE_MEDIA_TYPE SONY_12_WO = _STORAGE_MEDIA_TYPE.SONY_12_WO;
        public static readonly _STORAGE_MEDIA_TYPE PHILIPS_12_WO = _STORAGE_MEDIA_TYPE.PHILIPS_12_WO;
        public static readonly _STORAGE_MEDIA_TYPE HITACHI_12_WO = _STORAGE_MEDIA_TYPE.HITACHI_12_WO;
        public static readonly _STORAGE_MEDIA_TYPE CYGNET_12_WO = _STORAGE_MEDIA_TYPE.CYGNET_12_WO;
        public static readonly _STORAGE_MEDIA_TYPE KODAK_14_WO = _STORAGE_MEDIA_TYPE.KODAK_14_WO;
        public static readonly _STORAGE_MEDIA_TYPE MO_NFR_525 = _STORAGE_MEDIA_TYPE.MO_NFR_525;
        public static readonly _STORAGE_MEDIA_TYPE NIKON_12_RW = _STORAGE_MEDIA_TYPE.NIKON_12_RW;
        public static readonly _STORAGE_MEDIA_TYPE IOMEGA_ZIP = _STORAGE_MEDIA_TYPE.IOMEGA_ZIP;
        public static readonly _STORAGE_MEDIA_TYPE IOMEGA_JAZ = _STORAGE_MEDIA_TYPE.IOMEGA_JAZ;
        public static readonly _STORAGE_MEDIA_TYPE SYQUEST_EZ135 = _STORAGE_MEDIA_TYPE.SYQUEST_EZ135;
        public static readonly _STORAGE_MEDIA_TYPE SYQUEST_EZFLYER = _STORAGE_MEDIA_TYPE.SYQUEST_EZFLYER;
        public static readonly _STORAGE_MEDIA_TYPE SYQUEST_SYJET = _STORAGE_MEDIA_TYPE.SYQUEST_SYJET;
        public static readonly _STORAGE_MEDIA_TYPE AVATAR_F2 = _STORAGE_MEDIA_TYPE.AVATAR_F2;
        public static readonly _STORAGE_MEDIA_TYPE MP2_8mm = _STORAGE_MEDIA_TYPE.MP2_8mm;
        public static readonly _STORAGE_MEDIA_TYPE DST_S = _STORAGE_MEDIA_TYPE.DST_S;
        public static readonly _STORAGE_MEDIA_TYPE DST_M = _STORAGE_MEDIA_TYPE.DST_M;
        public static readonly _STORAGE_MEDIA_TYPE DST_L = _STORAGE_MEDIA_TYPE.DST_L;
        public static readonly _STORAGE_MEDIA_TYPE VXATape_1 = _STORAGE_MEDIA_TYPE.VXATape_1;
        public static readonly _STORAGE_MEDIA_TYPE VXATape_2 = _STORAGE_MEDIA_TYPE.VXATape_2;
        public static readonly _STORAGE_MEDIA_TYPE STK_9840 = _STORAGE_MEDIA_TYPE.STK_9840;
        public static readonly _STORAGE_MEDIA_TYPE LTO_Ultrium = _STORAGE_MEDIA_TYPE.LTO_Ultrium;
        public static readonly _STORAGE_MEDIA_TYPE LTO_Accelis = _STORAGE_MEDIA_TYPE.LTO_Accelis;
        public static readonly _STORAGE_MEDIA_TYPE DVD_RAM = _STORAGE_MEDIA_TYPE.DVD_RAM;
        public static readonly _STORAGE_MEDIA_TYPE AIT_8mm = _STORAGE_MEDIA_TYPE.AIT_8mm;
        public static readonly _STORAGE_MEDIA_TYPE ADR_1 = _STORAGE_MEDIA_TYPE.ADR_1;
        public static readonly _STORAGE_MEDIA_TYPE ADR_2 = _STORAGE_MEDIA_TYPE.ADR_2;
        public static readonly _STORAGE_MEDIA_TYPE STK_9940 = _STORAGE_MEDIA_TYPE.STK_9940;
        public static readonly _STORAGE_MEDIA_TYPE SAIT = _STORAGE_MEDIA_TYPE.SAIT;
        public static readonly _STORAGE_MEDIA_TYPE VXATape = _STORAGE_MEDIA_TYPE.VXATape;
        /// <summary>
        /// A default(STORAGE_MEDIA_TYPE) holds the enum value 0. The constructor stores any value,
        /// named or not, without checking it.
        /// </summary>
        private _STORAGE_MEDIA_TYPE _value;
        public STORAGE_MEDIA_TYPE(_STORAGE_MEDIA_TYPE value)
        {
            _value = value;
        }
        public _STORAGE_MEDIA_TYPE Value
        {
            get
            {
                return _value;
            }
        }
        public static implicit operator STORAGE_MEDIA_TYPE(_STORAGE_MEDIA_TYPE q)
        {
            return new STORAGE_MEDIA_TYPE(q);
        }
        public static implicit operator _STORAGE_MEDIA_TYPE(STORAGE_MEDIA_TYPE q)
        {
            return q.Value;
        }
        /// <summary>
        /// A null source gives a wrapper around default(_STORAGE_MEDIA_TYPE), the value 0, so
        /// callers get a value rather than an exception.
        /// </summary>
        public static STORAGE_MEDIA_TYPE FromTypedef(PInvoker.Marshal.ITypedef<_STORAGE_MEDIA_TYPE> q)
        {
            return new STORAGE_MEDIA_TYPE((q == null ? (_STORAGE_MEDIA_TYPE) new _STORAGE_MEDIA_TYPE() : q.Value));
        }
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }
        /// <summary>
        /// A wrapper equals another STORAGE_MEDIA_TYPE or a boxed _STORAGE_MEDIA_TYPE with the same
        /// underlying value. Because GetHashCode also comes from the enum, both forms work alike as
        /// dictionary keys.
        /// </summary>
        public override bool Equals(object value)
        {
            if (value == null)
            {
                return false;
            }
            if ((value.GetType() == typeof(STORAGE_MEDIA_TYPE)))
            {
                return (_value == ((STORAGE_MEDIA_TYPE)value)._value);
            }
            if ((value.GetType() == typeof(_STORAGE_MEDIA_TYPE)))
            {
                return _value.Equals(value);
            }
            return false;
        }
        public override string ToString()
        {
            return _value.ToString();
        }
        TypeCode System.IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }
        bool System.IConvertible.ToBoolean(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }
        char System.IConvertible.ToChar(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }
        sbyte System.IConvertible.ToSByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }
        byte System.IConvertible.ToByte(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }
        short System.IConvertible.ToInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }
        ushort System.IConvertible.ToUInt16(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }
        int System.IConvertible.ToInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }
        uint System.IConvertible.ToUInt32(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }
        long System.IConvertible.ToInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }
        ulong System.IConvertible.ToUInt64(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }
        float System.IConvertible.ToSingle(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }
        double System.IConvertible.ToDouble(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }
        decimal System.IConvertible.ToDecimal(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }
        DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }
        string System.IConvertible.ToString(System.IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }
        object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }
        /// <summary>
        /// Unwrapping lets two STORAGE_MEDIA_TYPE values be sorted. Null gives 1, and other types
        /// throw ArgumentException from the enum.
        /// </summary>
        int System.IComparable.CompareTo(object value1)
        {
            // The enum's CompareTo accepts a boxed _STORAGE_MEDIA_TYPE, so a boxed
            // STORAGE_MEDIA_TYPE is unwrapped first.
            return ((IComparable)_value).CompareTo(value1 is STORAGE_MEDIA_TYPE ? (object)((STORAGE_MEDIA_TYPE)value1)._value : value1);
        }
    }
    /// <summary>
    /// This is a named ArrayPtr over _STORAGE_MEDIA_TYPE. It adds no state, and each constructor
    /// forwards its argument to the matching base constructor.
    /// </summary>
    public class  PSTORAGE_MEDIA_TYPE : PInvoker.Marshal.ArrayPtr<_STORAGE_MEDIA_TYPE>
    {
        /// <summary>
        /// This constructor is internal and is used by FromArrayPtr to re-type an existing
        /// ArrayPtr&lt;_STORAGE_MEDIA_TYPE&gt; as this class.
        /// </summary>
        internal PSTORAGE_MEDIA_TYPE(PInvoker.Marshal.ArrayPtr<_STORAGE_MEDIA_TYPE> q)
            : base(q)
        {
        }
        public PSTORAGE_MEDIA_TYPE()
            : base()
        {
        }
        /// <summary>
        /// A managed array of media types is passed to the base ArrayPtr unchanged.
        /// </summary>
        public PSTORAGE_MEDIA_TYPE([In] _STORAGE_MEDIA_TYPE[] array)
            : base(array)
        {
        }
        /// <summary>
        /// A raw pointer is handed to the base class as is. This class makes no check on it.
        /// </summary>
        public PSTORAGE_MEDIA_TYPE([In] System.IntPtr pointer)
            : base(pointer)
        {
        }
        /// <summary>
        /// The size is passed straight to the base ArrayPtr constructor.
        /// </summary>
        public PSTORAGE_MEDIA_TYPE([In] int size)
            : base(size)
        {
        }
        /// <summary>
        /// A null array converts to a null reference instead of an object built around null, so
        /// null stays null across the conversion.
        /// </summary>
        public static implicit operator PSTORAGE_MEDIA_TYPE(_STORAGE_MEDIA_TYPE[] q)
        {
            if ((q == null))
            {
                return null;
            }
            return new PSTORAGE_MEDIA_TYPE(q);
        }
        /// <summary>
        /// A null ArrayPtr gives null. Any other ArrayPtr&lt;_STORAGE_MEDIA_TYPE&gt; is wrapped as
        /// a new PSTORAGE_MEDIA_TYPE through the internal constructor.
        /// </summary>
        public static PSTORAGE_MEDIA_TYPE FromArrayPtr(PInvoker.Marshal.ArrayPtr<_STORAGE_MEDIA_TYPE> q)
        {
            // The cast to object makes this a reference comparison, so any == operator declared on
            // ArrayPtr is not used for the null test.
            if ((object)q == null)
            {
                return null;
            }
            return new PSTORAGE_MEDIA_TYPE(q);
        }
    }
}
