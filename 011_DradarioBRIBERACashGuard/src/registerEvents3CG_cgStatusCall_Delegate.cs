/*
 * Bridges a cdecl callback that takes a 32-bit amount and two 16-bit values, status and mode, in
 * either direction between native and managed code. Because there are no pointer arguments, values
 * pass through unchanged and nothing is pinned. A pointer-built instance calls native code through
 * Invoke, and a handler-built one exposes Pointer so that native calls run InvokeInternal and then
 * the handler.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    public class registerEvents3CG_cgStatusCall_Delegate : DelegatePtr
    {
        /// <summary>
        /// All three parameters are plain integers, so the native side receives copies and no
        /// memory has to stay fixed during the call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback([In]Int32 amount, [In]Int16 status, [In]Int16 mode);
        /// <summary>
        /// Holding the delegate keeps Pointer's target alive for as long as this object is
        /// reachable.
        /// </summary>
        private NativeCallback _nativeDelegate;

        private registerEvents3CG_cgStatusCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Native calls through Pointer arrive here and are passed on unchanged; for example,
        /// (1000, 2, 1) reaches the handler as (1000, 2, 1).
        /// </summary>
        private void InvokeInternal([In]Int32 amount, [In]Int16 status, [In]Int16 mode)
        {
            ReleasePins();

            try
            {
                _managedDelegate((Int32)amount, (Int16)status, (Int16)mode);
            }
            finally
            {
            }
        }

        /// <summary>
        /// Calls ReleasePins first, like the pointer-carrying wrappers, even though this call takes
        /// no pins of its own.
        /// </summary>
        public void Invoke([In]Int32 amount, [In]Int16 status, [In]Int16 mode)
        {
            ReleasePins();

            try
            {
                _nativeDelegate((Int32)amount, (Int16)status, (Int16)mode);
            }
            finally
            {
            }
        }
        /// <summary>
        /// Wraps a native function; Invoke becomes _managedDelegate, so both fields lead to the
        /// native code.
        /// </summary>
        public registerEvents3CG_cgStatusCall_Delegate(IntPtr pointer, Boolean accumulatePins) : base(pointer, accumulatePins)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }
        public registerEvents3CG_cgStatusCall_Delegate(IntPtr pointer) : base(pointer)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }

        /// <summary>
        /// Marshals InvokeInternal into Pointer so that native callers reach delegateInstance.
        /// </summary>
        public registerEvents3CG_cgStatusCall_Delegate(registerEvents3CG_cgStatusCall_DelegateHandler delegateInstance)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents3CG_cgStatusCall_Delegate(registerEvents3CG_cgStatusCall_DelegateHandler delegateInstance, Boolean accumulatePins) : base(accumulatePins)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares the source's delegates and derives Pointer again from the shared native delegate.
        /// </summary>
        protected registerEvents3CG_cgStatusCall_Delegate(registerEvents3CG_cgStatusCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

    }
}
