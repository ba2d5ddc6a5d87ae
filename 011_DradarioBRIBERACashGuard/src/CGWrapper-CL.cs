namespace Dradario.BRIBERA.CashGuard {
	#region SERVICE_LOAD_TYPE
	/// <summary>A typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_LOAD_TYPE.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
	public struct SERVICE_LOAD_TYPE : PInvoker.Marshal.ITypedef<_CM_SERVICE_LOAD_TYPE>, System.IConvertible, System.IComparable {
		/// <summary>Value of the typed value.</summary>
		private _CM_SERVICE_LOAD_TYPE _value;
		/// <summary>Returns the value of the typed value.</summary>
		/// <returns>The value of the typed value.</returns>
		public _CM_SERVICE_LOAD_TYPE Value { get {return this._value;} }
		#region _CM_SERVICE_LOAD_TYPE
		/// <summary>Initializes the SERVICE_LOAD_TYPE instance.</summary>
		/// <param name="value">The value to initialize the instance with.</param>
		public SERVICE_LOAD_TYPE(_CM_SERVICE_LOAD_TYPE value) {
			// The struct is laid out with a fixed size of four bytes and a single field. That lets
			// it stand in for the raw enumeration in native signatures without changing the memory
			// layout. Adding a field would break that size rule.
			this._value = value;
		}
		/// <summary>Promotes the value to a typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_LOAD_TYPE.</summary>
		/// <param name="q">The value to convert.</param>
		/// <returns>A typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_LOAD_TYPE.</returns>
		public static implicit operator SERVICE_LOAD_TYPE(_CM_SERVICE_LOAD_TYPE q) {
			// Implicit conversion lets the raw enumeration constants, including the static fields
			// below, be used wherever the wrapper is expected. No validation is applied.
			return new SERVICE_LOAD_TYPE(q);
		}
		/// <summary>Demotes the typed value to the inner value.</summary>
		/// <param name="q">The typed value to convert.</param>
		/// <returns>The value of the inner object.</returns>
		public static implicit operator _CM_SERVICE_LOAD_TYPE(SERVICE_LOAD_TYPE q) {
			// Implicit demotion means a wrapper can be passed to any code that expects the raw
			// enumeration. A default wrapper demotes to zero.
			return q.Value;
		}
		#endregion
		#region ITypedef
		/// <summary>Promotes the value of the PInvoker.Marshal.ITypedef interface to a typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_LOAD_TYPE.</summary>
		/// <param name="q">The PInvoker.Marshal.ITypedef.</param>
		/// <returns>The typed value.</returns>
		public static SERVICE_LOAD_TYPE FromTypedef(PInvoker.Marshal.ITypedef<_CM_SERVICE_LOAD_TYPE> q) {
			// Converting from the interface never throws on null. A null reference yields the
			// enumeration's default, which is the member whose value is zero, or an unnamed zero
			// if no member has that value. Callers therefore cannot tell a missing source from an
			// explicit zero.
			_CM_SERVICE_LOAD_TYPE value;
			// The null test is needed because reading Value from a null interface would raise
			// NullReferenceException. A boxed wrapper passed as the interface is unwrapped through
			// its Value property like any other implementation.
			if (null == q)
				value = default(_CM_SERVICE_LOAD_TYPE);
			else
				value = q.Value;
			return new SERVICE_LOAD_TYPE(value);
		}
		#endregion
		#region object
		/// <summary>Computes the hash-code of the value.</summary>
		/// <returns>A thirty two bit hashcode based on the value.</returns>
		public override int GetHashCode() {
			// The hash comes from the enumeration value. A wrapper and a raw value that Equals
			// treats as equal therefore hash alike, which keeps mixed keys in a hashed collection
			// consistent.
			return this._value.GetHashCode();
		}
		/// <summary>Determines if a value or type of reference equals the value.</summary>
		/// <param name="value">Compares equality to this value.</param>
		/// <returns>True if the value or type of reference is equal to the value.</returns>
		public override bool Equals(object value) {
			// Equality accepts two kinds of argument: another wrapper, compared by its inner
			// field, or a boxed raw enumeration value of the same type, compared through the
			// enumeration's own Equals. Any other type returns false, and so does null. This
			// includes a plain integer with the same numeric value. The test is one-directional: a
			// raw enumeration value's own Equals given a boxed wrapper returns false, because the
			// enumeration checks the exact runtime type.
			return null != value && (value.GetType() == typeof(SERVICE_LOAD_TYPE)
				? this._value == ((SERVICE_LOAD_TYPE)value)._value
					: (value.GetType() == typeof(_CM_SERVICE_LOAD_TYPE) && this._value.Equals(value)));
		}
		/// <summary>Converts the value to a string representation.</summary>
		/// <returns>The string representation of the value.</returns>
		public override string ToString() {
			// Gives the member name. A number with no named member prints as its decimal value.
			return this._value.ToString();
		}
		#endregion
		#region IConvertible
		/// <summary>Returns the type code for this instance.</summary>
		/// <returns>An enumerated constant System.TypeCode value that represents the type of the implementing class.</returns>
		System.TypeCode System.IConvertible.GetTypeCode() {
			// Returns the type code of the enumeration's underlying integer type, not Object. Code
			// that relies on Convert.ChangeType and similar helpers therefore treats the wrapper
			// as a plain number of that width.
			return ((System.IConvertible)this._value).GetTypeCode();
		}
		/// <summary>Converts the value of this instance to an equivalent Boolean value using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Boolean value equivalent to the value of this instance.</returns>
		bool System.IConvertible.ToBoolean(System.IFormatProvider value1) {
			// Any nonzero underlying value converts to true; zero converts to false.
			return ((System.IConvertible)this._value).ToBoolean(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent Unicode character using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Unicode character equivalent to the value of this instance.</returns>
		char System.IConvertible.ToChar(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToChar(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit signed integer equivalent to the value of this instance.</returns>
		sbyte System.IConvertible.ToSByte(System.IFormatProvider value1) {
			// Narrowing conversions such as this one raise OverflowException when the numeric
			// value does not fit the target type.
			return ((System.IConvertible)this._value).ToSByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit unsigned integer equivalent to the value of this instance.</returns>
		byte System.IConvertible.ToByte(System.IFormatProvider value1) {
			// Raises OverflowException for values below 0 or above 255.
			return ((System.IConvertible)this._value).ToByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit signed integer equivalent to the value of this instance.</returns>
		short System.IConvertible.ToInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit unsigned integer equivalent to the value of this instance.</returns>
		ushort System.IConvertible.ToUInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit signed integer equivalent to the value of this instance.</returns>
		int System.IConvertible.ToInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit unsigned integer equivalent to the value of this instance.</returns>
		uint System.IConvertible.ToUInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit signed integer equivalent to the value of this instance.</returns>
		long System.IConvertible.ToInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit unsigned integer equivalent to the value of this instance.</returns>
		ulong System.IConvertible.ToUInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent single-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A single-precision floating-point number equivalent to the value of this instance.</returns>
		float System.IConvertible.ToSingle(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToSingle(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent double-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A double-precision floating-point number equivalent to the value of this instance.</returns>
		double System.IConvertible.ToDouble(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDouble(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.Decimal number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.Decimal number equivalent to the value of this instance.</returns>
		decimal System.IConvertible.ToDecimal(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDecimal(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.DateTime using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.DateTime instance equivalent to the value of this instance.</returns>
		System.DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1) {
			// An enumeration has no date form, so this conversion raises InvalidCastException for
			// every value.
			return ((System.IConvertible)this._value).ToDateTime(value1);
		}
		/// <summary>Converts the value of this instance to its equivalent string representation using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A string instance equivalent to the value of this instance.</returns>
		string System.IConvertible.ToString(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToString(value1);
		}
		/// <summary>Converts the value of this instance to an System.Object of the specified System.Type that has an equivalent value, using the specified culture-specific formatting information.</summary>
		/// <param name="value1">The System.Type to which the value of this instance is converted.</param>
		/// <param name="value2">This parameter is ignored.</param>
		/// <returns>An System.Object instance of type conversionType whose value is equivalent to the value of this instance.</returns>
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2) {
			// The target type is handed on to the enumeration's own conversion, so the wrapper
			// type itself is not a recognised target.
			return ((System.IConvertible)this._value).ToType(value1, value2);
		}
		#endregion
		#region IComparable
		/// <summary>Compares the current instance with another object of the same type.</summary>
		/// <param name="value1">A object to compare with this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
		int System.IComparable.CompareTo(object value1) {
			// Ordering is delegated to the enumeration's CompareTo, which needs a boxed value of
			// the same enumeration type, so a boxed wrapper is unwrapped first. Null sorts
			// before this instance and returns a positive number. The order follows the underlying
			// numbers, not the member names.
			return ((System.IComparable)this._value).CompareTo(value1 is SERVICE_LOAD_TYPE ? (object)((SERVICE_LOAD_TYPE)value1)._value : value1);
		}
		#endregion
		/// <summary>BootLoad = A device driver started by the operating system loader. This value is valid only for driver services.</summary>
		public static readonly _CM_SERVICE_LOAD_TYPE BootLoad = _CM_SERVICE_LOAD_TYPE.BootLoad;
		/// <summary>SystemLoad = A device driver started by the IoInitSystem function. This value is valid only for driver services.</summary>
		public static readonly _CM_SERVICE_LOAD_TYPE SystemLoad = _CM_SERVICE_LOAD_TYPE.SystemLoad;
		/// <summary>AutoLoad = A service started automatically by the service control manager during system startup.</summary>
		public static readonly _CM_SERVICE_LOAD_TYPE AutoLoad = _CM_SERVICE_LOAD_TYPE.AutoLoad;
		/// <summary>DemandLoad = A service started by the service control manager when a process calls the StartService function.</summary>
		public static readonly _CM_SERVICE_LOAD_TYPE DemandLoad = _CM_SERVICE_LOAD_TYPE.DemandLoad;
		/// <summary>DisableLoad = A service that cannot be started. Attempts to start the service result in the error code ERROR_SERVICE_DISABLED.</summary>
		public static readonly _CM_SERVICE_LOAD_TYPE DisableLoad = _CM_SERVICE_LOAD_TYPE.DisableLoad;
	}
	#endregion
	#region SERVICE_ERROR_TYPE
	/// <summary>A typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_ERROR_TYPE.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
	public struct SERVICE_ERROR_TYPE : PInvoker.Marshal.ITypedef<_CM_ERROR_CONTROL_TYPE>, System.IConvertible, System.IComparable {
		/// <summary>Value of the typed value.</summary>
		private _CM_ERROR_CONTROL_TYPE _value;
		/// <summary>Returns the value of the typed value.</summary>
		/// <returns>The value of the typed value.</returns>
		public _CM_ERROR_CONTROL_TYPE Value { get {return this._value;} }
		#region _CM_ERROR_CONTROL_TYPE
		/// <summary>Initializes the SERVICE_ERROR_TYPE instance.</summary>
		/// <param name="value">The value to initialize the instance with.</param>
		public SERVICE_ERROR_TYPE(_CM_ERROR_CONTROL_TYPE value) {
			// The single field must stay the only member holding data. The fixed four-byte layout
			// depends on it to keep the wrapper interchangeable with the enumeration across the
			// native boundary.
			this._value = value;
		}
		/// <summary>Promotes the value to a typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_ERROR_TYPE.</summary>
		/// <param name="q">The value to convert.</param>
		/// <returns>A typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_ERROR_TYPE.</returns>
		public static implicit operator SERVICE_ERROR_TYPE(_CM_ERROR_CONTROL_TYPE q) {
			// Lets raw enumeration members, such as the static fields below, be assigned straight
			// to the wrapper. Values are not checked.
			return new SERVICE_ERROR_TYPE(q);
		}
		/// <summary>Demotes the typed value to the inner value.</summary>
		/// <param name="q">The typed value to convert.</param>
		/// <returns>The value of the inner object.</returns>
		public static implicit operator _CM_ERROR_CONTROL_TYPE(SERVICE_ERROR_TYPE q) {
			// A default wrapper demotes to numeric zero.
			return q.Value;
		}
		#endregion
		#region ITypedef
		/// <summary>Promotes the value of the PInvoker.Marshal.ITypedef interface to a typed value containing a #Dradario.BRIBERA.CashGuard.SERVICE_ERROR_TYPE.</summary>
		/// <param name="q">The PInvoker.Marshal.ITypedef.</param>
		/// <returns>The typed value.</returns>
		public static SERVICE_ERROR_TYPE FromTypedef(PInvoker.Marshal.ITypedef<_CM_ERROR_CONTROL_TYPE> q) {
			// A null interface maps to the default enumeration value, which is numeric zero,
			// instead of throwing. After conversion, a missing source and an explicit zero look
			// the same.
			_CM_ERROR_CONTROL_TYPE value;
			// Reading Value from a null reference would throw, so null is tested first and
			// replaced by the default.
			if (null == q)
				value = default(_CM_ERROR_CONTROL_TYPE);
			else
				value = q.Value;
			return new SERVICE_ERROR_TYPE(value);
		}
		#endregion
		#region object
		/// <summary>Computes the hash-code of the value.</summary>
		/// <returns>A thirty two bit hashcode based on the value.</returns>
		public override int GetHashCode() {
			// Uses the enumeration's hash, so a wrapper and an equal raw value fall into the same
			// bucket, matching what Equals accepts.
			return this._value.GetHashCode();
		}
		/// <summary>Determines if a value or type of reference equals the value.</summary>
		/// <param name="value">Compares equality to this value.</param>
		/// <returns>True if the value or type of reference is equal to the value.</returns>
		public override bool Equals(object value) {
			// Equality accepts another wrapper, compared by inner field, or a boxed raw
			// enumeration value of exactly the same type. Null and every other type, integers
			// included, return false. A raw enumeration value's own Equals, given a boxed wrapper,
			// still returns false, so the relation holds in one direction only.
			return null != value && (value.GetType() == typeof(SERVICE_ERROR_TYPE)
				? this._value == ((SERVICE_ERROR_TYPE)value)._value
					: (value.GetType() == typeof(_CM_ERROR_CONTROL_TYPE) && this._value.Equals(value)));
		}
		/// <summary>Converts the value to a string representation.</summary>
		/// <returns>The string representation of the value.</returns>
		public override string ToString() {
			// Gives the member name, or the decimal number when the value has no named member.
			return this._value.ToString();
		}
		#endregion
		#region IConvertible
		/// <summary>Returns the type code for this instance.</summary>
		/// <returns>An enumerated constant System.TypeCode value that represents the type of the implementing class.</returns>
		System.TypeCode System.IConvertible.GetTypeCode() {
			// Reports the underlying integer type code, so conversion helpers handle the wrapper
			// like its numeric value rather than as an object.
			return ((System.IConvertible)this._value).GetTypeCode();
		}
		/// <summary>Converts the value of this instance to an equivalent Boolean value using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Boolean value equivalent to the value of this instance.</returns>
		bool System.IConvertible.ToBoolean(System.IFormatProvider value1) {
			// Nonzero converts to true and zero to false.
			return ((System.IConvertible)this._value).ToBoolean(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent Unicode character using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Unicode character equivalent to the value of this instance.</returns>
		char System.IConvertible.ToChar(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToChar(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit signed integer equivalent to the value of this instance.</returns>
		sbyte System.IConvertible.ToSByte(System.IFormatProvider value1) {
			// Raises OverflowException when the value is outside the signed byte range of -128 to
			// 127.
			return ((System.IConvertible)this._value).ToSByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit unsigned integer equivalent to the value of this instance.</returns>
		byte System.IConvertible.ToByte(System.IFormatProvider value1) {
			// Raises OverflowException for values below 0 or above 255.
			return ((System.IConvertible)this._value).ToByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit signed integer equivalent to the value of this instance.</returns>
		short System.IConvertible.ToInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit unsigned integer equivalent to the value of this instance.</returns>
		ushort System.IConvertible.ToUInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit signed integer equivalent to the value of this instance.</returns>
		int System.IConvertible.ToInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit unsigned integer equivalent to the value of this instance.</returns>
		uint System.IConvertible.ToUInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit signed integer equivalent to the value of this instance.</returns>
		long System.IConvertible.ToInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit unsigned integer equivalent to the value of this instance.</returns>
		ulong System.IConvertible.ToUInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent single-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A single-precision floating-point number equivalent to the value of this instance.</returns>
		float System.IConvertible.ToSingle(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToSingle(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent double-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A double-precision floating-point number equivalent to the value of this instance.</returns>
		double System.IConvertible.ToDouble(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDouble(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.Decimal number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.Decimal number equivalent to the value of this instance.</returns>
		decimal System.IConvertible.ToDecimal(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDecimal(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.DateTime using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.DateTime instance equivalent to the value of this instance.</returns>
		System.DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1) {
			// Always raises InvalidCastException, because enumeration values do not convert to
			// dates.
			return ((System.IConvertible)this._value).ToDateTime(value1);
		}
		/// <summary>Converts the value of this instance to its equivalent string representation using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A string instance equivalent to the value of this instance.</returns>
		string System.IConvertible.ToString(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToString(value1);
		}
		/// <summary>Converts the value of this instance to an System.Object of the specified System.Type that has an equivalent value, using the specified culture-specific formatting information.</summary>
		/// <param name="value1">The System.Type to which the value of this instance is converted.</param>
		/// <param name="value2">This parameter is ignored.</param>
		/// <returns>An System.Object instance of type conversionType whose value is equivalent to the value of this instance.</returns>
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2) {
			// The target type is passed to the enumeration's conversion; asking for the wrapper
			// type is not handled here.
			return ((System.IConvertible)this._value).ToType(value1, value2);
		}
		#endregion
		#region IComparable
		/// <summary>Compares the current instance with another object of the same type.</summary>
		/// <param name="value1">A object to compare with this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
		int System.IComparable.CompareTo(object value1) {
			// Delegates to the enumeration's CompareTo, which accepts only a boxed value of the
			// same enumeration type, so a boxed wrapper is unwrapped first. Null yields a positive
			// result. The ordering is numeric.
			return ((System.IComparable)this._value).CompareTo(value1 is SERVICE_ERROR_TYPE ? (object)((SERVICE_ERROR_TYPE)value1)._value : value1);
		}
		#endregion
		/// <summary>IgnoreError = The startup program logs the error but continues the startup operation.</summary>
		public static readonly _CM_ERROR_CONTROL_TYPE IgnoreError = _CM_ERROR_CONTROL_TYPE.IgnoreError;
		/// <summary>NormalError = The startup program logs the error and puts up a pop-up message box error dialog if it fails with an ERROR_SUCCESS error code on a startup attempt (that is, the service is started from the last known good configuration).</summary>
		public static readonly _CM_ERROR_CONTROL_TYPE NormalError = _CM_ERROR_CONTROL_TYPE.NormalError;
		/// <summary>SevereError = The startup program logs the error. If it was started with the last known good configuration, the startup operation continues. If the startup operation fails with the last known good configuration, the system is restarted with the last known good configuration. If the system is already using the last known good configuration, the startup operation continues anyway.</summary>
		public static readonly _CM_ERROR_CONTROL_TYPE SevereError = _CM_ERROR_CONTROL_TYPE.SevereError;
		/// <summary>CriticalError = The startup program logs the error, if possible. If the service was started with the last known good configuration, a system shutdown is also started. If the service was started with a configuration that is not the last known good configuration, the system is restarted with the last known good configuration.</summary>
		public static readonly _CM_ERROR_CONTROL_TYPE CriticalError = _CM_ERROR_CONTROL_TYPE.CriticalError;
	}
	#endregion
	#region TAPE_DRIVE_PROBLEM_TYPE
	/// <summary>A typed value containing a #Dradario.BRIBERA.CashGuard.TAPE_DRIVE_PROBLEM_TYPE.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
	public struct TAPE_DRIVE_PROBLEM_TYPE : PInvoker.Marshal.ITypedef<_TAPE_DRIVE_PROBLEM_TYPE>, System.IConvertible, System.IComparable {
		/// <summary>Value of the typed value.</summary>
		private _TAPE_DRIVE_PROBLEM_TYPE _value;
		/// <summary>Returns the value of the typed value.</summary>
		/// <returns>The value of the typed value.</returns>
		public _TAPE_DRIVE_PROBLEM_TYPE Value { get {return this._value;} }
		#region _TAPE_DRIVE_PROBLEM_TYPE
		/// <summary>Initializes the TAPE_DRIVE_PROBLEM_TYPE instance.</summary>
		/// <param name="value">The value to initialize the instance with.</param>
		public TAPE_DRIVE_PROBLEM_TYPE(_TAPE_DRIVE_PROBLEM_TYPE value) {
			// The wrapper keeps exactly one enumeration field, because its fixed four-byte layout
			// must match the raw value passed to native code. Any value is accepted, including
			// numbers that have no named member.
			this._value = value;
		}
		/// <summary>Promotes the value to a typed value containing a #Dradario.BRIBERA.CashGuard.TAPE_DRIVE_PROBLEM_TYPE.</summary>
		/// <param name="q">The value to convert.</param>
		/// <returns>A typed value containing a #Dradario.BRIBERA.CashGuard.TAPE_DRIVE_PROBLEM_TYPE.</returns>
		public static implicit operator TAPE_DRIVE_PROBLEM_TYPE(_TAPE_DRIVE_PROBLEM_TYPE q) {
			// Raw enumeration members, such as the static fields typed as the enumeration, convert
			// implicitly into the wrapper. Values are not checked.
			return new TAPE_DRIVE_PROBLEM_TYPE(q);
		}
		/// <summary>Demotes the typed value to the inner value.</summary>
		/// <param name="q">The typed value to convert.</param>
		/// <returns>The value of the inner object.</returns>
		public static implicit operator _TAPE_DRIVE_PROBLEM_TYPE(TAPE_DRIVE_PROBLEM_TYPE q) {
			// Demotion is lossless; a default wrapper gives zero.
			return q.Value;
		}
		#endregion
		#region ITypedef
		/// <summary>Promotes the value of the PInvoker.Marshal.ITypedef interface to a typed value containing a #Dradario.BRIBERA.CashGuard.TAPE_DRIVE_PROBLEM_TYPE.</summary>
		/// <param name="q">The PInvoker.Marshal.ITypedef.</param>
		/// <returns>The typed value.</returns>
		public static TAPE_DRIVE_PROBLEM_TYPE FromTypedef(PInvoker.Marshal.ITypedef<_TAPE_DRIVE_PROBLEM_TYPE> q) {
			// A null interface maps to numeric zero through default, so this conversion never
			// fails on null input. The result cannot show whether the source was absent.
			_TAPE_DRIVE_PROBLEM_TYPE value;
			// This guard stops NullReferenceException when the interface reference is missing; the
			// fallback is the zero value of the enumeration.
			if (null == q)
				value = default(_TAPE_DRIVE_PROBLEM_TYPE);
			else
				value = q.Value;
			return new TAPE_DRIVE_PROBLEM_TYPE(value);
		}
		#endregion
		#region object
		/// <summary>Computes the hash-code of the value.</summary>
		/// <returns>A thirty two bit hashcode based on the value.</returns>
		public override int GetHashCode() {
			// Hashes like the raw enumeration value, matching Equals, which treats the two as
			// equal.
			return this._value.GetHashCode();
		}
		/// <summary>Determines if a value or type of reference equals the value.</summary>
		/// <param name="value">Compares equality to this value.</param>
		/// <returns>True if the value or type of reference is equal to the value.</returns>
		public override bool Equals(object value) {
			// Equality accepts a wrapper or a boxed raw enumeration value of exactly the same
			// type. Null and any other type, including a boxed integer of equal value, give false.
			// The enumeration's own Equals does not recognise the wrapper, so swapping the
			// operands can change the result.
			return null != value && (value.GetType() == typeof(TAPE_DRIVE_PROBLEM_TYPE)
				? this._value == ((TAPE_DRIVE_PROBLEM_TYPE)value)._value
					: (value.GetType() == typeof(_TAPE_DRIVE_PROBLEM_TYPE) && this._value.Equals(value)));
		}
		/// <summary>Converts the value to a string representation.</summary>
		/// <returns>The string representation of the value.</returns>
		public override string ToString() {
			// Gives the member name, or digits for an undefined value.
			return this._value.ToString();
		}
		#endregion
		#region IConvertible
		/// <summary>Returns the type code for this instance.</summary>
		/// <returns>An enumerated constant System.TypeCode value that represents the type of the implementing class.</returns>
		System.TypeCode System.IConvertible.GetTypeCode() {
			// Reports the underlying integer type code. Generic conversion code therefore sees a
			// number, not the wrapper type.
			return ((System.IConvertible)this._value).GetTypeCode();
		}
		/// <summary>Converts the value of this instance to an equivalent Boolean value using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Boolean value equivalent to the value of this instance.</returns>
		bool System.IConvertible.ToBoolean(System.IFormatProvider value1) {
			// Nonzero converts to true and zero to false.
			return ((System.IConvertible)this._value).ToBoolean(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent Unicode character using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Unicode character equivalent to the value of this instance.</returns>
		char System.IConvertible.ToChar(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToChar(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit signed integer equivalent to the value of this instance.</returns>
		sbyte System.IConvertible.ToSByte(System.IFormatProvider value1) {
			// Raises OverflowException when the value does not fit in a signed byte.
			return ((System.IConvertible)this._value).ToSByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit unsigned integer equivalent to the value of this instance.</returns>
		byte System.IConvertible.ToByte(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit signed integer equivalent to the value of this instance.</returns>
		short System.IConvertible.ToInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit unsigned integer equivalent to the value of this instance.</returns>
		ushort System.IConvertible.ToUInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit signed integer equivalent to the value of this instance.</returns>
		int System.IConvertible.ToInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit unsigned integer equivalent to the value of this instance.</returns>
		uint System.IConvertible.ToUInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit signed integer equivalent to the value of this instance.</returns>
		long System.IConvertible.ToInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit unsigned integer equivalent to the value of this instance.</returns>
		ulong System.IConvertible.ToUInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent single-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A single-precision floating-point number equivalent to the value of this instance.</returns>
		float System.IConvertible.ToSingle(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToSingle(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent double-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A double-precision floating-point number equivalent to the value of this instance.</returns>
		double System.IConvertible.ToDouble(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDouble(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.Decimal number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.Decimal number equivalent to the value of this instance.</returns>
		decimal System.IConvertible.ToDecimal(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDecimal(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.DateTime using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.DateTime instance equivalent to the value of this instance.</returns>
		System.DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1) {
			// Always raises InvalidCastException, because enumeration values do not convert to
			// dates.
			return ((System.IConvertible)this._value).ToDateTime(value1);
		}
		/// <summary>Converts the value of this instance to its equivalent string representation using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A string instance equivalent to the value of this instance.</returns>
		string System.IConvertible.ToString(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToString(value1);
		}
		/// <summary>Converts the value of this instance to an System.Object of the specified System.Type that has an equivalent value, using the specified culture-specific formatting information.</summary>
		/// <param name="value1">The System.Type to which the value of this instance is converted.</param>
		/// <param name="value2">This parameter is ignored.</param>
		/// <returns>An System.Object instance of type conversionType whose value is equivalent to the value of this instance.</returns>
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2) {
			// The target type is passed to the enumeration's conversion; asking for the wrapper
			// type is not handled here.
			return ((System.IConvertible)this._value).ToType(value1, value2);
		}
		#endregion
		#region IComparable
		/// <summary>Compares the current instance with another object of the same type.</summary>
		/// <param name="value1">A object to compare with this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
		int System.IComparable.CompareTo(object value1) {
			// The comparison runs on the raw enumeration and requires the argument to be a boxed
			// value of that enumeration, so a boxed wrapper is unwrapped first, and null
			// returns a positive number. Order follows the numeric values, so reordering members
			// does not change it, but renumbering them does.
			return ((System.IComparable)this._value).CompareTo(value1 is TAPE_DRIVE_PROBLEM_TYPE ? (object)((TAPE_DRIVE_PROBLEM_TYPE)value1)._value : value1);
		}
		#endregion
		/// <summary>TapeDriveProblemNone = There is no problem with the device.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveProblemNone = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveProblemNone;
		/// <summary>TapeDriveReadWriteWarning = The device detected a nonfatal error when either reading from or writing to the media.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveReadWriteWarning = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveReadWriteWarning;
		/// <summary>TapeDriveReadWriteError = The device detected a fatal error when either reading from or writing to the media.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveReadWriteError = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveReadWriteError;
		/// <summary>TapeDriveReadWarning = The device detected a nonfatal error when reading from the media.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveReadWarning = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveReadWarning;
		/// <summary>TapeDriveWriteWarning = The device detected a nonfatal error when writing to the media.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveWriteWarning = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveWriteWarning;
		/// <summary>TapeDriveReadError = The device detected a fatal error when reading from the media.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveReadError = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveReadError;
		/// <summary>TapeDriveWriteError = The device detected a fatal error when writing to the media.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveWriteError = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveWriteError;
		/// <summary>TapeDriveHardwareError = The device detected a hardware error, excluding a read, write, or scsi interface problem.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveHardwareError = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveHardwareError;
		/// <summary>TapeDriveUnsupportedMedia = The inserted media is not supported by the device.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveUnsupportedMedia = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveUnsupportedMedia;
		/// <summary>TapeDriveScsiConnectionError = A fatal error occurred in the scsi interface.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveScsiConnectionError = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveScsiConnectionError;
		/// <summary>TapeDriveTimetoClean = A nonfatal error occurred and the device should be cleaned when the device is idle.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveTimetoClean = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveTimetoClean;
		/// <summary>TapeDriveCleanDriveNow = The drive should be cleaned as soon as possible.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveCleanDriveNow = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveCleanDriveNow;
		/// <summary>TapeDriveMediaLifeExpired = The media in the device has reached its expected life time and should be replaced.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveMediaLifeExpired = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveMediaLifeExpired;
		/// <summary>TapeDriveSnappedTape = The media in the device has been damaged and cannot be recovered.</summary>
		public static readonly _TAPE_DRIVE_PROBLEM_TYPE TapeDriveSnappedTape = _TAPE_DRIVE_PROBLEM_TYPE.TapeDriveSnappedTape;
	}
	#endregion
	#region TRANSACTION_OUTCOME
	/// <summary>A typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_OUTCOME.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
	public struct TRANSACTION_OUTCOME : PInvoker.Marshal.ITypedef<_TRANSACTION_OUTCOME>, System.IConvertible, System.IComparable {
		/// <summary>Value of the typed value.</summary>
		private _TRANSACTION_OUTCOME _value;
		/// <summary>Returns the value of the typed value.</summary>
		/// <returns>The value of the typed value.</returns>
		public _TRANSACTION_OUTCOME Value { get {return this._value;} }
		#region _TRANSACTION_OUTCOME
		/// <summary>Initializes the TRANSACTION_OUTCOME instance.</summary>
		/// <param name="value">The value to initialize the instance with.</param>
		public TRANSACTION_OUTCOME(_TRANSACTION_OUTCOME value) {
			// The only field must stay the enumeration alone, so that the four-byte layout matches
			// the native value. No range check is made, so undefined numbers pass through
			// unchanged.
			this._value = value;
		}
		/// <summary>Promotes the value to a typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_OUTCOME.</summary>
		/// <param name="q">The value to convert.</param>
		/// <returns>A typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_OUTCOME.</returns>
		public static implicit operator TRANSACTION_OUTCOME(_TRANSACTION_OUTCOME q) {
			// Allows the static members below, which are raw enumeration values, to be used as
			// wrappers.
			return new TRANSACTION_OUTCOME(q);
		}
		/// <summary>Demotes the typed value to the inner value.</summary>
		/// <param name="q">The typed value to convert.</param>
		/// <returns>The value of the inner object.</returns>
		public static implicit operator _TRANSACTION_OUTCOME(TRANSACTION_OUTCOME q) {
			// Lossless; a default wrapper yields zero.
			return q.Value;
		}
		#endregion
		#region ITypedef
		/// <summary>Promotes the value of the PInvoker.Marshal.ITypedef interface to a typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_OUTCOME.</summary>
		/// <param name="q">The PInvoker.Marshal.ITypedef.</param>
		/// <returns>The typed value.</returns>
		public static TRANSACTION_OUTCOME FromTypedef(PInvoker.Marshal.ITypedef<_TRANSACTION_OUTCOME> q) {
			// A null interface becomes the default enumeration value, numeric zero, instead of an
			// exception. Any member defined as zero is therefore also what a missing source turns
			// into.
			_TRANSACTION_OUTCOME value;
			// Null is checked before Value is read, because reading the property through a null
			// reference would throw.
			if (null == q)
				value = default(_TRANSACTION_OUTCOME);
			else
				value = q.Value;
			return new TRANSACTION_OUTCOME(value);
		}
		#endregion
		#region object
		/// <summary>Computes the hash-code of the value.</summary>
		/// <returns>A thirty two bit hashcode based on the value.</returns>
		public override int GetHashCode() {
			// Hashes like the raw value, as Equals requires.
			return this._value.GetHashCode();
		}
		/// <summary>Determines if a value or type of reference equals the value.</summary>
		/// <param name="value">Compares equality to this value.</param>
		/// <returns>True if the value or type of reference is equal to the value.</returns>
		public override bool Equals(object value) {
			// Equality accepts a wrapper or a boxed raw enumeration value of exactly this type.
			// Anything else gives false, and so does null. Because the enumeration's Equals
			// rejects the wrapper type, comparing from the raw side gives a different answer.
			return null != value && (value.GetType() == typeof(TRANSACTION_OUTCOME)
				? this._value == ((TRANSACTION_OUTCOME)value)._value
					: (value.GetType() == typeof(_TRANSACTION_OUTCOME) && this._value.Equals(value)));
		}
		/// <summary>Converts the value to a string representation.</summary>
		/// <returns>The string representation of the value.</returns>
		public override string ToString() {
			// Gives the member name, or digits for an undefined value.
			return this._value.ToString();
		}
		#endregion
		#region IConvertible
		/// <summary>Returns the type code for this instance.</summary>
		/// <returns>An enumerated constant System.TypeCode value that represents the type of the implementing class.</returns>
		System.TypeCode System.IConvertible.GetTypeCode() {
			// Reports the underlying integer type code, so generic conversion treats the wrapper
			// as its number.
			return ((System.IConvertible)this._value).GetTypeCode();
		}
		/// <summary>Converts the value of this instance to an equivalent Boolean value using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Boolean value equivalent to the value of this instance.</returns>
		bool System.IConvertible.ToBoolean(System.IFormatProvider value1) {
			// Nonzero converts to true and zero to false.
			return ((System.IConvertible)this._value).ToBoolean(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent Unicode character using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Unicode character equivalent to the value of this instance.</returns>
		char System.IConvertible.ToChar(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToChar(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit signed integer equivalent to the value of this instance.</returns>
		sbyte System.IConvertible.ToSByte(System.IFormatProvider value1) {
			// Raises OverflowException when the value does not fit in a signed byte.
			return ((System.IConvertible)this._value).ToSByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit unsigned integer equivalent to the value of this instance.</returns>
		byte System.IConvertible.ToByte(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit signed integer equivalent to the value of this instance.</returns>
		short System.IConvertible.ToInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit unsigned integer equivalent to the value of this instance.</returns>
		ushort System.IConvertible.ToUInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit signed integer equivalent to the value of this instance.</returns>
		int System.IConvertible.ToInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit unsigned integer equivalent to the value of this instance.</returns>
		uint System.IConvertible.ToUInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit signed integer equivalent to the value of this instance.</returns>
		long System.IConvertible.ToInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit unsigned integer equivalent to the value of this instance.</returns>
		ulong System.IConvertible.ToUInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent single-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A single-precision floating-point number equivalent to the value of this instance.</returns>
		float System.IConvertible.ToSingle(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToSingle(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent double-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A double-precision floating-point number equivalent to the value of this instance.</returns>
		double System.IConvertible.ToDouble(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDouble(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.Decimal number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.Decimal number equivalent to the value of this instance.</returns>
		decimal System.IConvertible.ToDecimal(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDecimal(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.DateTime using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.DateTime instance equivalent to the value of this instance.</returns>
		System.DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1) {
			// Always raises InvalidCastException, because enumeration values do not convert to
			// dates.
			return ((System.IConvertible)this._value).ToDateTime(value1);
		}
		/// <summary>Converts the value of this instance to its equivalent string representation using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A string instance equivalent to the value of this instance.</returns>
		string System.IConvertible.ToString(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToString(value1);
		}
		/// <summary>Converts the value of this instance to an System.Object of the specified System.Type that has an equivalent value, using the specified culture-specific formatting information.</summary>
		/// <param name="value1">The System.Type to which the value of this instance is converted.</param>
		/// <param name="value2">This parameter is ignored.</param>
		/// <returns>An System.Object instance of type conversionType whose value is equivalent to the value of this instance.</returns>
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2) {
			// The target type is passed to the enumeration's conversion; asking for the wrapper
			// type is not handled here.
			return ((System.IConvertible)this._value).ToType(value1, value2);
		}
		#endregion
		#region IComparable
		/// <summary>Compares the current instance with another object of the same type.</summary>
		/// <param name="value1">A object to compare with this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
		int System.IComparable.CompareTo(object value1) {
			// Compares numerically through the raw enumeration. A boxed wrapper is unwrapped to
			// that enumeration first. Null returns a positive number.
			return ((System.IComparable)this._value).CompareTo(value1 is TRANSACTION_OUTCOME ? (object)((TRANSACTION_OUTCOME)value1)._value : value1);
		}
		#endregion
		/// <summary>TransactionOutcomeUndetermined = Outcome is still undetermined.</summary>
		public static readonly _TRANSACTION_OUTCOME TransactionOutcomeUndetermined = _TRANSACTION_OUTCOME.TransactionOutcomeUndetermined;
		/// <summary>TransactionOutcomeCommitted = Transaction was committed.</summary>
		public static readonly _TRANSACTION_OUTCOME TransactionOutcomeCommitted = _TRANSACTION_OUTCOME.TransactionOutcomeCommitted;
		/// <summary>TransactionOutcomeAborted = Transaction was aborted.</summary>
		public static readonly _TRANSACTION_OUTCOME TransactionOutcomeAborted = _TRANSACTION_OUTCOME.TransactionOutcomeAborted;
	}
	#endregion
	#region TRANSACTION_STATE
	/// <summary>A typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_STATE.</summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
	public struct TRANSACTION_STATE : PInvoker.Marshal.ITypedef<_TRANSACTION_STATE>, System.IConvertible, System.IComparable {
		/// <summary>Value of the typed value.</summary>
		private _TRANSACTION_STATE _value;
		/// <summary>Returns the value of the typed value.</summary>
		/// <returns>The value of the typed value.</returns>
		public _TRANSACTION_STATE Value { get {return this._value;} }
		#region _TRANSACTION_STATE
		/// <summary>Initializes the TRANSACTION_STATE instance.</summary>
		/// <param name="value">The value to initialize the instance with.</param>
		public TRANSACTION_STATE(_TRANSACTION_STATE value) {
			// The enumeration must remain the sole field to keep the fixed four-byte native
			// layout. Values outside the named members are stored without any check.
			this._value = value;
		}
		/// <summary>Promotes the value to a typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_STATE.</summary>
		/// <param name="q">The value to convert.</param>
		/// <returns>A typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_STATE.</returns>
		public static implicit operator TRANSACTION_STATE(_TRANSACTION_STATE q) {
			// Allows the static members below, which are raw enumeration values, to be used as
			// wrappers.
			return new TRANSACTION_STATE(q);
		}
		/// <summary>Demotes the typed value to the inner value.</summary>
		/// <param name="q">The typed value to convert.</param>
		/// <returns>The value of the inner object.</returns>
		public static implicit operator _TRANSACTION_STATE(TRANSACTION_STATE q) {
			// Lossless; a default wrapper yields zero.
			return q.Value;
		}
		#endregion
		#region ITypedef
		/// <summary>Promotes the value of the PInvoker.Marshal.ITypedef interface to a typed value containing a #Dradario.BRIBERA.CashGuard.TRANSACTION_STATE.</summary>
		/// <param name="q">The PInvoker.Marshal.ITypedef.</param>
		/// <returns>The typed value.</returns>
		public static TRANSACTION_STATE FromTypedef(PInvoker.Marshal.ITypedef<_TRANSACTION_STATE> q) {
			// A null interface becomes the zero value of the enumeration. Whichever member is
			// defined as zero is also the result for a missing source.
			_TRANSACTION_STATE value;
			// The guard stops a NullReferenceException when no interface instance is supplied.
			if (null == q)
				value = default(_TRANSACTION_STATE);
			else
				value = q.Value;
			return new TRANSACTION_STATE(value);
		}
		#endregion
		#region object
		/// <summary>Computes the hash-code of the value.</summary>
		/// <returns>A thirty two bit hashcode based on the value.</returns>
		public override int GetHashCode() {
			// Hashes like the raw value, as Equals requires.
			return this._value.GetHashCode();
		}
		/// <summary>Determines if a value or type of reference equals the value.</summary>
		/// <param name="value">Compares equality to this value.</param>
		/// <returns>True if the value or type of reference is equal to the value.</returns>
		public override bool Equals(object value) {
			// Equality accepts a wrapper or a boxed raw enumeration value of exactly this type.
			// Null and other types, including a boxed integer with the same number, return false.
			// The check does not work the other way round, because the enumeration's own Equals
			// rejects a boxed wrapper.
			return null != value && (value.GetType() == typeof(TRANSACTION_STATE)
				? this._value == ((TRANSACTION_STATE)value)._value
					: (value.GetType() == typeof(_TRANSACTION_STATE) && this._value.Equals(value)));
		}
		/// <summary>Converts the value to a string representation.</summary>
		/// <returns>The string representation of the value.</returns>
		public override string ToString() {
			// Gives the member name, or digits for an undefined value.
			return this._value.ToString();
		}
		#endregion
		#region IConvertible
		/// <summary>Returns the type code for this instance.</summary>
		/// <returns>An enumerated constant System.TypeCode value that represents the type of the implementing class.</returns>
		System.TypeCode System.IConvertible.GetTypeCode() {
			// Reports the underlying integer type code, so generic conversion treats the wrapper
			// as its number.
			return ((System.IConvertible)this._value).GetTypeCode();
		}
		/// <summary>Converts the value of this instance to an equivalent Boolean value using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Boolean value equivalent to the value of this instance.</returns>
		bool System.IConvertible.ToBoolean(System.IFormatProvider value1) {
			// Nonzero converts to true and zero to false.
			return ((System.IConvertible)this._value).ToBoolean(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent Unicode character using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A Unicode character equivalent to the value of this instance.</returns>
		char System.IConvertible.ToChar(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToChar(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit signed integer equivalent to the value of this instance.</returns>
		sbyte System.IConvertible.ToSByte(System.IFormatProvider value1) {
			// Raises OverflowException when the value does not fit in a signed byte.
			return ((System.IConvertible)this._value).ToSByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 8-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>An 8-bit unsigned integer equivalent to the value of this instance.</returns>
		byte System.IConvertible.ToByte(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToByte(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit signed integer equivalent to the value of this instance.</returns>
		short System.IConvertible.ToInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 16-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 16-bit unsigned integer equivalent to the value of this instance.</returns>
		ushort System.IConvertible.ToUInt16(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt16(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit signed integer equivalent to the value of this instance.</returns>
		int System.IConvertible.ToInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 32-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 32-bit unsigned integer equivalent to the value of this instance.</returns>
		uint System.IConvertible.ToUInt32(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt32(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit signed integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit signed integer equivalent to the value of this instance.</returns>
		long System.IConvertible.ToInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent 64-bit unsigned integer using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A 64-bit unsigned integer equivalent to the value of this instance.</returns>
		ulong System.IConvertible.ToUInt64(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToUInt64(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent single-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A single-precision floating-point number equivalent to the value of this instance.</returns>
		float System.IConvertible.ToSingle(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToSingle(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent double-precision floating-point number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A double-precision floating-point number equivalent to the value of this instance.</returns>
		double System.IConvertible.ToDouble(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDouble(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.Decimal number using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.Decimal number equivalent to the value of this instance.</returns>
		decimal System.IConvertible.ToDecimal(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToDecimal(value1);
		}
		/// <summary>Converts the value of this instance to an equivalent System.DateTime using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A System.DateTime instance equivalent to the value of this instance.</returns>
		System.DateTime System.IConvertible.ToDateTime(System.IFormatProvider value1) {
			// Always raises InvalidCastException, because enumeration values do not convert to
			// dates.
			return ((System.IConvertible)this._value).ToDateTime(value1);
		}
		/// <summary>Converts the value of this instance to its equivalent string representation using the specified culture-specific formatting information.</summary>
		/// <param name="value1">This parameter is ignored.</param>
		/// <returns>A string instance equivalent to the value of this instance.</returns>
		string System.IConvertible.ToString(System.IFormatProvider value1) {
			return ((System.IConvertible)this._value).ToString(value1);
		}
		/// <summary>Converts the value of this instance to an System.Object of the specified System.Type that has an equivalent value, using the specified culture-specific formatting information.</summary>
		/// <param name="value1">The System.Type to which the value of this instance is converted.</param>
		/// <param name="value2">This parameter is ignored.</param>
		/// <returns>An System.Object instance of type conversionType whose value is equivalent to the value of this instance.</returns>
		object System.IConvertible.ToType(System.Type value1, System.IFormatProvider value2) {
			// The target type is passed to the enumeration's conversion; asking for the wrapper
			// type is not handled here.
			return ((System.IConvertible)this._value).ToType(value1, value2);
		}
		#endregion
		#region IComparable
		/// <summary>Compares the current instance with another object of the same type.</summary>
		/// <param name="value1">A object to compare with this instance.</param>
		/// <returns>A 32-bit signed integer that indicates the relative order of the objects being compared.</returns>
		int System.IComparable.CompareTo(object value1) {
			// Compares numerically through the raw enumeration. A boxed wrapper is unwrapped to
			// that enumeration first. Null returns a positive number.
			return ((System.IComparable)this._value).CompareTo(value1 is TRANSACTION_STATE ? (object)((TRANSACTION_STATE)value1)._value : value1);
		}
		#endregion
		/// <summary>TransactionStateNormal = Normal transaction state.</summary>
		public static readonly _TRANSACTION_STATE TransactionStateNormal = _TRANSACTION_STATE.TransactionStateNormal;
		/// <summary>TransactionStateIndoubt = In doubt transaction state.</summary>
		public static readonly _TRANSACTION_STATE TransactionStateIndoubt = _TRANSACTION_STATE.TransactionStateIndoubt;
		/// <summary>TransactionStateCommittedNotify = Transaction committed notify.</summary>
		public static readonly _TRANSACTION_STATE TransactionStateCommittedNotify = _TRANSACTION_STATE.TransactionStateCommittedNotify;
	}
	#endregion
}
