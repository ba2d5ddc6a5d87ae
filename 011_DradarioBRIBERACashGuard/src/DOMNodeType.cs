/*
 * Carries one raw node-type code inside a four-byte struct with implicit conversions to and from
 * the enum, so both forms flow through the same calls. Equality, hashing, formatting, IConvertible
 * and IComparable all defer to the wrapped code. A DOMNodeType therefore matches a boxed raw code
 * of equal value in Equals and CompareTo and hashes the same. FromTypedef lifts the value out of
 * any other ITypedef over the same enum.
 */
namespace Dradario.BRIBERA.CashGuard
{
    using PInvoker.Marshal;
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sequential layout puts the single field at offset zero, and Size=4 fixes the struct at four
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=4)]
    public struct DOMNodeType : ITypedef<tagDOMNodeType>, IConvertible, IComparable
    {
        private tagDOMNodeType _value;
        /// <summary>
        /// The constants are typed as the raw enum, not as DOMNodeType; the implicit conversion
        /// below wraps them when they are assigned to a DOMNodeType. They are static readonly
        /// rather than const, so they cannot appear as case labels or attribute arguments.
        /// </summary>
        public static readonly tagDOMNodeType NODE_INVALID = tagDOMNodeType.NODE_INVALID;
        public static readonly tagDOMNodeType NODE_ELEMENT = tagDOMNodeType.NODE_ELEMENT;
        public static readonly tagDOMNodeType NODE_ATTRIBUTE = tagDOMNodeType.NODE_ATTRIBUTE;
        public static readonly tagDOMNodeType NODE_TEXT = tagDOMNodeType.NODE_TEXT;
        public static readonly tagDOMNodeType NODE_CDATA_SECTION = tagDOMNodeType.NODE_CDATA_SECTION;
        public static readonly tagDOMNodeType NODE_ENTITY_REFERENCE = tagDOMNodeType.NODE_ENTITY_REFERENCE;
        public static readonly tagDOMNodeType NODE_ENTITY = tagDOMNodeType.NODE_ENTITY;
        public static readonly tagDOMNodeType NODE_PROCESSING_INSTRUCTION = tagDOMNodeType.NODE_PROCESSING_INSTRUCTION;
        public static readonly tagDOMNodeType NODE_COMMENT = tagDOMNodeType.NODE_COMMENT;
        public static readonly tagDOMNodeType NODE_DOCUMENT = tagDOMNodeType.NODE_DOCUMENT;
        public static readonly tagDOMNodeType NODE_DOCUMENT_TYPE = tagDOMNodeType.NODE_DOCUMENT_TYPE;
        public static readonly tagDOMNodeType NODE_DOCUMENT_FRAGMENT = tagDOMNodeType.NODE_DOCUMENT_FRAGMENT;
        public static readonly tagDOMNodeType NODE_NOTATION = tagDOMNodeType.NODE_NOTATION;

        public DOMNodeType(tagDOMNodeType value)
        {
            this._value = value;
        }

        public tagDOMNodeType Value
        {
            get
            {
                return this._value;
            }
        }
        /// <summary>
        /// Both conversions preserve the code exactly, so wrapping and unwrapping any value, named
        /// or not, round-trips unchanged.
        /// </summary>
        public static implicit operator DOMNodeType(tagDOMNodeType q)
        {
            return new DOMNodeType(q);
        }
        public static implicit operator tagDOMNodeType(DOMNodeType q)
        {
            return q.Value;
        }

        /// <summary>
        /// A null argument produces the enum's default, numerically zero, which need not be one of
        /// the named members above. A boxed DOMNodeType is itself a valid argument.
        /// </summary>
        public static DOMNodeType FromTypedef(ITypedef<tagDOMNodeType> q)
        {
            return new DOMNodeType(((q == null) ? default(tagDOMNodeType) : q.Value));
        }
        /// <summary>
        /// Hashing the raw code keeps a wrapper and its raw code, which Equals counts as equal, in
        /// the same hash bucket.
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
            if (value.GetType() == typeof(DOMNodeType))
            {
                return (this._value == ((DOMNodeType) value)._value);
            }
            // Only a boxed raw code of this same enum can match here; a boxed integer with the
            // same number returns false. The enum's own Equals returns false for a boxed
            // DOMNodeType, so equality holds in one direction only.
            return (((value.GetType() == typeof(tagDOMNodeType)) && (this._value == ((tagDOMNodeType) value))) && this._value.Equals(value));
        }
        /// <summary>
        /// Formats as the enum does, so a wrapper and its raw code produce the same text.
        /// </summary>
        public override string ToString()
        {
            return this._value.ToString();
        }

        /// <summary>
        /// These members are explicit interface implementations, reached only through an
        /// IConvertible reference such as Convert.ToInt32(object) uses. Each one forwards to the
        /// enum, which reports and converts its underlying integral value.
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
        /// The enum's implementation has no DateTime conversion and throws InvalidCastException.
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
        /// The argument is handed to the raw enum's CompareTo. A boxed raw code or null compares
        /// normally, and a boxed wrapper is first reduced to its raw code.
        /// </summary>
        int IComparable.CompareTo(object value1)
        {
            if (value1 is DOMNodeType)
            {
                // Unwrapping first matters because the enum's CompareTo throws ArgumentException
                // for any boxed type other than its own, this wrapper included.
                value1 = ((DOMNodeType) value1)._value;
            }
            // Null gives 1, an equal code gives 0, and otherwise the sign follows the underlying
            // numbers.
            return ((IComparable) this._value).CompareTo(value1);
        }
    }
}
