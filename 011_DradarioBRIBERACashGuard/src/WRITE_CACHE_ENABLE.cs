/*
 * Carries a single _WRITE_CACHE_ENABLE enumeration value inside a four-byte struct so that it fits
 * the PInvoker.Marshal typedef interface and still reads like the enumeration. Every conversion,
 * comparison, equality test, hash and string form unwraps the field and delegates to the
 * enumeration. Three static fields mirror its members.
 */
using PInvoker.Marshal;
using System;
using System.Runtime.InteropServices;
namespace Dradario.BRIBERA.CashGuard
{
/// <summary>
/// The sequential layout with Size = 4 declares four unmanaged bytes, holding only the wrapped
/// field.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
public struct WRITE_CACHE_ENABLE : ITypedef<_WRITE_CACHE_ENABLE>, IConvertible, IComparable
{
	/// <summary>
	/// Sole state. Only the constructor assigns it, and the constructor does not check that the
	/// value is a named member.
	/// </summary>
	private _WRITE_CACHE_ENABLE _value;
	public WRITE_CACHE_ENABLE(_WRITE_CACHE_ENABLE value)
	{
		this._value = value;
	}
	public _WRITE_CACHE_ENABLE Value
	{
		get { return _value; }
	}
	/// <summary>
	/// These conversions are implicit and lossless, so wrapper and raw value mix freely in
	/// expressions.
	/// </summary>
	public static implicit operator WRITE_CACHE_ENABLE(_WRITE_CACHE_ENABLE q)
	{
		return new WRITE_CACHE_ENABLE(q);
	}
	public static implicit operator _WRITE_CACHE_ENABLE(WRITE_CACHE_ENABLE q)
	{
		return q.Value;
	}
	/// <summary>
	/// A null argument produces a wrapper holding default(_WRITE_CACHE_ENABLE), so callers get a
	/// value instead of an exception. Otherwise the typedef's Value is used.
	/// </summary>
	public static WRITE_CACHE_ENABLE FromTypedef(ITypedef<_WRITE_CACHE_ENABLE> q)
	{
		_WRITE_CACHE_ENABLE s;
		if (q == null)
		{
			_WRITE_CACHE_ENABLE r;
			r = default(_WRITE_CACHE_ENABLE);
			s = r;
		}
		else
		{
			s = q.Value;
		}
		return new WRITE_CACHE_ENABLE(s);
	}
	public override int GetHashCode()
	{
		return _value.GetHashCode();
	}
	/// <summary>
	/// Equality needs the exact type. A boxed WRITE_CACHE_ENABLE or boxed _WRITE_CACHE_ENABLE of
	/// the same value gives true, but the same number boxed as an int gives false.
	/// </summary>
	public override bool Equals(object value)
	{
		if (value == null)
		{
			return false;
		}
		if (object.ReferenceEquals(value.GetType(), typeof(WRITE_CACHE_ENABLE)))
		{
			return _value == ((WRITE_CACHE_ENABLE)value)._value;
		}
		else if (object.ReferenceEquals(value.GetType(), typeof(_WRITE_CACHE_ENABLE)))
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
	/// Every explicit IConvertible member boxes the field and calls the enumeration's
	/// implementation, so its results and exceptions are those of the raw value.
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
		// Wrapping WriteCacheDisabled and WriteCacheEnabled and comparing them gives the same
		// result as comparing the two raw members. An argument of any unrelated type makes the
		// enumeration throw ArgumentException.
		return ((IComparable)_value).CompareTo(value1 is WRITE_CACHE_ENABLE ? (object)((WRITE_CACHE_ENABLE)value1)._value : value1);
	}
	/// <summary>
	/// Static readonly fields typed as the raw enumeration, so they cannot be used as constants in
	/// switch labels. They convert implicitly when assigned to a wrapper.
	/// </summary>
	public static readonly _WRITE_CACHE_ENABLE WriteCacheEnableUnknown = _WRITE_CACHE_ENABLE.WriteCacheEnableUnknown;
	public static readonly _WRITE_CACHE_ENABLE WriteCacheDisabled = _WRITE_CACHE_ENABLE.WriteCacheDisabled;
	public static readonly _WRITE_CACHE_ENABLE WriteCacheEnabled = _WRITE_CACHE_ENABLE.WriteCacheEnabled;
}
}
