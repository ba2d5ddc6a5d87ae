/*
 * Stores one raw moniker-property code in a four-byte struct that converts implicitly to and from
 * the enum. Hash, equality, text, numeric conversion and ordering are all taken from the wrapped
 * code. A MONIKERPROPERTY and a boxed raw code of the same value are therefore equal under Equals
 * and CompareTo and hash alike. FromTypedef copies the code from any other ITypedef over the same
 * enum.
 */
namespace Dradario.BRIBERA.CashGuard
{
    using PInvoker.Marshal;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The lone enum field lands at offset zero under sequential layout, and Size=4 fixes the
    /// struct at four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct MONIKERPROPERTY : ITypedef<__MIDL_IMonikerProp_0001>, IConvertible, IComparable
    {
        private __MIDL_IMonikerProp_0001 _value;
        /// <summary>
        /// These fields are raw enum codes, which the implicit conversion turns into
        /// MONIKERPROPERTY on assignment. Because they are static readonly and not const, they
        /// cannot be used in case labels.
        /// </summary>
        public static readonly __MIDL_IMonikerProp_0001 MIMETYPEPROP = __MIDL_IMonikerProp_0001.MIMETYPEPROP;
        public static readonly __MIDL_IMonikerProp_0001 USE_SRC_URL = __MIDL_IMonikerProp_0001.USE_SRC_URL;
        public static readonly __MIDL_IMonikerProp_0001 CLASSIDPROP = __MIDL_IMonikerProp_0001.CLASSIDPROP;
        public static readonly __MIDL_IMonikerProp_0001 TRUSTEDDOWNLOADPROP = __MIDL_IMonikerProp_0001.TRUSTEDDOWNLOADPROP;
        public static readonly __MIDL_IMonikerProp_0001 POPUPLEVELPROP = __MIDL_IMonikerProp_0001.POPUPLEVELPROP;
        public MONIKERPROPERTY(__MIDL_IMonikerProp_0001 value)
        {
            this._value = value;
        }

        public __MIDL_IMonikerProp_0001 Value
        {
            get
            {
                return this._value;
            }
        }
        /// <summary>
        /// Conversion in either direction keeps the code unchanged, so any value, named or not,
        /// survives a round trip.
        /// </summary>
        public static implicit operator MONIKERPROPERTY(__MIDL_IMonikerProp_0001 q)
        {
            return new MONIKERPROPERTY(q);
        }
        public static implicit operator __MIDL_IMonikerProp_0001(MONIKERPROPERTY q)
        {
            return q.Value;
        }

        /// <summary>
        /// Given null, the result holds the enum's default, numerically zero, which may not be a
        /// named member. Any non-null ITypedef of this enum, a boxed MONIKERPROPERTY included,
        /// supplies its Value.
        /// </summary>
        public static MONIKERPROPERTY FromTypedef(ITypedef<__MIDL_IMonikerProp_0001> q)
        {
            return new MONIKERPROPERTY(((q == null) ? default(__MIDL_IMonikerProp_0001) : q.Value));
        }
        /// <summary>
        /// Reusing the enum's hash matches Equals, under which a wrapper equals its raw code.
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
            if (value.GetType() == typeof(MONIKERPROPERTY))
            {
                return (this._value == ((MONIKERPROPERTY) value)._value);
            }
            // Beyond another MONIKERPROPERTY, only a boxed raw code of this enum with the same
            // value yields true; boxed integers and other types yield false. The raw enum's Equals
            // turns down a boxed MONIKERPROPERTY, so the reverse check gives false.
            return (((value.GetType() == typeof(__MIDL_IMonikerProp_0001)) && (this._value == ((__MIDL_IMonikerProp_0001) value))) && this._value.Equals(value));
        }
        /// <summary>
        /// The text is the enum's own formatting of the code, identical for wrapper and raw value.
        /// </summary>
        public override string ToString()
        {
            return this._value.ToString();
        }

        /// <summary>
        /// Explicit implementations mean these are callable only through IConvertible, as
        /// Convert.ChangeType does. Each one defers to the enum, so the type code and every numeric
        /// result come from its underlying integral value.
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
        /// The enum's CompareTo takes a boxed raw code or null, so a wrapper argument is reduced
        /// to its raw code first.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            // Equal codes give 0 and unequal ones follow their underlying numbers. Any argument of
            // another type, a boxed integer included, makes the enum's CompareTo throw
            // ArgumentException.
            return ((IComparable) this._value).CompareTo(value1 is MONIKERPROPERTY ? (object)((MONIKERPROPERTY)value1)._value : value1);
        }
    }
}
