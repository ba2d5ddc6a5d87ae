/*
 * Bridges a cdecl callback that takes a 16-bit info type, a 32-bit amount and an extra-info
 * pointer between native and managed code. A pointer-built instance forwards Invoke to the native
 * function, and a handler-built instance publishes Pointer so that native calls run InvokeInternal
 * and then the handler. ReleasePins is called on entry to both methods.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    public class registerEvents2CG_cgCashSessionCall_Delegate : DelegatePtr
    {
        /// <summary>
        /// This signature and the Cdecl convention describe the native function on both paths, so
        /// they must stay in step with the native declaration.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback([In]Int16 infoType, [In]Int32 amount, [In]IntPtr extInfo);
        /// <summary>
        /// This field keeps the marshalled delegate reachable while Pointer is in native use.
        /// Without it, the delegate could be collected while native code still holds its pointer.
        /// </summary>
        private NativeCallback _nativeDelegate;

        private registerEvents2CG_cgCashSessionCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// A zero extInfo reaches the handler as null, and a non-zero one reaches it as a
        /// ByteArrayPtr over that address.
        /// </summary>
        private void InvokeInternal([In]Int16 infoType, [In]Int32 amount, [In]IntPtr extInfo)
        {
            ReleasePins();

            try
            {
                _managedDelegate((Int16)infoType, (Int32)amount, (extInfo == IntPtr.Zero ? null : new ByteArrayPtr(extInfo)));
            }
            finally
            {
            }
        }

        /// <summary>
        /// extInfo is pinned only when it is IPinnable. Otherwise IntPtr.Zero is passed, so
        /// Invoke(2, 1500, null) calls the native side with (2, 1500, 0).
        /// </summary>
        public void Invoke([In]Int16 infoType, [In]Int32 amount, [In]ByteArrayPtr extInfo)
        {
            ReleasePins();

            IPin extInfoPin = null;
            try
            {
                IntPtr extInfoPointer = IntPtr.Zero;
                IPinnable ipinnableExtInfo = extInfo as IPinnable;
                if (!(ipinnableExtInfo is null)) { extInfoPin = ipinnableExtInfo.Pin(); extInfoPointer = ((IPointer)extInfoPin).Pointer; }

                _nativeDelegate((Int16)infoType, (Int32)amount, extInfoPointer);
            }
            finally
            {
                // Unpinning happens in finally, after the native call, so the pin is released even
                // if the call throws.
                if (extInfoPin != null) ((IDisposable)extInfoPin).Dispose();
            }
        }
        /// <summary>
        /// Turns the native pointer into a callable delegate. _managedDelegate points at Invoke, so
        /// a call through either field reaches the native function.
        /// </summary>
        public registerEvents2CG_cgCashSessionCall_Delegate(IntPtr pointer, Boolean accumulatePins) : base(pointer, accumulatePins)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }
        public registerEvents2CG_cgCashSessionCall_Delegate(IntPtr pointer) : base(pointer)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }

        /// <summary>
        /// Marshals InvokeInternal into a function pointer that native code can call, with
        /// delegateInstance as the final target.
        /// </summary>
        public registerEvents2CG_cgCashSessionCall_Delegate(registerEvents2CG_cgCashSessionCall_DelegateHandler delegateInstance)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents2CG_cgCashSessionCall_Delegate(registerEvents2CG_cgCashSessionCall_DelegateHandler delegateInstance, Boolean accumulatePins) : base(accumulatePins)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Reuses the source's delegates, and Pointer is derived again from the shared native
        /// delegate.
        /// </summary>
        protected registerEvents2CG_cgCashSessionCall_Delegate(registerEvents2CG_cgCashSessionCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

    }
}
