/*
 * Gives tagRpcCallType a 4-byte struct wrapper that can stand in for it through implicit
 * conversions in both directions. The wrapper stores one value and hands hashing, equality,
 * formatting, ordering and IConvertible conversion to it. The static fields at the end make four
 * named raw values reachable under the wrapper's name.
 */
namespace Dradario.BRIBERA.CashGuard
{
	using System;
	using System.Runtime.InteropServices;
	
	/// <summary>
	/// Sequential layout with Size=4 keeps the unmanaged size at 4 bytes, matching a wrapped value
	/// of that size.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Size=4)]
	public struct RpcCallType : PInvoker.Marshal.ITypedef<tagRpcCallType>, IConvertible, IComparable
	{
		private tagRpcCallType _value;
		
		public RpcCallType(tagRpcCallType value)
		{
			this._value = value;
		}
		
		public tagRpcCallType Value
		{
			get
			{
				return this._value;
			}
		}
		
		public static implicit operator RpcCallType(tagRpcCallType q)
		{
			return new RpcCallType(q);
		}
		
		public static implicit operator tagRpcCallType(RpcCallType q)
		{
			return q.Value;
		}
		
		/// <summary>
		/// Reads Value through the interface, so the source may be any
		/// ITypedef&lt;tagRpcCallType&gt; implementation. When q is null the result wraps
		/// default(tagRpcCallType), the same value a default RpcCallType holds.
		/// </summary>
		public static RpcCallType FromTypedef(PInvoker.Marshal.ITypedef<tagRpcCallType> q)
		{
			return new RpcCallType(((q == null) ? (default(tagRpcCallType)) : (q.Value)));
		}
		
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}
		
		/// <summary>
		/// The GetType comparisons are exact, so only an RpcCallType or a tagRpcCallType can be
		/// equal. The wrapper case uses == on the inner values and the raw case uses the inner
		/// Equals. Null short-circuits to false before GetType is called.
		/// </summary>
		public override bool Equals(object value)
		{
			return ((value != null) && (((value.GetType() == typeof(RpcCallType))  
						&& (this._value == ((RpcCallType)(value))._value))  
						|| ((value.GetType() == typeof(tagRpcCallType)) 
						&& this._value.Equals(value))));
		}
		
		public override string ToString()
		{
			return ((object)this._value).ToString();
		}
		
		/// <summary>
		/// Reports the TypeCode of the inner value, so code that switches on GetTypeCode sees the
		/// wrapper as the wrapped type.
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
		
		int System.IComparable.CompareTo(object value1)
		{
			return ((IComparable)(this._value)).CompareTo(((value1 is RpcCallType) ? ((object)(((RpcCallType)(value1))._value)) : value1));
		}
		
		/// <summary>
		/// These are static readonly copies of named tagRpcCallType values, initialized once with
		/// the type. Assigning one to an RpcCallType uses the implicit operator.
		/// </summary>
		public static readonly tagRpcCallType rctInvalid = tagRpcCallType.rctInvalid;
		
		public static readonly tagRpcCallType rctNormal = tagRpcCallType.rctNormal;
		
		public static readonly tagRpcCallType rctTraining = tagRpcCallType.rctTraining;
		
		public static readonly tagRpcCallType rctGuaranteed = tagRpcCallType.rctGuaranteed;
	}
}
