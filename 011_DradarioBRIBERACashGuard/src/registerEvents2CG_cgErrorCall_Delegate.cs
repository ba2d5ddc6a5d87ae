/*
 * Bridges a cdecl callback carrying a 32-bit error code plus pointers to error text and extra
 * info, in either direction between native and managed code. Built from a native function pointer,
 * the object lets managed code call it through Invoke. Built from a managed handler, it hands
 * native code Pointer, whose calls enter InvokeInternal and go on to the handler. Each entry first
 * calls ReleasePins.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    public class registerEvents2CG_cgErrorCall_Delegate : DelegatePtr
    {
        /// <summary>
        /// Both pointer parameters are raw IntPtr here. The conversion to and from ByteArrayPtr
        /// happens in InvokeInternal and Invoke.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback([In]Int32 errorCode, [In]IntPtr errorText, [In]IntPtr extInfo);
        /// <summary>
        /// Holding the delegate here keeps Pointer's target alive; GetFunctionPointerForDelegate
        /// alone does not stop it from being collected.
        /// </summary>
        private NativeCallback _nativeDelegate;

        private registerEvents2CG_cgErrorCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Each pointer is handled independently: zero becomes null and non-zero becomes a
        /// ByteArrayPtr. For example, (7, text, 0) reaches the handler as (7, wrapper, null).
        /// </summary>
        private void InvokeInternal([In]Int32 errorCode, [In]IntPtr errorText, [In]IntPtr extInfo)
        {
            ReleasePins();

            try
            {
                _managedDelegate((Int32)errorCode, (errorText == IntPtr.Zero ? null : new ByteArrayPtr(errorText)), (extInfo == IntPtr.Zero ? null : new ByteArrayPtr(extInfo)));
            }
            finally
            {
            }
        }

        /// <summary>
        /// Each of the two buffers is pinned on its own, and only if it is IPinnable. An absent or
        /// unpinnable buffer is sent as IntPtr.Zero.
        /// </summary>
        public void Invoke([In]Int32 errorCode, [In]ByteArrayPtr errorText, [In]ByteArrayPtr extInfo)
        {
            ReleasePins();

            // The pins are declared outside try so that finally can release whichever ones were
            // actually taken, even if the second pin or the native call throws.
            IPin errorTextPin = null;
            IPin extInfoPin = null;
            try
            {
                IntPtr errorTextPointer = IntPtr.Zero;
                IPinnable ipinnableErrorText = errorText as IPinnable;
                if (!(ipinnableErrorText is null)) { errorTextPin = ipinnableErrorText.Pin(); errorTextPointer = ((IPointer)errorTextPin).Pointer; }

                IntPtr extInfoPointer = IntPtr.Zero;
                IPinnable ipinnableExtInfo = extInfo as IPinnable;
                if (!(ipinnableExtInfo is null)) { extInfoPin = ipinnableExtInfo.Pin(); extInfoPointer = ((IPointer)extInfoPin).Pointer; }

                _nativeDelegate(errorCode, errorTextPointer, extInfoPointer);
            }
            finally
            {
                // Pins are released after the native call returns, so native code must not keep
                // either pointer past the call.
                if (errorTextPin != null) ((IDisposable)errorTextPin).Dispose();
                if (extInfoPin != null) ((IDisposable)extInfoPin).Dispose();
            }
        }
        /// <summary>
        /// Wraps a native function pointer. Invoke becomes the managed delegate, so both fields
        /// reach native code.
        /// </summary>
        public registerEvents2CG_cgErrorCall_Delegate(IntPtr pointer, Boolean accumulatePins) : base(pointer, accumulatePins)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }
        public registerEvents2CG_cgErrorCall_Delegate(IntPtr pointer) : base(pointer)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }

        /// <summary>
        /// The handler-based path: InvokeInternal is marshalled into Pointer, and delegateInstance
        /// receives the converted arguments.
        /// </summary>
        public registerEvents2CG_cgErrorCall_Delegate(registerEvents2CG_cgErrorCall_DelegateHandler delegateInstance)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents2CG_cgErrorCall_Delegate(registerEvents2CG_cgErrorCall_DelegateHandler delegateInstance, Boolean accumulatePins) : base(accumulatePins)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares the source's delegates; Pointer is derived again from the shared native delegate.
        /// </summary>
        protected registerEvents2CG_cgErrorCall_Delegate(registerEvents2CG_cgErrorCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

    }
}
