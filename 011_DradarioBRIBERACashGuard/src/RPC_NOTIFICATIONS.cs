/*
 * Holds a single _RPC_NOTIFICATIONS value as a 4-byte struct, and two implicit operators let it
 * move freely between the wrapper and the raw type. Every override and interface member delegates
 * to the stored value. The wrapper's own logic is limited to unwrapping its own type in Equals and
 * CompareTo and to the null case in FromTypedef. Three static fields expose named raw values.
 */
namespace Dradario.BRIBERA.CashGuard
{
	using System;
	using System.Runtime.InteropServices;
	
	[StructLayout(LayoutKind.Sequential, Size=4)]
	public struct RPC_NOTIFICATIONS : PInvoker.Marshal.ITypedef<_RPC_NOTIFICATIONS>, IConvertible, IComparable
	{
		/// <summary>
		/// This is the only state; default(RPC_NOTIFICATIONS) holds default(_RPC_NOTIFICATIONS).
		/// </summary>
		private _RPC_NOTIFICATIONS _value;
		
		public RPC_NOTIFICATIONS(_RPC_NOTIFICATIONS value)
		{
			this._value = value;
		}
		
		public _RPC_NOTIFICATIONS Value
		{
			get
			{
				return this._value;
			}
		}
		
		public static implicit operator RPC_NOTIFICATIONS(_RPC_NOTIFICATIONS q)
		{
			return new RPC_NOTIFICATIONS(q);
		}
		
		public static implicit operator _RPC_NOTIFICATIONS(RPC_NOTIFICATIONS q)
		{
			return q.Value;
		}
		
		public static RPC_NOTIFICATIONS FromTypedef(PInvoker.Marshal.ITypedef<_RPC_NOTIFICATIONS> q)
		{
			return new RPC_NOTIFICATIONS(((q == null) ? (default(_RPC_NOTIFICATIONS)) : (q.Value)));
		}
		
		/// <summary>
		/// Uses the inner value's hash. Two wrappers that Equals treats as equal through == on
		/// their inner values therefore hash alike, as long as the wrapped type keeps == and
		/// GetHashCode consistent.
		/// </summary>
		public override int GetHashCode()
		{
			return this._value.GetHashCode();
		}
		
		public override bool Equals(object value)
		{
			return ((value != null) && (((value.GetType() == typeof(RPC_NOTIFICATIONS))  
						&& (this._value == ((RPC_NOTIFICATIONS)(value))._value))  
						|| ((value.GetType() == typeof(_RPC_NOTIFICATIONS)) 
						&& this._value.Equals(value))));
		}
		
		public override string ToString()
		{
			return ((object)this._value).ToString();
		}
		
		/// <summary>
		/// These explicit implementations are reachable only through an IConvertible reference,
		/// such as the one Convert.ChangeType uses. Each boxes the inner value, casts it to
		/// IConvertible and forwards the provider unchanged. An unsupported conversion therefore
		/// throws from the wrapped type, and a type lacking IConvertible fails the cast with
		/// InvalidCastException.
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
			// A boxed wrapper is replaced by its inner value first, so comparing against a wrapper
			// or against a raw value gives the same result. Null and other types reach the wrapped
			// CompareTo as given.
			if (value1 is RPC_NOTIFICATIONS)
			{
				value1 = ((RPC_NOTIFICATIONS)(value1))._value;
			}
			return ((IComparable)(this._value)).CompareTo(value1);
		}
		
		public static readonly _RPC_NOTIFICATIONS RpcNotificationCallNone = _RPC_NOTIFICATIONS.RpcNotificationCallNone;
		
		public static readonly _RPC_NOTIFICATIONS RpcNotificationClientDisconnect = _RPC_NOTIFICATIONS.RpcNotificationClientDisconnect;
		
		public static readonly _RPC_NOTIFICATIONS RpcNotificationCallCancel = _RPC_NOTIFICATIONS.RpcNotificationCallCancel;
	}
}
