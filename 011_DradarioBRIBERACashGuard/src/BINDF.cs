/*
 * Wraps a __MIDL_IBindStatusCallback_0003 value in a four-byte struct that can be used anywhere
 * the raw value is expected. Implicit conversions work in both directions, so named constants go
 * in and raw values come back out without casts. Equality, hashing, formatting, IConvertible and
 * IComparable all delegate to the wrapped value, so a BINDF prints, sorts and converts exactly as
 * the value it holds. The static fields repeat the wrapped type's named constants under BINDF.
 */
using System;
using System.Runtime.InteropServices;

using PInvoker;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard {
	/// <summary>
	/// Sequential layout with Size = 4 fixes the unmanaged size at four bytes, and _value is the
	/// only field that occupies it.
	/// </summary>
	[StructLayout (LayoutKind.Sequential, Size = 4)]
	public struct BINDF : ITypedef<__MIDL_IBindStatusCallback_0003>, IConvertible, IComparable {
		/// <summary>
		/// This is the only state. Outside the constructor no member assigns it, so default(BINDF)
		/// holds default(__MIDL_IBindStatusCallback_0003).
		/// </summary>
		private __MIDL_IBindStatusCallback_0003 _value;
		public BINDF (__MIDL_IBindStatusCallback_0003 value) { this._value = value; }
		public __MIDL_IBindStatusCallback_0003 Value { get { return this._value; } }
		/// <summary>
		/// With the reverse operator below, this lets a raw value and a BINDF stand in for each
		/// other, so BINDF f = BINDF.BINDF_NO_UI; compiles even though the field has the raw type.
		/// </summary>
		public static implicit operator BINDF (__MIDL_IBindStatusCallback_0003 q) { return new BINDF (q); }
		public static implicit operator __MIDL_IBindStatusCallback_0003 (BINDF q) { return q.Value; }
		/// <summary>
		/// Copies Value from any ITypedef over the same wrapped type. A null argument yields a
		/// BINDF holding the wrapped type's default rather than throwing.
		/// </summary>
		public static BINDF FromTypedef(ITypedef<__MIDL_IBindStatusCallback_0003> q) { return new BINDF (q == null ? default(__MIDL_IBindStatusCallback_0003) : q.Value); }
		/// <summary>
		/// Hashes exactly as the raw value, which keeps the hash consistent with Equals when a
		/// boxed raw value is compared.
		/// </summary>
		public override int GetHashCode () { return this._value.GetHashCode (); }
		/// <summary>
		/// Two kinds of argument match: another BINDF, compared with ==, or a boxed value whose
		/// exact runtime type is the wrapped type, compared with the wrapped value's Equals. Null
		/// returns false, and so does any other type, such as a boxed int.
		/// </summary>
		public override bool Equals (object value) { return value != null && ((value.GetType () == typeof (BINDF))
			? this._value == ((BINDF) value)._value
			: value.GetType () == typeof (__MIDL_IBindStatusCallback_0003) && this._value.Equals (value)); }
		public override string ToString () { return this._value.ToString (); }
		/// <summary>
		/// These IConvertible members are explicit, so they are reached only through the interface,
		/// for example by Convert.ToInt32(flags). Each one casts _value to IConvertible and
		/// forwards the same provider.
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
		/// A BINDF argument is unwrapped first, so two wrappers compare by their raw values. Any
		/// other argument, including a raw value or null, is passed to the wrapped CompareTo
		/// unchanged.
		/// </summary>
		int IComparable.CompareTo (object value1) { return ((IComparable) this._value).CompareTo (value1 is BINDF ? (object)((BINDF)value1)._value : value1); }
		/// <summary>
		/// These are static readonly rather than const, so they are set at type initialization and
		/// cannot be used as switch case labels or attribute arguments. Use the wrapped type's
		/// members there instead.
		/// </summary>
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_ASYNCHRONOUS = __MIDL_IBindStatusCallback_0003.BINDF_ASYNCHRONOUS;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_ASYNCSTORAGE = __MIDL_IBindStatusCallback_0003.BINDF_ASYNCSTORAGE;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_NOPROGRESSIVERENDERING = __MIDL_IBindStatusCallback_0003.BINDF_NOPROGRESSIVERENDERING;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_OFFLINEOPERATION = __MIDL_IBindStatusCallback_0003.BINDF_OFFLINEOPERATION;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_GETNEWESTVERSION = __MIDL_IBindStatusCallback_0003.BINDF_GETNEWESTVERSION;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_NOWRITECACHE = __MIDL_IBindStatusCallback_0003.BINDF_NOWRITECACHE;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_NEEDFILE = __MIDL_IBindStatusCallback_0003.BINDF_NEEDFILE;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_PULLDATA = __MIDL_IBindStatusCallback_0003.BINDF_PULLDATA;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_IGNORESECURITYPROBLEM = __MIDL_IBindStatusCallback_0003.BINDF_IGNORESECURITYPROBLEM;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_RESYNCHRONIZE = __MIDL_IBindStatusCallback_0003.BINDF_RESYNCHRONIZE;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_HYPERLINK = __MIDL_IBindStatusCallback_0003.BINDF_HYPERLINK;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_NO_UI = __MIDL_IBindStatusCallback_0003.BINDF_NO_UI;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_SILENTOPERATION = __MIDL_IBindStatusCallback_0003.BINDF_SILENTOPERATION;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_PRAGMA_NO_CACHE = __MIDL_IBindStatusCallback_0003.BINDF_PRAGMA_NO_CACHE;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_GETCLASSOBJECT = __MIDL_IBindStatusCallback_0003.BINDF_GETCLASSOBJECT;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_RESERVED_1 = __MIDL_IBindStatusCallback_0003.BINDF_RESERVED_1;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_FREE_THREADED = __MIDL_IBindStatusCallback_0003.BINDF_FREE_THREADED;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_DIRECT_READ = __MIDL_IBindStatusCallback_0003.BINDF_DIRECT_READ;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_FORMS_SUBMIT = __MIDL_IBindStatusCallback_0003.BINDF_FORMS_SUBMIT;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_GETFROMCACHE_IF_NET_FAIL = __MIDL_IBindStatusCallback_0003.BINDF_GETFROMCACHE_IF_NET_FAIL;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_FROMURLMON = __MIDL_IBindStatusCallback_0003.BINDF_FROMURLMON;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_FWD_BACK = __MIDL_IBindStatusCallback_0003.BINDF_FWD_BACK;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_PREFERDEFAULTHANDLER = __MIDL_IBindStatusCallback_0003.BINDF_PREFERDEFAULTHANDLER;
		public static readonly __MIDL_IBindStatusCallback_0003 BINDF_ENFORCERESTRICTED = __MIDL_IBindStatusCallback_0003.BINDF_ENFORCERESTRICTED;
	}
}
