namespace Dradario.BRIBERA.CashGuard {
    /// <summary>
    /// Wraps the cash session callback in either direction: built from a native pointer it calls
    /// native code through Invoke, and built from a managed handler it hands native code a Cdecl
    /// pointer that lands in InvokeInternal.
    /// </summary>
    public class registerEvents3CG_cgCashSessionCall_Delegate : global::PInvoker.Marshal.DelegatePtr {

        #region "Members"

        /// <summary>
        /// The managed handler native code reaches; when built from a native pointer this is
        /// this.Invoke, so calling it goes straight back out to native code.
        /// </summary>
        private registerEvents3CG_cgCashSessionCall_DelegateHandler _managedDelegate;

        /// <summary>
        /// Must stay referenced by this object while native code holds Pointer, because a collected
        /// delegate leaves the exported function pointer dangling.
        /// </summary>
        private global::Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate.NativeCashSessionCall _nativeDelegate;

        #endregion
        #region "Helpers"

        /// <summary>
        /// Entry point for native code; extInfo arrives as a raw pointer and is wrapped without
        /// copying or pinning, since native code owns that memory.
        /// </summary>
        private void InvokeInternal(
            [global::System.Runtime.InteropServices.In] short infoType,
            [global::System.Runtime.InteropServices.In] int amount,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr extInfo) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method will add a new pin.
            this.ReleasePins();

            try {
                // A zero extInfo reaches the handler as null, not as a wrapper around address
                // zero.
                this._managedDelegate(infoType, amount, ((extInfo != (global::System.IntPtr.Zero)) 
                            ? new global::PInvoker.Marshal.ByteArrayPtr(extInfo) : null));
            }
            finally {
            }

        }

        #endregion

        #region "Constructors"

        // AUTO GENERATED - Parameter Direction: IN
        public void Invoke(
            [global::System.Runtime.InteropServices.In] short infoType,
            [global::System.Runtime.InteropServices.In] int amount,
            [global::System.Runtime.InteropServices.In] global::PInvoker.Marshal.ByteArrayPtr extInfo) {
            // We release all pins. If we carry them forward, values might not
            // be released as early as expected. If user needs to pin something
            // himself, he would pass it to the function via [in] parameter, and
            // this method wil add a new pin.
            this.ReleasePins();

            // This function manages type data marshaling from the managed code
            // to native code and back, if necessary.
            global::PInvoker.Marshal.IPinnable mextInfo = (global::PInvoker.Marshal.IPinnable)extInfo;
            // The pin and pointer start empty so a null extInfo reaches native code as IntPtr.Zero
            // and the finally block has nothing to dispose.
            global::PInvoker.Marshal.IPin mextInfo_Pin = default(global::PInvoker.Marshal.IPin);
            global::System.IntPtr mextInfo_Ptr = default(global::System.IntPtr);

            try {
                if (mextInfo != null) {
                    // Pinning keeps the managed buffer from moving while native code reads it
                    // through mextInfo_Ptr.
                    mextInfo_Pin = mextInfo.Pin();
                    mextInfo_Ptr = mextInfo_Pin.Pointer;
                }
                // The pin is disposed in the finally block, so native code must not keep
                // mextInfo_Ptr after this call returns.
                this._nativeDelegate(infoType, amount, mextInfo_Ptr);
            }
            finally {

                // Unfixate used values if any (trough pins)
                if (mextInfo_Pin != null) {
                    mextInfo_Pin.Dispose();
                }
            }
        }

        // AUTO GENERATED - Constructs private delegate
        public registerEvents3CG_cgCashSessionCall_Delegate(
                global::System.IntPtr pointer, bool accumulatePins) : 
                base(pointer, accumulatePins) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate.NativeCashSessionCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate.NativeCashSessionCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of native pointer
        public registerEvents3CG_cgCashSessionCall_Delegate(global::System.IntPtr pointer) : 
                base(pointer) {

            // Get delegate out of native pointer
            this._nativeDelegate = (global::Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate.NativeCashSessionCall)global::System
                    .Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(pointer, typeof(global::Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate.NativeCashSessionCall));

            // Create a new (managed) delegate
            this._managedDelegate = this.Invoke;
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEvents3CG_cgCashSessionCall_Delegate(
                registerEvents3CG_cgCashSessionCall_DelegateHandler delegateInstance) {

            // Create a native (internal) delegate
            this._nativeDelegate = this.InvokeInternal;
            // A null handler is accepted here and only fails when native code first calls back.
            this._managedDelegate = delegateInstance;

            // Expose the native delegate as a function pointer
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        // AUTO GENERATED - Constructs delegate out of managed delegate
        public registerEvents3CG_cgCashSessionCall_Delegate(
                registerEvents3CG_cgCashSessionCall_DelegateHandler delegateInstance, 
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
        protected registerEvents3CG_cgCashSessionCall_Delegate(
                global::Dradario.BRIBERA.CashGuard.registerEvents3CG_cgCashSessionCall_Delegate source) : base() {
            // The copy shares both delegates with the source, so the new Pointer leads to the same
            // handler.
            this._managedDelegate = source._managedDelegate;
            this._nativeDelegate = source._nativeDelegate;
            this.Pointer = global::System.Runtime.InteropServices.Marshal.GetFunctionPointerForDelegate(this._nativeDelegate);
        }

        #endregion

        #region "Types redefinitions"

        // AUTO GENERATED - Parameter Direction: IN 
        [global::System.Runtime.InteropServices.UnmanagedFunctionPointer(global::System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private delegate void NativeCashSessionCall(
            [global::System.Runtime.InteropServices.In] short infoType,
            [global::System.Runtime.InteropServices.In] int amount,
            [global::System.Runtime.InteropServices.In] global::System.IntPtr extInfo);
        #endregion

    }
}
