using PInvoker.Marshal;
using System;
using System.Runtime.InteropServices;

namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>Representation of tag ApplicationType</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    
    public struct ApplicationType : ITypedef<tagApplicationType>, IConvertible, IComparable
    {
		/// <summary>
		/// The only field, so the wrapper's four-byte layout is exactly the layout of the wrapped
		/// enumeration value.
		/// </summary>
		private tagApplicationType _value;
		
		public ApplicationType(tagApplicationType value) { _value = value; }
		
		public tagApplicationType Value { get { return _value; } }
		
		public static implicit operator ApplicationType(tagApplicationType q) { return new ApplicationType(q); }
		
		public static implicit operator tagApplicationType(ApplicationType q) { return q.Value; }
		
		/// <summary>
		/// A null typedef yields the default enumeration value, the one whose underlying number is
		/// zero, rather than throwing.
		/// </summary>
		public static ApplicationType FromTypedef(ITypedef<tagApplicationType> q) { return new ApplicationType(q==null ? new tagApplicationType() : q.Value ); }
        
        /// <summary>
        /// These fields are static, so they take no space in the four-byte marshalled layout.
        /// </summary>
        public static readonly tagApplicationType ServerApplication = tagApplicationType.ServerApplication;
        public static readonly tagApplicationType LibraryApplication = tagApplicationType.LibraryApplication;
        

		/// <summary>Returns the hash code of this typed data.</summary>
		/// <returns>A hash code for the current typed data.</returns>
		public override int GetHashCode()
		{
			return _value.GetHashCode();
		}

		/// <summary>Returns a value that indicates whether this instance is equal to a specified object</summary>
		/// <param name="value">Object to test for equality.</param>
		/// <returns>Boolean value indicating the equality test result.</returns>
		public override bool Equals(object value)
		{
			if (value == null) return false;
			// Equality holds against another ApplicationType or a boxed tagApplicationType only; a
			// plain integer with the same number compares unequal.
			return value.GetType()==typeof(ApplicationType) ? _value == ((ApplicationType)value)._value : value.GetType()==typeof(tagApplicationType) ? _value.Equals(value) : false;
		}

		/// <summary>Coverts the value of this instance to its equivalent string representation.</summary>
		/// <returns>The string representation of the current typed data instance.</returns>
		public override string ToString()
		{
			return _value.ToString();
		}
		#region IConvertible Members

		TypeCode IConvertible.GetTypeCode()
		{
			// Reports the type code of the enumeration's underlying integer type, so Convert
			// treats this wrapper like that number.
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

		short IConvertible.ToInt16(IFormatProvider value1)
		{
			return ((IConvertible)_value).ToInt16(value1);
		}

		ushort IConvertible.ToUInt16(IFormatProvider value1)
		{
			return ((IConvertible)_value).ToUInt16(value1);
		}

		int IConvertible.ToInt32(IFormatProvider value1)
		{
			return ((IConvertible)_value).ToInt32(value1);
		}

		uint IConvertible.ToUInt32(IFormatProvider value1)
		{
			return ((IConvertible)_value).ToUInt32(value1);
		}

		long IConvertible.ToInt64(IFormatProvider value1)
		{
			return ((IConvertible)_value).ToInt64(value1);
		}

		ulong IConvertible.ToUInt64(IFormatProvider value1)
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

		#endregion
		
	    #region IComparable Members

		int IComparable.CompareTo(object value1)
		{
			// Delegates to the enumeration, which accepts only a tagApplicationType, so a wrapper argument
			// is unwrapped first.
			return ((IComparable)_value).CompareTo(value1 is ApplicationType ? (object)((ApplicationType)value1)._value : value1);
		}

		#endregion

    }
}
