/*
 * Wraps a tagRpcCallClientLocality value in a fixed 4-byte sequential struct that implements
 * ITypedef over that type, plus IConvertible and IComparable. Values come in through the
 * constructor, an implicit conversion or FromTypedef, and go back out through Value or the reverse
 * conversion. Equality, ordering, text and conversions all defer to the stored value, and four
 * static fields republish named raw values.
 */
namespace Dradario.BRIBERA.CashGuard
{
	using System;
	using System.Runtime.InteropServices;
	
	[StructLayout(LayoutKind.Sequential, Size=4)]
	public struct RpcCallClientLocality : PInvoker.Marshal.ITypedef<tagRpcCallClientLocality>, IConvertible, IComparable
	{
		private tagRpcCallClientLocality _value;
		
		public RpcCallClientLocality(tagRpcCallClientLocality value)
		{
			this._value = value;
		}
		
		public tagRpcCallClientLocality Value
		{
			get
			{
				return this._value;
			}
		}
		
		/// <summary>
		/// Both operators pass the value through without checks, so wrapping and then unwrapping
		/// returns the same raw value.
		/// </summary>
		public static implicit operator RpcCallClientLocality(tagRpcCallClientLocality q)
		{
			return new RpcCallClientLocality(q);
		}
		
		public static implicit operator tagRpcCallClientLocality(RpcCallClientLocality q)
		{
			return q.Value;
		}
		
		public static RpcCallClientLocality FromTypedef(PInvoker.Marshal.ITypedef<tagRpcCallClientLocality> q)
		{
			return new RpcCallClientLocality(((q == null) ? (default(tagRpcCallClientLocality)) : (q.Value)));
		}
		
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}
		
		/// <summary>
		/// Equality accepts two shapes: another boxed RpcCallClientLocality, compared by == on
		/// inner values, or a boxed tagRpcCallClientLocality, compared by the inner Equals. For
		/// example, wrapper.Equals((object)tagRpcCallClientLocality.rcclLocal) is true when the
		/// wrapper holds rcclLocal. Null or any other type gives false.
		/// </summary>
		public override bool Equals(object value)
		{
			return ((value != null) && (((value.GetType() == typeof(RpcCallClientLocality))  
						&& (this._value == ((RpcCallClientLocality)(value))._value))  
						|| ((value.GetType() == typeof(tagRpcCallClientLocality)) 
						&& this._value.Equals(value))));
		}
		
		/// <summary>
		/// Casting to object boxes the inner value so that its own ToString is used, and the text
		/// is therefore the same as for the raw value.
		/// </summary>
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
		
		/// <summary>
		/// The argument is unwrapped only when it is an RpcCallClientLocality. Otherwise it goes
		/// straight to the inner value's CompareTo, which then decides how null or a foreign type
		/// is handled.
		/// </summary>
		int System.IComparable.CompareTo(object value1)
		{
			return ((IComparable)(this._value)).CompareTo(((value1 is RpcCallClientLocality) ? ((object)(((RpcCallClientLocality)(value1))._value)) : value1));
		}
		
		/// <summary>
		/// These are raw-typed values, not wrappers. Callers can write
		/// RpcCallClientLocality.rcclLocal and rely on the implicit operator when a wrapper is
		/// needed.
		/// </summary>
		public static readonly tagRpcCallClientLocality rcclInvalid = tagRpcCallClientLocality.rcclInvalid;
		
		public static readonly tagRpcCallClientLocality rcclLocal = tagRpcCallClientLocality.rcclLocal;
		
		public static readonly tagRpcCallClientLocality rcclRemote = tagRpcCallClientLocality.rcclRemote;
		
		public static readonly tagRpcCallClientLocality rcclClientUnknownLocality = tagRpcCallClientLocality.rcclClientUnknownLocality;
	}
}
