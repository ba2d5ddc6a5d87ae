/*
 * Connects a native cdecl callback taking (int denomination, short numberOf, pointer extInfo) with
 * a managed registerEvents23CG_cgCashLevelCall_DelegateHandler, in either direction. Built from an
 * IntPtr, it wraps the native function, and its Invoke pins the managed extInfo buffer and calls
 * native code. Built from a handler, it publishes Pointer for native code to call, and such calls
 * arrive in InvokeInternal, which wraps the raw extInfo address and forwards to the handler. Both
 * paths call the base ReleasePins before doing anything else.
 */
namespace Dradario.BRIBERA.CashGuard {
    using System;
    using System.Runtime.InteropServices;

    public class registerEvents23CG_cgCashLevelCall_Delegate : PInvoker.Marshal.DelegatePtr
    {
        private registerEvents23CG_cgCashLevelCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// When this wraps InvokeInternal, holding it in a field keeps Pointer usable, because a
        /// pointer from GetFunctionPointerForDelegate is valid only while its delegate stays
        /// reachable.
        /// </summary>
        private registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback _nativeDelegate;

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback(
                    [In] int denomination, 
                    [In] short numberOf, 
                    [In] IntPtr extInfo);

        private void InvokeInternal(
                    [In] int denomination, 
                    [In] short numberOf, 
                    [In] IntPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.ByteArrayPtr extInfoBytes;
            IntPtr nativePointer;
            try
            {
                // A zero extInfo reaches the handler as null, and any other address is wrapped in
                // a ByteArrayPtr over that native memory.
                extInfoBytes = ((nativePointer = extInfo) == IntPtr.Zero) ? null : new PInvoker.Marshal.ByteArrayPtr(nativePointer);
                _managedDelegate(
                            denomination, 
                            numberOf, 
                            extInfoBytes);
            }
            finally
            {
            }
        }

        public void Invoke(
                    [In] int denomination, 
                    [In] short numberOf, 
                    [In] PInvoker.Marshal.ByteArrayPtr extInfo)
        {
            this.ReleasePins();
            PInvoker.Marshal.IPinnable extInfoPinnable;
            PInvoker.Marshal.IPin extInfoPin = null;
            IntPtr extInfoPointer;
            try
            {
                // The pin is taken here and disposed in the finally block after _nativeDelegate
                // returns, even if the call throws, so extInfoPointer is valid only during the
                // native call. A null extInfo is sent as IntPtr.Zero.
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
                            denomination, 
                            numberOf, 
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

        public registerEvents23CG_cgCashLevelCall_Delegate(IntPtr pointer, bool accumulatePins) : base(pointer, accumulatePins)
        {

            // The given pointer is called as a cdecl function with NativeCallback's signature, and
            // the handler field is set to this.Invoke, so calling the handler forwards to native
            // code.
            _nativeDelegate = (registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgCashLevelCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgCashLevelCall_Delegate(IntPtr pointer) : base(pointer)
        {

            _nativeDelegate = (registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback));
            _managedDelegate = new registerEvents23CG_cgCashLevelCall_DelegateHandler(this.Invoke);
        }

        public registerEvents23CG_cgCashLevelCall_Delegate(registerEvents23CG_cgCashLevelCall_DelegateHandler delegateInstance)
        {

            // In this direction native code is the caller: Pointer leads to InvokeInternal, which
            // forwards to delegateInstance.
            _nativeDelegate = new registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents23CG_cgCashLevelCall_Delegate(registerEvents23CG_cgCashLevelCall_DelegateHandler delegateInstance, bool accumulatePins) : base(accumulatePins)
        {

            _nativeDelegate = new registerEvents23CG_cgCashLevelCall_Delegate.NativeCallback(InvokeInternal);
            _managedDelegate = delegateInstance;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares q's handler and native delegate instead of creating new ones, and recomputes
        /// Pointer from that shared native delegate.
        /// </summary>
        protected registerEvents23CG_cgCashLevelCall_Delegate(registerEvents23CG_cgCashLevelCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            this.Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }
    }
}
