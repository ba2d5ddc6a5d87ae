/*
 * Connects a native cdecl status callback taking (int amount, short status, short mode) with a
 * managed registerEvents2CG_cgStatusCall_DelegateHandler. The arguments are plain values, so both
 * directions pass them through unchanged. A wrapper built from an IntPtr calls native code through
 * Invoke, and a wrapper built from a handler publishes Pointer, whose calls reach the handler
 * through InvokeInternal.
 */
namespace Dradario.BRIBERA.CashGuard {
    using System;
    using System.Runtime.InteropServices;

    public class registerEvents2CG_cgStatusCall_Delegate : PInvoker.Marshal.DelegatePtr
    {
        private registerEvents2CG_cgStatusCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Kept in a field so that, in the handler direction, the delegate behind Pointer stays
        /// reachable while native code may call it.
        /// </summary>
        private registerEvents2CG_cgStatusCall_Delegate.NativeCallback _nativeDelegate;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback(
                    [In] int amount, 
                    [In] short status, 
                    [In] short mode);

        private void InvokeInternal(
                    [In] int amount, 
                    [In] short status, 
                    [In] short mode)
        {
            // The base ReleasePins runs before forwarding, even though there are no buffers to pin
            // here.
            this.ReleasePins();
            try
            {
                _managedDelegate(
                            amount, 
                            status, 
                            mode);
            }
            finally
            {
            }
        }

        public void Invoke(
                    [In] int amount, 
                    [In] short status, 
                    [In] short mode)
        {
            this.ReleasePins();
            try
            {
                // The numeric arguments go to native code as they are, without pinning.
                _nativeDelegate(
                            amount, 
                            status, 
                            mode);
            }
            finally
            {
            }
        }

        public registerEvents2CG_cgStatusCall_Delegate(IntPtr pointer, bool accumulatePins) : base(pointer, accumulatePins)
        {

            // The pointer becomes a callable cdecl NativeCallback, and the handler is this.Invoke,
            // which wraps it.
            _nativeDelegate = (registerEvents2CG_cgStatusCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents2CG_cgStatusCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents2CG_cgStatusCall_DelegateHandler(this.Invoke);
        }

        public registerEvents2CG_cgStatusCall_Delegate(IntPtr pointer) : base(pointer)
        {

            _nativeDelegate = (registerEvents2CG_cgStatusCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents2CG_cgStatusCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents2CG_cgStatusCall_DelegateHandler(this.Invoke);
        }

        public registerEvents2CG_cgStatusCall_Delegate(registerEvents2CG_cgStatusCall_DelegateHandler delegateInstance)
        {

            // Native callers of Pointer reach InvokeInternal, which calls delegateInstance.
            _nativeDelegate = new registerEvents2CG_cgStatusCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents2CG_cgStatusCall_Delegate(registerEvents2CG_cgStatusCall_DelegateHandler delegateInstance, bool accumulatePins) : base(accumulatePins)
        {

            _nativeDelegate = new registerEvents2CG_cgStatusCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Reuses q's handler and native delegate, and derives Pointer from the shared native
        /// delegate.
        /// </summary>
        protected registerEvents2CG_cgStatusCall_Delegate(registerEvents2CG_cgStatusCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }
    }
}
