/*
 * Wraps one _MEDIA_TYPE enumeration value in a four-byte struct that implements the
 * PInvoker.Marshal typedef interface yet behaves like the enumeration. Conversions in both
 * directions, equality, hashing, ToString, IConvertible and IComparable all unwrap the stored
 * value and forward to it, and the static fields re-export its members under the wrapper's name.
 * PMEDIA_TYPE is the matching array pointer type over the raw enumeration.
 */
using PInvoker.Marshal;
using System;
using System.Runtime.InteropServices;
namespace Dradario.BRIBERA.CashGuard
{
/// <summary>
/// Sequential layout with Size = 4 declares a four-byte unmanaged size, and the wrapped field is
/// the only member laid out in it.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct MEDIA_TYPE : ITypedef<_MEDIA_TYPE>, IConvertible, IComparable
{
	/// <summary>
	/// The only state. Nothing in the struct changes it after construction, and the constructor
	/// stores any value unchecked, whether or not it is a named member.
	/// </summary>
	private _MEDIA_TYPE _value;
	public MEDIA_TYPE(_MEDIA_TYPE value)
	{
		this._value = value;
	}
	public _MEDIA_TYPE Value
	{
		get { return _value; }
	}
	/// <summary>
	/// Both conversions are implicit and cannot fail, so the wrapper and the raw value can be
	/// swapped freely in assignments and calls.
	/// </summary>
	public static implicit operator MEDIA_TYPE(_MEDIA_TYPE q)
	{
		return new MEDIA_TYPE(q);
	}
	public static implicit operator _MEDIA_TYPE(MEDIA_TYPE q)
	{
		return q.Value;
	}
	/// <summary>
	/// A null typedef yields a wrapper around default(_MEDIA_TYPE) instead of throwing. Any other
	/// implementation, a boxed MEDIA_TYPE included, contributes its Value.
	/// </summary>
	public static MEDIA_TYPE FromTypedef(ITypedef<_MEDIA_TYPE> q)
	{
		_MEDIA_TYPE s;
		if (q == null)
		{
			_MEDIA_TYPE r;
			r = default(_MEDIA_TYPE);
			s = r;
		}
		else
		{
			s = q.Value;
		}
		return new MEDIA_TYPE(s);
	}
	/// <summary>
	/// Hashes as the raw enumeration does, so a wrapper and an equal raw value, which Equals treats
	/// as equal, hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return _value.GetHashCode();
	}
	/// <summary>
	/// Matches on the exact runtime type only: a boxed MEDIA_TYPE or a boxed _MEDIA_TYPE with the
	/// same value is equal, while an int or another enumeration carrying the same number returns
	/// false.
	/// </summary>
	public override bool Equals(object value)
	{
		if (value == null)
		{
			return false;
		}
		if (object.ReferenceEquals(value.GetType(), typeof(MEDIA_TYPE)))
		{
			return _value == ((MEDIA_TYPE)value)._value;
		}
		else if (object.ReferenceEquals(value.GetType(), typeof(_MEDIA_TYPE)))
		{
			return _value.Equals(value);
		}
		return false;
	}
	public override string ToString()
	{
		return _value.ToString();
	}
	/// <summary>
	/// Each IConvertible member is explicit and boxes the stored value to call the enumeration's
	/// own conversion, so its results and exceptions match converting the raw value. These members
	/// are reached only through the interface, as Convert.ToInt32(object) does.
	/// </summary>
	TypeCode IConvertible.GetTypeCode()
	{
		return ((IConvertible)_value).GetTypeCode();
	}
	bool IConvertible.ToBoolean(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToBoolean(value1);
	}
	char IConvertible.ToChar(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToChar(value1);
	}
	sbyte IConvertible.ToSByte(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToSByte(value1);
	}
	byte IConvertible.ToByte(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToByte(value1);
	}
	Int16 IConvertible.ToInt16(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToInt16(value1);
	}
	UInt16 IConvertible.ToUInt16(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToUInt16(value1);
	}
	Int32 IConvertible.ToInt32(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToInt32(value1);
	}
	UInt32 IConvertible.ToUInt32(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToUInt32(value1);
	}
	Int64 IConvertible.ToInt64(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToInt64(value1);
	}
	UInt64 IConvertible.ToUInt64(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToUInt64(value1);
	}
	float IConvertible.ToSingle(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToSingle(value1);
	}
	double IConvertible.ToDouble(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToDouble(value1);
	}
	decimal IConvertible.ToDecimal(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToDecimal(value1);
	}
	DateTime IConvertible.ToDateTime(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToDateTime(value1);
	}
	string IConvertible.ToString(IFormatProvider value1)
	{
		return ((IConvertible)_value).ToString(value1);
	}
	object IConvertible.ToType(Type value1, IFormatProvider value2)
	{
		return ((IConvertible)_value).ToType(value1, value2);
	}
	/// <summary>
	/// Comparison forwards to the enumeration, which accepts only the same enumeration type or
	/// null, so a wrapper argument is unwrapped first.
	/// </summary>
	int IComparable.CompareTo(object value1)
	{
		// Any other argument type reaches the enumeration unchanged, and its CompareTo then throws
		// ArgumentException.
		return ((IComparable)_value).CompareTo(value1 is MEDIA_TYPE ? (object)((MEDIA_TYPE)value1)._value : value1);
	}
	/// <summary>
	/// These are static readonly fields typed as the raw enumeration, not constants, so they cannot
	/// be switch case labels or attribute arguments. Assigning one to a MEDIA_TYPE goes through the
	/// implicit conversion.
	/// </summary>
	public static readonly _MEDIA_TYPE Unknown = _MEDIA_TYPE.Unknown;
	public static readonly _MEDIA_TYPE F5_1Pt2_512 = _MEDIA_TYPE.F5_1Pt2_512;
	public static readonly _MEDIA_TYPE F3_1Pt44_512 = _MEDIA_TYPE.F3_1Pt44_512;
	public static readonly _MEDIA_TYPE F3_2Pt88_512 = _MEDIA_TYPE.F3_2Pt88_512;
	public static readonly _MEDIA_TYPE F3_20Pt8_512 = _MEDIA_TYPE.F3_20Pt8_512;
	public static readonly _MEDIA_TYPE F3_720_512 = _MEDIA_TYPE.F3_720_512;
	public static readonly _MEDIA_TYPE F5_360_512 = _MEDIA_TYPE.F5_360_512;
	public static readonly _MEDIA_TYPE F5_320_512 = _MEDIA_TYPE.F5_320_512;
	public static readonly _MEDIA_TYPE F5_320_1024 = _MEDIA_TYPE.F5_320_1024;
	public static readonly _MEDIA_TYPE F5_180_512 = _MEDIA_TYPE.F5_180_512;
	public static readonly _MEDIA_TYPE F5_160_512 = _MEDIA_TYPE.F5_160_512;
	public static readonly _MEDIA_TYPE RemovableMedia = _MEDIA_TYPE.RemovableMedia;
	public static readonly _MEDIA_TYPE FixedMedia = _MEDIA_TYPE.FixedMedia;
	public static readonly _MEDIA_TYPE F3_120M_512 = _MEDIA_TYPE.F3_120M_512;
	public static readonly _MEDIA_TYPE F3_640_512 = _MEDIA_TYPE.F3_640_512;
	public static readonly _MEDIA_TYPE F5_640_512 = _MEDIA_TYPE.F5_640_512;
	public static readonly _MEDIA_TYPE F5_720_512 = _MEDIA_TYPE.F5_720_512;
	public static readonly _MEDIA_TYPE F3_1Pt2_512 = _MEDIA_TYPE.F3_1Pt2_512;
	public static readonly _MEDIA_TYPE F3_1Pt23_1024 = _MEDIA_TYPE.F3_1Pt23_1024;
	public static readonly _MEDIA_TYPE F5_1Pt23_1024 = _MEDIA_TYPE.F5_1Pt23_1024;
	public static readonly _MEDIA_TYPE F3_128Mb_512 = _MEDIA_TYPE.F3_128Mb_512;
	public static readonly _MEDIA_TYPE F3_230Mb_512 = _MEDIA_TYPE.F3_230Mb_512;
	public static readonly _MEDIA_TYPE F8_256_128 = _MEDIA_TYPE.F8_256_128;
	public static readonly _MEDIA_TYPE F3_200Mb_512 = _MEDIA_TYPE.F3_200Mb_512;
	public static readonly _MEDIA_TYPE F3_240M_512 = _MEDIA_TYPE.F3_240M_512;
	public static readonly _MEDIA_TYPE F3_32M_512 = _MEDIA_TYPE.F3_32M_512;
}
/// <summary>
/// Each constructor passes its argument to ArrayPtr unchanged.
/// </summary>
public class PMEDIA_TYPE : ArrayPtr<_MEDIA_TYPE>
{
	internal PMEDIA_TYPE(ArrayPtr<_MEDIA_TYPE> q) : base(q) {}
	public PMEDIA_TYPE() {}
	public PMEDIA_TYPE([In] _MEDIA_TYPE[] array) : base(array) {}
	public PMEDIA_TYPE([In] IntPtr pointer) : base(pointer) {}
	public PMEDIA_TYPE([In] int size) : base(size) {}
	/// <summary>
	/// A null array converts to a null reference, not to a wrapper. FromArrayPtr below keeps the
	/// same null-in, null-out rule when it rewraps an existing ArrayPtr through the internal
	/// constructor.
	/// </summary>
	public static implicit operator PMEDIA_TYPE(_MEDIA_TYPE[] q)
	{
		if (q == null) return null;
		return new PMEDIA_TYPE(q);
	}
	public static PMEDIA_TYPE FromArrayPtr(ArrayPtr<_MEDIA_TYPE> q)
	{
		if (q == null) return null;
		return new PMEDIA_TYPE(q);
	}
}
}
