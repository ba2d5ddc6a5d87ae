/*
 * Wraps five raw enum types from the transaction-manager family in small structs that behave like
 * typedefs of those enums. Each struct holds one private enum field and converts implicitly to and
 * from the raw enum, so either form can be passed where the other is expected. Equality, hashing,
 * formatting, IConvertible and IComparable all forward to that field. PKTMOBJECT_TYPE adds an
 * ArrayPtr-based pointer type for arrays of the raw object-type enum, with conversions that turn
 * null into null. No static state changes at run time, and no call order is required beyond
 * construction.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;
using __AnsiVar__ = System.String;
using __Char__ = System.Char;
using __HANDLE__ = System.Int32;
using __Int32__ = System.Int32;
using __Int64__ = System.Int64;
using __IntPtr__ = System.IntPtr;
using __PVoid__ = System.IntPtr;
namespace Dradario.BRIBERA.CashGuard
{
   /// <summary>
   /// Sequential layout with an explicit Size of four fixes the struct's unmanaged size at four
   /// bytes. The marshalled wrapper therefore takes a fixed four-byte slot in native structures and
   /// argument lists.
   /// </summary>
   [StructLayout(LayoutKind.Sequential,Size=4)]
   public struct TRANSACTION_INFORMATION_CLASS : ITypedef<_TRANSACTION_INFORMATION_CLASS> , IConvertible , IComparable
   {
      /// <summary>
      /// The only instance field. A default-constructed wrapper, such as an array element or an
      /// uninitialised struct field, holds the enum's zero value, which need not be a named member.
      /// </summary>
      private _TRANSACTION_INFORMATION_CLASS _value ;
      /// <summary>
      /// These mirror the enum members so callers can write
      /// TRANSACTION_INFORMATION_CLASS.TransactionBasicInformation. They are static readonly fields
      /// rather than constants, so they cannot serve as switch case labels or attribute arguments;
      /// use the raw enum member there.
      /// </summary>
      public static readonly _TRANSACTION_INFORMATION_CLASS TransactionBasicInformation =_TRANSACTION_INFORMATION_CLASS.TransactionBasicInformation;
      public static readonly _TRANSACTION_INFORMATION_CLASS TransactionPropertiesInformation =_TRANSACTION_INFORMATION_CLASS.TransactionPropertiesInformation;
      public static readonly _TRANSACTION_INFORMATION_CLASS TransactionEnlistmentInformation =_TRANSACTION_INFORMATION_CLASS.TransactionEnlistmentInformation;
      public static readonly _TRANSACTION_INFORMATION_CLASS TransactionSuperiorEnlistmentInformation =_TRANSACTION_INFORMATION_CLASS.TransactionSuperiorEnlistmentInformation;
      public static readonly _TRANSACTION_INFORMATION_CLASS TransactionBindInformation =_TRANSACTION_INFORMATION_CLASS.TransactionBindInformation;
      public static readonly _TRANSACTION_INFORMATION_CLASS TransactionDTCPrivateInformation =_TRANSACTION_INFORMATION_CLASS.TransactionDTCPrivateInformation;
      /// <summary>
      /// Accepts any value of the raw enum, including numbers cast to it that match no named
      /// member; nothing is range-checked.
      /// </summary>
      public TRANSACTION_INFORMATION_CLASS(_TRANSACTION_INFORMATION_CLASS value)
      {
         _value = value;
      }
      /// <summary>
      /// Read-only, so a wrapper can only get a different value by being replaced as a whole.
      /// </summary>
      public _TRANSACTION_INFORMATION_CLASS Value
      {
         get
         {
            return _value;
         }
      }
      /// <summary>
      /// Both conversions are implicit and lossless, so wrapper and raw enum assign to each other
      /// without casts. Overload resolution can therefore pick either type when both fit.
      /// </summary>
      public static implicit operator TRANSACTION_INFORMATION_CLASS(_TRANSACTION_INFORMATION_CLASS q)
      {
         return new TRANSACTION_INFORMATION_CLASS(q);
      }
      public static implicit operator _TRANSACTION_INFORMATION_CLASS(TRANSACTION_INFORMATION_CLASS q)
      {
         return q.Value;
      }
      /// <summary>
      /// A null interface reference yields a wrapper around the enum's zero value instead of
      /// throwing; any other implementer, including a boxed wrapper, is read through its Value.
      /// </summary>
      public static TRANSACTION_INFORMATION_CLASS FromTypedef(ITypedef<_TRANSACTION_INFORMATION_CLASS> q)
      {
         return new TRANSACTION_INFORMATION_CLASS((q==null)?default(_TRANSACTION_INFORMATION_CLASS):q.Value);
      }
      /// <summary>
      /// Hashes exactly like the raw enum, which keeps hashing consistent with Equals, since Equals
      /// treats a boxed raw enum of the same value as equal.
      /// </summary>
      public override int GetHashCode()
      {
         return _value.GetHashCode();
      }
      /// <summary>
      /// Matching uses the exact runtime type, so a boxed integer never matches. For example, a
      /// wrapper of TransactionBasicInformation equals a boxed TransactionBasicInformation but not
      /// the boxed int with the same numeric value.
      /// </summary>
      public override bool Equals(object value)
      {
         if (value==null)
         {
            return false ;
         }
         // Wrapper against wrapper: compares the two enum fields directly.
         if (value.GetType()==typeof(TRANSACTION_INFORMATION_CLASS))
         {
            return _value==((TRANSACTION_INFORMATION_CLASS)value)._value;
         }
      else
         {
            // Raw enum against wrapper: Enum.Equals compares type and underlying value, so this
            // returns true exactly when the numbers match.
            if (value.GetType()==typeof(_TRANSACTION_INFORMATION_CLASS))
            {
               return _value.Equals(value);
            }
         }
      return false ;
      }
      /// <summary>
      /// Gives the enum member name, or the plain number for a value with no named member.
      /// </summary>
      public override string ToString()
      {
         return _value.ToString();
      }
      /// <summary>
      /// Enum reports the TypeCode of its underlying integral type, not TypeCode.Object. Convert
      /// and similar callers therefore treat the wrapper as that integer type.
      /// </summary>
      TypeCode IConvertible.GetTypeCode()
      {
         return ((IConvertible)(_TRANSACTION_INFORMATION_CLASS)_value).GetTypeCode();
      }
      /// <summary>
      /// Every IConvertible member below forwards to the enum, which converts its underlying
      /// integer. ToBoolean, for example, yields true for any nonzero value.
      /// </summary>
      bool IConvertible.ToBoolean(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToBoolean(value1);
      }
      char IConvertible.ToChar(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToChar(value1);
      }
      /// <summary>
      /// Narrowing conversions go through the underlying number and throw OverflowException when it
      /// does not fit. A value of 300 fails in ToSByte and ToByte.
      /// </summary>
      sbyte IConvertible.ToSByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSByte(value1);
      }
      byte IConvertible.ToByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToByte(value1);
      }
      short IConvertible.ToInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt16(value1);
      }
      ushort IConvertible.ToUInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt16(value1);
      }
      int IConvertible.ToInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt32(value1);
      }
      uint IConvertible.ToUInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt32(value1);
      }
      long IConvertible.ToInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt64(value1);
      }
      ulong IConvertible.ToUInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt64(value1);
      }
      /// <summary>
      /// The floating and decimal conversions return the underlying integer as that type; a value
      /// of 2 becomes 2.0.
      /// </summary>
      float IConvertible.ToSingle(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSingle(value1);
      }
      double IConvertible.ToDouble(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDouble(value1);
      }
      decimal IConvertible.ToDecimal(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDecimal(value1);
      }
      /// <summary>
      /// Enum does not support conversion to DateTime; this throws InvalidCastException for every
      /// value.
      /// </summary>
      DateTime IConvertible.ToDateTime(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDateTime(value1);
      }
      /// <summary>
      /// The format provider does not affect the text; the result matches ToString().
      /// </summary>
      string IConvertible.ToString(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToString(value1);
      }
      /// <summary>
      /// Forwards the target type and provider unchanged, so support for the target type is decided
      /// by the enum's own conversion.
      /// </summary>
      object IConvertible.ToType(Type value1,IFormatProvider value2)
      {
         return ((IConvertible)_value).ToType(value1,value2);
      }
      /// <summary>
      /// Enum.CompareTo needs an argument of the same enum type or null, so this wrapper type is
      /// unwrapped first; a plain integer throws ArgumentException. A null argument sorts before
      /// any value.
      /// </summary>
      int IComparable.CompareTo(object value1)
      {
         return ((IComparable)_value).CompareTo(value1 is TRANSACTION_INFORMATION_CLASS ? (object)((TRANSACTION_INFORMATION_CLASS)value1)._value : value1);
      }
   }
   /// <summary>
   /// Same four-byte typedef pattern, here around the transaction-manager information-class enum.
   /// </summary>
   [StructLayout(LayoutKind.Sequential,Size=4)]
   public struct TRANSACTIONMANAGER_INFORMATION_CLASS : ITypedef<_TRANSACTIONMANAGER_INFORMATION_CLASS> , IConvertible , IComparable
   {
      /// <summary>
      /// The sole state; the zero value of the enum is what a default wrapper carries.
      /// </summary>
      private _TRANSACTIONMANAGER_INFORMATION_CLASS _value ;
      /// <summary>
      /// Readonly copies of the enum members for use through the wrapper's name; as with the other
      /// wrappers they are not compile-time constants.
      /// </summary>
      public static readonly _TRANSACTIONMANAGER_INFORMATION_CLASS TransactionManagerBasicInformation =_TRANSACTIONMANAGER_INFORMATION_CLASS.TransactionManagerBasicInformation;
      public static readonly _TRANSACTIONMANAGER_INFORMATION_CLASS TransactionManagerLogInformation =_TRANSACTIONMANAGER_INFORMATION_CLASS.TransactionManagerLogInformation;
      public static readonly _TRANSACTIONMANAGER_INFORMATION_CLASS TransactionManagerLogPathInformation =_TRANSACTIONMANAGER_INFORMATION_CLASS.TransactionManagerLogPathInformation;
      public static readonly _TRANSACTIONMANAGER_INFORMATION_CLASS TransactionManagerRecoveryInformation =_TRANSACTIONMANAGER_INFORMATION_CLASS.TransactionManagerRecoveryInformation;
      public static readonly _TRANSACTIONMANAGER_INFORMATION_CLASS TransactionManagerOnlineProbeInformation =_TRANSACTIONMANAGER_INFORMATION_CLASS.TransactionManagerOnlineProbeInformation;
      public static readonly _TRANSACTIONMANAGER_INFORMATION_CLASS TransactionManagerOldestTransactionInformation =_TRANSACTIONMANAGER_INFORMATION_CLASS.TransactionManagerOldestTransactionInformation;
      /// <summary>
      /// No validation: an out-of-range value cast to the enum is stored as is.
      /// </summary>
      public TRANSACTIONMANAGER_INFORMATION_CLASS(_TRANSACTIONMANAGER_INFORMATION_CLASS value)
      {
         _value = value;
      }
      public _TRANSACTIONMANAGER_INFORMATION_CLASS Value
      {
         get
         {
            return _value;
         }
      }
      /// <summary>
      /// Paired implicit conversions let raw enum members be passed straight to parameters typed as
      /// the wrapper.
      /// </summary>
      public static implicit operator TRANSACTIONMANAGER_INFORMATION_CLASS(_TRANSACTIONMANAGER_INFORMATION_CLASS q)
      {
         return new TRANSACTIONMANAGER_INFORMATION_CLASS(q);
      }
      public static implicit operator _TRANSACTIONMANAGER_INFORMATION_CLASS(TRANSACTIONMANAGER_INFORMATION_CLASS q)
      {
         return q.Value;
      }
      /// <summary>
      /// If q is null the result wraps the zero enum value; otherwise the value comes from q.Value,
      /// whatever type implements the interface.
      /// </summary>
      public static TRANSACTIONMANAGER_INFORMATION_CLASS FromTypedef(ITypedef<_TRANSACTIONMANAGER_INFORMATION_CLASS> q)
      {
         return new TRANSACTIONMANAGER_INFORMATION_CLASS((q==null)?default(_TRANSACTIONMANAGER_INFORMATION_CLASS):q.Value);
      }
      public override int GetHashCode()
      {
         return _value.GetHashCode();
      }
      /// <summary>
      /// A boxed Int32 with the right number returns false, because only the wrapper and the raw
      /// enum pass the exact type checks.
      /// </summary>
      public override bool Equals(object value)
      {
         if (value==null)
         {
            return false ;
         }
         if (value.GetType()==typeof(TRANSACTIONMANAGER_INFORMATION_CLASS))
         {
            return _value==((TRANSACTIONMANAGER_INFORMATION_CLASS)value)._value;
         }
      else
         {
            if (value.GetType()==typeof(_TRANSACTIONMANAGER_INFORMATION_CLASS))
            {
               return _value.Equals(value);
            }
         }
      return false ;
      }
      /// <summary>
      /// Returns the member name for named values and digits otherwise, exactly as the enum formats
      /// itself.
      /// </summary>
      public override string ToString()
      {
         return _value.ToString();
      }
      /// <summary>
      /// The TypeCode is that of the enum's underlying integral type, as with every wrapper in this
      /// file.
      /// </summary>
      TypeCode IConvertible.GetTypeCode()
      {
         return ((IConvertible)(_TRANSACTIONMANAGER_INFORMATION_CLASS)_value).GetTypeCode();
      }
      bool IConvertible.ToBoolean(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToBoolean(value1);
      }
      char IConvertible.ToChar(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToChar(value1);
      }
      sbyte IConvertible.ToSByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSByte(value1);
      }
      byte IConvertible.ToByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToByte(value1);
      }
      short IConvertible.ToInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt16(value1);
      }
      ushort IConvertible.ToUInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt16(value1);
      }
      int IConvertible.ToInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt32(value1);
      }
      uint IConvertible.ToUInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt32(value1);
      }
      /// <summary>
      /// Widening conversions to 64-bit types cannot overflow; narrowing ones above throw when the
      /// number is out of range.
      /// </summary>
      long IConvertible.ToInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt64(value1);
      }
      ulong IConvertible.ToUInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt64(value1);
      }
      float IConvertible.ToSingle(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSingle(value1);
      }
      double IConvertible.ToDouble(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDouble(value1);
      }
      decimal IConvertible.ToDecimal(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDecimal(value1);
      }
      /// <summary>
      /// Throws InvalidCastException for every value, as Enum rejects DateTime conversion.
      /// </summary>
      DateTime IConvertible.ToDateTime(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDateTime(value1);
      }
      string IConvertible.ToString(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToString(value1);
      }
      object IConvertible.ToType(Type value1,IFormatProvider value2)
      {
         return ((IConvertible)_value).ToType(value1,value2);
      }
      /// <summary>
      /// A wrapper is unwrapped first; otherwise throws ArgumentException unless the argument is
      /// a raw enum of the same type or null.
      /// </summary>
      int IComparable.CompareTo(object value1)
      {
         return ((IComparable)_value).CompareTo(value1 is TRANSACTIONMANAGER_INFORMATION_CLASS ? (object)((TRANSACTIONMANAGER_INFORMATION_CLASS)value1)._value : value1);
      }
   }
   /// <summary>
   /// Same typedef pattern around the resource-manager information-class enum, with only two named
   /// members mirrored below.
   /// </summary>
   [StructLayout(LayoutKind.Sequential,Size=4)]
   public struct RESOURCEMANAGER_INFORMATION_CLASS : ITypedef<_RESOURCEMANAGER_INFORMATION_CLASS> , IConvertible , IComparable
   {
      /// <summary>
      /// Holds the wrapped value; zero when the struct is default-initialised.
      /// </summary>
      private _RESOURCEMANAGER_INFORMATION_CLASS _value ;
      public static readonly _RESOURCEMANAGER_INFORMATION_CLASS ResourceManagerBasicInformation =_RESOURCEMANAGER_INFORMATION_CLASS.ResourceManagerBasicInformation;
      public static readonly _RESOURCEMANAGER_INFORMATION_CLASS ResourceManagerCompletionInformation =_RESOURCEMANAGER_INFORMATION_CLASS.ResourceManagerCompletionInformation;
      /// <summary>
      /// Stores the given enum value without checking it against the named members.
      /// </summary>
      public RESOURCEMANAGER_INFORMATION_CLASS(_RESOURCEMANAGER_INFORMATION_CLASS value)
      {
         _value = value;
      }
      public _RESOURCEMANAGER_INFORMATION_CLASS Value
      {
         get
         {
            return _value;
         }
      }
      public static implicit operator RESOURCEMANAGER_INFORMATION_CLASS(_RESOURCEMANAGER_INFORMATION_CLASS q)
      {
         return new RESOURCEMANAGER_INFORMATION_CLASS(q);
      }
      public static implicit operator _RESOURCEMANAGER_INFORMATION_CLASS(RESOURCEMANAGER_INFORMATION_CLASS q)
      {
         return q.Value;
      }
      /// <summary>
      /// Null input maps to the zero enum value, so callers can pass an absent typedef without a
      /// guard.
      /// </summary>
      public static RESOURCEMANAGER_INFORMATION_CLASS FromTypedef(ITypedef<_RESOURCEMANAGER_INFORMATION_CLASS> q)
      {
         return new RESOURCEMANAGER_INFORMATION_CLASS((q==null)?default(_RESOURCEMANAGER_INFORMATION_CLASS):q.Value);
      }
      public override int GetHashCode()
      {
         return _value.GetHashCode();
      }
      /// <summary>
      /// True only for a wrapper or a boxed raw enum of the same numeric value; null and every
      /// other type give false.
      /// </summary>
      public override bool Equals(object value)
      {
         if (value==null)
         {
            return false ;
         }
         if (value.GetType()==typeof(RESOURCEMANAGER_INFORMATION_CLASS))
         {
            return _value==((RESOURCEMANAGER_INFORMATION_CLASS)value)._value;
         }
      else
         {
            if (value.GetType()==typeof(_RESOURCEMANAGER_INFORMATION_CLASS))
            {
               return _value.Equals(value);
            }
         }
      return false ;
      }
      public override string ToString()
      {
         return _value.ToString();
      }
      /// <summary>
      /// Reports the underlying integral TypeCode so that Convert-based code handles the wrapper as
      /// a number.
      /// </summary>
      TypeCode IConvertible.GetTypeCode()
      {
         return ((IConvertible)(_RESOURCEMANAGER_INFORMATION_CLASS)_value).GetTypeCode();
      }
      bool IConvertible.ToBoolean(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToBoolean(value1);
      }
      char IConvertible.ToChar(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToChar(value1);
      }
      sbyte IConvertible.ToSByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSByte(value1);
      }
      byte IConvertible.ToByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToByte(value1);
      }
      short IConvertible.ToInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt16(value1);
      }
      ushort IConvertible.ToUInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt16(value1);
      }
      int IConvertible.ToInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt32(value1);
      }
      uint IConvertible.ToUInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt32(value1);
      }
      long IConvertible.ToInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt64(value1);
      }
      ulong IConvertible.ToUInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt64(value1);
      }
      float IConvertible.ToSingle(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSingle(value1);
      }
      double IConvertible.ToDouble(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDouble(value1);
      }
      decimal IConvertible.ToDecimal(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDecimal(value1);
      }
      /// <summary>
      /// Always throws InvalidCastException; the other conversions succeed when the underlying
      /// number fits.
      /// </summary>
      DateTime IConvertible.ToDateTime(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDateTime(value1);
      }
      string IConvertible.ToString(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToString(value1);
      }
      object IConvertible.ToType(Type value1,IFormatProvider value2)
      {
         return ((IConvertible)_value).ToType(value1,value2);
      }
      /// <summary>
      /// This wrapper type is unwrapped first; any other argument that is not the raw enum throws
      /// ArgumentException, and null sorts first.
      /// </summary>
      int IComparable.CompareTo(object value1)
      {
         return ((IComparable)_value).CompareTo(value1 is RESOURCEMANAGER_INFORMATION_CLASS ? (object)((RESOURCEMANAGER_INFORMATION_CLASS)value1)._value : value1);
      }
   }
   /// <summary>
   /// Same typedef pattern around the enlistment information-class enum.
   /// </summary>
   [StructLayout(LayoutKind.Sequential,Size=4)]
   public struct ENLISTMENT_INFORMATION_CLASS : ITypedef<_ENLISTMENT_INFORMATION_CLASS> , IConvertible , IComparable
   {
      /// <summary>
      /// Single backing field; default wrapper holds zero.
      /// </summary>
      private _ENLISTMENT_INFORMATION_CLASS _value ;
      /// <summary>
      /// Mirrors the three enum members so code can name them through the wrapper type; readonly
      /// fields, not constants.
      /// </summary>
      public static readonly _ENLISTMENT_INFORMATION_CLASS EnlistmentBasicInformation =_ENLISTMENT_INFORMATION_CLASS.EnlistmentBasicInformation;
      public static readonly _ENLISTMENT_INFORMATION_CLASS EnlistmentRecoveryInformation =_ENLISTMENT_INFORMATION_CLASS.EnlistmentRecoveryInformation;
      public static readonly _ENLISTMENT_INFORMATION_CLASS EnlistmentCrmInformation =_ENLISTMENT_INFORMATION_CLASS.EnlistmentCrmInformation;
      public ENLISTMENT_INFORMATION_CLASS(_ENLISTMENT_INFORMATION_CLASS value)
      {
         _value = value;
      }
      public _ENLISTMENT_INFORMATION_CLASS Value
      {
         get
         {
            return _value;
         }
      }
      public static implicit operator ENLISTMENT_INFORMATION_CLASS(_ENLISTMENT_INFORMATION_CLASS q)
      {
         return new ENLISTMENT_INFORMATION_CLASS(q);
      }
      public static implicit operator _ENLISTMENT_INFORMATION_CLASS(ENLISTMENT_INFORMATION_CLASS q)
      {
         return q.Value;
      }
      /// <summary>
      /// A null reference becomes a wrapper of the enum's default value; a non-null one is copied
      /// from its Value.
      /// </summary>
      public static ENLISTMENT_INFORMATION_CLASS FromTypedef(ITypedef<_ENLISTMENT_INFORMATION_CLASS> q)
      {
         return new ENLISTMENT_INFORMATION_CLASS((q==null)?default(_ENLISTMENT_INFORMATION_CLASS):q.Value);
      }
      public override int GetHashCode()
      {
         return _value.GetHashCode();
      }
      /// <summary>
      /// Mirrors the other wrappers: a same-type wrapper compares fields, a boxed raw enum compares
      /// by Enum.Equals, and everything else is unequal.
      /// </summary>
      public override bool Equals(object value)
      {
         if (value==null)
         {
            return false ;
         }
         if (value.GetType()==typeof(ENLISTMENT_INFORMATION_CLASS))
         {
            return _value==((ENLISTMENT_INFORMATION_CLASS)value)._value;
         }
      else
         {
            if (value.GetType()==typeof(_ENLISTMENT_INFORMATION_CLASS))
            {
               return _value.Equals(value);
            }
         }
      return false ;
      }
      public override string ToString()
      {
         return _value.ToString();
      }
      /// <summary>
      /// Returns the underlying integral TypeCode, not that of the wrapper.
      /// </summary>
      TypeCode IConvertible.GetTypeCode()
      {
         return ((IConvertible)(_ENLISTMENT_INFORMATION_CLASS)_value).GetTypeCode();
      }
      bool IConvertible.ToBoolean(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToBoolean(value1);
      }
      char IConvertible.ToChar(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToChar(value1);
      }
      sbyte IConvertible.ToSByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSByte(value1);
      }
      byte IConvertible.ToByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToByte(value1);
      }
      short IConvertible.ToInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt16(value1);
      }
      ushort IConvertible.ToUInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt16(value1);
      }
      int IConvertible.ToInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt32(value1);
      }
      uint IConvertible.ToUInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt32(value1);
      }
      long IConvertible.ToInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt64(value1);
      }
      ulong IConvertible.ToUInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt64(value1);
      }
      float IConvertible.ToSingle(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSingle(value1);
      }
      double IConvertible.ToDouble(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDouble(value1);
      }
      decimal IConvertible.ToDecimal(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDecimal(value1);
      }
      /// <summary>
      /// Unsupported by Enum; always throws InvalidCastException.
      /// </summary>
      DateTime IConvertible.ToDateTime(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDateTime(value1);
      }
      string IConvertible.ToString(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToString(value1);
      }
      object IConvertible.ToType(Type value1,IFormatProvider value2)
      {
         return ((IConvertible)_value).ToType(value1,value2);
      }
      /// <summary>
      /// A wrapper is unwrapped first; otherwise throws ArgumentException unless the argument is
      /// the raw enum type or null.
      /// </summary>
      int IComparable.CompareTo(object value1)
      {
         return ((IComparable)_value).CompareTo(value1 is ENLISTMENT_INFORMATION_CLASS ? (object)((ENLISTMENT_INFORMATION_CLASS)value1)._value : value1);
      }
   }
   /// <summary>
   /// Typedef wrapper around the enum naming kinds of transaction objects; PKTMOBJECT_TYPE below
   /// points to arrays of the raw form of this enum.
   /// </summary>
   [StructLayout(LayoutKind.Sequential,Size=4)]
   public struct KTMOBJECT_TYPE : ITypedef<_KTMOBJECT_TYPE> , IConvertible , IComparable
   {
      /// <summary>
      /// The wrapped kind; a default wrapper holds the enum's zero value, which may differ from the
      /// KTMOBJECT_INVALID member.
      /// </summary>
      private _KTMOBJECT_TYPE _value ;
      /// <summary>
      /// Readonly mirrors of the five kinds, including the invalid marker, reachable through the
      /// wrapper's name.
      /// </summary>
      public static readonly _KTMOBJECT_TYPE KTMOBJECT_TRANSACTION=_KTMOBJECT_TYPE.KTMOBJECT_TRANSACTION;
      public static readonly _KTMOBJECT_TYPE KTMOBJECT_TRANSACTION_MANAGER=_KTMOBJECT_TYPE.KTMOBJECT_TRANSACTION_MANAGER;
      public static readonly _KTMOBJECT_TYPE KTMOBJECT_RESOURCE_MANAGER=_KTMOBJECT_TYPE.KTMOBJECT_RESOURCE_MANAGER;
      public static readonly _KTMOBJECT_TYPE KTMOBJECT_ENLISTMENT=_KTMOBJECT_TYPE.KTMOBJECT_ENLISTMENT;
      public static readonly _KTMOBJECT_TYPE KTMOBJECT_INVALID=_KTMOBJECT_TYPE.KTMOBJECT_INVALID;
      public KTMOBJECT_TYPE(_KTMOBJECT_TYPE value)
      {
         _value = value;
      }
      public _KTMOBJECT_TYPE Value
      {
         get
         {
            return _value;
         }
      }
      public static implicit operator KTMOBJECT_TYPE(_KTMOBJECT_TYPE q)
      {
         return new KTMOBJECT_TYPE(q);
      }
      public static implicit operator _KTMOBJECT_TYPE(KTMOBJECT_TYPE q)
      {
         return q.Value;
      }
      /// <summary>
      /// Null input yields the zero enum value, not KTMOBJECT_INVALID, unless that member happens
      /// to be zero.
      /// </summary>
      public static KTMOBJECT_TYPE FromTypedef(ITypedef<_KTMOBJECT_TYPE> q)
      {
         return new KTMOBJECT_TYPE((q==null)?default(_KTMOBJECT_TYPE):q.Value);
      }
      public override int GetHashCode()
      {
         return _value.GetHashCode();
      }
      /// <summary>
      /// A boxed raw enum with the same number is equal; a boxed integer is not, even with that
      /// number.
      /// </summary>
      public override bool Equals(object value)
      {
         if (value==null)
         {
            return false ;
         }
         if (value.GetType()==typeof(KTMOBJECT_TYPE))
         {
            return _value==((KTMOBJECT_TYPE)value)._value;
         }
      else
         {
            if (value.GetType()==typeof(_KTMOBJECT_TYPE))
            {
               return _value.Equals(value);
            }
         }
      return false ;
      }
      public override string ToString()
      {
         return _value.ToString();
      }
      /// <summary>
      /// Reports the underlying integral TypeCode, so numeric conversion code sees the kind as a
      /// plain integer.
      /// </summary>
      TypeCode IConvertible.GetTypeCode()
      {
         return ((IConvertible)(_KTMOBJECT_TYPE)_value).GetTypeCode();
      }
      bool IConvertible.ToBoolean(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToBoolean(value1);
      }
      char IConvertible.ToChar(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToChar(value1);
      }
      sbyte IConvertible.ToSByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSByte(value1);
      }
      byte IConvertible.ToByte(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToByte(value1);
      }
      short IConvertible.ToInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt16(value1);
      }
      ushort IConvertible.ToUInt16(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt16(value1);
      }
      int IConvertible.ToInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt32(value1);
      }
      uint IConvertible.ToUInt32(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt32(value1);
      }
      long IConvertible.ToInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToInt64(value1);
      }
      ulong IConvertible.ToUInt64(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToUInt64(value1);
      }
      float IConvertible.ToSingle(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToSingle(value1);
      }
      double IConvertible.ToDouble(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDouble(value1);
      }
      decimal IConvertible.ToDecimal(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDecimal(value1);
      }
      /// <summary>
      /// Every value throws InvalidCastException here.
      /// </summary>
      DateTime IConvertible.ToDateTime(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToDateTime(value1);
      }
      string IConvertible.ToString(System.IFormatProvider value1)
      {
         return ((IConvertible)_value).ToString(value1);
      }
      object IConvertible.ToType(Type value1,IFormatProvider value2)
      {
         return ((IConvertible)_value).ToType(value1,value2);
      }
      /// <summary>
      /// A wrapper is unwrapped first; otherwise throws ArgumentException unless the argument is
      /// the raw enum type or null.
      /// </summary>
      int IComparable.CompareTo(object value1)
      {
         return ((IComparable)_value).CompareTo(value1 is KTMOBJECT_TYPE ? (object)((KTMOBJECT_TYPE)value1)._value : value1);
      }
   }
   /// <summary>
   /// Pointer-style wrapper over an ArrayPtr of raw _KTMOBJECT_TYPE elements, not of the wrapper
   /// struct; each constructor hands its argument straight to the base class.
   /// </summary>
   public class PKTMOBJECT_TYPE : ArrayPtr<_KTMOBJECT_TYPE>
   {
      /// <summary>
      /// Internal, so code outside the assembly rewraps an existing ArrayPtr through FromArrayPtr.
      /// </summary>
      internal PKTMOBJECT_TYPE(ArrayPtr<_KTMOBJECT_TYPE> q) : base(q)
      {
      }
      public PKTMOBJECT_TYPE()
      {
      }
      /// <summary>
      /// Builds the pointer from a managed array of raw enum values.
      /// </summary>
      public PKTMOBJECT_TYPE([In] _KTMOBJECT_TYPE[] array) : base(array)
      {
      }
      /// <summary>
      /// Builds the pointer around an existing native address.
      /// </summary>
      public PKTMOBJECT_TYPE([In] System.IntPtr pointer) : base(pointer)
      {
      }
      /// <summary>
      /// Builds the pointer from an element count, handed to the base constructor unchanged.
      /// </summary>
      public PKTMOBJECT_TYPE([In] int size) : base(size)
      {
      }
      /// <summary>
      /// A null array converts to a null reference rather than an empty pointer object, so null
      /// checks downstream still work.
      /// </summary>
      public static implicit operator PKTMOBJECT_TYPE(_KTMOBJECT_TYPE[] q)
      {
         if (q==null)
         {
            return null ;
         }
         return new PKTMOBJECT_TYPE(q);
      }
      /// <summary>
      /// Like the array conversion: null in gives null out; otherwise the given ArrayPtr is passed
      /// to the internal constructor.
      /// </summary>
      public static PKTMOBJECT_TYPE FromArrayPtr(ArrayPtr<_KTMOBJECT_TYPE> q)
      {
         if (q==null)
         {
            return null ;
         }
         return new PKTMOBJECT_TYPE(q);
      }
   }
}
