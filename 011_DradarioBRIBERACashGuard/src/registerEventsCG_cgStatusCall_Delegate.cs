namespace Dradario.BRIBERA.CashGuard {
    /// <summary>
    /// Wraps the status callback; all three arguments are plain values, so neither direction pins
    /// or wraps anything.
    /// </summary>
    public class registerEventsCG_cgStatusCall_Delegate : global::PInvoker.Marshal.DelegatePtr {

        #region "Members"

        /// <summary>
        /// Either the caller's handler or this.Invoke, depending on which constructor ran.
        /// </summary>
        private registerEventsCG_cgStatusCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Keep this field alive for as long as native code may call Pointer, or the callback
        /// target can be collected.
        /// </summary>
        private global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgStatusCall_Delegate.NativeStatusCall _nativeDelegate;

        #endregion
        #region "Helpers"

        /// <summary>
        /// Called from native code with value arguments only; the empty try and finally add no
        /// cleanup.
        /// </summary>
        private void InvokeInternal(
            [global::System.Runtime.InteropServices.In] int amount,
            [global::System.Runtime.InteropServices.In] short status,
            [global::System.Runtime.InteropServices.In] short mode) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method will add a new pin.
            this.ReleasePins();
            try {
                // An exception thrown by the handler propagates back into the native caller.
                this._managedDelegate(amount, status, mode);
            }
            finally {
            }

        }

        #endregion

        #region "Constructors"

        // AUTO GENERATED - Parameter Direction: IN
        public void Invoke(
            [global::System.Runtime.InteropServices.In] int amount,
            [global::System.Runtime.InteropServices.In] short status,
            [global::System.Runtime.InteropServices.In] short mode) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method wil add a new pin.
            this.ReleasePins();
            try {
                // Nothing is pinned, so the call needs no cleanup afterwards.
                this._nativeDelegate(amount, status, mode);
            }
            finally {
            }
        }

        // AUTO GENERATED - Constructs private delegate
        public registerEventsCG_cgStatusCall_Delegate(global::System.IntPtr pointer, bool accumulatePins) : 
                base(pointer, accumulatePins) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgStatusCall_Delegate.NativeStatusCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgStatusCall_Delegate.NativeStatusCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of native pointer
        public registerEventsCG_cgStatusCall_Delegate(global::System.IntPtr pointer) : base(pointer) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgStatusCall_Delegate.NativeStatusCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgStatusCall_Delegate.NativeStatusCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEventsCG_cgStatusCall_Delegate(
                registerEventsCG_cgStatusCall_DelegateHandler delegateInstance) {

            // Create a native (internal) delegate
            this._nativeDelegate = this.InvokeInternal;
            // Stored as given; a null handler is not rejected here.
            this._managedDelegate = delegateInstance;

            // Expose the native delegate as a function pointer
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEventsCG_cgStatusCall_Delegate(
                registerEventsCG_cgStatusCall_DelegateHandler delegateInstance, 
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
        protected registerEventsCG_cgStatusCall_Delegate(
                global::Dradario.BRIBERA.CashGuard.registerEventsCG_cgStatusCall_Delegate source) : base() {
            this._managedDelegate = source._managedDelegate;
            this._nativeDelegate = source._nativeDelegate;
            // A fresh function pointer is taken for the shared native delegate, which stays alive
            // through both objects.
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        #endregion

        #region "Types redefinitions"

        // AUTO GENERATED - Parameter Direction: IN 
        [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void NativeStatusCall(
            [global::System.Runtime.InteropServices.In] int amount,
            [global::System.Runtime.InteropServices.In] short status,
            [global::System.Runtime.InteropServices.In] short mode);
        #endregion

    }
}
