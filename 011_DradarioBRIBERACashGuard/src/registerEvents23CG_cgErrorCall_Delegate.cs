/*
 * Connects a native cdecl error callback taking (int errorCode, pointer errorText, pointer
 * extInfo) with a managed registerEvents23CG_cgErrorCall_DelegateHandler. Built from an IntPtr,
 * its Invoke pins both managed byte buffers, passes their addresses to the native function, and
 * releases the pins afterwards. Built from a handler, it exposes Pointer, and native calls reach
 * InvokeInternal, which wraps each non-zero address in a ByteArrayPtr before calling the handler.
 * Each path first calls the base ReleasePins.
 */
namespace Dradario.BRIBERA.CashGuard {
    using System;
    using System.Runtime.InteropServices;

    public class registerEvents23CG_cgErrorCall_Delegate : PInvoker.Marshal.DelegatePtr
    {
        private registerEvents23CG_cgErrorCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Holding the InvokeInternal-backed delegate here keeps Pointer valid, since the function
        /// pointer works only while its delegate is reachable.
        /// </summary>
        private registerEvents23CG_cgErrorCall_Delegate.NativeCallback _nativeDelegate;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback(
                    [In] int errorCode, 
                    [In] IntPtr errorText, 
                    [In] IntPtr extInfo);

        private void InvokeInternal(
                    [In] int errorCode, 
                    [In] IntPtr errorText, 
                    [In] IntPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.ByteArrayPtr errorTextBytes;
            IntPtr nativePointer;
            PInvoker.Marshal.ByteArrayPtr extInfoBytes;
            try
            {
                // nativePointer is reused for both arguments, one at a time. Each argument is
                // checked separately, so a zero errorText with a non-zero extInfo gives the
                // handler (errorCode, null, wrapper).
                errorTextBytes = ((nativePointer = errorText) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(nativePointer);
                extInfoBytes = ((nativePointer = extInfo) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(nativePointer);
                _managedDelegate(
                            errorCode, 
                            errorTextBytes, 
                            extInfoBytes);
            }
            finally
            {
            }
        }

        public void Invoke(
                    [In] int errorCode, 
                    [In] PInvoker.Marshal.ByteArrayPtr errorText, 
                    [In] PInvoker.Marshal.ByteArrayPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.IPinnable errorTextPinnable;
            PInvoker.Marshal.IPin errorTextPin = null;
            IntPtr errorTextPointer;
            PInvoker.Marshal.IPinnable extInfoPinnable;
            PInvoker.Marshal.IPin extInfoPin = null;
            IntPtr extInfoPointer;
            try
            {
                // Each buffer is pinned on its own, and a null one is passed as IntPtr.Zero
                // without a pin, so errorText may be null while extInfo is not.
                errorTextPinnable = (PInvoker.Marshal.IPinnable)errorText;
                if (errorTextPinnable != null)
                {
                    errorTextPin = errorTextPinnable.Pin();
                    errorTextPointer = ((PInvoker.Marshal.IPointer)errorTextPin).Pointer;
                }
                else
                {
                    errorTextPointer = IntPtr.Zero;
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
                _nativeDelegate(
                            errorCode, 
                            errorTextPointer, 
                            extInfoPointer);
            }
            finally
            {
                // Both pin locals start as null, so if pinning extInfo throws after errorText was
                // pinned, this block still disposes the errorText pin and skips the missing one.
                // The pins are released only after the native call has returned.
                if ((errorTextPin != null))
                {
                    ((IDisposable)errorTextPin).Dispose();
                }
                if ((extInfoPin != null))
                {
                    ((IDisposable)extInfoPin).Dispose();
                }
            }
        }

        public registerEvents23CG_cgErrorCall_Delegate(IntPtr pointer, bool accumulatePins) : base(pointer, accumulatePins)
        {

            // The pointer is treated as a cdecl NativeCallback, and the handler is this.Invoke, so
            // calling the handler pins and forwards to native code.
            _nativeDelegate = (registerEvents23CG_cgErrorCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgErrorCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgErrorCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgErrorCall_Delegate(IntPtr pointer) : base(pointer)
        {

            _nativeDelegate = (registerEvents23CG_cgErrorCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgErrorCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgErrorCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgErrorCall_Delegate(registerEvents23CG_cgErrorCall_DelegateHandler delegateInstance)
        {

            // Native code calling Pointer runs InvokeInternal, which forwards to delegateInstance.
            _nativeDelegate = new registerEvents23CG_cgErrorCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents23CG_cgErrorCall_Delegate(registerEvents23CG_cgErrorCall_DelegateHandler delegateInstance, bool accumulatePins) : base(accumulatePins)
        {

            _nativeDelegate = new registerEvents23CG_cgErrorCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares q's handler and native delegate, then derives Pointer from the shared native
        /// delegate.
        /// </summary>
        protected registerEvents23CG_cgErrorCall_Delegate(registerEvents23CG_cgErrorCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }
    }
}
