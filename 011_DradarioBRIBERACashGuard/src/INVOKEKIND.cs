/*
 * Holds one tagINVOKEKIND value in a four-byte struct that converts implicitly in both directions,
 * so code can take either form. Equality, hashing, text, IConvertible and IComparable forward to
 * the wrapped value, and the static fields republish its named members on the wrapper type.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>
	/// The layout fixes the marshaled size at four bytes with the one field first.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct INVOKEKIND : ITypedef<tagINVOKEKIND>, IConvertible, IComparable
	{
		/// <summary>
		/// The value is taken without a range check, so unnamed numbers are kept.
		/// </summary>
		public INVOKEKIND(tagINVOKEKIND value)
		{
			this._value = value;
		}

		public tagINVOKEKIND Value
		{
			get
			{
				return this._value;
			}
		}

		/// <summary>
		/// Both conversions are implicit and lose nothing, so no cast is needed either way.
		/// </summary>
		public static implicit operator tagINVOKEKIND(INVOKEKIND q)
		{
			return q.Value;
		}

		public static implicit operator INVOKEKIND(tagINVOKEKIND q)
		{
			return new INVOKEKIND(q);
		}

		/// <summary>
		/// Passing null gives a wrapper around the default value; a non-null source, a boxed
		/// INVOKEKIND included, supplies its Value.
		/// </summary>
		public static INVOKEKIND FromTypedef(ITypedef<tagINVOKEKIND> q)
		{
			tagINVOKEKIND l = q != null ? q.Value : default(tagINVOKEKIND);
			return new INVOKEKIND(l);
		}

		public override int GetHashCode()
		{
			// Uses the wrapped value's hash so a wrapper and its raw value hash alike, consistent
			// with Equals.
			return this._value.GetHashCode();
		}

		public override bool Equals(object value)
		{
			// Checks the exact runtime type: INVOKE_FUNC wrapped equals a boxed INVOKEKIND or
			// tagINVOKEKIND holding INVOKE_FUNC, but a boxed int of the same number, or null,
			// returns false.
			return value != null && (value.GetType() == typeof(INVOKEKIND) ? this._value == ((INVOKEKIND)value)._value : value.GetType() == typeof(tagINVOKEKIND) && this._value.Equals(value));
		}

		public override string ToString()
		{
			return this._value.ToString();
		}

		/// <summary>
		/// These are static readonly, not const, so they cannot be switch case labels or attribute
		/// arguments.
		/// </summary>
		public static readonly tagINVOKEKIND INVOKE_FUNC = tagINVOKEKIND.INVOKE_FUNC;

		public static readonly tagINVOKEKIND INVOKE_PROPERTYGET = tagINVOKEKIND.INVOKE_PROPERTYGET;

		public static readonly tagINVOKEKIND INVOKE_PROPERTYPUT = tagINVOKEKIND.INVOKE_PROPERTYPUT;

		public static readonly tagINVOKEKIND INVOKE_PROPERTYPUTREF = tagINVOKEKIND.INVOKE_PROPERTYPUTREF;

		private tagINVOKEKIND _value;

		/// <summary>
		/// All IConvertible members delegate to the wrapped value, so Convert.ToInt32 on a wrapper
		/// returns the raw number and unsupported conversions throw as they would on the raw value.
		/// </summary>
		TypeCode IConvertible.GetTypeCode()
		{
			return ((IConvertible)this._value).GetTypeCode();
		}

		bool IConvertible.ToBoolean(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToBoolean(value1);
		}

		char IConvertible.ToChar(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToChar(value1);
		}

		sbyte IConvertible.ToSByte(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToSByte(value1);
		}

		byte IConvertible.ToByte(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToByte(value1);
		}

		short IConvertible.ToInt16(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToInt16(value1);
		}

		ushort IConvertible.ToUInt16(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToUInt16(value1);
		}

		int IConvertible.ToInt32(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToInt32(value1);
		}

		uint IConvertible.ToUInt32(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToUInt32(value1);
		}

		long IConvertible.ToInt64(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToInt64(value1);
		}

		ulong IConvertible.ToUInt64(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToUInt64(value1);
		}

		float IConvertible.ToSingle(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToSingle(value1);
		}

		double IConvertible.ToDouble(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToDouble(value1);
		}

		decimal IConvertible.ToDecimal(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToDecimal(value1);
		}

		DateTime IConvertible.ToDateTime(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToDateTime(value1);
		}

		string IConvertible.ToString(IFormatProvider value1)
		{
			return ((IConvertible)this._value).ToString(value1);
		}

		object IConvertible.ToType(Type value1, IFormatProvider value2)
		{
			return ((IConvertible)this._value).ToType(value1, value2);
		}

		/// <summary>
		/// Comparison requires a tagINVOKEKIND argument, so an INVOKEKIND is unwrapped first.
		/// Null returns 1.
		/// </summary>
		int IComparable.CompareTo(object value1)
		{
			// An argument of any other type, a boxed int for instance, reaches Enum.CompareTo
			// unchanged and causes ArgumentException.
			return ((IComparable)this._value).CompareTo(value1 is INVOKEKIND ? (object)((INVOKEKIND)value1)._value : value1);
		}
	}
}
