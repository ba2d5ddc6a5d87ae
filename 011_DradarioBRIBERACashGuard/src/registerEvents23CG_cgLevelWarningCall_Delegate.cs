/*
 * Connects a native cdecl warning callback with a managed
 * registerEvents23CG_cgLevelWarningCall_DelegateHandler. Its seven arguments are three numbers
 * (short warningType, int denomination, short numberOf) and four byte-buffer pointers (typeString,
 * denominationString, warningMessage, extInfo). A wrapper built from an IntPtr pins each non-null
 * buffer in Invoke, calls the native function with their addresses, and disposes the pins
 * afterwards. A wrapper built from a handler exposes Pointer, and native calls through it go to
 * InvokeInternal, which turns each address into a ByteArrayPtr or null. ReleasePins on the base is
 * called first in both directions.
 */
namespace Dradario.BRIBERA.CashGuard {
    using System;
    using System.Runtime.InteropServices;

    public class registerEvents23CG_cgLevelWarningCall_Delegate : PInvoker.Marshal.DelegatePtr
    {
        private registerEvents23CG_cgLevelWarningCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// When this wraps InvokeInternal, it is the object Pointer was derived from, and keeping
        /// it in a field keeps that pointer callable.
        /// </summary>
        private registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback _nativeDelegate;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback(
                    [In] short warningType, 
                    [In] int denomination, 
                    [In] short numberOf, 
                    [In] IntPtr typeString, 
                    [In] IntPtr denominationString, 
                    [In] IntPtr warningMessage, 
                    [In] IntPtr extInfo);

