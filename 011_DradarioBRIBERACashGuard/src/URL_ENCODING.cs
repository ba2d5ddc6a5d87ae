/*
 * Wraps __MIDL_IBindStatusCallback_0004 in a four-byte struct shaped like BINDF. It converts
 * implicitly to and from that type, and it delegates equality, hashing, strings, conversions and
 * ordering to the wrapped value.
 */
using System;
using System.Runtime.InteropServices;

using PInvoker;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard {
	/// <summary>
	/// Size = 4 with sequential layout means the unmanaged size is fixed at four bytes, with _value
	/// as the only field.
	/// </summary>
	[StructLayout (LayoutKind.Sequential, Size = 4)]
	public struct URL_ENCODING : ITypedef<__MIDL_IBindStatusCallback_0004>, IConvertible, IComparable {
		private __MIDL_IBindStatusCallback_0004 _value;
		public URL_ENCODING (__MIDL_IBindStatusCallback_0004 value) { this._value = value; }
		public __MIDL_IBindStatusCallback_0004 Value { get { return this._value; } }
		public static implicit operator URL_ENCODING (__MIDL_IBindStatusCallback_0004 q) { return new URL_ENCODING (q); }
		public static implicit operator __MIDL_IBindStatusCallback_0004 (URL_ENCODING q) { return q.Value; }
		/// <summary>
		/// Null maps to the wrapped type's default. Otherwise the source's Value is copied.
		/// </summary>
		public static URL_ENCODING FromTypedef(ITypedef<__MIDL_IBindStatusCallback_0004> q) { return new URL_ENCODING (q == null ? default(__MIDL_IBindStatusCallback_0004) : q.Value); }
		public override int GetHashCode () { return this._value.GetHashCode (); }
		/// <summary>
		/// Matches another URL_ENCODING by ==, or a boxed value of exactly the wrapped type by the
		/// wrapped Equals. Everything else, including null, is false.
		/// </summary>
		public override bool Equals (object value) { return value != null && ((value.GetType () == typeof (URL_ENCODING))
			? this._value == ((URL_ENCODING) value)._value
			: value.GetType () == typeof (__MIDL_IBindStatusCallback_0004) && this._value.Equals (value)); }
		public override string ToString () { return this._value.ToString (); }
		/// <summary>
		/// These explicit IConvertible members are reached through the interface and forward to
		/// _value cast to IConvertible.
		/// </summary>
		TypeCode IConvertible.GetTypeCode () { return ((IConvertible) this._value).GetTypeCode (); }
		bool IConvertible.ToBoolean (IFormatProvider value1) { return ((IConvertible) this._value).ToBoolean (value1); }
		char IConvertible.ToChar (IFormatProvider value1) { return ((IConvertible) this._value).ToChar (value1); }
		sbyte IConvertible.ToSByte (IFormatProvider value1) { return ((IConvertible) this._value).ToSByte (value1); }
		byte IConvertible.ToByte (IFormatProvider value1) { return ((IConvertible) this._value).ToByte (value1); }
		short IConvertible.ToInt16 (IFormatProvider value1) { return ((IConvertible) this._value).ToInt16 (value1); }
		ushort IConvertible.ToUInt16 (IFormatProvider value1) { return ((IConvertible) this._value).ToUInt16 (value1); }
		int IConvertible.ToInt32 (IFormatProvider value1) { return ((IConvertible) this._value).ToInt32 (value1); }
		uint IConvertible.ToUInt32 (IFormatProvider value1) { return ((IConvertible) this._value).ToUInt32 (value1); }
		long IConvertible.ToInt64 (IFormatProvider value1) { return ((IConvertible) this._value).ToInt64 (value1); }
		ulong IConvertible.ToUInt64 (IFormatProvider value1) { return ((IConvertible) this._value).ToUInt64 (value1); }
		float IConvertible.ToSingle (IFormatProvider value1) { return ((IConvertible) this._value).ToSingle (value1); }
		double IConvertible.ToDouble (IFormatProvider value1) { return ((IConvertible) this._value).ToDouble (value1); }
		decimal IConvertible.ToDecimal (IFormatProvider value1) { return ((IConvertible) this._value).ToDecimal (value1); }
		DateTime IConvertible.ToDateTime (IFormatProvider value1) { return ((IConvertible) this._value).ToDateTime (value1); }
		string IConvertible.ToString (IFormatProvider value1) { return ((IConvertible) this._value).ToString (value1); }
		object IConvertible.ToType (Type value1, IFormatProvider value2) { return ((IConvertible) this._value).ToType (value1, value2); }
		/// <summary>
		/// A URL_ENCODING argument is unwrapped before the wrapped CompareTo runs, and other
		/// arguments pass through.
		/// </summary>
		int IComparable.CompareTo (object value1) { return ((IComparable) this._value).CompareTo (value1 is URL_ENCODING ? (object)((URL_ENCODING)value1)._value : value1); }
		/// <summary>
		/// These static readonly fields mirror the wrapped constants by name but cannot serve as
		/// switch case labels.
		/// </summary>
		public static readonly __MIDL_IBindStatusCallback_0004 URL_ENCODING_NONE = __MIDL_IBindStatusCallback_0004.URL_ENCODING_NONE;
		public static readonly __MIDL_IBindStatusCallback_0004 URL_ENCODING_ENABLE_UTF8 = __MIDL_IBindStatusCallback_0004.URL_ENCODING_ENABLE_UTF8;
		public static readonly __MIDL_IBindStatusCallback_0004 URL_ENCODING_DISABLE_UTF8 = __MIDL_IBindStatusCallback_0004.URL_ENCODING_DISABLE_UTF8;
	}
}
