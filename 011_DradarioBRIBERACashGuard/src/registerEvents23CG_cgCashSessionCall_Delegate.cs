/*
 * Connects a native cdecl callback taking (short infoType, int amount, pointer extInfo) with a
 * managed registerEvents23CG_cgCashSessionCall_DelegateHandler. A wrapper made from an IntPtr
 * turns managed calls, through Invoke, into native calls, pinning extInfo for the length of the
 * call. A wrapper made from a handler hands out Pointer, and native calls through it reach
 * InvokeInternal, which turns the extInfo address into a ByteArrayPtr or null and calls the
 * handler. ReleasePins on the base runs first in both paths.
 */
namespace Dradario.BRIBERA.CashGuard {
    using System;
    using System.Runtime.InteropServices;

    public class registerEvents23CG_cgCashSessionCall_Delegate : PInvoker.Marshal.DelegatePtr
    {
        private registerEvents23CG_cgCashSessionCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// When this wraps InvokeInternal it must stay referenced for as long as native code may
        /// call Pointer, and this field keeps it referenced.
        /// </summary>
        private registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback _nativeDelegate;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback(
                    [In] short infoType, 
                    [In] int amount, 
                    [In] IntPtr extInfo);

        private void InvokeInternal(
                    [In] short infoType, 
                    [In] int amount, 
                    [In] IntPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.ByteArrayPtr extInfoBytes;
            IntPtr nativePointer;
            try
            {
                // IntPtr.Zero becomes null for the handler, and every other address is wrapped as
                // a ByteArrayPtr.
                extInfoBytes = ((nativePointer = extInfo) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(nativePointer);
                _managedDelegate(
                            infoType, 
                            amount, 
                            extInfoBytes);
            }
            finally
            {
            }
        }

        public void Invoke(
                    [In] short infoType, 
                    [In] int amount, 
                    [In] PInvoker.Marshal.ByteArrayPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.IPinnable extInfoPinnable;
            PInvoker.Marshal.IPin extInfoPin = null;
            IntPtr extInfoPointer;
            try
            {
                // The pin lives only until the finally block disposes it after the native call, so
                // native code must not keep extInfoPointer. A null extInfo goes out as
                // IntPtr.Zero, with no pin taken.
                extInfoPinnable = (PInvoker.Marshal.IPinnable)extInfo;
                if ((extInfoPinnable != null))
                {
                    extInfoPin = extInfoPinnable.Pin();
                    extInfoPointer = ((PInvoker.Marshal.IPointer)extInfoPin).Pointer;
                }
                else
                {
                    extInfoPointer = IntPtr.Zero;
                }
                _nativeDelegate(
                            infoType, 
                            amount, 
                            extInfoPointer);
            }
            finally
            {
                if ((extInfoPin != null))
                {
                    ((IDisposable)extInfoPin).Dispose();
                }
            }
        }

        public registerEvents23CG_cgCashSessionCall_Delegate(IntPtr pointer, bool accumulatePins) : base(pointer, accumulatePins)
        {

            // Managed-to-native direction: the pointer becomes a callable NativeCallback, and the
            // handler is this.Invoke, so a caller holding the handler reaches native code.
            _nativeDelegate = (registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgCashSessionCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgCashSessionCall_Delegate(IntPtr pointer) : base(pointer)
        {

            _nativeDelegate = (registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgCashSessionCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgCashSessionCall_Delegate(registerEvents23CG_cgCashSessionCall_DelegateHandler delegateInstance)
        {

            // Native-to-managed direction: Pointer is made from a delegate over InvokeInternal,
            // which calls delegateInstance.
            _nativeDelegate = new registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents23CG_cgCashSessionCall_Delegate(registerEvents23CG_cgCashSessionCall_DelegateHandler delegateInstance, bool accumulatePins) : base(accumulatePins)
        {

            _nativeDelegate = new registerEvents23CG_cgCashSessionCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Reuses q's two delegates and takes Pointer from the shared native delegate.
        /// </summary>
        protected registerEvents23CG_cgCashSessionCall_Delegate(registerEvents23CG_cgCashSessionCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }
    }
}
