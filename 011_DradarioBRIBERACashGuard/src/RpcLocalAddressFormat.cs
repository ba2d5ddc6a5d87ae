/*
 * Pairs tagRpcLocalAddressFormat with a thin 4-byte struct that converts implicitly to and from
 * it. The constructor, the implicit operator and FromTypedef all store one value, and Value and
 * the reverse operator read it back. Everything else, from Equals to the IConvertible members,
 * forwards to that value. Three static fields republish named raw values under the wrapper's name.
 */
namespace Dradario.BRIBERA.CashGuard
{
	using System;
	using System.Runtime.InteropServices;
	
	[StructLayout(LayoutKind.Sequential, Size=4)]
	public struct RpcLocalAddressFormat : PInvoker.Marshal.ITypedef<tagRpcLocalAddressFormat>, IConvertible, IComparable
	{
		/// <summary>
		/// This is the only field, so the wrapper's content is exactly one
		/// tagRpcLocalAddressFormat.
		/// </summary>
		private tagRpcLocalAddressFormat _value;
		
		public RpcLocalAddressFormat(tagRpcLocalAddressFormat value)
		{
			this._value = value;
		}
		
		public tagRpcLocalAddressFormat Value
		{
			get
			{
				return this._value;
			}
		}
		
		public static implicit operator RpcLocalAddressFormat(tagRpcLocalAddressFormat q)
		{
			return new RpcLocalAddressFormat(q);
		}
		
		public static implicit operator tagRpcLocalAddressFormat(RpcLocalAddressFormat q)
		{
			return q.Value;
		}
		
		public static RpcLocalAddressFormat FromTypedef(PInvoker.Marshal.ITypedef<tagRpcLocalAddressFormat> q)
		{
			return new RpcLocalAddressFormat(((q == null) ? (default(tagRpcLocalAddressFormat)) : (q.Value)));
		}
		
		/// <summary>
		/// Delegates to the inner value, so hashes follow the same value that Equals compares.
		/// </summary>
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}
		
		/// <summary>
		/// Returns true for a boxed RpcLocalAddressFormat whose inner value is == to this one, or
		/// for a boxed tagRpcLocalAddressFormat that the inner Equals accepts. Null returns false
		/// at once, and any other type falls through both exact GetType checks to false.
		/// </summary>
		public override bool Equals(object value)
		{
			return ((value != null) && (((value.GetType() == typeof(RpcLocalAddressFormat))  
						&& (this._value == ((RpcLocalAddressFormat)(value))._value))  
						|| ((value.GetType() == typeof(tagRpcLocalAddressFormat)) 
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
		
		/// <summary>
		/// Formatting with a provider is left to the inner value's IConvertible.ToString, so the
		/// provider has whatever effect the wrapped type gives it.
		/// </summary>
		string System.IConvertible.ToString(System.IFormatProvider value1)
		{
			return ((IConvertible)(this._value)).ToString(value1);
		}
		
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2)
		{
			return ((IConvertible)(this._value)).ToType(value1, value2);
		}
		
		/// <summary>
		/// An RpcLocalAddressFormat argument is unwrapped to its inner value first. For example,
		/// comparing a wrapper holding rlafIPv4 with a wrapper holding rlafIPv6 gives the same sign
		/// as comparing the raw values directly.
		/// </summary>
		int System.IComparable.CompareTo(object value1)
		{
			return ((IComparable)(this._value)).CompareTo(((value1 is RpcLocalAddressFormat) ? ((object)(((RpcLocalAddressFormat)(value1))._value)) : value1));
		}
		
		/// <summary>
		/// Named raw values are kept as static readonly fields of the raw type. They convert to the
		/// wrapper implicitly where one is required.
		/// </summary>
		public static readonly tagRpcLocalAddressFormat rlafInvalid = tagRpcLocalAddressFormat.rlafInvalid;
		
		public static readonly tagRpcLocalAddressFormat rlafIPv4 = tagRpcLocalAddressFormat.rlafIPv4;
		
		public static readonly tagRpcLocalAddressFormat rlafIPv6 = tagRpcLocalAddressFormat.rlafIPv6;
	}
}
