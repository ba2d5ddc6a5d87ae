/*
 * Wraps six enumerations (tagMKREDUCE, tagSTGTY, tagSTREAM_SEEK, tagLOCKTYPE, tagADVF and
 * tagTYMED), each in a struct of four marshalled bytes. Each struct holds the enum value as its
 * only field and converts to and from it implicitly, so a wrapper and the bare enum can be passed
 * interchangeably. Every wrapper republishes enum members as static readonly fields, implements
 * ITypedef<T> through Value, and builds instances from any other ITypedef<T> with FromTypedef,
 * which maps null to the enum's default. Equality, hashing, text, numeric conversion and ordering
 * are delegated to the wrapped enum, and a boxed wrapper is unwrapped before comparison so the
 * enum sees its own type. The structs share no state and need no call order, and no shown member
 * changes a value after construction.
 */
using Dradario.BRIBERA.CashGuard;

namespace  Dradario.BRIBERA.CashGuard
{
    using System;
    using System.Runtime.InteropServices;
    using PInvoker.Marshal;

    /// <summary>
    /// Sequential layout with Size = 4 gives the marshalled struct a size of at least four bytes,
    /// with _value at offset zero as the only field. This lets the wrapper occupy the place the
    /// bare enum value would take in native memory; adding a field would change that footprint.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct MKRREDUCE : ITypedef<tagMKREDUCE>, IConvertible, IComparable
    {
        /// <summary>
        /// This is the only state. The constructor sets it once and no shown member reassigns it,
        /// so every copy of the struct is independent.
        /// </summary>
        private tagMKREDUCE _value;

        /// <summary>
        /// Both implicit conversions and FromTypedef build wrappers through this constructor.
        /// default(MKRREDUCE) bypasses it and holds the enum's zero value.
        /// </summary>
        public MKRREDUCE(tagMKREDUCE value)
        {
            _value = value;
        }
        
        /// <summary>
        /// These mirror enum members but are typed as tagMKREDUCE, not as the wrapper, so assigning
        /// one to an MKRREDUCE goes through the implicit conversion. Being static readonly rather
        /// than const, they can't appear in switch case labels or attribute arguments; use the
        /// tagMKREDUCE members there.
        /// </summary>
        public static readonly tagMKREDUCE MKRREDUCE_ONE = tagMKREDUCE.MKRREDUCE_ONE;

        public static readonly tagMKREDUCE MKRREDUCE_TOUSER = tagMKREDUCE.MKRREDUCE_TOUSER;

        public static readonly tagMKREDUCE MKRREDUCE_THROUGHUSER = tagMKREDUCE.MKRREDUCE_THROUGHUSER;

        public static readonly tagMKREDUCE MKRREDUCE_ALL = tagMKREDUCE.MKRREDUCE_ALL;


        
        /// <summary>
        /// This satisfies ITypedef&lt;tagMKREDUCE&gt;, and FromTypedef reads this same property
        /// from whatever typedef it is handed.
        /// </summary>
        public tagMKREDUCE Value => _value;
        
        /// <summary>
        /// This lets a bare enum value go wherever an MKRREDUCE is expected, e.g. MKRREDUCE r =
        /// MKRREDUCE.MKRREDUCE_ALL compiles without a constructor call.
        /// </summary>
        public static implicit operator MKRREDUCE(tagMKREDUCE q)
        {
            return new MKRREDUCE(q);
        }
        
        /// <summary>
        /// Equals relies on this reverse conversion. Comparing _value with a cast wrapper resolves
        /// through it to an enum-to-enum comparison.
        /// </summary>
        public static implicit operator tagMKREDUCE(MKRREDUCE q)
        {
            return q.Value;
        }

        /// <summary>
        /// This accepts any ITypedef&lt;tagMKREDUCE&gt;, including a boxed MKRREDUCE, and copies
        /// its Value. A null argument yields default(tagMKREDUCE), the zero value, instead of
        /// throwing, whether or not the enumeration names that value.
        /// </summary>
        public static MKRREDUCE FromTypedef(ITypedef<tagMKREDUCE> q)
        {
            return new MKRREDUCE(q == null ? default(tagMKREDUCE) : q.Value);
        }

        /// <summary>
        /// It hashes the bare enum, so a wrapper and the enum value it holds give the same hash
        /// code, which keeps hashing consistent with Equals treating them as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        /// <summary>
        /// The result is true only for a boxed MKRREDUCE or a boxed tagMKREDUCE holding the same
        /// value. For a wrapper made from MKRREDUCE_ONE: Equals((object)tagMKREDUCE.MKRREDUCE_ONE)
        /// takes the second type check and returns true; Equals(someInt) fails both type checks and
        /// returns false even when the number matches; null returns false before GetType is
        /// reached.
        /// </summary>
        public override bool Equals(object value)
        {
            return value != null && (value.GetType() == typeof(MKRREDUCE) ? _value == (MKRREDUCE)value : value.GetType() == typeof(tagMKREDUCE) && _value.Equals(value));
        }

        /// <summary>
        /// A wrapper prints exactly as the bare enum value would, with text taken from the enum's
        /// own ToString.
        /// </summary>
        public override string ToString()
        {
            return _value.ToString();
        }

        #region Interface Implementation for System.IConvertible

        /// <summary>
        /// The enum reports the TypeCode of its underlying integral type, so Convert and other
        /// IConvertible consumers treat the wrapper as that number rather than as an object.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }

        /// <summary>
        /// Each conversion in this region boxes _value and calls the enum's IConvertible member,
        /// passing the format provider through unchanged. Results, range checks and exceptions are
        /// therefore exactly those of converting the enum's underlying number.
        /// </summary>
        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            // A value outside the sbyte range surfaces as the OverflowException thrown inside the
            // enum's conversion, not as an error raised by the wrapper.
            return ((IConvertible)_value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }

        int IConvertible.ToInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            // The enum has no date form, so this fails inside the enum's implementation with an
            // InvalidCastException. The member exists because IConvertible requires it.
            return ((IConvertible)_value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            // Unlike the numeric conversions, this yields the enum's text, the same string
            // ToString() returns.
            return ((IConvertible)_value).ToString(value1);
        }

        /// <exception cref="T:System.InvalidCastException">There is no valid conversion from the underlying type to conversionType. </exception><exception cref="T:System.ArgumentNullException">conversionType is null. </exception><exception cref="T:System.OverflowException">value is too large for conversionType. </exception><filterpriority>2</filterpriority>
        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            // Both the target Type and the provider go to the enum unchanged, so which targets
            // succeed is decided entirely by the enum's conversion rules.
            return ((IConvertible)_value).ToType(value1, value2);
        }

