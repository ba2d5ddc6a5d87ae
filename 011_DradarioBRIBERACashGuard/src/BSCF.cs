/*
 * Wraps __MIDL_IBindStatusCallback_0006 in a four-byte struct following the same pattern as BINDF.
 * Implicit conversions both ways let raw constants and wrappers mix freely, and equality, hashing,
 * text, IConvertible and IComparable defer to the wrapped value.
 */
using System;
using System.Runtime.InteropServices;

using PInvoker;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard {
	/// <summary>
	/// The fixed four-byte sequential layout leaves _value as the whole unmanaged content.
	/// </summary>
	[StructLayout (LayoutKind.Sequential, Size = 4)]
	public struct BSCF : ITypedef<__MIDL_IBindStatusCallback_0006>, IConvertible, IComparable {
		private __MIDL_IBindStatusCallback_0006 _value;
		public BSCF (__MIDL_IBindStatusCallback_0006 value) { this._value = value; }
		public __MIDL_IBindStatusCallback_0006 Value { get { return this._value; } }
		public static implicit operator BSCF (__MIDL_IBindStatusCallback_0006 q) { return new BSCF (q); }
		public static implicit operator __MIDL_IBindStatusCallback_0006 (BSCF q) { return q.Value; }
		/// <summary>
		/// Null input produces a BSCF over the wrapped type's default. Any non-null ITypedef has
		/// its Value copied.
		/// </summary>
		public static BSCF FromTypedef(ITypedef<__MIDL_IBindStatusCallback_0006> q) { return new BSCF (q == null ? default(__MIDL_IBindStatusCallback_0006) : q.Value); }
		public override int GetHashCode () { return this._value.GetHashCode (); }
		/// <summary>
		/// True for a BSCF with an equal _value, or for a boxed value of exactly
		/// __MIDL_IBindStatusCallback_0006 that the wrapped Equals accepts. Null and other types
		/// give false.
		/// </summary>
		public override bool Equals (object value) { return value != null && ((value.GetType () == typeof (BSCF))
			? this._value == ((BSCF) value)._value
			: value.GetType () == typeof (__MIDL_IBindStatusCallback_0006) && this._value.Equals (value)); }
		public override string ToString () { return this._value.ToString (); }
		/// <summary>
		/// All IConvertible members are explicit, so they are reached through the interface, and
		/// each forwards to _value cast to IConvertible.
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
		/// Comparing against another BSCF compares the raw values inside. Any other argument is
		/// handed to the wrapped CompareTo untouched.
		/// </summary>
		int IComparable.CompareTo (object value1) { return ((IComparable) this._value).CompareTo (value1 is BSCF ? (object)((BSCF)value1)._value : value1); }
		/// <summary>
		/// These static readonly copies of the wrapped constants are not compile-time constants, so
		/// case labels must use the wrapped members.
		/// </summary>
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_FIRSTDATANOTIFICATION = __MIDL_IBindStatusCallback_0006.BSCF_FIRSTDATANOTIFICATION;
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_INTERMEDIATEDATANOTIFICATION = __MIDL_IBindStatusCallback_0006.BSCF_INTERMEDIATEDATANOTIFICATION;
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_LASTDATANOTIFICATION = __MIDL_IBindStatusCallback_0006.BSCF_LASTDATANOTIFICATION;
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_DATAFULLYAVAILABLE = __MIDL_IBindStatusCallback_0006.BSCF_DATAFULLYAVAILABLE;
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_AVAILABLEDATASIZEUNKNOWN = __MIDL_IBindStatusCallback_0006.BSCF_AVAILABLEDATASIZEUNKNOWN;
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_SKIPDRAINDATAFORFILEURLS = __MIDL_IBindStatusCallback_0006.BSCF_SKIPDRAINDATAFORFILEURLS;
		public static readonly __MIDL_IBindStatusCallback_0006 BSCF_64BITLENGTHDOWNLOAD = __MIDL_IBindStatusCallback_0006.BSCF_64BITLENGTHDOWNLOAD;
	}
}
