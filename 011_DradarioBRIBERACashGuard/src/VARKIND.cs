/*
 * Keeps one tagVARKIND value in a four-byte struct that converts implicitly both ways, making
 * wrapper and raw value interchangeable. Equality, hashing, text, conversion and ordering forward
 * to the wrapped value, and the static fields repeat its named members on the wrapper type.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>
	/// The layout keeps the marshaled size at four bytes, the single field at offset zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct VARKIND : ITypedef<tagVARKIND>, IConvertible, IComparable
	{
		/// <summary>
		/// Stored without a range check, so a number no named member covers is kept.
		/// </summary>
		public VARKIND(tagVARKIND value)
		{
			this._value = value;
		}

		public tagVARKIND Value
		{
			get
			{
				return this._value;
			}
		}

		public static implicit operator tagVARKIND(VARKIND q)
		{
			return q.Value;
		}

		public static implicit operator VARKIND(tagVARKIND q)
		{
			return new VARKIND(q);
		}

		/// <summary>
		/// Null gives a wrapper around the default value rather than an exception; a non-null
		/// source supplies its Value.
		/// </summary>
		public static VARKIND FromTypedef(ITypedef<tagVARKIND> q)
		{
			tagVARKIND l = q != null ? q.Value : default(tagVARKIND);
			return new VARKIND(l);
		}

		public override int GetHashCode()
		{
			// The wrapped value's hash is reused so a wrapper and its raw value hash alike,
			// consistent with Equals.
			return this._value.GetHashCode();
		}

		public override bool Equals(object value)
		{
			// Exact runtime type decides: a wrapped VAR_CONST equals a boxed VARKIND or tagVARKIND
			// holding VAR_CONST, while a boxed int of the same number, or null, is unequal.
			return value != null && (value.GetType() == typeof(VARKIND) ? this._value == ((VARKIND)value)._value : value.GetType() == typeof(tagVARKIND) && this._value.Equals(value));
		}

		public override string ToString()
		{
			return this._value.ToString();
		}

		/// <summary>
		/// Static readonly rather than const, so these cannot be used as switch case labels.
		/// </summary>
		public static readonly tagVARKIND VAR_PERINSTANCE = tagVARKIND.VAR_PERINSTANCE;

		public static readonly tagVARKIND VAR_STATIC = tagVARKIND.VAR_STATIC;

		public static readonly tagVARKIND VAR_CONST = tagVARKIND.VAR_CONST;

		public static readonly tagVARKIND VAR_DISPATCH = tagVARKIND.VAR_DISPATCH;

		private tagVARKIND _value;

		/// <summary>
		/// Each IConvertible member delegates to the wrapped value, so Convert results and
		/// exceptions match those for the raw value.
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
		/// Enum.CompareTo needs a tagVARKIND, so a VARKIND wrapper is unwrapped first. Null gives
		/// 1.
		/// </summary>
		int IComparable.CompareTo(object value1)
		{
			// Any other argument type, a boxed int for example, is handed on unchanged and
			// Enum.CompareTo throws ArgumentException for it.
			return ((IComparable)this._value).CompareTo(value1 is VARKIND ? (object)((VARKIND)value1)._value : value1);
		}
	}
}
