/*
 * Keeps one tagCALLCONV value in a four-byte struct that converts implicitly to and from it, so
 * either form can be passed where the other is expected. Equality, hashing, text, IConvertible and
 * IComparable all forward to that value, so a wrapper and its raw value behave alike in
 * collections and in Convert calls. The static fields repeat the named values on the wrapper's own
 * type.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>
	/// Sequential layout puts the single field at offset zero, and Size fixes the marshaled size at
	/// four bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct CALLCONV : ITypedef<tagCALLCONV>, IConvertible, IComparable
	{
		/// <summary>
		/// The value is stored with no range check, so a number outside the named members is kept
		/// as is.
		/// </summary>
		public CALLCONV(tagCALLCONV value)
		{
			this._value = value;
		}

		public tagCALLCONV Value
		{
			get
			{
				return this._value;
			}
		}

		public static implicit operator tagCALLCONV(CALLCONV q)
		{
			return q.Value;
		}

		public static implicit operator CALLCONV(tagCALLCONV q)
		{
			return new CALLCONV(q);
		}

		/// <summary>
		/// A null argument is not an error and yields a wrapper around the default value; any
		/// non-null ITypedef, a boxed CALLCONV included, supplies its Value.
		/// </summary>
		public static CALLCONV FromTypedef(ITypedef<tagCALLCONV> q)
		{
			tagCALLCONV l = q != null ? q.Value : default(tagCALLCONV);
			return new CALLCONV(l);
		}

		public override int GetHashCode()
		{
			// The hash is the wrapped value's, so a wrapper and its raw value hash alike, in step
			// with Equals.
			return this._value.GetHashCode();
		}

		public override bool Equals(object value)
		{
			// The argument's exact runtime type decides: a CALLCONV or a tagCALLCONV holding
			// CC_CDECL equals new CALLCONV(CC_CDECL), while a boxed int of the same number, or
			// null, gives false.
			return value != null && (value.GetType() == typeof(CALLCONV) ? this._value == ((CALLCONV)value)._value : value.GetType() == typeof(tagCALLCONV) && this._value.Equals(value));
		}

		public override string ToString()
		{
			return this._value.ToString();
		}

		/// <summary>
		/// These are static readonly rather than const, so they cannot be case labels or attribute
		/// arguments; the tagCALLCONV members serve there.
		/// </summary>
		public static readonly tagCALLCONV CC_FASTCALL = tagCALLCONV.CC_FASTCALL;

		public static readonly tagCALLCONV CC_CDECL = tagCALLCONV.CC_CDECL;

		public static readonly tagCALLCONV CC_MSCPASCAL = tagCALLCONV.CC_MSCPASCAL;

		/// <summary>
		/// CC_PASCAL holds the same member as CC_MSCPASCAL, so the two compare equal and format
		/// identically.
		/// </summary>
		public static readonly tagCALLCONV CC_PASCAL = tagCALLCONV.CC_MSCPASCAL;

		public static readonly tagCALLCONV CC_MACPASCAL = tagCALLCONV.CC_MACPASCAL;

		public static readonly tagCALLCONV CC_STDCALL = tagCALLCONV.CC_STDCALL;

		public static readonly tagCALLCONV CC_FPFASTCALL = tagCALLCONV.CC_FPFASTCALL;

		public static readonly tagCALLCONV CC_SYSCALL = tagCALLCONV.CC_SYSCALL;

		public static readonly tagCALLCONV CC_MPWCDECL = tagCALLCONV.CC_MPWCDECL;

		public static readonly tagCALLCONV CC_MPWPASCAL = tagCALLCONV.CC_MPWPASCAL;

		public static readonly tagCALLCONV CC_MAX = tagCALLCONV.CC_MAX;

		private tagCALLCONV _value;

		/// <summary>
		/// Each IConvertible member forwards to the wrapped value, so Convert.ToInt32 on a wrapper
		/// returns the raw value's number, and a conversion the wrapped type refuses throws the
		/// same way.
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
		/// Enum.CompareTo requires an argument of the same enum type, so a CALLCONV wrapper is
		/// unwrapped first. Null returns 1.
		/// </summary>
		int IComparable.CompareTo(object value1)
		{
			// An argument that is neither wrapper nor tagCALLCONV, such as a boxed int, goes
			// through unchanged and makes Enum.CompareTo throw ArgumentException.
			return ((IComparable)this._value).CompareTo(value1 is CALLCONV ? (object)((CALLCONV)value1)._value : value1);
		}
	}
}
