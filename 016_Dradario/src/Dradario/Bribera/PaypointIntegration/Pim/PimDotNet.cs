/*
 * Wraps the PAYPOINTAPILib paypoint object: each public call checks this instance's state,
 * forwards to the object and turns any nonzero result into a PimException whose ErrorCode is that
 * result cast to PimErrorCodes. The instance moves from created to open, and Open sets IsOpen only
 * after it succeeds. Most calls require it to be open, while the HomeDirectory setter and
 * SetOptConfig only require that it is not disposed. Two private handlers read the object's
 * display and result fields and re-raise them as the Display and Return events. Dispose and the
 * finalizer share one guarded path that closes at most once and swallows failures.
 */
using System;
using PAYPOINTAPILib;

namespace Dradario.Bribera.PaypointIntegration.Pim
{
    internal partial class PimDotNet : IPim, IDisposable
    {
        /// <summary>
        /// Result code that paypoint calls return on success; any other value is cast to
        /// PimErrorCodes and thrown.
        /// </summary>
        private const int Success = 0;
        /// <summary>
        /// Open rejects longer appVersion strings: "1.2.10" (6 characters) passes, while "1.2.100"
        /// (7) throws ArgumentException.
        /// </summary>
        private const int MaxAppVersionLength = 6;
        /// <summary>
        /// Status type for which PimOnStatusHandler reads the display text and raises Display;
        /// other status types are ignored.
        /// </summary>
        private const int StatusDisplay = 1;

        public event EventHandler<PimDisplayEventArgs> Display;
        public event EventHandler<PimReturnEventArgs> Return;

        private PAYPOINTAPILib.paypoint _pim;
        private bool _disposed;

        protected virtual void OnDisplay(string message)
        {
            EventHandler<PimDisplayEventArgs> handler = Display;
            if (handler != null)
                handler(this, new PimDisplayEventArgs(message));
        }

        protected virtual void OnReturn(PimReturnEventArgs args)
        {
            EventHandler<PimReturnEventArgs> handler = Return;
            if (handler != null)
                handler(this, args);
        }

        public bool IsOpen { get; private set; }

        private string _homeDirectory = ".";
        /// <summary>
        /// Setting this before the paypoint object exists only stores the value. Once the object
        /// exists, the setter also pushes the value to it and throws PimException on a nonzero
        /// result, by which point the field already holds the new value.
        /// </summary>
        public string HomeDirectory
        {
            get
            {
                return _homeDirectory;
            }
            set
            {
                CheckDisposed();
                _homeDirectory = value;
                if (_pim == null)
                    return;
                int res = _pim.setHomeDirectory(_homeDirectory);
                if (res != Success)
                    throw new PimException((PimErrorCodes)res);
            }
        }

        public string Version
        {
            get
            {
                CheckOpen();
                return _pim.ver;
            }
        }

        /// <summary>
        /// Returns false instead of throwing when not open; any nonzero flag from the object counts
        /// as bank mode.
        /// </summary>
        public bool IsInBankMode
        {
            get
            {
                if (!IsOpen)
                    return false;
                return _pim.isInBankMode != 0;
            }
        }

        /// <summary>
        /// The argument checks come before the disposed and already-open checks, so a bad
        /// appVersion throws ArgumentException even on a disposed instance. IsOpen is set only
        /// after a successful open, so a failed call leaves the instance closed and Open can be
        /// called again.
        /// </summary>
        public void Open(string comPort, PimBaudrates baudrate, string appVersion, PimProtocols protocol, int logLevel)
        {
            if (appVersion == null)
                throw new ArgumentNullException("appVersion");
            if (appVersion.Length > MaxAppVersionLength)
                throw new ArgumentException("too long", "appVersion");

            CheckDisposed();

            if (IsOpen)
                throw new InvalidOperationException("Open() called when open");

            CreatePim();

            // An empty comPort is passed as null, the same as a null one; protocol and log level
            // are narrowed to short.
            int res = _pim.open(
                string.IsNullOrEmpty(comPort) ? null : comPort,
                (int)baudrate,
                appVersion,
                (short)protocol,
                (short)logLevel);

            if (res != Success)
                throw new PimException("Open failed", (PimErrorCodes)res);
            IsOpen = true;
        }

        public void CancelRequest()
        {
            CheckOpen();
            int res = _pim.cancelRequest();
            if (res != Success)
                throw new PimException("Could not cancel request", (PimErrorCodes)res);
        }

