/*
 * Bridges a cdecl callback carrying a 32-bit error code plus error-text and extra-info pointers,
 * in either direction between native and managed code. A pointer-built instance forwards Invoke to
 * the native function. A handler-built instance publishes Pointer, whose native calls run
 * InvokeInternal, which calls the handler. ReleasePins runs first on every call in either
 * direction.
 */
using System;
using System.Runtime.InteropServices;
using PInvoker.Marshal;

namespace Dradario.BRIBERA.CashGuard
{
    public class registerEvents3CG_cgErrorCall_Delegate : DelegatePtr
    {
        /// <summary>
        /// Invoke and InvokeInternal both rely on this signature and on Cdecl, so the native
        /// declaration and this one must change together.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate void NativeCallback([In]Int32 errorCode, [In]IntPtr errorText, [In]IntPtr extInfo);
        /// <summary>
        /// This reference keeps the delegate behind Pointer from being garbage collected while
        /// native code may still call it.
        /// </summary>
        private NativeCallback _nativeDelegate;

        private registerEvents3CG_cgErrorCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// A zero pointer reaches the handler as null and a non-zero one as a ByteArrayPtr, so (3,
        /// 0, info) arrives as (3, null, wrapper).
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
        /// The error text and extra info are pinned separately, and only if they implement
        /// IPinnable; otherwise IntPtr.Zero is passed in their place.
        /// </summary>
        public void Invoke([In]Int32 errorCode, [In]ByteArrayPtr errorText, [In]ByteArrayPtr extInfo)
        {
            ReleasePins();

            // These are declared before try so that finally can dispose any pin already taken if a
            // later step throws.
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
                // Disposal comes after the native call returns, so the pointers are valid only
                // during that call.
                if (errorTextPin != null) ((IDisposable)errorTextPin).Dispose();
                if (extInfoPin != null) ((IDisposable)extInfoPin).Dispose();
            }
        }
        /// <summary>
        /// Wraps a native function; assigning Invoke to _managedDelegate makes both fields call the
        /// native code.
        /// </summary>
        public registerEvents3CG_cgErrorCall_Delegate(IntPtr pointer, Boolean accumulatePins) : base(pointer, accumulatePins)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }
        public registerEvents3CG_cgErrorCall_Delegate(IntPtr pointer) : base(pointer)
        {
            _nativeDelegate = (NativeCallback)Marshal.GetDelegateForFunctionPointer(pointer, typeof(NativeCallback));
            _managedDelegate = Invoke;
        }

        /// <summary>
        /// Marshals InvokeInternal into Pointer so that native calls end up in delegateInstance.
        /// </summary>
        public registerEvents3CG_cgErrorCall_Delegate(registerEvents3CG_cgErrorCall_DelegateHandler delegateInstance)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        public registerEvents3CG_cgErrorCall_Delegate(registerEvents3CG_cgErrorCall_DelegateHandler delegateInstance, Boolean accumulatePins) : base(accumulatePins)
        {
            _nativeDelegate = InvokeInternal;
            _managedDelegate = delegateInstance;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

        /// <summary>
        /// Shares the source's delegates, with Pointer derived again from the shared native
        /// delegate.
        /// </summary>
        protected registerEvents3CG_cgErrorCall_Delegate(registerEvents3CG_cgErrorCall_Delegate q)
        {
            _managedDelegate = q._managedDelegate;
            _nativeDelegate = q._nativeDelegate;
            Pointer = Marshal.GetFunctionPointerForDelegate(_nativeDelegate);
        }

    }
}
