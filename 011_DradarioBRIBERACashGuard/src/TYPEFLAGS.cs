/*
 * Wraps one tagTYPEFLAGS value in a four-byte struct that converts implicitly to and from it, so
 * either form can be passed where the other is expected. Equality, hashing, formatting,
 * IConvertible and IComparable all defer to the wrapped value, and the static fields list the
 * individual flags on the wrapper type. The struct declares no bitwise operators, so combining or
 * testing flags is done on tagTYPEFLAGS values, which the implicit conversions reach without a
 * cast.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
namespace Dradario.BRIBERA.CashGuard
{
	/// <summary>
	/// Sequential layout with Size 4 makes the marshaled form exactly four bytes, the single field
	/// at offset zero.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size = 4)]
	public struct TYPEFLAGS : ITypedef<tagTYPEFLAGS>, IConvertible, IComparable
	{
		/// <summary>
		/// The constructor stores any value unchecked, so combinations of several flags, or bits no
		/// named flag covers, are kept as given.
		/// </summary>
		public TYPEFLAGS(tagTYPEFLAGS value)
		{
			this._value = value;
		}

		public tagTYPEFLAGS Value
		{
			get
			{
				return this._value;
			}
		}

		public static implicit operator tagTYPEFLAGS(TYPEFLAGS q)
		{
			return q.Value;
		}

		public static implicit operator TYPEFLAGS(tagTYPEFLAGS q)
		{
			return new TYPEFLAGS(q);
		}

		/// <summary>
		/// A null source yields a wrapper around the default value, which has no flag set if that
		/// value is zero; otherwise the source's Value is used.
		/// </summary>
		public static TYPEFLAGS FromTypedef(ITypedef<tagTYPEFLAGS> q)
		{
			tagTYPEFLAGS l = q != null ? q.Value : default(tagTYPEFLAGS);
			return new TYPEFLAGS(l);
		}

		public override int GetHashCode()
		{
			// Hashes the whole combined value, so a wrapper and its raw value with the same bits
			// hash alike, matching Equals.
			return this._value.GetHashCode();
		}

		public override bool Equals(object value)
		{
			// Compares the whole combined value, not single flags: wrapping TYPEFLAG_FHIDDEN plus
			// TYPEFLAG_FDUAL is not equal to TYPEFLAG_FHIDDEN alone, and a boxed int with the same
			// bits, or null, gives false.
			return value != null && (value.GetType() == typeof(TYPEFLAGS) ? this._value == ((TYPEFLAGS)value)._value : value.GetType() == typeof(tagTYPEFLAGS) && this._value.Equals(value));
		}

		public override string ToString()
		{
			return this._value.ToString();
		}

		/// <summary>
		/// Each field is one flag; being static readonly rather than const, they cannot serve as
		/// case labels or attribute arguments.
		/// </summary>
		public static readonly tagTYPEFLAGS TYPEFLAG_FAPPOBJECT = tagTYPEFLAGS.TYPEFLAG_FAPPOBJECT;

		public static readonly tagTYPEFLAGS TYPEFLAG_FCANCREATE = tagTYPEFLAGS.TYPEFLAG_FCANCREATE;

		public static readonly tagTYPEFLAGS TYPEFLAG_FLICENSED = tagTYPEFLAGS.TYPEFLAG_FLICENSED;

		public static readonly tagTYPEFLAGS TYPEFLAG_FPREDECLID = tagTYPEFLAGS.TYPEFLAG_FPREDECLID;

		public static readonly tagTYPEFLAGS TYPEFLAG_FHIDDEN = tagTYPEFLAGS.TYPEFLAG_FHIDDEN;

		public static readonly tagTYPEFLAGS TYPEFLAG_FCONTROL = tagTYPEFLAGS.TYPEFLAG_FCONTROL;

		public static readonly tagTYPEFLAGS TYPEFLAG_FDUAL = tagTYPEFLAGS.TYPEFLAG_FDUAL;

		public static readonly tagTYPEFLAGS TYPEFLAG_FNONEXTENSIBLE = tagTYPEFLAGS.TYPEFLAG_FNONEXTENSIBLE;

		public static readonly tagTYPEFLAGS TYPEFLAG_FOLEAUTOMATION = tagTYPEFLAGS.TYPEFLAG_FOLEAUTOMATION;

		public static readonly tagTYPEFLAGS TYPEFLAG_FRESTRICTED = tagTYPEFLAGS.TYPEFLAG_FRESTRICTED;

		public static readonly tagTYPEFLAGS TYPEFLAG_FAGGREGATABLE = tagTYPEFLAGS.TYPEFLAG_FAGGREGATABLE;

		public static readonly tagTYPEFLAGS TYPEFLAG_FREPLACEABLE = tagTYPEFLAGS.TYPEFLAG_FREPLACEABLE;

		public static readonly tagTYPEFLAGS TYPEFLAG_FDISPATCHABLE = tagTYPEFLAGS.TYPEFLAG_FDISPATCHABLE;

		public static readonly tagTYPEFLAGS TYPEFLAG_FREVERSEBIND = tagTYPEFLAGS.TYPEFLAG_FREVERSEBIND;

		public static readonly tagTYPEFLAGS TYPEFLAG_FPROXY = tagTYPEFLAGS.TYPEFLAG_FPROXY;

		private tagTYPEFLAGS _value;

		/// <summary>
		/// Every IConvertible member forwards to the wrapped value, so Convert.ToInt32 on a wrapper
		/// gives the combined bit pattern as a number, and refused conversions throw the same way.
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
		/// The comparison is numeric on the underlying value, so it orders combined flags by total
		/// value rather than by content. Enum.CompareTo needs a tagTYPEFLAGS, so a TYPEFLAGS
		/// wrapper is unwrapped first, and null returns 1.
		/// </summary>
		int IComparable.CompareTo(object value1)
		{
			// An argument that is neither a TYPEFLAGS nor a tagTYPEFLAGS, such as a boxed int,
			// goes through unchanged and makes Enum.CompareTo throw ArgumentException.
			return ((IComparable)this._value).CompareTo(value1 is TYPEFLAGS ? (object)((TYPEFLAGS)value1)._value : value1);
		}
	}
}