        /// <summary>
        /// Does nothing once disposed; unlike Dispose, it lets any exception from closing
        /// propagate.
        /// </summary>
        public void Close()
        {
            if (_disposed)
                return;
            ClosePim(false);
        }

        /// <summary>
        /// Amounts are sent to the object as whole hundredths, truncated toward zero, so 12.345
        /// becomes 1234. A product outside int range makes the decimal-to-int cast throw
        /// OverflowException before the call is made.
        /// </summary>
        public void StartTransaction(PimTransactionTypes transactionType, decimal amountTotal,
            decimal amountPurchase, PimTransactionModes transactionMode, decimal amountVat = 0, decimal amountBonus = 0)
        {
            CheckOpen();
            int res = _pim.startTransaction(
                (short)transactionType,
                (int)(amountTotal * 100),
                (int)(amountPurchase * 100),
                (short)transactionMode,
                (int)(amountVat * 100),
                (int)(amountBonus * 100));
            if (res != Success)
                throw new PimException("Start transaction failed", (PimErrorCodes)res);
        }

        /// <summary>
        /// This call reports failure through the ref errorCode instead of a return value; errorCode
        /// starts at 0, so a value the call leaves untouched reads as success.
        /// </summary>
        public void SetAdminData(string data, PimAdminDataTypes dataType)
        {
            CheckOpen();
            int errorCode = 0;
            _pim.setAdminData(data, (short)dataType, ref errorCode);
            if (errorCode != Success)
                throw new PimException("Set admin data failed", (PimErrorCodes)errorCode);
        }

        public void SetEcrLanguage(PimEcrLanguages ecrLanguage)
        {
            CheckOpen();
            int res = _pim.setEcrLanguage((short)ecrLanguage);
            if (res != Success)
                throw new PimException("Set ECR language failed", (PimErrorCodes)res);
        }

        /// <summary>
        /// No result is checked here, so failures of this call are not turned into a PimException.
        /// </summary>
        public void SetMultiBaxNumber(string baxNumber)
        {
            CheckOpen();
            _pim.setMultiBaxNumber(baxNumber);
        }

        /// <summary>
        /// Needs only a non-disposed instance, not an open one: it creates the paypoint object
        /// itself, so it can run before Open.
        /// </summary>
        public void SetOptConfig(PimConfigFlags configFlags)
        {
            CheckDisposed();
            CreatePim();
            int res = _pim.setOptConfig((int)configFlags);
            if (res != Success)
                throw new PimException("Set optional config failed", (PimErrorCodes)res);
        }

        public void StartAdmin(PimAdminCommands adminCommand)
        {
            CheckOpen();
            int res = _pim.startAdmin((short)adminCommand);
            if (res != Success)
                throw new PimException("Start admin failed", (PimErrorCodes)res);
        }

        public void StartTestCom()
        {
            CheckOpen();
            int res = _pim.startTestCom();
            if (res != Success)
                throw new PimException("Start test communication failed", (PimErrorCodes)res);
        }

        /// <summary>
        /// Only status type StatusDisplay (1) is forwarded, as a Display event carrying the
        /// object's current display text.
        /// </summary>
        private void PimOnStatusHandler(short statustype)
        {
            if (statustype == StatusDisplay)
                OnDisplay(_pim.display);
        }

        /// <summary>
        /// Reads the result, accumulator, issuer id, local mode data and both print texts from the
        /// object, and raises Return with them.
        /// </summary>
        private void PimOnReturnHandler()
        {
            OnReturn(new PimReturnEventArgs(_pim.result, _pim.accumulator, _pim.issuerId, _pim.localModeData,
                _pim.printNormal, _pim.printSignature));
        }

        private void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// The disposed check comes first, so a disposed instance throws ObjectDisposedException
        /// even if it was open.
        /// </summary>
        private void CheckOpen()
        {
            CheckDisposed();
            if (!IsOpen)
                throw new InvalidOperationException("not open");
        }

        /// <summary>
        /// Runs at most once. Exceptions from closing are swallowed so that neither Dispose nor the
        /// finalizer throws from here, and the instance is marked disposed even when closing
        /// failed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            try
            {
                ClosePim(disposing);
            }
            catch (Exception) { }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~PimDotNet()
        {
            Dispose(false);
        }
    }
}