        #endregion

        #region Interface Implementation for System.IComparable

        /// <summary>
        /// The argument is handed to the enumeration's own CompareTo. That accepts null or a boxed
        /// tagMKREDUCE, so a boxed MKRREDUCE is unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // For a boxed MKRREDUCE holding MKRREDUCE_ALL, the enum receives
            // tagMKREDUCE.MKRREDUCE_ALL and compares normally. Null gives a positive result. An
            // argument of any other type, such as a bare int, is forwarded unchanged and the enum
            // rejects it with an ArgumentException.
            return ((IComparable)_value).CompareTo(value1 is MKRREDUCE ? (object)((MKRREDUCE)value1)._value : value1);
        }

        #endregion
    }

    /// <summary>
    /// Holds one tagSTGTY in four marshalled bytes, with the same delegation as MKRREDUCE. A
    /// behaviour change made to one wrapper has to be repeated in all six to keep them consistent.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct STGTY : ITypedef<tagSTGTY>, IConvertible, IComparable
    {
        private tagSTGTY _value;

        public STGTY(tagSTGTY value)
        {
            _value = value;
        }
        
        /// <summary>
        /// This is typed as tagSTGTY, so writing STGTY s = STGTY.STGTY_STREAM converts implicitly
        /// through the operator below.
        /// </summary>
        public static readonly tagSTGTY STGTY_STORAGE = tagSTGTY.STGTY_STORAGE;

        public static readonly tagSTGTY STGTY_STREAM = tagSTGTY.STGTY_STREAM;

        public static readonly tagSTGTY STGTY_LOCKBYTES = tagSTGTY.STGTY_LOCKBYTES;

        public static readonly tagSTGTY STGTY_PROPERTY = tagSTGTY.STGTY_PROPERTY;


        
        public tagSTGTY Value => _value;
        
        public static implicit operator STGTY(tagSTGTY q)
        {
            return new STGTY(q);
        }
        
        public static implicit operator tagSTGTY(STGTY q)
        {
            return q.Value;
        }

        /// <summary>
        /// A null typedef gives default(tagSTGTY). A non-null one has its Value copied, so later
        /// changes to the source cannot reach this wrapper.
        /// </summary>
        public static STGTY FromTypedef(ITypedef<tagSTGTY> q)
        {
            return new STGTY(q == null ? default(tagSTGTY) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            // For a wrapper built from STGTY_STORAGE, Equals((object)tagSTGTY.STGTY_STORAGE) is
            // true via the enum's Equals, while a boxed STGTY made from STGTY_STREAM is false via
            // the operator comparison.
            return value != null && (value.GetType() == typeof(STGTY) ? _value == (STGTY)value : value.GetType() == typeof(tagSTGTY) && _value.Equals(value));
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        #region Interface Implementation for System.IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }

        /// <summary>
        /// Convert.ToInt32 on a boxed STGTY lands here and returns the underlying number of the
        /// wrapped value.
        /// </summary>
        int IConvertible.ToInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }

        /// <exception cref="T:System.InvalidCastException">There is no valid conversion from the underlying type to conversionType. </exception><exception cref="T:System.ArgumentNullException">conversionType is null. </exception><exception cref="T:System.OverflowException">value is too large for conversionType. </exception><filterpriority>2</filterpriority>
        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }

        #endregion

        #region Interface Implementation for System.IComparable

        /// <summary>
        /// The enumeration accepts only null or a boxed tagSTGTY, so a boxed STGTY is unwrapped
        /// first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // A boxed STGTY is compared by its inner value, so sorting a mixed list of STGTY and
            // tagSTGTY works only when each element is the one calling CompareTo on the other.
            return ((IComparable)_value).CompareTo(value1 is STGTY ? (object)((STGTY)value1)._value : value1);
        }

        #endregion
    }

    /// <summary>
    /// Holds one tagSTREAM_SEEK in four marshalled bytes and converts to and from it implicitly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct STREAM_SEEK : ITypedef<tagSTREAM_SEEK>, IConvertible, IComparable
    {
        private tagSTREAM_SEEK _value;

        public STREAM_SEEK(tagSTREAM_SEEK value)
        {
            _value = value;
        }
        
        /// <summary>
        /// These three tagSTREAM_SEEK members are exposed for qualified use as
        /// STREAM_SEEK.STREAM_SEEK_SET and so on. Each is a bare enum value that becomes a wrapper
        /// only when assigned to one.
        /// </summary>
        public static readonly tagSTREAM_SEEK STREAM_SEEK_SET = tagSTREAM_SEEK.STREAM_SEEK_SET;

        public static readonly tagSTREAM_SEEK STREAM_SEEK_CUR = tagSTREAM_SEEK.STREAM_SEEK_CUR;

        public static readonly tagSTREAM_SEEK STREAM_SEEK_END = tagSTREAM_SEEK.STREAM_SEEK_END;


        
        public tagSTREAM_SEEK Value => _value;
        
        public static implicit operator STREAM_SEEK(tagSTREAM_SEEK q)
        {
            return new STREAM_SEEK(q);
        }
        
        public static implicit operator tagSTREAM_SEEK(STREAM_SEEK q)
        {
            return q.Value;
        }

        /// <summary>
        /// Given a boxed STREAM_SEEK as its ITypedef, this returns an equal copy. Given null, it
        /// returns the zero value of tagSTREAM_SEEK.
        /// </summary>
        public static STREAM_SEEK FromTypedef(ITypedef<tagSTREAM_SEEK> q)
        {
            return new STREAM_SEEK(q == null ? default(tagSTREAM_SEEK) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            // A bare integer never matches, even one equal to the wrapped number. Convert it to
            // tagSTREAM_SEEK first.
            return value != null && (value.GetType() == typeof(STREAM_SEEK) ? _value == (STREAM_SEEK)value : value.GetType() == typeof(tagSTREAM_SEEK) && _value.Equals(value));
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        #region Interface Implementation for System.IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }

        int IConvertible.ToInt32(IFormatProvider value1)
        {
            // As in the other wrappers, overflow or cast failures come from the enum, so the
            // wrapper adds no checks of its own.
            return ((IConvertible)_value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }

        /// <exception cref="T:System.InvalidCastException">There is no valid conversion from the underlying type to conversionType. </exception><exception cref="T:System.ArgumentNullException">conversionType is null. </exception><exception cref="T:System.OverflowException">value is too large for conversionType. </exception><filterpriority>2</filterpriority>
        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }

        #endregion

        #region Interface Implementation for System.IComparable

        /// <summary>
        /// The enumeration accepts only null or a boxed tagSTREAM_SEEK, so a boxed wrapper is
        /// unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // Without the unwrap, the enum would receive a boxed STREAM_SEEK, a type it does not
            // accept, and would throw.
            return ((IComparable)_value).CompareTo(value1 is STREAM_SEEK ? (object)((STREAM_SEEK)value1)._value : value1);
        }

        #endregion
    }

    /// <summary>
    /// Holds one tagLOCKTYPE in four marshalled bytes, with the same conversions and delegation as
    /// the wrappers above.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct LOCKTYPE : ITypedef<tagLOCKTYPE>, IConvertible, IComparable
    {
        private tagLOCKTYPE _value;

        public LOCKTYPE(tagLOCKTYPE value)
        {
            _value = value;
        }
        
        /// <summary>
        /// Only three tagLOCKTYPE members are republished here. Any other value of the enum can
        /// still be wrapped through the constructor or the implicit conversion.
        /// </summary>
        public static readonly tagLOCKTYPE LOCK_WRITE = tagLOCKTYPE.LOCK_WRITE;

        public static readonly tagLOCKTYPE LOCK_EXCLUSIVE = tagLOCKTYPE.LOCK_EXCLUSIVE;

        public static readonly tagLOCKTYPE LOCK_ONLYONCE = tagLOCKTYPE.LOCK_ONLYONCE;


        
        public tagLOCKTYPE Value => _value;
        
        public static implicit operator LOCKTYPE(tagLOCKTYPE q)
        {
            return new LOCKTYPE(q);
        }
        
        public static implicit operator tagLOCKTYPE(LOCKTYPE q)
        {
            return q.Value;
        }

        public static LOCKTYPE FromTypedef(ITypedef<tagLOCKTYPE> q)
        {
            // A null typedef becomes default(tagLOCKTYPE), which may not equal any of the three
            // published fields.
            return new LOCKTYPE(q == null ? default(tagLOCKTYPE) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            // Equality is exact value equality on the enum. No bit masking is done, so a combined
            // value equals only that same combination.
            return value != null && (value.GetType() == typeof(LOCKTYPE) ? _value == (LOCKTYPE)value : value.GetType() == typeof(tagLOCKTYPE) && _value.Equals(value));
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        #region Interface Implementation for System.IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }

        int IConvertible.ToInt32(IFormatProvider value1)
        {
            // Returns the enum's underlying number, the value to use when a plain integer is
            // required.
            return ((IConvertible)_value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }

        /// <exception cref="T:System.InvalidCastException">There is no valid conversion from the underlying type to conversionType. </exception><exception cref="T:System.ArgumentNullException">conversionType is null. </exception><exception cref="T:System.OverflowException">value is too large for conversionType. </exception><filterpriority>2</filterpriority>
        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }

        #endregion

        #region Interface Implementation for System.IComparable

        /// <summary>
        /// The enumeration accepts only null or a boxed tagLOCKTYPE, so a boxed LOCKTYPE is
        /// unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // Comparison order is the numeric order of the enum's underlying values, as decided by
            // the enum's own CompareTo.
            return ((IComparable)_value).CompareTo(value1 is LOCKTYPE ? (object)((LOCKTYPE)value1)._value : value1);
        }

        #endregion
    }

    /// <summary>
    /// Holds one tagADVF in four marshalled bytes. All behaviour beyond storing the value is
    /// delegated to tagADVF.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct ADVF : ITypedef<tagADVF>, IConvertible, IComparable
    {
        private tagADVF _value;

        public ADVF(tagADVF value)
        {
            _value = value;
        }
        
        /// <summary>
        /// Seven tagADVF members are republished, four with the ADVF_ prefix and three with
        /// ADVFCACHE_. All are bare enum values, not wrappers.
        /// </summary>
        public static readonly tagADVF ADVF_NODATA = tagADVF.ADVF_NODATA;

        public static readonly tagADVF ADVF_PRIMEFIRST = tagADVF.ADVF_PRIMEFIRST;

        public static readonly tagADVF ADVF_ONLYONCE = tagADVF.ADVF_ONLYONCE;

        public static readonly tagADVF ADVF_DATAONSTOP = tagADVF.ADVF_DATAONSTOP;

        public static readonly tagADVF ADVFCACHE_NOHANDLER = tagADVF.ADVFCACHE_NOHANDLER;

        public static readonly tagADVF ADVFCACHE_FORCEBUILTIN = tagADVF.ADVFCACHE_FORCEBUILTIN;

        public static readonly tagADVF ADVFCACHE_ONSAVE = tagADVF.ADVFCACHE_ONSAVE;


        
        public tagADVF Value => _value;
        
        public static implicit operator ADVF(tagADVF q)
        {
            return new ADVF(q);
        }
        
        public static implicit operator tagADVF(ADVF q)
        {
            return q.Value;
        }

        public static ADVF FromTypedef(ITypedef<tagADVF> q)
        {
            // Returns a wrapper whose Value equals the argument's Value, or default(tagADVF) when
            // the argument is null.
            return new ADVF(q == null ? default(tagADVF) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            // Two ADVF wrappers holding the same combined value are equal. A wrapper and a bare
            // tagADVF with the same value are equal too, through the enum's Equals.
            return value != null && (value.GetType() == typeof(ADVF) ? _value == (ADVF)value : value.GetType() == typeof(tagADVF) && _value.Equals(value));
        }

        public override string ToString()
        {
            // The text comes from the enum, so values the enumeration doesn't name print however
            // the enum prints them.
            return _value.ToString();
        }

        #region Interface Implementation for System.IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }

        int IConvertible.ToInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }

        /// <exception cref="T:System.InvalidCastException">There is no valid conversion from the underlying type to conversionType. </exception><exception cref="T:System.ArgumentNullException">conversionType is null. </exception><exception cref="T:System.OverflowException">value is too large for conversionType. </exception><filterpriority>2</filterpriority>
        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            return ((IConvertible)_value).ToType(value1, value2);
        }

        #endregion

        #region Interface Implementation for System.IComparable

        /// <summary>
        /// The enumeration accepts null or a boxed tagADVF only, so a boxed ADVF is unwrapped
        /// first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // A boxed ADVF is unwrapped before the enum's CompareTo sees it. Null ranks below any
            // wrapper.
            return ((IComparable)_value).CompareTo(value1 is ADVF ? (object)((ADVF)value1)._value : value1);
        }

        #endregion
    }

    /// <summary>
    /// Holds one tagTYMED in four marshalled bytes and converts to and from it implicitly.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct TYMED : ITypedef<tagTYMED>, IConvertible, IComparable
    {
        private tagTYMED _value;

        public TYMED(tagTYMED value)
        {
            _value = value;
        }
        
        /// <summary>
        /// Eight tagTYMED members are republished here, each typed as the bare enum.
        /// </summary>
        public static readonly tagTYMED TYMED_HGLOBAL = tagTYMED.TYMED_HGLOBAL;

        public static readonly tagTYMED TYMED_FILE = tagTYMED.TYMED_FILE;

        public static readonly tagTYMED TYMED_ISTREAM = tagTYMED.TYMED_ISTREAM;

        public static readonly tagTYMED TYMED_ISTORAGE = tagTYMED.TYMED_ISTORAGE;

        public static readonly tagTYMED TYMED_GDI = tagTYMED.TYMED_GDI;

        public static readonly tagTYMED TYMED_MFPICT = tagTYMED.TYMED_MFPICT;

        public static readonly tagTYMED TYMED_ENHMF = tagTYMED.TYMED_ENHMF;

        /// <summary>
        /// TYMED_NULL is an ordinary member here, with no special handling. FromTypedef(null)
        /// returns default(tagTYMED), which is this field only if the enum gives it the zero value.
        /// </summary>
        public static readonly tagTYMED TYMED_NULL = tagTYMED.TYMED_NULL;


        
        public tagTYMED Value => _value;
        
        public static implicit operator TYMED(tagTYMED q)
        {
            return new TYMED(q);
        }
        
        public static implicit operator tagTYMED(TYMED q)
        {
            return q.Value;
        }

        public static TYMED FromTypedef(ITypedef<tagTYMED> q)
        {
            // The null check keeps a missing typedef from throwing, at the cost of silently
            // producing the zero value.
            return new TYMED(q == null ? default(tagTYMED) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            // A boxed TYMED compares through the implicit conversion and a boxed tagTYMED through
            // the enum's Equals. Any other object, including null, gives false.
            return value != null && (value.GetType() == typeof(TYMED) ? _value == (TYMED)value : value.GetType() == typeof(tagTYMED) && _value.Equals(value));
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        #region Interface Implementation for System.IConvertible

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt16(value1);
        }

        int IConvertible.ToInt32(IFormatProvider value1)
        {
            // Returns the enum's underlying number, so values combined in tagTYMED come back as
            // their combined integer.
            return ((IConvertible)_value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            return ((IConvertible)_value).ToString(value1);
        }

        /// <exception cref="T:System.InvalidCastException">There is no valid conversion from the underlying type to conversionType. </exception><exception cref="T:System.ArgumentNullException">conversionType is null. </exception><exception cref="T:System.OverflowException">value is too large for conversionType. </exception><filterpriority>2</filterpriority>
        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            // Target types the enum cannot convert to fail inside the enum, so the wrapper needs
            // no error handling here.
            return ((IConvertible)_value).ToType(value1, value2);
        }

        #endregion

        #region Interface Implementation for System.IComparable

        /// <summary>
        /// The enumeration accepts only null or a boxed tagTYMED, so a boxed TYMED is unwrapped
        /// first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // The inner value of a boxed TYMED is compared, so a wrapper ranks exactly where its
            // bare enum value would.
            return ((IComparable)_value).CompareTo(value1 is TYMED ? (object)((TYMED)value1)._value : value1);
        }

        #endregion
    }
}    
