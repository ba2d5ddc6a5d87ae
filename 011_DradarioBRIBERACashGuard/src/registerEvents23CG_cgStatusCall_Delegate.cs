/*
 * Connects a native cdecl status callback taking (int amount, short status, short mode) with a
 * managed registerEvents23CG_cgStatusCall_DelegateHandler, in either direction. All three
 * arguments are plain values, so no pinning or pointer wrapping happens: Invoke forwards them to
 * the native function, and InvokeInternal forwards native calls to the handler. Which of the two
 * is used depends on whether the wrapper was built from an IntPtr or from a handler.
 */
namespace Dradario.BRIBERA.CashGuard {
    using System;
    using System.Runtime.InteropServices;

    public class registerEvents23CG_cgStatusCall_Delegate : PInvoker.Marshal.DelegatePtr
    {
        private registerEvents23CG_cgStatusCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// When built from a handler, this delegate is what Pointer was made from, and keeping it
        /// here keeps the pointer valid.
        /// </summary>
        private registerEvents23CG_cgStatusCall_Delegate.NativeCallback _nativeDelegate;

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
            // ReleasePins is still called, although this method pins nothing itself.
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
                // Values are passed straight to native code, since nothing needs pinning.
                _nativeDelegate(
                            amount, 
                            status, 
                            mode);
            }
            finally
            {
            }
        }

        public registerEvents23CG_cgStatusCall_Delegate(IntPtr pointer, bool accumulatePins) : base(pointer, accumulatePins)
        {

            // The pointer is bound as a cdecl NativeCallback, and the handler becomes this.Invoke,
            // so calling the handler calls native code.
            _nativeDelegate = (registerEvents23CG_cgStatusCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgStatusCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgStatusCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgStatusCall_Delegate(IntPtr pointer) : base(pointer)
        {

            _nativeDelegate = (registerEvents23CG_cgStatusCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgStatusCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgStatusCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgStatusCall_Delegate(registerEvents23CG_cgStatusCall_DelegateHandler delegateInstance)
        {

            // Pointer leads native callers to InvokeInternal and from there to delegateInstance.
            _nativeDelegate = new registerEvents23CG_cgStatusCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents23CG_cgStatusCall_Delegate(registerEvents23CG_cgStatusCall_DelegateHandler delegateInstance, bool accumulatePins) : base(accumulatePins)
        {

            _nativeDelegate = new registerEvents23CG_cgStatusCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares q's delegates and recomputes Pointer from the shared native delegate.
        /// </summary>
        protected registerEvents23CG_cgStatusCall_Delegate(registerEvents23CG_cgStatusCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }
    }
}
