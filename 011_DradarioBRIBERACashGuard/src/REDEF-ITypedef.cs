/*
 * Wraps five interop enumerations in four-byte structs that convert implicitly to and from the raw
 * enumeration, so either form can be passed where the other is expected. Each wrapper holds one
 * enumeration field and exposes it through the Value property of ITypedef. Hashing, equality,
 * text, IConvertible and IComparable are all forwarded to that field, so a wrapper and its raw
 * value behave alike in conversions and sorting. FromTypedef turns any ITypedef of the same
 * enumeration into the concrete wrapper, and null yields the default value. Static readonly fields
 * repeat the enumeration members so callers can name values through the wrapper type.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    /// <summary>
    /// Sequential layout with Size = 4 fixes the marshalled size of this wrapper at four bytes, and
    /// the enumeration field is the only thing laid out in it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct RPC_HTTP_REDIRECTOR_STAGE : ITypedef<_RPC_HTTP_REDIRECTOR_STAGE>, IConvertible, IComparable
    {
        /// <summary>
        /// This is the only instance state. A default-constructed wrapper holds the enumeration
        /// value whose numeric form is zero, whether or not a member is named for it.
        /// </summary>
        _RPC_HTTP_REDIRECTOR_STAGE _value;
        /// <summary>
        /// Stores the argument as given without a range check, so a number cast to the enumeration
        /// that matches no member is kept unchanged.
        /// </summary>
        public RPC_HTTP_REDIRECTOR_STAGE(_RPC_HTTP_REDIRECTOR_STAGE value) { _value = value; }
        public _RPC_HTTP_REDIRECTOR_STAGE Value { get { return _value; } }
        /// <summary>
        /// With this operator, RPC_HTTP_REDIRECTOR_STAGE s =
        /// RPC_HTTP_REDIRECTOR_STAGE.RPCHTTP_RS_SESSION compiles: the static field has the raw
        /// enumeration type and is converted on assignment.
        /// </summary>
        public static implicit operator RPC_HTTP_REDIRECTOR_STAGE(_RPC_HTTP_REDIRECTOR_STAGE q) { return new RPC_HTTP_REDIRECTOR_STAGE(q); }
        /// <summary>
        /// A round trip through the two implicit operators returns exactly the stored value, so
        /// wrapping and unwrapping do not alter it.
        /// </summary>
        public static implicit operator _RPC_HTTP_REDIRECTOR_STAGE(RPC_HTTP_REDIRECTOR_STAGE q) { return q.Value; }
        /// <summary>
        /// Accepts any ITypedef of this enumeration, including a boxed wrapper or another type
        /// implementing the interface, and copies its Value. A null argument produces a wrapper
        /// holding the zero default instead of throwing.
        /// </summary>
        public static RPC_HTTP_REDIRECTOR_STAGE FromTypedef(ITypedef<_RPC_HTTP_REDIRECTOR_STAGE> q) { return new RPC_HTTP_REDIRECTOR_STAGE(q == null ? default(_RPC_HTTP_REDIRECTOR_STAGE) : q.Value); }
        /// <summary>
        /// Uses the enumeration's own hash, so a wrapper and the raw value it holds hash equally,
        /// which keeps hashing consistent with Equals accepting either form.
        /// </summary>
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// There are three cases. Null gives false. Another wrapper of this exact type compares
        /// stored values with ==. A boxed value of the exact enumeration type is compared through
        /// the enumeration's Equals. Anything else gives false, such as a boxed int with the same
        /// number or a different wrapper type.
        /// </summary>
        public override bool Equals(Object value) { return value != null && (value.GetType() == typeof(RPC_HTTP_REDIRECTOR_STAGE) ? _value == ((RPC_HTTP_REDIRECTOR_STAGE)value)._value : value.GetType() == typeof(_RPC_HTTP_REDIRECTOR_STAGE) && _value.Equals(value)); }
        /// <summary>
        /// Returns the enumeration's own text as Enum.ToString formats it, for example
        /// "RPCHTTP_RS_SESSION" when that member is stored.
        /// </summary>
        public override string ToString() { return _value.ToString(); }
        /// <summary>
        /// Each IConvertible member is implemented explicitly, so it is reached through an
        /// interface reference or the Convert class. Each one boxes the field to call the
        /// enumeration's IConvertible. GetTypeCode therefore reports the underlying integral type
        /// code, not Object.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() { return ((IConvertible)_value).GetTypeCode(); }
        Boolean IConvertible.ToBoolean(IFormatProvider value1) { return ((IConvertible)_value).ToBoolean(value1); }
        Char IConvertible.ToChar(IFormatProvider value1) { return ((IConvertible)_value).ToChar(value1); }
        SByte IConvertible.ToSByte(IFormatProvider value1) { return ((IConvertible)_value).ToSByte(value1); }
        Byte IConvertible.ToByte(IFormatProvider value1) { return ((IConvertible)_value).ToByte(value1); }
        Int16 IConvertible.ToInt16(IFormatProvider value1) { return ((IConvertible)_value).ToInt16(value1); }
        UInt16 IConvertible.ToUInt16(IFormatProvider value1) { return ((IConvertible)_value).ToUInt16(value1); }
        /// <summary>
        /// Convert.ToInt32(wrapper) arrives here and yields the numeric value of the stored member.
        /// If that value lies outside the target range, the conversion throws OverflowException.
        /// </summary>
        Int32 IConvertible.ToInt32(IFormatProvider value1) { return ((IConvertible)_value).ToInt32(value1); }
        UInt32 IConvertible.ToUInt32(IFormatProvider value1) { return ((IConvertible)_value).ToUInt32(value1); }
        Int64 IConvertible.ToInt64(IFormatProvider value1) { return ((IConvertible)_value).ToInt64(value1); }
        UInt64 IConvertible.ToUInt64(IFormatProvider value1) { return ((IConvertible)_value).ToUInt64(value1); }
        Single IConvertible.ToSingle(IFormatProvider value1) { return ((IConvertible)_value).ToSingle(value1); }
        Double IConvertible.ToDouble(IFormatProvider value1) { return ((IConvertible)_value).ToDouble(value1); }
        Decimal IConvertible.ToDecimal(IFormatProvider value1) { return ((IConvertible)_value).ToDecimal(value1); }
        /// <summary>
        /// An enumeration has no date form, so this forwarded call throws InvalidCastException just
        /// as the enumeration's own ToDateTime does.
        /// </summary>
        DateTime IConvertible.ToDateTime(IFormatProvider value1) { return ((IConvertible)_value).ToDateTime(value1); }
        String IConvertible.ToString(IFormatProvider value1) { return ((IConvertible)_value).ToString(value1); }
        /// <summary>
        /// Lets Convert.ChangeType(wrapper, typeof(long)) produce the member's numeric value; the
        /// target type and provider are passed through unchanged.
        /// </summary>
        Object IConvertible.ToType(Type value1, IFormatProvider value2) { return ((IConvertible)_value).ToType(value1, value2); }
        /// <summary>
        /// Forwards to the enumeration's CompareTo. A null argument compares as greater, and a
        /// boxed wrapper is unwrapped first; any other object that is not this exact enumeration
        /// type throws ArgumentException.
        /// </summary>
        Int32 IComparable.CompareTo(Object value1) { return ((IComparable)_value).CompareTo(value1 is RPC_HTTP_REDIRECTOR_STAGE ? (object)((RPC_HTTP_REDIRECTOR_STAGE)value1)._value : value1); }
        /// <summary>
        /// These are static readonly copies of the members, typed as the raw enumeration rather
        /// than the wrapper. Because they are fields and not constants, they cannot appear in case
        /// labels or attribute arguments; those need the enumeration members themselves.
        /// </summary>
        public static readonly _RPC_HTTP_REDIRECTOR_STAGE RPCHTTP_RS_REDIRECT = _RPC_HTTP_REDIRECTOR_STAGE.RPCHTTP_RS_REDIRECT;
        public static readonly _RPC_HTTP_REDIRECTOR_STAGE RPCHTTP_RS_ACCESS_1 = _RPC_HTTP_REDIRECTOR_STAGE.RPCHTTP_RS_ACCESS_1;
        public static readonly _RPC_HTTP_REDIRECTOR_STAGE RPCHTTP_RS_SESSION = _RPC_HTTP_REDIRECTOR_STAGE.RPCHTTP_RS_SESSION;
        public static readonly _RPC_HTTP_REDIRECTOR_STAGE RPCHTTP_RS_ACCESS_2 = _RPC_HTTP_REDIRECTOR_STAGE.RPCHTTP_RS_ACCESS_2;
        public static readonly _RPC_HTTP_REDIRECTOR_STAGE RPCHTTP_RS_INTERFACE = _RPC_HTTP_REDIRECTOR_STAGE.RPCHTTP_RS_INTERFACE;
    }
    /// <summary>
    /// Applies the same wrapper pattern to RpcProxyPerfCounters, pinned to four bytes in sequential
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct RpcPerfCounters : ITypedef<RpcProxyPerfCounters>, IConvertible, IComparable
    {
        /// <summary>
        /// Holds the counter identifier. A default RpcPerfCounters holds the zero value of
        /// RpcProxyPerfCounters.
        /// </summary>
        RpcProxyPerfCounters _value;
        /// <summary>
        /// Keeps whatever counter value is passed, including numbers outside the declared members.
        /// </summary>
        public RpcPerfCounters(RpcProxyPerfCounters value) { _value = value; }
        public RpcProxyPerfCounters Value { get { return _value; } }
        /// <summary>
        /// Lets a raw counter go wherever the wrapper is expected, for example RpcPerfCounters c =
        /// RpcProxyPerfCounters.RpcRequestsPerSecond.
        /// </summary>
        public static implicit operator RpcPerfCounters(RpcProxyPerfCounters q) { return new RpcPerfCounters(q); }
        public static implicit operator RpcProxyPerfCounters(RpcPerfCounters q) { return q.Value; }
        /// <summary>
        /// Copies Value from any ITypedef of the counter enumeration. Null maps to the zero counter
        /// value instead of an exception.
        /// </summary>
        public static RpcPerfCounters FromTypedef(ITypedef<RpcProxyPerfCounters> q) { return new RpcPerfCounters(q == null ? default(RpcProxyPerfCounters) : q.Value); }
        /// <summary>
        /// Matches the raw counter's hash, so a wrapper and its boxed counter land in the same hash
        /// bucket.
        /// </summary>
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// For example, new
        /// RpcPerfCounters(RpcProxyPerfCounters.RpcIncomingBandwidth).Equals((object)RpcProxyPerfCounters.RpcIncomingBandwidth)
        /// is true. Comparing against a boxed RpcPerfCounters holding RpcOutgoingBandwidth gives
        /// false.
        /// </summary>
        public override bool Equals(Object value) { return value != null && (value.GetType() == typeof(RpcPerfCounters) ? _value == ((RpcPerfCounters)value)._value : value.GetType() == typeof(RpcProxyPerfCounters) && _value.Equals(value)); }
        /// <summary>
        /// Produces the counter's member text as the enumeration formats it.
        /// </summary>
        public override string ToString() { return _value.ToString(); }
        /// <summary>
        /// Forwarding makes the reported type code that of the counter enumeration's underlying
        /// integral type.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() { return ((IConvertible)_value).GetTypeCode(); }
        /// <summary>
        /// Forwards to the enumeration, whose boolean form is true for any nonzero numeric value
        /// and false for zero.
        /// </summary>
        Boolean IConvertible.ToBoolean(IFormatProvider value1) { return ((IConvertible)_value).ToBoolean(value1); }
        Char IConvertible.ToChar(IFormatProvider value1) { return ((IConvertible)_value).ToChar(value1); }
        SByte IConvertible.ToSByte(IFormatProvider value1) { return ((IConvertible)_value).ToSByte(value1); }
        Byte IConvertible.ToByte(IFormatProvider value1) { return ((IConvertible)_value).ToByte(value1); }
        Int16 IConvertible.ToInt16(IFormatProvider value1) { return ((IConvertible)_value).ToInt16(value1); }
        UInt16 IConvertible.ToUInt16(IFormatProvider value1) { return ((IConvertible)_value).ToUInt16(value1); }
        Int32 IConvertible.ToInt32(IFormatProvider value1) { return ((IConvertible)_value).ToInt32(value1); }
        UInt32 IConvertible.ToUInt32(IFormatProvider value1) { return ((IConvertible)_value).ToUInt32(value1); }
        /// <summary>
        /// Convert.ToInt64 on a wrapper ends here and returns the counter's numeric value widened
        /// to 64 bits.
        /// </summary>
        Int64 IConvertible.ToInt64(IFormatProvider value1) { return ((IConvertible)_value).ToInt64(value1); }
        UInt64 IConvertible.ToUInt64(IFormatProvider value1) { return ((IConvertible)_value).ToUInt64(value1); }
        Single IConvertible.ToSingle(IFormatProvider value1) { return ((IConvertible)_value).ToSingle(value1); }
        Double IConvertible.ToDouble(IFormatProvider value1) { return ((IConvertible)_value).ToDouble(value1); }
        Decimal IConvertible.ToDecimal(IFormatProvider value1) { return ((IConvertible)_value).ToDecimal(value1); }
        DateTime IConvertible.ToDateTime(IFormatProvider value1) { return ((IConvertible)_value).ToDateTime(value1); }
        String IConvertible.ToString(IFormatProvider value1) { return ((IConvertible)_value).ToString(value1); }
        Object IConvertible.ToType(Type value1, IFormatProvider value2) { return ((IConvertible)_value).ToType(value1, value2); }
        /// <summary>
        /// Ordering follows the numeric values of the counters. A wrapper is unwrapped first;
        /// comparing against anything else but a boxed RpcProxyPerfCounters throws
        /// ArgumentException.
        /// </summary>
        Int32 IComparable.CompareTo(Object value1) { return ((IComparable)_value).CompareTo(value1 is RpcPerfCounters ? (object)((RpcPerfCounters)value1)._value : value1); }
        /// <summary>
        /// Mirrors each counter member so it can be written as
        /// RpcPerfCounters.RpcCurrentUniqueUser; the field type is the raw enumeration, and the
        /// implicit operator wraps it on assignment.
        /// </summary>
        public static readonly RpcProxyPerfCounters RpcCurrentUniqueUser = RpcProxyPerfCounters.RpcCurrentUniqueUser;
        public static readonly RpcProxyPerfCounters RpcBackEndConnectionAttempts = RpcProxyPerfCounters.RpcBackEndConnectionAttempts;
        public static readonly RpcProxyPerfCounters RpcBackEndConnectionFailed = RpcProxyPerfCounters.RpcBackEndConnectionFailed;
        public static readonly RpcProxyPerfCounters RpcRequestsPerSecond = RpcProxyPerfCounters.RpcRequestsPerSecond;
        public static readonly RpcProxyPerfCounters RpcIncomingConnections = RpcProxyPerfCounters.RpcIncomingConnections;
        public static readonly RpcProxyPerfCounters RpcIncomingBandwidth = RpcProxyPerfCounters.RpcIncomingBandwidth;
        public static readonly RpcProxyPerfCounters RpcOutgoingBandwidth = RpcProxyPerfCounters.RpcOutgoingBandwidth;
        public static readonly RpcProxyPerfCounters RpcAttemptedLbsDecisions = RpcProxyPerfCounters.RpcAttemptedLbsDecisions;
        public static readonly RpcProxyPerfCounters RpcFailedLbsDecisions = RpcProxyPerfCounters.RpcFailedLbsDecisions;
        public static readonly RpcProxyPerfCounters RpcAttemptedLbsMessages = RpcProxyPerfCounters.RpcAttemptedLbsMessages;
        public static readonly RpcProxyPerfCounters RpcFailedLbsMessages = RpcProxyPerfCounters.RpcFailedLbsMessages;
        public static readonly RpcProxyPerfCounters RpcLastCounter = RpcProxyPerfCounters.RpcLastCounter;
    }
    /// <summary>
    /// Applies the same four-byte wrapper pattern to _RPC_NOTIFICATION_TYPES.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct RPC_NOTIFICATION_TYPES : ITypedef<_RPC_NOTIFICATION_TYPES>, IConvertible, IComparable
    {
        /// <summary>
        /// Holds the notification kind. A zero-initialized wrapper holds the enumeration value
        /// numbered zero.
        /// </summary>
        _RPC_NOTIFICATION_TYPES _value;
        public RPC_NOTIFICATION_TYPES(_RPC_NOTIFICATION_TYPES value) { _value = value; }
        public _RPC_NOTIFICATION_TYPES Value { get { return _value; } }
        /// <summary>
        /// Converts a raw notification kind to the wrapper on assignment, so RPC_NOTIFICATION_TYPES
        /// n = RPC_NOTIFICATION_TYPES.RpcNotificationTypeEvent needs no cast.
        /// </summary>
        public static implicit operator RPC_NOTIFICATION_TYPES(_RPC_NOTIFICATION_TYPES q) { return new RPC_NOTIFICATION_TYPES(q); }
        public static implicit operator _RPC_NOTIFICATION_TYPES(RPC_NOTIFICATION_TYPES q) { return q.Value; }
        /// <summary>
        /// Any ITypedef of _RPC_NOTIFICATION_TYPES is accepted, and null yields the default zero
        /// value.
        /// </summary>
        public static RPC_NOTIFICATION_TYPES FromTypedef(ITypedef<_RPC_NOTIFICATION_TYPES> q) { return new RPC_NOTIFICATION_TYPES(q == null ? default(_RPC_NOTIFICATION_TYPES) : q.Value); }
        /// <summary>
        /// Delegates to the enumeration's hash so that equal wrapper and raw values hash alike.
        /// </summary>
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// Equal only to another RPC_NOTIFICATION_TYPES or a boxed _RPC_NOTIFICATION_TYPES holding
        /// the same value. A boxed integer is never equal, because the exact-type checks reject it
        /// before any value is compared.
        /// </summary>
        public override bool Equals(Object value) { return value != null && (value.GetType() == typeof(RPC_NOTIFICATION_TYPES) ? _value == ((RPC_NOTIFICATION_TYPES)value)._value : value.GetType() == typeof(_RPC_NOTIFICATION_TYPES) && _value.Equals(value)); }
        public override string ToString() { return _value.ToString(); }
        /// <summary>
        /// Reports the notification enumeration's underlying type code through the boxed field.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() { return ((IConvertible)_value).GetTypeCode(); }
        Boolean IConvertible.ToBoolean(IFormatProvider value1) { return ((IConvertible)_value).ToBoolean(value1); }
        Char IConvertible.ToChar(IFormatProvider value1) { return ((IConvertible)_value).ToChar(value1); }
        SByte IConvertible.ToSByte(IFormatProvider value1) { return ((IConvertible)_value).ToSByte(value1); }
        Byte IConvertible.ToByte(IFormatProvider value1) { return ((IConvertible)_value).ToByte(value1); }
        Int16 IConvertible.ToInt16(IFormatProvider value1) { return ((IConvertible)_value).ToInt16(value1); }
        UInt16 IConvertible.ToUInt16(IFormatProvider value1) { return ((IConvertible)_value).ToUInt16(value1); }
        /// <summary>
        /// Returns the numeric value of the stored notification kind when reached through
        /// Convert.ToInt32 or an IConvertible reference.
        /// </summary>
        Int32 IConvertible.ToInt32(IFormatProvider value1) { return ((IConvertible)_value).ToInt32(value1); }
        UInt32 IConvertible.ToUInt32(IFormatProvider value1) { return ((IConvertible)_value).ToUInt32(value1); }
        Int64 IConvertible.ToInt64(IFormatProvider value1) { return ((IConvertible)_value).ToInt64(value1); }
        UInt64 IConvertible.ToUInt64(IFormatProvider value1) { return ((IConvertible)_value).ToUInt64(value1); }
        Single IConvertible.ToSingle(IFormatProvider value1) { return ((IConvertible)_value).ToSingle(value1); }
        Double IConvertible.ToDouble(IFormatProvider value1) { return ((IConvertible)_value).ToDouble(value1); }
        Decimal IConvertible.ToDecimal(IFormatProvider value1) { return ((IConvertible)_value).ToDecimal(value1); }
        DateTime IConvertible.ToDateTime(IFormatProvider value1) { return ((IConvertible)_value).ToDateTime(value1); }
        /// <summary>
        /// Passes the provider to the enumeration's IConvertible.ToString, giving the member text
        /// for the stored value.
        /// </summary>
        String IConvertible.ToString(IFormatProvider value1) { return ((IConvertible)_value).ToString(value1); }
        Object IConvertible.ToType(Type value1, IFormatProvider value2) { return ((IConvertible)_value).ToType(value1, value2); }
        /// <summary>
        /// A wrapper is unwrapped first; any other argument that is not a boxed
        /// _RPC_NOTIFICATION_TYPES throws ArgumentException.
        /// </summary>
        Int32 IComparable.CompareTo(Object value1) { return ((IComparable)_value).CompareTo(value1 is RPC_NOTIFICATION_TYPES ? (object)((RPC_NOTIFICATION_TYPES)value1)._value : value1); }
        /// <summary>
        /// These mirror the six notification members through the wrapper type. Each field holds the
        /// raw enumeration value, not a wrapper.
        /// </summary>
        public static readonly _RPC_NOTIFICATION_TYPES RpcNotificationTypeNone = _RPC_NOTIFICATION_TYPES.RpcNotificationTypeNone;
        public static readonly _RPC_NOTIFICATION_TYPES RpcNotificationTypeEvent = _RPC_NOTIFICATION_TYPES.RpcNotificationTypeEvent;
        public static readonly _RPC_NOTIFICATION_TYPES RpcNotificationTypeApc = _RPC_NOTIFICATION_TYPES.RpcNotificationTypeApc;
        public static readonly _RPC_NOTIFICATION_TYPES RpcNotificationTypeIoc = _RPC_NOTIFICATION_TYPES.RpcNotificationTypeIoc;
        public static readonly _RPC_NOTIFICATION_TYPES RpcNotificationTypeHwnd = _RPC_NOTIFICATION_TYPES.RpcNotificationTypeHwnd;
        public static readonly _RPC_NOTIFICATION_TYPES RpcNotificationTypeCallback = _RPC_NOTIFICATION_TYPES.RpcNotificationTypeCallback;
    }
    /// <summary>
    /// Applies the same four-byte wrapper pattern to _RPC_ASYNC_EVENT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct RPC_ASYNC_EVENT : ITypedef<_RPC_ASYNC_EVENT>, IConvertible, IComparable
    {
        /// <summary>
        /// Holds the asynchronous event value. A default wrapper holds the zero value of
        /// _RPC_ASYNC_EVENT.
        /// </summary>
        _RPC_ASYNC_EVENT _value;
        public RPC_ASYNC_EVENT(_RPC_ASYNC_EVENT value) { _value = value; }
        public _RPC_ASYNC_EVENT Value { get { return _value; } }
        /// <summary>
        /// Wraps a raw event on assignment, so RPC_ASYNC_EVENT e = RPC_ASYNC_EVENT.RpcCallComplete
        /// compiles without a cast.
        /// </summary>
        public static implicit operator RPC_ASYNC_EVENT(_RPC_ASYNC_EVENT q) { return new RPC_ASYNC_EVENT(q); }
        public static implicit operator _RPC_ASYNC_EVENT(RPC_ASYNC_EVENT q) { return q.Value; }
        /// <summary>
        /// Copies the event from any ITypedef of _RPC_ASYNC_EVENT. A null argument gives the zero
        /// default.
        /// </summary>
        public static RPC_ASYNC_EVENT FromTypedef(ITypedef<_RPC_ASYNC_EVENT> q) { return new RPC_ASYNC_EVENT(q == null ? default(_RPC_ASYNC_EVENT) : q.Value); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// An RPC_ASYNC_EVENT holding RpcSendComplete equals a boxed
        /// _RPC_ASYNC_EVENT.RpcSendComplete and another wrapper holding it. It does not equal a
        /// boxed RPC_NOTIFICATION_TYPES, even when the numbers match.
        /// </summary>
        public override bool Equals(Object value) { return value != null && (value.GetType() == typeof(RPC_ASYNC_EVENT) ? _value == ((RPC_ASYNC_EVENT)value)._value : value.GetType() == typeof(_RPC_ASYNC_EVENT) && _value.Equals(value)); }
        public override string ToString() { return _value.ToString(); }
        /// <summary>
        /// Forwards type-code lookup to the event enumeration, yielding its underlying integral
        /// type code.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() { return ((IConvertible)_value).GetTypeCode(); }
        Boolean IConvertible.ToBoolean(IFormatProvider value1) { return ((IConvertible)_value).ToBoolean(value1); }
        Char IConvertible.ToChar(IFormatProvider value1) { return ((IConvertible)_value).ToChar(value1); }
        SByte IConvertible.ToSByte(IFormatProvider value1) { return ((IConvertible)_value).ToSByte(value1); }
        Byte IConvertible.ToByte(IFormatProvider value1) { return ((IConvertible)_value).ToByte(value1); }
        Int16 IConvertible.ToInt16(IFormatProvider value1) { return ((IConvertible)_value).ToInt16(value1); }
        UInt16 IConvertible.ToUInt16(IFormatProvider value1) { return ((IConvertible)_value).ToUInt16(value1); }
        /// <summary>
        /// Gives the event's numeric value through the enumeration's IConvertible.
        /// </summary>
        Int32 IConvertible.ToInt32(IFormatProvider value1) { return ((IConvertible)_value).ToInt32(value1); }
        UInt32 IConvertible.ToUInt32(IFormatProvider value1) { return ((IConvertible)_value).ToUInt32(value1); }
        Int64 IConvertible.ToInt64(IFormatProvider value1) { return ((IConvertible)_value).ToInt64(value1); }
        UInt64 IConvertible.ToUInt64(IFormatProvider value1) { return ((IConvertible)_value).ToUInt64(value1); }
        Single IConvertible.ToSingle(IFormatProvider value1) { return ((IConvertible)_value).ToSingle(value1); }
        Double IConvertible.ToDouble(IFormatProvider value1) { return ((IConvertible)_value).ToDouble(value1); }
        Decimal IConvertible.ToDecimal(IFormatProvider value1) { return ((IConvertible)_value).ToDecimal(value1); }
        DateTime IConvertible.ToDateTime(IFormatProvider value1) { return ((IConvertible)_value).ToDateTime(value1); }
        String IConvertible.ToString(IFormatProvider value1) { return ((IConvertible)_value).ToString(value1); }
        Object IConvertible.ToType(Type value1, IFormatProvider value2) { return ((IConvertible)_value).ToType(value1, value2); }
        /// <summary>
        /// Ordering is by the numeric values of the enumeration. A wrapper passed as the argument
        /// is unwrapped first.
        /// </summary>
        Int32 IComparable.CompareTo(Object value1) { return ((IComparable)_value).CompareTo(value1 is RPC_ASYNC_EVENT ? (object)((RPC_ASYNC_EVENT)value1)._value : value1); }
        /// <summary>
        /// These mirror the five event members as static readonly fields of the raw enumeration
        /// type; an implicit conversion is needed wherever a wrapper is expected.
        /// </summary>
        public static readonly _RPC_ASYNC_EVENT RpcCallComplete = _RPC_ASYNC_EVENT.RpcCallComplete;
        public static readonly _RPC_ASYNC_EVENT RpcSendComplete = _RPC_ASYNC_EVENT.RpcSendComplete;
        public static readonly _RPC_ASYNC_EVENT RpcReceiveComplete = _RPC_ASYNC_EVENT.RpcReceiveComplete;
        public static readonly _RPC_ASYNC_EVENT RpcClientDisconnect = _RPC_ASYNC_EVENT.RpcClientDisconnect;
        public static readonly _RPC_ASYNC_EVENT RpcClientCancel = _RPC_ASYNC_EVENT.RpcClientCancel;
    }
    /// <summary>
    /// Applies the same four-byte wrapper pattern to tagExtendedErrorParamTypes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct ExtendedErrorParamTypes : ITypedef<tagExtendedErrorParamTypes>, IConvertible, IComparable
    {
        /// <summary>
        /// Holds the parameter-type value. A default wrapper holds tagExtendedErrorParamTypes
        /// numbered zero.
        /// </summary>
        tagExtendedErrorParamTypes _value;
        public ExtendedErrorParamTypes(tagExtendedErrorParamTypes value) { _value = value; }
        public tagExtendedErrorParamTypes Value { get { return _value; } }
        /// <summary>
        /// Allows ExtendedErrorParamTypes p = ExtendedErrorParamTypes.eeptLongVal, converting the
        /// raw member to the wrapper implicitly.
        /// </summary>
        public static implicit operator ExtendedErrorParamTypes(tagExtendedErrorParamTypes q) { return new ExtendedErrorParamTypes(q); }
        public static implicit operator tagExtendedErrorParamTypes(ExtendedErrorParamTypes q) { return q.Value; }
        /// <summary>
        /// Copies Value from any ITypedef of tagExtendedErrorParamTypes. Null produces the zero
        /// default instead of an exception.
        /// </summary>
        public static ExtendedErrorParamTypes FromTypedef(ITypedef<tagExtendedErrorParamTypes> q) { return new ExtendedErrorParamTypes(q == null ? default(tagExtendedErrorParamTypes) : q.Value); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        /// <summary>
        /// Matches only another ExtendedErrorParamTypes or a boxed tagExtendedErrorParamTypes with
        /// the same value. All other objects, null included, give false.
        /// </summary>
        public override bool Equals(Object value) { return value != null && (value.GetType() == typeof(ExtendedErrorParamTypes) ? _value == ((ExtendedErrorParamTypes)value)._value : value.GetType() == typeof(tagExtendedErrorParamTypes) && _value.Equals(value)); }
        public override string ToString() { return _value.ToString(); }
        /// <summary>
        /// Reports the underlying integral type code of tagExtendedErrorParamTypes.
        /// </summary>
        TypeCode IConvertible.GetTypeCode() { return ((IConvertible)_value).GetTypeCode(); }
        Boolean IConvertible.ToBoolean(IFormatProvider value1) { return ((IConvertible)_value).ToBoolean(value1); }
        Char IConvertible.ToChar(IFormatProvider value1) { return ((IConvertible)_value).ToChar(value1); }
        SByte IConvertible.ToSByte(IFormatProvider value1) { return ((IConvertible)_value).ToSByte(value1); }
        Byte IConvertible.ToByte(IFormatProvider value1) { return ((IConvertible)_value).ToByte(value1); }
        Int16 IConvertible.ToInt16(IFormatProvider value1) { return ((IConvertible)_value).ToInt16(value1); }
        UInt16 IConvertible.ToUInt16(IFormatProvider value1) { return ((IConvertible)_value).ToUInt16(value1); }
        Int32 IConvertible.ToInt32(IFormatProvider value1) { return ((IConvertible)_value).ToInt32(value1); }
        UInt32 IConvertible.ToUInt32(IFormatProvider value1) { return ((IConvertible)_value).ToUInt32(value1); }
        /// <summary>
        /// Widens the stored parameter type to its 64-bit numeric value through the enumeration's
        /// conversion.
        /// </summary>
        Int64 IConvertible.ToInt64(IFormatProvider value1) { return ((IConvertible)_value).ToInt64(value1); }
        UInt64 IConvertible.ToUInt64(IFormatProvider value1) { return ((IConvertible)_value).ToUInt64(value1); }
        Single IConvertible.ToSingle(IFormatProvider value1) { return ((IConvertible)_value).ToSingle(value1); }
        Double IConvertible.ToDouble(IFormatProvider value1) { return ((IConvertible)_value).ToDouble(value1); }
        Decimal IConvertible.ToDecimal(IFormatProvider value1) { return ((IConvertible)_value).ToDecimal(value1); }
        DateTime IConvertible.ToDateTime(IFormatProvider value1) { return ((IConvertible)_value).ToDateTime(value1); }
        String IConvertible.ToString(IFormatProvider value1) { return ((IConvertible)_value).ToString(value1); }
        Object IConvertible.ToType(Type value1, IFormatProvider value2) { return ((IConvertible)_value).ToType(value1, value2); }
        /// <summary>
        /// A wrapper is unwrapped first; otherwise throws ArgumentException unless the argument is
        /// a boxed tagExtendedErrorParamTypes.
        /// </summary>
        Int32 IComparable.CompareTo(Object value1) { return ((IComparable)_value).CompareTo(value1 is ExtendedErrorParamTypes ? (object)((ExtendedErrorParamTypes)value1)._value : value1); }
        /// <summary>
        /// These mirror the seven parameter-type members through the wrapper. Each field is typed
        /// as the raw enumeration and is wrapped only when assigned to an ExtendedErrorParamTypes.
        /// </summary>
        public static readonly tagExtendedErrorParamTypes eeptAnsiString = tagExtendedErrorParamTypes.eeptAnsiString;
        public static readonly tagExtendedErrorParamTypes eeptUnicodeString = tagExtendedErrorParamTypes.eeptUnicodeString;
        public static readonly tagExtendedErrorParamTypes eeptLongVal = tagExtendedErrorParamTypes.eeptLongVal;
        public static readonly tagExtendedErrorParamTypes eeptShortVal = tagExtendedErrorParamTypes.eeptShortVal;
        public static readonly tagExtendedErrorParamTypes eeptPointerVal = tagExtendedErrorParamTypes.eeptPointerVal;
        public static readonly tagExtendedErrorParamTypes eeptNone = tagExtendedErrorParamTypes.eeptNone;
        public static readonly tagExtendedErrorParamTypes eeptBinary = tagExtendedErrorParamTypes.eeptBinary;
    }
}
