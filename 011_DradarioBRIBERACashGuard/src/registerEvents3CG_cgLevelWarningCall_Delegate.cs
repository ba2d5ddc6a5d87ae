/*
 * Bridges a cdecl callback for a level warning in either direction between native and managed
 * code. The callback carries a 16-bit warning type, a 32-bit denomination, a 16-bit count and four
 * pointers: type string, denomination string, warning message and extra info. A pointer-built
 * instance lets managed code call the native function through Invoke, which pins any managed
 * buffers it is given. A handler-built instance publishes Pointer, so native calls arrive at
 * InvokeInternal, which wraps the pointers and calls the handler. Both paths call ReleasePins
 * first.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    public class registerEvents3CG_cgLevelWarningCall_Delegate : DelegatePtr
    {
        /// <summary>
        /// The seven parameters must match the native function in order, width and convention. If
        /// they drift, the arguments are misread on both paths.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback([In]Int16 warningType, [In]Int32 denomination, [In]Int16 numberOf, [In]IntPtr typeString, [In]IntPtr denominationString, [In]IntPtr warningMessage, [In]IntPtr extInfo);
        /// <summary>
        /// Kept as a field so that the delegate behind Pointer stays reachable while native code
        /// can still call it.
        /// </summary>
        private NativeCallback _nativeDelegate;

        private registerEvents3CG_cgLevelWarningCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Each of the four pointers is converted on its own: zero becomes null and non-zero
        /// becomes a ByteArrayPtr. For example, (1, 50, 2, t, 0, m, 0) reaches the handler with the
        /// denomination string and extra info as null.
        /// </summary>
        private void InvokeInternal([In]Int16 warningType, [In]Int32 denomination, [In]Int16 numberOf, [In]IntPtr typeString, [In]IntPtr denominationString, [In]IntPtr warningMessage, [In]IntPtr extInfo)
        {
            ReleasePins();

            try
            {
                _managedDelegate((Int16)warningType, (Int32)denomination, (Int16)numberOf, (typeString == IntPtr.Zero ? null : new ByteArrayPtr(typeString)), (denominationString == IntPtr.Zero ? null : new ByteArrayPtr(denominationString)), (warningMessage == IntPtr.Zero ? null : new ByteArrayPtr(warningMessage)), (extInfo == IntPtr.Zero ? null : new ByteArrayPtr(extInfo)));
            }
            finally
            {
            }
        }

        /// <summary>
        /// Each buffer argument is pinned independently, and only if it is IPinnable. Any argument
        /// that is null or not pinnable is sent as IntPtr.Zero, so the native side can get any mix
        /// of set and zero pointers.
        /// </summary>
        public void Invoke([In]Int16 warningType, [In]Int32 denomination, [In]Int16 numberOf, [In]ByteArrayPtr typeString, [In]ByteArrayPtr denominationString, [In]ByteArrayPtr warningMessage, [In]ByteArrayPtr extInfo)
        {
            ReleasePins();

            // All four pins start as null and live outside try, so that finally releases exactly
            // those already taken if a later pin or the native call throws.
            IPin typeStringPin = null;
            IPin denominationStringPin = null;
            IPin warningMessagePin = null;
            IPin extInfoPin = null;
            try
            {
                IntPtr typeStringPointer = IntPtr.Zero;
                IPinnable ipinnableTypeString = typeString as IPinnable;
                if (!(ipinnableTypeString is null)) { typeStringPin = ipinnableTypeString.Pin(); typeStringPointer = ((IPointer)typeStringPin).Pointer; }

                IntPtr denominationStringPointer = IntPtr.Zero;
                IPinnable ipinnableDenominationString = denominationString as IPinnable;
                if (!(ipinnableDenominationString is null)) { denominationStringPin = ipinnableDenominationString.Pin(); denominationStringPointer = ((IPointer)denominationStringPin).Pointer; }

                IntPtr warningMessagePointer = IntPtr.Zero;
                IPinnable ipinnableWarningMessage = warningMessage as IPinnable;
                if (!(ipinnableWarningMessage is null)) { warningMessagePin = ipinnableWarningMessage.Pin(); warningMessagePointer = ((IPointer)warningMessagePin).Pointer; }

                IntPtr extInfoPointer = IntPtr.Zero;
                IPinnable ipinnableExtInfo = extInfo as IPinnable;
                if (!(ipinnableExtInfo is null)) { extInfoPin = ipinnableExtInfo.Pin(); extInfoPointer = ((IPointer)extInfoPin).Pointer; }

                // The integer casts do not change the values; the four pointers stay pinned for
                // the whole of this call.
                _nativeDelegate((Int16)warningType, (Int32)denomination, (Int16)numberOf, typeStringPointer, denominationStringPointer, warningMessagePointer, extInfoPointer);
            }
            finally
            {
                // Releases follow the order in which the pins were taken. Each is guarded because
                // any pin may never have been created, and all are released only after the native
                // call returns.
                if (typeStringPin != null) ((IDisposable)typeStringPin).Dispose();
                if (denominationStringPin != null) ((IDisposable)denominationStringPin).Dispose();
                if (warningMessagePin != null) ((IDisposable)warningMessagePin).Dispose();
                if (extInfoPin != null) ((IDisposable)extInfoPin).Dispose();
            }
        }
        /// <summary>
        /// Wraps a native function pointer. _managedDelegate is set to Invoke, so calls through
        /// either field reach the native code.
        /// </summary>
        public registerEvents3CG_cgLevelWarningCall_Delegate(IntPtr pointer, Boolean accumulatePins) : base(pointer, accumulatePins)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }
        public registerEvents3CG_cgLevelWarningCall_Delegate(IntPtr pointer) : base(pointer)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }

        /// <summary>
        /// The managed-handler path: InvokeInternal is marshalled into Pointer, and
        /// delegateInstance receives the converted arguments.
        /// </summary>
        public registerEvents3CG_cgLevelWarningCall_Delegate(registerEvents3CG_cgLevelWarningCall_DelegateHandler delegateInstance)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents3CG_cgLevelWarningCall_Delegate(registerEvents3CG_cgLevelWarningCall_DelegateHandler delegateInstance, Boolean accumulatePins) : base(accumulatePins)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares the source's delegates, and Pointer is derived again from the shared native
        /// delegate.
        /// </summary>
        protected registerEvents3CG_cgLevelWarningCall_Delegate(registerEvents3CG_cgLevelWarningCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

    }
}
