/*
 * Gives __MIDL_IBindStatusCallback_0005 values the same four-byte wrapper treatment as BINDF.
 * Values convert implicitly in both directions, and every comparison, hash, string and conversion
 * is answered by the wrapped value. The static fields expose that type's named constants under the
 * BINDINFO_OPTIONS name.
 */
using System;
using System.Runtime.InteropServices;

using PInvoker;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard {
	/// <summary>
	/// Size = 4 with sequential layout fixes the unmanaged footprint at four bytes, holding only
	/// _value.
	/// </summary>
	[StructLayout (LayoutKind.Sequential, Size = 4)]
	public struct BINDINFO_OPTIONS : ITypedef<__MIDL_IBindStatusCallback_0005>, IConvertible, IComparable {
		private __MIDL_IBindStatusCallback_0005 _value;
		public BINDINFO_OPTIONS (__MIDL_IBindStatusCallback_0005 value) { this._value = value; }
		public __MIDL_IBindStatusCallback_0005 Value { get { return this._value; } }
		public static implicit operator BINDINFO_OPTIONS (__MIDL_IBindStatusCallback_0005 q) { return new BINDINFO_OPTIONS (q); }
		public static implicit operator __MIDL_IBindStatusCallback_0005 (BINDINFO_OPTIONS q) { return q.Value; }
		/// <summary>
		/// A null source gives a wrapper around default(__MIDL_IBindStatusCallback_0005). Otherwise
		/// its Value is copied as is.
		/// </summary>
		public static BINDINFO_OPTIONS FromTypedef(ITypedef<__MIDL_IBindStatusCallback_0005> q) { return new BINDINFO_OPTIONS (q == null ? default(__MIDL_IBindStatusCallback_0005) : q.Value); }
		public override int GetHashCode () { return this._value.GetHashCode (); }
		/// <summary>
		/// Equality holds only for another BINDINFO_OPTIONS with an equal _value, or for a boxed
		/// value of exactly the wrapped type that the wrapped Equals accepts. Null and every other
		/// runtime type give false.
		/// </summary>
		public override bool Equals (object value) { return value != null && ((value.GetType () == typeof (BINDINFO_OPTIONS))
			? this._value == ((BINDINFO_OPTIONS) value)._value
			: value.GetType () == typeof (__MIDL_IBindStatusCallback_0005) && this._value.Equals (value)); }
		public override string ToString () { return this._value.ToString (); }
		/// <summary>
		/// The explicit IConvertible members forward each call to the wrapped value cast to
		/// IConvertible. Convert.ToUInt32(options) therefore returns what it would return for the
		/// raw value.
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
		/// The argument is unwrapped when it is a BINDINFO_OPTIONS. Anything else reaches the
		/// wrapped CompareTo as given.
		/// </summary>
		int IComparable.CompareTo (object value1) { return ((IComparable) this._value).CompareTo (value1 is BINDINFO_OPTIONS ? (object)((BINDINFO_OPTIONS)value1)._value : value1); }
		/// <summary>
		/// Each field copies the wrapped member of the same name. The two BINDINFO_WPC_ fields keep
		/// that prefix, so look for them under the names as written.
		/// </summary>
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_WININETFLAG = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_WININETFLAG;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_ENABLE_UTF8 = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_ENABLE_UTF8;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_DISABLE_UTF8 = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_DISABLE_UTF8;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_USE_IE_ENCODING = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_USE_IE_ENCODING;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_BINDTOOBJECT = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_BINDTOOBJECT;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_SECURITYOPTOUT = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_SECURITYOPTOUT;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_IGNOREMIMETEXTPLAIN = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_IGNOREMIMETEXTPLAIN;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_USEBINDSTRINGCREDS = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_USEBINDSTRINGCREDS;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_IGNOREHTTPHTTPSREDIRECTS = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_IGNOREHTTPHTTPSREDIRECTS;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_IGNORE_SSLERRORS_ONCE = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_IGNORE_SSLERRORS_ONCE;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_WPC_DOWNLOADBLOCKED = __MIDL_IBindStatusCallback_0005.BINDINFO_WPC_DOWNLOADBLOCKED;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_WPC_LOGGING_ENABLED = __MIDL_IBindStatusCallback_0005.BINDINFO_WPC_LOGGING_ENABLED;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_ALLOWCONNECTDATA = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_ALLOWCONNECTDATA;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_DISABLEAUTOREDIRECTS = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_DISABLEAUTOREDIRECTS;
		public static readonly __MIDL_IBindStatusCallback_0005 BINDINFO_OPTIONS_SHDOCVW_NAVIGATE = __MIDL_IBindStatusCallback_0005.BINDINFO_OPTIONS_SHDOCVW_NAVIGATE;
	}
}