        /// <summary>
        /// Numeric arguments pass through unchanged, and only the four pointer arguments are
        /// converted.
        /// </summary>
        private void InvokeInternal(
                    [In] short warningType, 
                    [In] int denomination, 
                    [In] short numberOf, 
                    [In] IntPtr typeString, 
                    [In] IntPtr denominationString, 
                    [In] IntPtr warningMessage, 
                    [In] IntPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.ByteArrayPtr typeStringBytes;
            IntPtr typeStringPointer;
            PInvoker.Marshal.ByteArrayPtr denominationStringBytes;
            IntPtr denominationStringPointer;
            PInvoker.Marshal.ByteArrayPtr warningMessageBytes;
            IntPtr warningMessagePointer;
            PInvoker.Marshal.ByteArrayPtr extInfoBytes;
            try
            {
                // Each pointer is checked separately: IntPtr.Zero gives null and any other address
                // gives a ByteArrayPtr over it. With typeString zero and the other three set, the
                // handler receives (warningType, denomination, numberOf, null, wrapper, wrapper,
                // wrapper).
                typeStringBytes = ((typeStringPointer = typeString) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(typeStringPointer);
                denominationStringBytes = ((denominationStringPointer = denominationString) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(denominationStringPointer);
                warningMessageBytes = ((warningMessagePointer = warningMessage) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(warningMessagePointer);
                // typeStringPointer is reused to hold extInfo. typeStringBytes was already built
                // from the earlier value, so overwriting the local does not change it.
                extInfoBytes = ((typeStringPointer = extInfo) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(typeStringPointer);
                _managedDelegate(
                            warningType, 
                            denomination, 
                            numberOf, 
                            typeStringBytes, 
                            denominationStringBytes, 
                            warningMessageBytes, 
                            extInfoBytes);
            }
            finally
            {
            }
        }

        /// <summary>
        /// The order of buffer arguments must match NativeCallback exactly, since the four
        /// addresses are passed by position.
        /// </summary>
        public void Invoke(
                    [In] short warningType, 
                    [In] int denomination, 
                    [In] short numberOf, 
                    [In] PInvoker.Marshal.ByteArrayPtr typeString, 
                    [In] PInvoker.Marshal.ByteArrayPtr denominationString, 
                    [In] PInvoker.Marshal.ByteArrayPtr warningMessage, 
                    [In] PInvoker.Marshal.ByteArrayPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.IPinnable typeStringPinnable;
            PInvoker.Marshal.IPin typeStringPin = null;
            IntPtr typeStringPointer;
            PInvoker.Marshal.IPinnable denominationStringPinnable;
            PInvoker.Marshal.IPin denominationStringPin = null;
            IntPtr denominationStringPointer;
            PInvoker.Marshal.IPinnable warningMessagePinnable;
            PInvoker.Marshal.IPin warningMessagePin = null;
            IntPtr warningMessagePointer;
            PInvoker.Marshal.IPinnable extInfoPinnable;
            PInvoker.Marshal.IPin extInfoPin = null;
            IntPtr extInfoPointer;
            try
            {
                // The four buffers are pinned one after another, each cast to IPinnable and its
                // address read through IPointer. A null buffer is sent as IntPtr.Zero without a
                // pin.
                typeStringPinnable = (PInvoker.Marshal.IPinnable)typeString;
                if (typeStringPinnable != null)
                {
                    typeStringPin = typeStringPinnable.Pin();
                    typeStringPointer = ((PInvoker.Marshal.IPointer)typeStringPin).Pointer;
                }
                else
                {
                    typeStringPointer = IntPtr.Zero;
                }
                denominationStringPinnable = (PInvoker.Marshal.IPinnable)denominationString;
                if (denominationStringPinnable != null)
                {
                    denominationStringPin = denominationStringPinnable.Pin();
                    denominationStringPointer = ((PInvoker.Marshal.IPointer)denominationStringPin).Pointer;
                }
                else
                {
                    denominationStringPointer = IntPtr.Zero;
                }
                warningMessagePinnable = (PInvoker.Marshal.IPinnable)warningMessage;
                if (warningMessagePinnable != null)
                {
                    warningMessagePin = warningMessagePinnable.Pin();
                    warningMessagePointer = ((PInvoker.Marshal.IPointer)warningMessagePin).Pointer;
                }
                else
                {
                    warningMessagePointer = IntPtr.Zero;
                }
                extInfoPinnable = (PInvoker.Marshal.IPinnable)extInfo;
                if (extInfoPinnable != null)
                {
                    extInfoPin = extInfoPinnable.Pin();
                    extInfoPointer = ((PInvoker.Marshal.IPointer)extInfoPin).Pointer;
                }
                else
                {
                    extInfoPointer = IntPtr.Zero;
                }
                // All pinned addresses are valid only for the duration of this call, because the
                // finally block disposes the pins as soon as it returns or throws.
                _nativeDelegate(
                            warningType, 
                            denomination, 
                            numberOf, 
                            typeStringPointer, 
                            denominationStringPointer, 
                            warningMessagePointer, 
                            extInfoPointer);
            }
            finally
            {
                // Every pin local starts as null, so if, for example, pinning warningMessage
                // throws, the pins already taken for typeString and denominationString are still
                // disposed here and the two that were never taken are skipped.
                if ((typeStringPin != null))
                {
                    ((IDisposable)typeStringPin).Dispose();
                }
                if ((denominationStringPin != null))
                {
                    ((IDisposable)denominationStringPin).Dispose();
                }
                if ((warningMessagePin != null))
                {
                    ((IDisposable)warningMessagePin).Dispose();
                }
                if ((extInfoPin != null))
                {
                    ((IDisposable)extInfoPin).Dispose();
                }
            }
        }

        public registerEvents23CG_cgLevelWarningCall_Delegate(IntPtr pointer, bool accumulatePins) : base(pointer, accumulatePins)
        {

            // The pointer is bound as a cdecl NativeCallback, and the handler is this.Invoke, so a
            // caller using the handler goes through the pinning in Invoke to native code.
            _nativeDelegate = (registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgLevelWarningCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgLevelWarningCall_Delegate(IntPtr pointer) : base(pointer)
        {

            // Same binding as the constructor above, but it calls the base constructor that takes
            // only the pointer.
            _nativeDelegate = (registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgLevelWarningCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgLevelWarningCall_Delegate(registerEvents23CG_cgLevelWarningCall_DelegateHandler delegateInstance)
        {

            // Native code calling Pointer enters InvokeInternal, which converts the buffers and
            // calls delegateInstance.
            _nativeDelegate = new registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents23CG_cgLevelWarningCall_Delegate(registerEvents23CG_cgLevelWarningCall_DelegateHandler delegateInstance, bool accumulatePins) : base(accumulatePins)
        {

            // Same as the constructor above, but also passes accumulatePins to the base.
            _nativeDelegate = new registerEvents23CG_cgLevelWarningCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares q's handler and native delegate, then takes Pointer from the shared native
        /// delegate, so both wrappers call the same targets.
        /// </summary>
        protected registerEvents23CG_cgLevelWarningCall_Delegate(registerEvents23CG_cgLevelWarningCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }
    }
}
