namespace Dradario.BRIBERA.CashGuard {
    /// <summary>
    /// Wraps the error callback, which carries two optional buffers, error text and extra info,
    /// each passed as a raw pointer that may be zero.
    /// </summary>
    public class registerEventsCG_cgErrorCall_Delegate : global::PInvoker.Marshal.DelegatePtr {

        #region "Members"

        /// <summary>
        /// When built from a native pointer this is this.Invoke, which pins the buffers and calls
        /// native code.
        /// </summary>
        private registerEventsCG_cgErrorCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Must outlive every native use of Pointer; the field is what keeps the delegate from
        /// being collected.
        /// </summary>
        private global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgErrorCall_Delegate.NativeErrorCall _nativeDelegate;

        #endregion
        #region "Helpers"

        /// <summary>
        /// Both buffers belong to native code and are only wrapped for the handler, not copied, so
        /// the handler should read them before returning.
        /// </summary>
        private void InvokeInternal(
            [global::System.Runtime.InteropServices.In] int errorCode,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr errorText,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr extInfo) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method will add a new pin.
            this.ReleasePins();

            // Unlike the other callbacks there is no try block here, so a handler exception goes
            // straight back to native code.
            this._managedDelegate(errorCode, ((errorText != (global::System.IntPtr.Zero)) 
                            ? new global::PInvoker.Marshal.ByteArrayPtr(errorText) : null), 
                    ((extInfo != (global::System.IntPtr.Zero)) ? 
                            new global::PInvoker.Marshal.ByteArrayPtr(extInfo) 
                            : null));
        }

        #endregion

        #region "Constructors"

        // AUTO GENERATED - Parameter Direction: IN
        public void Invoke(
            [global::System.Runtime.InteropServices.In] int errorCode,
            [global::System.Runtime.InteropServices.In] global::PInvoker.Marshal.ByteArrayPtr errorText,
            [global::System.Runtime.InteropServices.In] global::PInvoker.Marshal.ByteArrayPtr extInfo) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method wil add a new pin.
            this.ReleasePins();

            // This function manages type data marshaling from the managed code
            // to native code and back, if necessary.
            global::PInvoker.Marshal.IPinnable merrorText = (global::PInvoker.Marshal.IPinnable)errorText;
            // Each buffer has its own pin, so either one can be null on its own and is then passed
            // as IntPtr.Zero.
            global::PInvoker.Marshal.IPin merrorText_Pin = default(global::PInvoker.Marshal.IPin);
            global::System.IntPtr merrorText_Ptr = default(global::System.IntPtr);

            // This function manages type data marshaling from the managed code
            // to native code and back, if necessary.
            global::PInvoker.Marshal.IPinnable mextInfo = (global::PInvoker.Marshal.IPinnable)extInfo;
            global::PInvoker.Marshal.IPin mextInfo_Pin = default(global::PInvoker.Marshal.IPin);
            global::System.IntPtr mextInfo_Ptr = default(global::System.IntPtr);
            try {
                if (merrorText != null) {
                    // The error text is pinned first; if pinning extInfo then throws, the finally
                    // block still releases this pin.
                    merrorText_Pin = merrorText.Pin();
                    merrorText_Ptr = merrorText_Pin.Pointer;
                }
                if (mextInfo != null) {
                    mextInfo_Pin = mextInfo.Pin();
                    mextInfo_Ptr = mextInfo_Pin.Pointer;
                }
                // Both pointers are valid only for this call, since their pins are disposed in the
                // finally block.
                this._nativeDelegate(errorCode, merrorText_Ptr, mextInfo_Ptr);
            }
            finally {

                // Unfixate used values if any (trough pins)
                if (merrorText_Pin != null) {
                    // Each pin is checked separately because either buffer may have been null or
                    // left unpinned.
                    merrorText_Pin.Dispose();
                }

                // Unfixate used values if any (trough pins)
                if (mextInfo_Pin != null) {
                    mextInfo_Pin.Dispose();
                }
            }
        }

        // AUTO GENERATED - Constructs private delegate
        public registerEventsCG_cgErrorCall_Delegate(global::System.IntPtr pointer, bool accumulatePins) : 
                base(pointer, accumulatePins) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgErrorCall_Delegate.NativeErrorCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgErrorCall_Delegate.NativeErrorCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of native pointer
        public registerEventsCG_cgErrorCall_Delegate(global::System.IntPtr pointer) : base(pointer) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgErrorCall_Delegate.NativeErrorCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgErrorCall_Delegate.NativeErrorCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEventsCG_cgErrorCall_Delegate(
                registerEventsCG_cgErrorCall_DelegateHandler delegateInstance) {

            // Create a native (internal) delegate
            this._nativeDelegate = this.InvokeInternal;
            // Stored without a null check; a missing handler only shows when native code calls
            // back.
            this._managedDelegate = delegateInstance;

            // Expose the native delegate as a function pointer
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEventsCG_cgErrorCall_Delegate(
                registerEventsCG_cgErrorCall_DelegateHandler delegateInstance, 
                bool accumulatePins) : base(accumulatePins) {

            // Create a native (internal) delegate
            this._nativeDelegate = this.InvokeInternal;
            this._managedDelegate = delegateInstance;

            // Expose the native delegate as a function pointer
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        #endregion

        #region "Copy constructor"

        // AUTO GENERATED - Copy constructor
        protected registerEventsCG_cgErrorCall_Delegate(
                global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgErrorCall_Delegate source) : base() {
            // The copy shares the source's delegates, so native pointers from either object reach
            // the same handler.
            this._managedDelegate = source._managedDelegate;
            this._nativeDelegate = source._nativeDelegate;
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        #endregion

        #region "Types redefinitions"

        // AUTO GENERATED - Parameter Direction: IN 
        [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void NativeErrorCall(
            [global::System.Runtime.InteropServices.In] int errorCode,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr errorText,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr extInfo);
        #endregion

    }
}
