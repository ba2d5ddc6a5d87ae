/*
 * Bridges a cdecl callback that takes a 32-bit denomination, a 16-bit count and an extra-info
 * pointer, in either direction between native and managed code. When built from a native function
 * pointer, the object calls that function through Invoke. When built from a managed handler, it
 * exposes Pointer so native code can call back into InvokeInternal, which forwards to the handler.
 * Both paths call the base ReleasePins before doing any work.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    public class registerEvents2CG_cgCashLevelCall_Delegate : DelegatePtr
    {
        /// <summary>
        /// The marshaller builds both directions from this one signature, so the parameter types
        /// and the Cdecl convention must match what the native side calls or expects.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback([In]Int32 denomination, [In]Int16 numberOf, [In]IntPtr extInfo);
        /// <summary>
        /// Keeping the delegate in a field keeps it reachable for as long as this object lives,
        /// because a pointer from GetFunctionPointerForDelegate does not keep the delegate alive on
        /// its own.
        /// </summary>
        private NativeCallback _nativeDelegate;

        private registerEvents2CG_cgCashLevelCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Native code reaches this method through Pointer. A zero extInfo reaches the handler as
        /// null, and any other value is wrapped in a ByteArrayPtr.
        /// </summary>
        private void InvokeInternal([In]Int32 denomination, [In]Int16 numberOf, [In]IntPtr extInfo)
        {
            ReleasePins();

            try
            {
                _managedDelegate((Int32)denomination, (Int16)numberOf, (extInfo == IntPtr.Zero ? null : new ByteArrayPtr(extInfo)));
            }
            finally
            {
            }
        }

        /// <summary>
        /// extInfo is pinned only if it implements IPinnable. For null or any other object, the
        /// native function receives IntPtr.Zero, so Invoke(500, 3, null) passes (500, 3, 0).
        /// </summary>
        public void Invoke([In]Int32 denomination, [In]Int16 numberOf, [In]ByteArrayPtr extInfo)
        {
            ReleasePins();

            IPin extInfoPin = null;
            try
            {
                IntPtr extInfoPointer = IntPtr.Zero;
                IPinnable ipinnableExtInfo = extInfo as IPinnable;
                if (!(ipinnableExtInfo is null)) { extInfoPin = ipinnableExtInfo.Pin(); extInfoPointer = ((IPointer)extInfoPin).Pointer; }

                _nativeDelegate((Int32)denomination, (Int16)numberOf, extInfoPointer);
            }
            finally
            {
                // The pin is disposed only after the native call has returned, so the pointer is
                // valid only for the duration of that call.
                if (extInfoPin != null) ((IDisposable)extInfoPin).Dispose();
            }
        }
        /// <summary>
        /// Wraps an existing native function. _managedDelegate is set to Invoke, so both delegate
        /// fields lead to the native code.
        /// </summary>
        public registerEvents2CG_cgCashLevelCall_Delegate(IntPtr pointer, Boolean accumulatePins) : base(pointer, accumulatePins)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }
        public registerEvents2CG_cgCashLevelCall_Delegate(IntPtr pointer) : base(pointer)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }

        /// <summary>
        /// Wraps a managed handler: native callers of Pointer land in InvokeInternal, which then
        /// calls delegateInstance.
        /// </summary>
        public registerEvents2CG_cgCashLevelCall_Delegate(registerEvents2CG_cgCashLevelCall_DelegateHandler delegateInstance)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents2CG_cgCashLevelCall_Delegate(registerEvents2CG_cgCashLevelCall_DelegateHandler delegateInstance, Boolean accumulatePins) : base(accumulatePins)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares the source's delegates and derives Pointer again from the shared native delegate,
        /// using the base's parameterless constructor.
        /// </summary>
        protected registerEvents2CG_cgCashLevelCall_Delegate(registerEvents2CG_cgCashLevelCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

    }
}
