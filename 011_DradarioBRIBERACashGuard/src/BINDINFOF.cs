/*
 * Holds one raw enum code in a four-byte struct that converts implicitly to and from that enum, so
 * either form can be passed where the other is expected. Hashing, equality, text, numeric
 * conversion and ordering all forward to the wrapped code. As a result, a wrapper and a boxed raw
 * code of equal value hash alike and compare as equal. FromTypedef rebuilds a wrapper from any
 * other ITypedef of the same enum.
 */
namespace Dradario.BRIBERA.CashGuard
{
    using PInvoker.Marshal;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout with Size=4 places the single field at offset zero and fixes the struct's
    /// size at four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct BINDINFOF : ITypedef<__MIDL_IBindStatusCallback_0002>, IConvertible, IComparable
    {
        private __MIDL_IBindStatusCallback_0002 _value;
        /// <summary>
        /// These hold raw enum codes, not wrappers; the implicit conversion below turns them into
        /// BINDINFOF on assignment. Being static readonly rather than const, they cannot be used as
        /// case labels or attribute arguments.
        /// </summary>
        public static readonly __MIDL_IBindStatusCallback_0002 BINDINFOF_URLENCODESTGMEDDATA = __MIDL_IBindStatusCallback_0002.BINDINFOF_URLENCODESTGMEDDATA;
        public static readonly __MIDL_IBindStatusCallback_0002 BINDINFOF_URLENCODEDEXTRAINFO = __MIDL_IBindStatusCallback_0002.BINDINFOF_URLENCODEDEXTRAINFO;
        public BINDINFOF(__MIDL_IBindStatusCallback_0002 value)
        {
            this._value = value;
        }

        public __MIDL_IBindStatusCallback_0002 Value
        {
            get
            {
                return this._value;
            }
        }
        public static implicit operator BINDINFOF(__MIDL_IBindStatusCallback_0002 q)
        {
            return new BINDINFOF(q);
        }
        public static implicit operator __MIDL_IBindStatusCallback_0002(BINDINFOF q)
        {
            return q.Value;
        }

        /// <summary>
        /// A null argument yields the enum's default, numerically zero, which need not be a named
        /// member. A boxed BINDINFOF is accepted too, since it is itself an ITypedef of this enum.
        /// </summary>
        public static BINDINFOF FromTypedef(ITypedef<__MIDL_IBindStatusCallback_0002> q)
        {
            return new BINDINFOF(((q == null) ? default(__MIDL_IBindStatusCallback_0002) : q.Value));
        }
        /// <summary>
        /// Forwarding to the enum's hash keeps hashing consistent with Equals, which treats a
        /// wrapper and its raw code as equal.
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
            if (value.GetType() == typeof(BINDINFOF))
            {
                return (this._value == ((BINDINFOF) value)._value);
            }
            // A boxed raw code of this enum counts as equal when it holds the same value; any
            // other type, a boxed integer included, returns false. The enum's own Equals rejects a
            // boxed BINDINFOF, so the reverse comparison gives false.
            return (((value.GetType() == typeof(__MIDL_IBindStatusCallback_0002)) && (this._value == ((__MIDL_IBindStatusCallback_0002) value))) && this._value.Equals(value));
        }
        public override string ToString()
        {
            return this._value.ToString();
        }

        /// <summary>
        /// The IConvertible members are explicit, so they are reached only through an IConvertible
        /// reference, as Convert.ToInt32(object) uses. Each forwards to the enum, which reports and
        /// converts its underlying integral value.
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

        /// <summary>
        /// Enums have no DateTime form, so the enum's implementation throws InvalidCastException
        /// here.
        /// </summary>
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
        /// A boxed raw code or null is handed to the enum's CompareTo, and a wrapper is first
        /// reduced to its raw code.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // Ordering follows the underlying numbers. Any other argument type, such as a wrapper
            // over a different enum or a boxed integer, makes the enum's CompareTo throw
            // ArgumentException.
            return ((IComparable) this._value).CompareTo(value1 is BINDINFOF ? (object)((BINDINFOF)value1)._value : value1);
        }
    }
}
