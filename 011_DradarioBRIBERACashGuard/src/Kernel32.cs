/*
 * Wraps four raw enumeration types in typedef structs that can be used wherever the raw value or
 * the PInvoker ITypedef interface of that raw type is expected. Each struct keeps a single value
 * field and a fixed four-byte sequential layout. Implicit conversions in both directions let raw
 * members and wrappers be passed for one another, including the mirrored static fields at the end
 * of each struct. Equality, hashing, text, IConvertible and IComparable all delegate to the
 * wrapped value, reaching its interface implementations by boxing it first.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
using PInvoker;

namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>
    /// Size = 4 sets the layout size to four bytes, and Sequential places the only field at offset
    /// zero, so when marshaled the wrapper takes the slot of a four-byte native value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct GET_FILEEX_INFO_LEVELS : ITypedef<_GET_FILEEX_INFO_LEVELS>, IConvertible, IComparable
    {
        /// <summary>
        /// The only state; a default-constructed wrapper holds the zero value of the raw type.
        /// </summary>
        private _GET_FILEEX_INFO_LEVELS _value;

        public GET_FILEEX_INFO_LEVELS(_GET_FILEEX_INFO_LEVELS value)
        {
            _value = value;
        }

        public _GET_FILEEX_INFO_LEVELS Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Lets a raw member, such as GetFileExInfoStandard below, be passed directly where this
        /// wrapper is expected. No range check is made, so any value cast to the raw type is
        /// wrapped unchanged.
        /// </summary>
        public static implicit operator GET_FILEEX_INFO_LEVELS(_GET_FILEEX_INFO_LEVELS q)
        {
            return new GET_FILEEX_INFO_LEVELS(q);
        }

        /// <summary>
        /// Unwrapping is also implicit, so the two types convert freely in either direction, each
        /// conversion copying the single field.
        /// </summary>
        public static implicit operator _GET_FILEEX_INFO_LEVELS(GET_FILEEX_INFO_LEVELS q)
        {
            return q.Value;
        }

        /// <summary>
        /// Accepts any ITypedef implementation for the same raw type, not only this struct. A null
        /// argument yields a wrapper around the zero raw value instead of throwing. A struct passed
        /// through this interface parameter is boxed, and its Value is read from the box.
        /// </summary>
        public static GET_FILEEX_INFO_LEVELS FromTypedef(ITypedef<_GET_FILEEX_INFO_LEVELS> q)
        {
            return new GET_FILEEX_INFO_LEVELS(q == null ? default(_GET_FILEEX_INFO_LEVELS) : q.Value);
        }

        /// <summary>
        /// Hashes the raw value, so a wrapper and the raw value it holds hash alike, matching
        /// Equals below, which treats them as equal.
        /// </summary>
        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            if (value == null)
                return false;
            // Same wrapper type: the fields are compared with the raw type's == operator.
            if (value.GetType() == typeof(GET_FILEEX_INFO_LEVELS))
                return _value == ((GET_FILEEX_INFO_LEVELS)value)._value;
            // A boxed raw value equal to the field also counts as equal, so new
            // GET_FILEEX_INFO_LEVELS(x).Equals((object)x) is true. Any other type gives false
            // because the exact-type test fails first, including an integer with the same numeric
            // value.
            return value.GetType() == typeof(_GET_FILEEX_INFO_LEVELS) && _value.Equals(value);
        }

        /// <summary>
        /// Returns the enumeration's own text: the member name, or the number when no member has
        /// that value.
        /// </summary>
        public override string ToString()
        {
            return _value.ToString();
        }

        TypeCode IConvertible.GetTypeCode()
        {
            // The cast through object boxes the value so the enumeration's IConvertible
            // implementation can be called. Every IConvertible member below follows this pattern,
            // so results and exceptions are exactly those of the raw value.
            return ((IConvertible)(object)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToBoolean(provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToChar(provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSByte(provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToByte(provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt16(provider);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt16(provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            // Yields the underlying numeric value of the wrapped member.
            return ((IConvertible)(object)_value).ToInt32(provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt32(provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt64(provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt64(provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSingle(provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDouble(provider);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDecimal(provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            // Enumerations have no date conversion, so the forwarded call throws
            // InvalidCastException.
            return ((IConvertible)(object)_value).ToDateTime(provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToString(provider);
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            // The target type is handled entirely by the raw value's ToType; the wrapper type gets
            // no special handling here.
            return ((IConvertible)(object)_value).ToType(conversionType, provider);
        }

        /// <summary>
        /// Delegates to the raw enumeration's CompareTo, which accepts only null or that
        /// enumeration type, so a wrapper passed as obj is unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // Worked case: comparing a wrapper of A with a wrapper of B compares A with B. A null
            // argument makes the instance sort after it, and the call returns 1.
            return ((IComparable)(object)_value).CompareTo(obj is GET_FILEEX_INFO_LEVELS ? (object)((GET_FILEEX_INFO_LEVELS)obj)._value : obj);
        }

        /// <summary>
        /// These mirrors are typed as the raw enumeration. Because they are static readonly rather
        /// than const, they cannot serve as switch case labels or attribute arguments; the raw
        /// members must be used there.
        /// </summary>
        public static readonly _GET_FILEEX_INFO_LEVELS GetFileExInfoStandard = _GET_FILEEX_INFO_LEVELS.GetFileExInfoStandard;
        public static readonly _GET_FILEEX_INFO_LEVELS GetFileExMaxInfoLevel = _GET_FILEEX_INFO_LEVELS.GetFileExMaxInfoLevel;
    }
    /// <summary>
    /// The same four-byte sequential layout as the wrapper above, so the marshaled size equals that
    /// of a four-byte value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct FINDEX_INFO_LEVELS : ITypedef<_FINDEX_INFO_LEVELS>, IConvertible, IComparable
    {
        private _FINDEX_INFO_LEVELS _value;

        public FINDEX_INFO_LEVELS(_FINDEX_INFO_LEVELS value)
        {
            _value = value;
        }

        public _FINDEX_INFO_LEVELS Value
        {
            get { return _value; }
        }

        public static implicit operator FINDEX_INFO_LEVELS(_FINDEX_INFO_LEVELS q)
        {
            return new FINDEX_INFO_LEVELS(q);
        }

        public static implicit operator _FINDEX_INFO_LEVELS(FINDEX_INFO_LEVELS q)
        {
            return q.Value;
        }

        /// <summary>
        /// Null maps to the zero raw value. A non-null argument contributes only its Value, so any
        /// ITypedef of this raw type can be converted.
        /// </summary>
        public static FINDEX_INFO_LEVELS FromTypedef(ITypedef<_FINDEX_INFO_LEVELS> q)
        {
            return new FINDEX_INFO_LEVELS(q == null ? default(_FINDEX_INFO_LEVELS) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            if (value == null)
                return false;
            if (value.GetType() == typeof(FINDEX_INFO_LEVELS))
                return _value == ((FINDEX_INFO_LEVELS)value)._value;
            // The exact-type tests mean a FINDEX_INFO_LEVELS never equals a GET_FILEEX_INFO_LEVELS
            // or a plain integer, even if it holds the same number.
            return value.GetType() == typeof(_FINDEX_INFO_LEVELS) && _value.Equals(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        /// <summary>
        /// Reports the enumeration's type code, which is that of its underlying integer type. Code
        /// that switches on TypeCode therefore treats the wrapper as that integer.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)(object)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToBoolean(provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToChar(provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSByte(provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToByte(provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt16(provider);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt16(provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt32(provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt32(provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt64(provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt64(provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSingle(provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDouble(provider);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDecimal(provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDateTime(provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToString(provider);
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToType(conversionType, provider);
        }

        /// <summary>
        /// Only null or the raw enumeration type is accepted by the delegated CompareTo, so
        /// wrappers are unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            return ((IComparable)(object)_value).CompareTo(obj is FINDEX_INFO_LEVELS ? (object)((FINDEX_INFO_LEVELS)obj)._value : obj);
        }

        /// <summary>
        /// Three members are mirrored. A raw value without a mirror here can still be wrapped
        /// through the implicit conversion.
        /// </summary>
        public static readonly _FINDEX_INFO_LEVELS FindExInfoStandard = _FINDEX_INFO_LEVELS.FindExInfoStandard;
        public static readonly _FINDEX_INFO_LEVELS FindExInfoBasic = _FINDEX_INFO_LEVELS.FindExInfoBasic;
        public static readonly _FINDEX_INFO_LEVELS FindExInfoMaxInfoLevel = _FINDEX_INFO_LEVELS.FindExInfoMaxInfoLevel;
    }
    /// <summary>
    /// A fixed four-byte layout with the single field first, like the other wrappers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct FINDEX_SEARCH_OPS : ITypedef<_FINDEX_SEARCH_OPS>, IConvertible, IComparable
    {
        private _FINDEX_SEARCH_OPS _value;

        public FINDEX_SEARCH_OPS(_FINDEX_SEARCH_OPS value)
        {
            _value = value;
        }

        public _FINDEX_SEARCH_OPS Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Wraps without validation; equality and comparison then use whatever raw value was
        /// supplied.
        /// </summary>
        public static implicit operator FINDEX_SEARCH_OPS(_FINDEX_SEARCH_OPS q)
        {
            return new FINDEX_SEARCH_OPS(q);
        }

        public static implicit operator _FINDEX_SEARCH_OPS(FINDEX_SEARCH_OPS q)
        {
            return q.Value;
        }

        /// <summary>
        /// The null case gives the zero raw value rather than an exception.
        /// </summary>
        public static FINDEX_SEARCH_OPS FromTypedef(ITypedef<_FINDEX_SEARCH_OPS> q)
        {
            return new FINDEX_SEARCH_OPS(q == null ? default(_FINDEX_SEARCH_OPS) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            if (value == null)
                return false;
            // Two wrappers are equal exactly when their raw fields are equal under ==.
            if (value.GetType() == typeof(FINDEX_SEARCH_OPS))
                return _value == ((FINDEX_SEARCH_OPS)value)._value;
            // A boxed raw value is compared by the raw type's Equals. Every other type, including
            // another wrapper struct, returns false.
            return value.GetType() == typeof(_FINDEX_SEARCH_OPS) && _value.Equals(value);
        }

        /// <summary>
        /// Formatting matches the raw value, so logging a wrapper and logging its Value print the
        /// same text.
        /// </summary>
        public override string ToString()
        {
            return _value.ToString();
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)(object)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToBoolean(provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToChar(provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSByte(provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToByte(provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt16(provider);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt16(provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt32(provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt32(provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt64(provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt64(provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSingle(provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDouble(provider);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDecimal(provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDateTime(provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToString(provider);
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToType(conversionType, provider);
        }

        /// <summary>
        /// The raw enumeration's CompareTo decides; a wrapper passed as obj is unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // A wrapper of a different struct type is passed through as-is, and the raw CompareTo
            // then throws ArgumentException because the types differ.
            return ((IComparable)(object)_value).CompareTo(obj is FINDEX_SEARCH_OPS ? (object)((FINDEX_SEARCH_OPS)obj)._value : obj);
        }

        /// <summary>
        /// Each mirror is read from the raw enumeration once, during type initialization, and holds
        /// the same value as the member it is named after.
        /// </summary>
        public static readonly _FINDEX_SEARCH_OPS FindExSearchNameMatch = _FINDEX_SEARCH_OPS.FindExSearchNameMatch;
        public static readonly _FINDEX_SEARCH_OPS FindExSearchLimitToDirectories = _FINDEX_SEARCH_OPS.FindExSearchLimitToDirectories;
        public static readonly _FINDEX_SEARCH_OPS FindExSearchLimitToDevices = _FINDEX_SEARCH_OPS.FindExSearchLimitToDevices;
        public static readonly _FINDEX_SEARCH_OPS FindExSearchMaxSearchOp = _FINDEX_SEARCH_OPS.FindExSearchMaxSearchOp;
    }
    /// <summary>
    /// Four-byte sequential layout; the marshaled size is the same as that of the other wrappers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct STREAM_INFO_LEVELS : ITypedef<_STREAM_INFO_LEVELS>, IConvertible, IComparable
    {
        private _STREAM_INFO_LEVELS _value;

        public STREAM_INFO_LEVELS(_STREAM_INFO_LEVELS value)
        {
            _value = value;
        }

        public _STREAM_INFO_LEVELS Value
        {
            get { return _value; }
        }

        /// <summary>
        /// Allows raw members, such as FindStreamInfoStandard below, to be used directly where a
        /// STREAM_INFO_LEVELS parameter is expected.
        /// </summary>
        public static implicit operator STREAM_INFO_LEVELS(_STREAM_INFO_LEVELS q)
        {
            return new STREAM_INFO_LEVELS(q);
        }

        public static implicit operator _STREAM_INFO_LEVELS(STREAM_INFO_LEVELS q)
        {
            return q.Value;
        }

        public static STREAM_INFO_LEVELS FromTypedef(ITypedef<_STREAM_INFO_LEVELS> q)
        {
            // A null interface argument becomes the zero raw value, so the result is always a
            // valid wrapper.
            return new STREAM_INFO_LEVELS(q == null ? default(_STREAM_INFO_LEVELS) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            if (value == null)
                return false;
            if (value.GetType() == typeof(STREAM_INFO_LEVELS))
                return _value == ((STREAM_INFO_LEVELS)value)._value;
            // Raw values match through Equals on the boxed field; mixing in an unrelated type
            // returns false rather than throwing.
            return value.GetType() == typeof(_STREAM_INFO_LEVELS) && _value.Equals(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible)(object)_value).GetTypeCode();
        }

        bool IConvertible.ToBoolean(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToBoolean(provider);
        }

        char IConvertible.ToChar(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToChar(provider);
        }

        sbyte IConvertible.ToSByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSByte(provider);
        }

        byte IConvertible.ToByte(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToByte(provider);
        }

        short IConvertible.ToInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt16(provider);
        }

        ushort IConvertible.ToUInt16(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt16(provider);
        }

        int IConvertible.ToInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt32(provider);
        }

        uint IConvertible.ToUInt32(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt32(provider);
        }

        long IConvertible.ToInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToInt64(provider);
        }

        ulong IConvertible.ToUInt64(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToUInt64(provider);
        }

        float IConvertible.ToSingle(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToSingle(provider);
        }

        double IConvertible.ToDouble(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDouble(provider);
        }

        decimal IConvertible.ToDecimal(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDecimal(provider);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToDateTime(provider);
        }

        string IConvertible.ToString(IFormatProvider provider)
        {
            // The provider is passed through, so the text is produced by the enumeration's own
            // formatting.
            return ((IConvertible)(object)_value).ToString(provider);
        }

        object IConvertible.ToType(Type conversionType, IFormatProvider provider)
        {
            return ((IConvertible)(object)_value).ToType(conversionType, provider);
        }

        /// <summary>
        /// The enumeration's CompareTo accepts only null or the raw enumeration type, so a
        /// wrapper is unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            return ((IComparable)(object)_value).CompareTo(obj is STREAM_INFO_LEVELS ? (object)((STREAM_INFO_LEVELS)obj)._value : obj);
        }

        /// <summary>
        /// The two mirrors are raw-typed fields. Assigning one to a STREAM_INFO_LEVELS variable
        /// goes through the implicit conversion above.
        /// </summary>
        public static readonly _STREAM_INFO_LEVELS FindStreamInfoStandard = _STREAM_INFO_LEVELS.FindStreamInfoStandard;
        public static readonly _STREAM_INFO_LEVELS FindStreamInfoMaxInfoLevel = _STREAM_INFO_LEVELS.FindStreamInfoMaxInfoLevel;
    }
}
