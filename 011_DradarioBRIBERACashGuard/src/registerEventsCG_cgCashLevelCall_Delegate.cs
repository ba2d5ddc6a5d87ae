namespace Dradario.BRIBERA.CashGuard {
    /// <summary>
    /// Wraps the cash level callback, which carries a denomination, a count held in a short, and an
    /// optional extra info buffer.
    /// </summary>
    public class registerEventsCG_cgCashLevelCall_Delegate : global::PInvoker.Marshal.DelegatePtr {

        #region "Members"

        /// <summary>
        /// Set to this.Invoke by the pointer constructors, so invoking it forwards to native code.
        /// </summary>
        private registerEventsCG_cgCashLevelCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Held here so the delegate behind Pointer stays reachable while native code may still
        /// call it.
        /// </summary>
        private global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgCashLevelCall_Delegate.NativeCashLevelCall _nativeDelegate;

        #endregion
        #region "Helpers"

        /// <summary>
        /// Native entry point; extInfo is wrapped in place rather than copied, so it is valid only
        /// while native code keeps that memory.
        /// </summary>
        private void InvokeInternal(
            [global::System.Runtime.InteropServices.In] int denomination,
            [global::System.Runtime.InteropServices.In] short numberOf,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr extInfo) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method will add a new pin.
            this.ReleasePins();

            try {
                // A zero extInfo is passed on as null so the handler can test for absent extra
                // info.
                this._managedDelegate(denomination, numberOf, 
                    ((extInfo != (global::System.IntPtr.Zero)) ? 
                            new global::PInvoker.Marshal.ByteArrayPtr(extInfo) 
                            : null));
            }
            finally {
            }

        }

        #endregion

        #region "Constructors"

        // AUTO GENERATED - Parameter Direction: IN
        public void Invoke(
            [global::System.Runtime.InteropServices.In] int denomination,
            [global::System.Runtime.InteropServices.In] short numberOf,
            [global::System.Runtime.InteropServices.In] global::PInvoker.Marshal.ByteArrayPtr extInfo) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method wil add a new pin.
            this.ReleasePins();

            // This function manages type data marshaling from the managed code
            // to native code and back, if necessary.
            global::PInvoker.Marshal.IPinnable mextInfo = (global::PInvoker.Marshal.IPinnable)extInfo;
            // Defaults mean a null extInfo leaves nothing to release and reaches native code as
            // IntPtr.Zero.
            global::PInvoker.Marshal.IPin mextInfo_Pin = default(global::PInvoker.Marshal.IPin);
            global::System.IntPtr mextInfo_Ptr = default(global::System.IntPtr);

            try {
                if (mextInfo != null) {
                    // The pin holds the buffer in place only for the native call that follows.
                    mextInfo_Pin = mextInfo.Pin();
                    mextInfo_Ptr = mextInfo_Pin.Pointer;
                }
                // Native code must not keep mextInfo_Ptr, because the pin is released right after
                // this returns.
                this._nativeDelegate(denomination, numberOf, mextInfo_Ptr);
            }
            finally {

                // Unfixate used values if any (trough pins)
                if (mextInfo_Pin != null) {
                    // Disposed even when the native call throws, so the buffer is never left
                    // pinned.
                    mextInfo_Pin.Dispose();
                }
            }
        }

        // AUTO GENERATED - Constructs private delegate
        public registerEventsCG_cgCashLevelCall_Delegate(
                global::System.IntPtr pointer, bool accumulatePins) : 
                base(pointer, accumulatePins) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgCashLevelCall_Delegate.NativeCashLevelCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgCashLevelCall_Delegate.NativeCashLevelCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of native pointer
        public registerEventsCG_cgCashLevelCall_Delegate(
                global::System.IntPtr pointer) : base(pointer) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgCashLevelCall_Delegate.NativeCashLevelCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgCashLevelCall_Delegate.NativeCashLevelCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEventsCG_cgCashLevelCall_Delegate(
                registerEventsCG_cgCashLevelCall_DelegateHandler delegateInstance) {

            // Create a native (internal) delegate
            this._nativeDelegate = this.InvokeInternal;
            // Stored unchecked; a null handler only fails when native code invokes the pointer.
            this._managedDelegate = delegateInstance;

            // Expose the native delegate as a function pointer
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEventsCG_cgCashLevelCall_Delegate(
                registerEventsCG_cgCashLevelCall_DelegateHandler delegateInstance, 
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
        protected registerEventsCG_cgCashLevelCall_Delegate(
                global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgCashLevelCall_Delegate source) : base() {
            // Both delegates are shared with the source, so the copy forwards to the same handler
            // and native target.
            this._managedDelegate = source._managedDelegate;
            this._nativeDelegate = source._nativeDelegate;
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        #endregion

        #region "Types redefinitions"

        // AUTO GENERATED - Parameter Direction: IN 
        [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void NativeCashLevelCall(
            [global::System.Runtime.InteropServices.In] int denomination,
            [global::System.Runtime.InteropServices.In] short numberOf,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr extInfo);
        #endregion

    }
}
