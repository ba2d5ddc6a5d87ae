/*
 * Wraps a single raw verb code in a four-byte struct with implicit conversions both ways, so code
 * can pass either form. Every comparison, hash, format and numeric conversion is delegated to the
 * wrapped enum. This keeps a BINDVERB and a boxed raw verb of the same value interchangeable for
 * Equals, GetHashCode and CompareTo. FromTypedef copies the value out of any other ITypedef over
 * the same enum.
 */
namespace Dradario.BRIBERA.CashGuard
{
    using PInvoker.Marshal;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With sequential layout the one enum field sits at offset zero, and Size=4 sets the struct to
    /// four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct BINDVERB : ITypedef<__MIDL_IBindStatusCallback_0001>, IConvertible, IComparable
    {
        private __MIDL_IBindStatusCallback_0001 _value;
        /// <summary>
        /// Each of these is a raw enum code rather than a BINDVERB; assigning one to a BINDVERB
        /// goes through the implicit conversion. They are static readonly, not const, so switch
        /// case labels cannot name them.
        /// </summary>
        public static readonly __MIDL_IBindStatusCallback_0001 BINDVERB_GET = __MIDL_IBindStatusCallback_0001.BINDVERB_GET;
        public static readonly __MIDL_IBindStatusCallback_0001 BINDVERB_POST = __MIDL_IBindStatusCallback_0001.BINDVERB_POST;
        public static readonly __MIDL_IBindStatusCallback_0001 BINDVERB_PUT = __MIDL_IBindStatusCallback_0001.BINDVERB_PUT;
        public static readonly __MIDL_IBindStatusCallback_0001 BINDVERB_CUSTOM = __MIDL_IBindStatusCallback_0001.BINDVERB_CUSTOM;
        public static readonly __MIDL_IBindStatusCallback_0001 BINDVERB_RESERVED1 = __MIDL_IBindStatusCallback_0001.BINDVERB_RESERVED1;
        public BINDVERB(__MIDL_IBindStatusCallback_0001 value)
        {
            this._value = value;
        }

        public __MIDL_IBindStatusCallback_0001 Value
        {
            get
            {
                return this._value;
            }
        }
        /// <summary>
        /// The two implicit conversions are lossless: converting any raw verb, named or not, to
        /// BINDVERB and back returns the same code.
        /// </summary>
        public static implicit operator BINDVERB(__MIDL_IBindStatusCallback_0001 q)
        {
            return new BINDVERB(q);
        }
        public static implicit operator __MIDL_IBindStatusCallback_0001(BINDVERB q)
        {
            return q.Value;
        }

        /// <summary>
        /// When q is null the result wraps the enum's default, numerically zero, which may not
        /// match a named verb; otherwise the value is copied from q.Value.
        /// </summary>
        public static BINDVERB FromTypedef(ITypedef<__MIDL_IBindStatusCallback_0001> q)
        {
            return new BINDVERB(((q == null) ? default(__MIDL_IBindStatusCallback_0001) : q.Value));
        }
        /// <summary>
        /// The enum's hash is reused so that a wrapper and its raw verb, which Equals treats as
        /// equal, also hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return this._value.GetHashCode();
        }
        public override bool Equals(object value)
        {
            if (value == null)
            {
                return false;
            }
            if (value.GetType() == typeof(BINDVERB))
            {
                return (this._value == ((BINDVERB) value)._value);
            }
            // Reached only when the argument is not a BINDVERB. A boxed raw verb of equal value
            // gives true, while a boxed integer or another enum gives false. Calling Equals on the
            // raw verb with a boxed BINDVERB gives false, because the enum's Equals demands its
            // own type.
            return (((value.GetType() == typeof(__MIDL_IBindStatusCallback_0001)) && (this._value == ((__MIDL_IBindStatusCallback_0001) value))) && this._value.Equals(value));
        }
        /// <summary>
        /// Text comes straight from the enum, so a wrapper prints exactly as its raw verb does.
        /// </summary>
        public override string ToString()
        {
            return this._value.ToString();
        }

        /// <summary>
        /// These explicit IConvertible members are used only through the interface, for example by
        /// Convert.ChangeType. Each one forwards to the enum, whose type code and conversions are
        /// those of its underlying integral type.
        /// </summary>
        TypeCode IConvertible.GetTypeCode()
        {
            return ((IConvertible) this._value).GetTypeCode();
        }
        bool IConvertible.ToBoolean(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToBoolean(value1);
        }

        char IConvertible.ToChar(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToChar(value1);
        }

        sbyte IConvertible.ToSByte(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToSByte(value1);
        }

        byte IConvertible.ToByte(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToByte(value1);
        }

        short IConvertible.ToInt16(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToInt16(value1);
        }

        ushort IConvertible.ToUInt16(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToUInt16(value1);
        }

        int IConvertible.ToInt32(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToInt32(value1);
        }

        uint IConvertible.ToUInt32(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToUInt32(value1);
        }

        long IConvertible.ToInt64(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToInt64(value1);
        }

        ulong IConvertible.ToUInt64(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToUInt64(value1);
        }

        float IConvertible.ToSingle(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToSingle(value1);
        }

        double IConvertible.ToDouble(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToDouble(value1);
        }

        decimal IConvertible.ToDecimal(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToDecimal(value1);
        }

        DateTime IConvertible.ToDateTime(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToDateTime(value1);
        }

        string IConvertible.ToString(IFormatProvider value1)
        {
            return ((IConvertible) this._value).ToString(value1);
        }

        object IConvertible.ToType(Type value1, IFormatProvider value2)
        {
            return ((IConvertible) this._value).ToType(value1, value2);
        }
        
        /// <summary>
        /// The argument may be a boxed raw verb or null; a boxed BINDVERB is first reduced to its
        /// raw verb.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // Two wrappers holding the same verb give 0, and order otherwise follows the
            // underlying numbers. An argument of any other type, such as a boxed integer, makes
            // the enum's CompareTo throw ArgumentException.
            return ((IComparable) this._value).CompareTo(value1 is BINDVERB ? (object)((BINDVERB)value1)._value : value1);
        }
    }
}
