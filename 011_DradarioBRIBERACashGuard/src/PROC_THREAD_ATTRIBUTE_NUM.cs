/*
 * Wraps one raw enumeration in a typedef struct with the same shape as the wrappers in
 * Kernel32.cs: one value field, a four-byte sequential layout, implicit conversions both ways, and
 * equality, hashing, text, IConvertible and IComparable delegated to the wrapped value. The nine
 * static fields at the end mirror raw members, so callers can name them through the wrapper type
 * and have them converted implicitly where a wrapper is expected.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
using PInvoker;

namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>
    /// Size = 4 fixes the layout size at four bytes, with the single field at offset zero.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct PROC_THREAD_ATTRIBUTE_NUM : ITypedef<_PROC_THREAD_ATTRIBUTE_NUM>, IConvertible, IComparable
    {
        /// <summary>
        /// The only state; a default instance holds the zero raw value.
        /// </summary>
        private _PROC_THREAD_ATTRIBUTE_NUM _value;

        public PROC_THREAD_ATTRIBUTE_NUM(_PROC_THREAD_ATTRIBUTE_NUM value)
        {
            _value = value;
        }

        public _PROC_THREAD_ATTRIBUTE_NUM Value
        {
            get { return _value; }
        }

        public static implicit operator PROC_THREAD_ATTRIBUTE_NUM(_PROC_THREAD_ATTRIBUTE_NUM q)
        {
            return new PROC_THREAD_ATTRIBUTE_NUM(q);
        }

        public static implicit operator _PROC_THREAD_ATTRIBUTE_NUM(PROC_THREAD_ATTRIBUTE_NUM q)
        {
            return q.Value;
        }

        /// <summary>
        /// Any ITypedef of this raw type is accepted; null gives the zero raw value instead of an
        /// exception.
        /// </summary>
        public static PROC_THREAD_ATTRIBUTE_NUM FromTypedef(ITypedef<_PROC_THREAD_ATTRIBUTE_NUM> q)
        {
            return new PROC_THREAD_ATTRIBUTE_NUM(q == null ? default(_PROC_THREAD_ATTRIBUTE_NUM) : q.Value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override bool Equals(object value)
        {
            if (value == null)
                return false;
            // Exact-type test: only this wrapper type compares fields with ==.
            if (value.GetType() == typeof(PROC_THREAD_ATTRIBUTE_NUM))
                return _value == ((PROC_THREAD_ATTRIBUTE_NUM)value)._value;
            // A boxed raw value equal to the field counts as equal, which keeps Equals consistent
            // with GetHashCode. An integer holding the same number is still unequal.
            return value.GetType() == typeof(_PROC_THREAD_ATTRIBUTE_NUM) && _value.Equals(value);
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        /// <summary>
        /// The boxed enumeration reports its underlying integer's type code, and each conversion
        /// below forwards the same way.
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

        /// <summary>
        /// Yields the wrapped member's numeric value as an unsigned integer, failing as the
        /// enumeration's own conversion does when that value does not fit.
        /// </summary>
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
        /// The comparison is delegated to the boxed raw enumeration, which takes that
        /// enumeration type or null, so a wrapper instance is unwrapped first.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // Comparing two wrappers compares their raw values. A null argument returns 1, and an
            // unrelated type makes the raw CompareTo throw ArgumentException.
            return ((IComparable)(object)_value).CompareTo(obj is PROC_THREAD_ATTRIBUTE_NUM ? (object)((PROC_THREAD_ATTRIBUTE_NUM)obj)._value : obj);
        }

        /// <summary>
        /// The mirrors are static readonly, not const, so switch labels and attribute arguments
        /// must use the raw members instead.
        /// </summary>
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeParentProcess = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeParentProcess;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeExtendedFlags = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeExtendedFlags;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeHandleList = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeHandleList;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeGroupAffinity = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeGroupAffinity;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributePreferredNode = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributePreferredNode;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeIdealProcessor = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeIdealProcessor;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeUmsThread = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeUmsThread;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeMitigationPolicy = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeMitigationPolicy;
        public static readonly _PROC_THREAD_ATTRIBUTE_NUM ProcThreadAttributeMax = _PROC_THREAD_ATTRIBUTE_NUM.ProcThreadAttributeMax;
    }
}
