/*
 * Wraps one tagFUNCKIND value in a four-byte struct with implicit conversions both ways, so the
 * wrapper and the raw value are interchangeable in assignments and calls. Equality, hashing,
 * formatting, conversion and ordering all defer to the wrapped value, and the static fields expose
 * its named members through the wrapper type.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>
	/// Sequential layout with Size 4 keeps the marshaled form exactly four bytes, the single field
	/// at offset zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct FUNCKIND : ITypedef<tagFUNCKIND>, IConvertible, IComparable
	{
		/// <summary>
		/// No validation is done, so any number, named member or not, is stored.
		/// </summary>
		public FUNCKIND(tagFUNCKIND value)
		{
			this._value = value;
		}

		public tagFUNCKIND Value
		{
			get
			{
				return this._value;
			}
		}

		public static implicit operator tagFUNCKIND(FUNCKIND q)
		{
			return q.Value;
		}

		public static implicit operator FUNCKIND(tagFUNCKIND q)
		{
			return new FUNCKIND(q);
		}

		/// <summary>
		/// Null yields a wrapper around the default value instead of throwing; otherwise the
		/// source's Value is copied into a new wrapper.
		/// </summary>
		public static FUNCKIND FromTypedef(ITypedef<tagFUNCKIND> q)
		{
			tagFUNCKIND l = q != null ? q.Value : default(tagFUNCKIND);
			return new FUNCKIND(l);
		}

		public override int GetHashCode()
		{
			// Hashing the wrapped value keeps a wrapper and its raw value in the same hash bucket,
			// matching Equals.
			return this._value.GetHashCode();
		}

		public override bool Equals(object value)
		{
			// Only a FUNCKIND or a tagFUNCKIND can compare equal; for example a boxed int equal to
			// FUNC_STATIC's number returns false, as does null.
			return value != null && (value.GetType() == typeof(FUNCKIND) ? this._value == ((FUNCKIND)value)._value : value.GetType() == typeof(tagFUNCKIND) && this._value.Equals(value));
		}

		public override string ToString()
		{
			return this._value.ToString();
		}

		/// <summary>
		/// Static readonly, not const, so these cannot appear in switch case labels; use the
		/// tagFUNCKIND members there.
		/// </summary>
		public static readonly tagFUNCKIND FUNC_VIRTUAL = tagFUNCKIND.FUNC_VIRTUAL;

		public static readonly tagFUNCKIND FUNC_PUREVIRTUAL = tagFUNCKIND.FUNC_PUREVIRTUAL;

		public static readonly tagFUNCKIND FUNC_NONVIRTUAL = tagFUNCKIND.FUNC_NONVIRTUAL;

		public static readonly tagFUNCKIND FUNC_STATIC = tagFUNCKIND.FUNC_STATIC;

		public static readonly tagFUNCKIND FUNC_DISPATCH = tagFUNCKIND.FUNC_DISPATCH;

		private tagFUNCKIND _value;

		/// <summary>
		/// Every IConvertible member here passes the call to the wrapped value, so
		/// Convert.ChangeType on a wrapper gives the raw value's result, exceptions included.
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
		/// Enum.CompareTo needs a tagFUNCKIND, so a FUNCKIND wrapper is unwrapped first. Null
		/// yields 1.
		/// </summary>
		int IComparable.CompareTo(object value1)
		{
			// A value of any other type, such as a boxed int, is passed through as is and
			// Enum.CompareTo rejects it with ArgumentException.
			return ((IComparable)this._value).CompareTo(value1 is FUNCKIND ? (object)((FUNCKIND)value1)._value : value1);
		}
	}
}
