/*
 * Wraps a _USER_MARSHAL_CB_TYPE value in a 4-byte sequential struct so it can be used
 * interchangeably with the raw value through implicit conversions. Equality, hashing, formatting,
 * ordering and all IConvertible members delegate to the stored value, unwrapping a wrapper
 * argument where one is accepted. Four static fields expose named raw values under the wrapper's
 * name.
 */
namespace Dradario.BRIBERA.CashGuard
{
	using System;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Size=4 sets the unmanaged size to 4 bytes, so with its one field the wrapper occupies the
	/// space of a 4-byte raw value in marshaled data.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=4)]
	public struct USER_MARSHAL_CB_TYPE : PInvoker.Marshal.ITypedef<_USER_MARSHAL_CB_TYPE>, IConvertible, IComparable
	{
		private _USER_MARSHAL_CB_TYPE _value;
		
		public USER_MARSHAL_CB_TYPE(_USER_MARSHAL_CB_TYPE value)
		{
			this._value = value;
		}
		
		public _USER_MARSHAL_CB_TYPE Value
		{
			get
			{
				return this._value;
			}
		}
		
		public static implicit operator USER_MARSHAL_CB_TYPE(_USER_MARSHAL_CB_TYPE q)
		{
			return new USER_MARSHAL_CB_TYPE(q);
		}
		
		public static implicit operator _USER_MARSHAL_CB_TYPE(USER_MARSHAL_CB_TYPE q)
		{
			return q.Value;
		}
		
		/// <summary>
		/// Reads the source only through ITypedef.Value, so any implementation works. A null source
		/// produces a wrapper around default(_USER_MARSHAL_CB_TYPE) instead of a
		/// NullReferenceException.
		/// </summary>
		public static USER_MARSHAL_CB_TYPE FromTypedef(PInvoker.Marshal.ITypedef<_USER_MARSHAL_CB_TYPE> q)
		{
			return new USER_MARSHAL_CB_TYPE(((q == null) ? (default(_USER_MARSHAL_CB_TYPE)) : (q.Value)));
		}
		
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}
		
		/// <summary>
		/// Accepts two shapes: a boxed wrapper, compared with == on inner values, or a boxed raw
		/// value, compared by the inner Equals. Null and every other type return false.
		/// </summary>
		public override bool Equals(object value)
		{
			return ((value != null) && (((value.GetType() == typeof(USER_MARSHAL_CB_TYPE))  
						&& (this._value == ((USER_MARSHAL_CB_TYPE)(value))._value))  
						|| ((value.GetType() == typeof(_USER_MARSHAL_CB_TYPE)) 
						&& this._value.Equals(value))));
		}
		
		public override string ToString()
		{
			return ((object)this._value).ToString();
		}
		
		/// <summary>
		/// Each explicit IConvertible member casts the boxed inner value to IConvertible and calls
		/// the same member with the same arguments. A conversion the wrapped type rejects surfaces
		/// as that type's exception.
		/// </summary>
		TypeCode System.IConvertible.GetTypeCode()
		{
			return ((IConvertible)(this._value)).GetTypeCode();
		}
		
		bool System.IConvertible.ToBoolean(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToBoolean(value1);
		}
		
		char System.IConvertible.ToChar(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToChar(value1);
		}
		
		sbyte System.IConvertible.ToSByte(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToSByte(value1);
		}
		
		byte System.IConvertible.ToByte(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToByte(value1);
		}
		
		short System.IConvertible.ToInt16(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToInt16(value1);
		}
		
		ushort System.IConvertible.ToUInt16(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToUInt16(value1);
		}
		
		int System.IConvertible.ToInt32(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToInt32(value1);
		}
		
		uint System.IConvertible.ToUInt32(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToUInt32(value1);
		}
		
		long System.IConvertible.ToInt64(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToInt64(value1);
		}
		
		ulong System.IConvertible.ToUInt64(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToUInt64(value1);
		}
		
		float System.IConvertible.ToSingle(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToSingle(value1);
		}
		
		double System.IConvertible.ToDouble(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToDouble(value1);
		}
		
		decimal System.IConvertible.ToDecimal(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToDecimal(value1);
		}
		
		DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToDateTime(value1);
		}
		
		string System.IConvertible.ToString(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToString(value1);
		}
		
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2)
		{
			return ((IConvertible)(this._value)).ToType(value1, value2);
		}
		
		/// <summary>
		/// Unwraps only a USER_MARSHAL_CB_TYPE argument; a raw value, null or anything else is
		/// passed to the inner CompareTo as is. Wrapper and raw arguments therefore order
		/// identically.
		/// </summary>
		int System.IComparable.CompareTo(object value1)
		{
			return ((IComparable)(this._value)).CompareTo(value1 is USER_MARSHAL_CB_TYPE ? (object)((USER_MARSHAL_CB_TYPE)value1)._value : value1);
		}
		
		/// <summary>
		/// These are static readonly fields of the raw type, set once at type initialization. They
		/// become wrappers through the implicit operator when assigned to USER_MARSHAL_CB_TYPE.
		/// </summary>
		public static readonly _USER_MARSHAL_CB_TYPE USER_MARSHAL_CB_BUFFER_SIZE = _USER_MARSHAL_CB_TYPE.USER_MARSHAL_CB_BUFFER_SIZE;
		
		public static readonly _USER_MARSHAL_CB_TYPE USER_MARSHAL_CB_MARSHALL = _USER_MARSHAL_CB_TYPE.USER_MARSHAL_CB_MARSHALL;
		
		public static readonly _USER_MARSHAL_CB_TYPE USER_MARSHAL_CB_UNMARSHALL = _USER_MARSHAL_CB_TYPE.USER_MARSHAL_CB_UNMARSHALL;
		
		public static readonly _USER_MARSHAL_CB_TYPE USER_MARSHAL_CB_FREE = _USER_MARSHAL_CB_TYPE.USER_MARSHAL_CB_FREE;
	}
}
