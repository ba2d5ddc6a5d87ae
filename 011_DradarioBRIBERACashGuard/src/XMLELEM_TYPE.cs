/*
 * Keeps one raw element-type code in a four-byte struct with implicit conversions to and from the
 * enum, so callers can pass either form. Equality, hashing, formatting, numeric conversion and
 * ordering all defer to the wrapped code. An XMLELEM_TYPE thus matches a boxed raw code of equal
 * value in Equals and CompareTo and shares its hash. FromTypedef rebuilds a wrapper from any other
 * ITypedef over the same enum.
 */
namespace Dradario.BRIBERA.CashGuard
{
    using PInvoker.Marshal;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout sets the single field at offset zero, and Size=4 fixes the struct's size
    /// at four bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct XMLELEM_TYPE : ITypedef<tagXMLEMEM_TYPE>, IConvertible, IComparable
    {
        private tagXMLEMEM_TYPE _value;
        /// <summary>
        /// These constants have the raw enum type, and assigning one to an XMLELEM_TYPE runs the
        /// implicit conversion below. As static readonly fields rather than const, they cannot be
        /// case labels or attribute arguments.
        /// </summary>
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_ELEMENT = tagXMLEMEM_TYPE.XMLELEMTYPE_ELEMENT;
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_TEXT = tagXMLEMEM_TYPE.XMLELEMTYPE_TEXT;
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_COMMENT = tagXMLEMEM_TYPE.XMLELEMTYPE_COMMENT;
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_DOCUMENT = tagXMLEMEM_TYPE.XMLELEMTYPE_DOCUMENT;
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_DTD = tagXMLEMEM_TYPE.XMLELEMTYPE_DTD;
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_PI = tagXMLEMEM_TYPE.XMLELEMTYPE_PI;
        public static readonly tagXMLEMEM_TYPE XMLELEMTYPE_OTHER = tagXMLEMEM_TYPE.XMLELEMTYPE_OTHER;

        public XMLELEM_TYPE(tagXMLEMEM_TYPE value)
        {
            this._value = value;
        }

        public tagXMLEMEM_TYPE Value
        {
            get
            {
                return this._value;
            }
        }
        /// <summary>
        /// Both conversions are exact, so converting any code, named or not, to the wrapper and
        /// back returns it unchanged.
        /// </summary>
        public static implicit operator XMLELEM_TYPE(tagXMLEMEM_TYPE q)
        {
            return new XMLELEM_TYPE(q);
        }
        public static implicit operator tagXMLEMEM_TYPE(XMLELEM_TYPE q)
        {
            return q.Value;
        }

        /// <summary>
        /// A null argument becomes the enum's default, numerically zero, which need not be a named
        /// member. A boxed XMLELEM_TYPE also qualifies as an argument.
        /// </summary>
        public static XMLELEM_TYPE FromTypedef(ITypedef<tagXMLEMEM_TYPE> q)
        {
            return new XMLELEM_TYPE(((q == null) ? default(tagXMLEMEM_TYPE) : q.Value));
        }
        /// <summary>
        /// The enum's hash is used so that a wrapper and its raw code, equal under Equals, hash the
        /// same.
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
            if (value.GetType() == typeof(XMLELEM_TYPE))
            {
                return (this._value == ((XMLELEM_TYPE) value)._value);
            }
            // Only a boxed raw code of this enum with an equal value passes; a boxed integer of
            // the same number fails. The enum's Equals rejects a boxed XMLELEM_TYPE, so the
            // comparison holds only from the wrapper's side.
            return (((value.GetType() == typeof(tagXMLEMEM_TYPE)) && (this._value == ((tagXMLEMEM_TYPE) value))) && this._value.Equals(value));
        }
        /// <summary>
        /// Gives the enum's own text for the code, so the wrapper and its raw value print
        /// identically.
        /// </summary>
        public override string ToString()
        {
            return this._value.ToString();
        }

        /// <summary>
        /// These explicit IConvertible members are reachable only through the interface, as
        /// Convert.ToInt32(object) uses it. Each forwards to the enum, whose type code and
        /// conversions are those of its underlying integral type.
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
        /// The enum offers no DateTime conversion, so this throws InvalidCastException.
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
            // Equal codes give 0, and otherwise the result follows the underlying numbers. An
            // argument of any other type, such as a boxed integer, makes the enum's CompareTo
            // throw ArgumentException.
            return ((IComparable) this._value).CompareTo(value1 is XMLELEM_TYPE ? (object)((XMLELEM_TYPE)value1)._value : value1);
        }
    }
}
