/*
 * Wraps one _IDL_CS_CONVERT value in a 4-byte sequential struct that converts implicitly to and
 * from the raw value, so either form can be passed where the other is expected. Hashing, text,
 * comparison and all IConvertible conversions are forwarded to the wrapped value. The static
 * fields at the end re-export three named values of the raw type under the wrapper's name.
 */
namespace Dradario.BRIBERA.CashGuard
{
	using System;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Size=4 sets the unmanaged size to 4 bytes. With a single field first in a sequential layout,
	/// the wrapper lines up with the raw value whenever that value itself takes 4 bytes.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=4)]
	public struct IDL_CS_CONVERT : PInvoker.Marshal.ITypedef<_IDL_CS_CONVERT>, IConvertible, IComparable
	{
		private _IDL_CS_CONVERT _value;
		
		public IDL_CS_CONVERT(_IDL_CS_CONVERT value)
		{
			this._value = value;
		}
		
		public _IDL_CS_CONVERT Value
		{
			get
			{
				return this._value;
			}
		}
		
		public static implicit operator IDL_CS_CONVERT(_IDL_CS_CONVERT q)
		{
			return new IDL_CS_CONVERT(q);
		}
		
		public static implicit operator _IDL_CS_CONVERT(IDL_CS_CONVERT q)
		{
			return q.Value;
		}
		
		/// <summary>
		/// Takes any ITypedef of the same raw type, including a boxed wrapper. A null argument
		/// yields a wrapper around default(_IDL_CS_CONVERT) rather than throwing.
		/// </summary>
		public static IDL_CS_CONVERT FromTypedef(PInvoker.Marshal.ITypedef<_IDL_CS_CONVERT> q)
		{
			return new IDL_CS_CONVERT(((q == null) ? (default(_IDL_CS_CONVERT)) : (q.Value)));
		}
		
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}
		
		/// <summary>
		/// Null gives false. A boxed IDL_CS_CONVERT matches when its inner value is == to this one,
		/// and a boxed raw _IDL_CS_CONVERT is handed to the inner value's Equals. Any other type
		/// gives false, because the exact GetType checks unwrap nothing else.
		/// </summary>
		public override bool Equals(object value)
		{
			return ((value != null) && (((value.GetType() == typeof(IDL_CS_CONVERT))  
						&& (this._value == ((IDL_CS_CONVERT)(value))._value))  
						|| ((value.GetType() == typeof(_IDL_CS_CONVERT)) 
						&& this._value.Equals(value))));
		}
		
		public override string ToString()
		{
			return ((object)this._value).ToString();
		}
		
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
		
		int System.IComparable.CompareTo(object value1)
		{
			return ((IComparable)(this._value)).CompareTo(((value1 is IDL_CS_CONVERT) ? ((object)(((IDL_CS_CONVERT)(value1))._value)) : value1));
		}
		
		/// <summary>
		/// These fields hold the raw type, so assigning one to an IDL_CS_CONVERT variable goes
		/// through the implicit operator above. Being static readonly, they are set once when the
		/// type initializes.
		/// </summary>
		public static readonly _IDL_CS_CONVERT IDL_CS_NO_CONVERT = _IDL_CS_CONVERT.IDL_CS_NO_CONVERT;
		
		public static readonly _IDL_CS_CONVERT IDL_CS_IN_PLACE_CONVERT = _IDL_CS_CONVERT.IDL_CS_IN_PLACE_CONVERT;
		
		public static readonly _IDL_CS_CONVERT IDL_CS_NEW_BUFFER_CONVERT = _IDL_CS_CONVERT.IDL_CS_NEW_BUFFER_CONVERT;
	}
}
