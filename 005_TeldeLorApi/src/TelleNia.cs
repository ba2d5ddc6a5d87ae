/*
 * Wraps one connection to a TeldeLor device behind an open/close lifecycle and forwards status
 * queries, receipts and connection tests to an IUnit. Open records the connection info, picks or
 * creates the logger, builds the unit through the unit factory and opens it; the forwarding
 * methods need that open state first. Every public member checks the disposed flag, and all but
 * the two description properties also require IsOpen. Errors are logged under one tag and
 * rethrown, while Close and Dispose swallow them so cleanup always ends in the closed state.
 */
using System;
using System.Text.RegularExpressions;
using TeldeLor.Api.Interfaces;
using System.Reflection;

namespace TeldeLor.Api
{
    public class TelleNia : ITelleNia, IDisposable
    {
        /// <summary>
        /// Placeholders are filled with ApiDescription, ApiVersion and the connection info text, in
        /// that order.
        /// </summary>
        private const string OpenLogFormat = "Opening {0} {1} to '{2}'";
        /// <summary>
        /// Inclusive bounds on posId length, so 1 to 16 characters are accepted.
        /// </summary>
        private const int MinPosIdLength = 1;
        private const int MaxPosIdLength = 16;
        private const int OrganisationNumberLength = 10;

        private const string LogTag = "TelleNia";

        /// <summary>
        /// Set only by Dispose(bool), after Close has run, so Close's own disposed check still
        /// passes.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// When true, Open, SendReceipt and TestConnection skip their log calls.
        /// </summary>
        private readonly bool _disableLog;

        /// <summary>
        /// The logger in current use; it may be the injected one, a DummyLogger, or one created per
        /// connection in LogOpen.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// Non-null only when a logger was passed in; a logger passed in this way is never swapped
        /// out or disposed here.
        /// </summary>
        private readonly ILogger _injectedLogger;
        private readonly ILoggerFactory _loggerFactory;

        private IUnit _unit;
        private readonly IUnitFactory _unitFactory;

        /// <summary>
        /// Cached on first read of ApiVersion so the assembly lookup and regex run once per
        /// instance.
        /// </summary>
        private string _apiVersion;

        public string ApiDescription
        {
            get
            {
                CheckDisposed();
                return "TeldeLor POS API for .Net";
            }
        }

        public string ApiVersion
        {
            get
            {
                CheckDisposed();

                if (_apiVersion != null)
                    return _apiVersion;

                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Keeps the assembly version only when it has exactly four dot-separated numeric
                // parts, such as 1.2.3.4.
                var regex = new Regex(@"^(?<version>\d+\.\d+\.\d+\.\d+)$", RegexOptions.ExplicitCapture);
                var match = regex.Match(version);
                _apiVersion = match.Groups["version"].Value;

                return _apiVersion;
            }
        }

        public ConnectionInfoBase ConnectionInfo { get; private set; }

        public bool IsOpen { get; protected set; }

        #region Constructors

        public TelleNia()
        {
            this._logger = new DummyLogger();
            this._unitFactory = new UnitFactory();
            this._loggerFactory = new LoggerFactory();
        }

        public TelleNia(ILogger logger)
        {
            this._injectedLogger = this._logger = logger;
            this._unitFactory = new UnitFactory();
            this._loggerFactory = new LoggerFactory();
        }

        internal TelleNia(ILogger logger, bool disableLog)
        {
            this._disableLog = disableLog;
            this._injectedLogger = this._logger = logger;
            this._unitFactory = new UnitFactory();
            this._loggerFactory = new LoggerFactory();
        }

        #endregion // Constructors

        /// <summary>
        /// Gets the current unit status information for an organisation.
        /// </summary>
        /// <param name="organisationNumber">The organisation number of the organisation that owns the POS</param>
        /// <param name="posId">Id of the POS</param>
        public UnitStatusInformation GetUnitStatusInformation(string organisationNumber, string posId)
        {
            CheckOpen("GetUnitStatusInformation");

            try
            {
                // Validation sits inside the try so that argument errors are logged like failures
                // from the unit.
                if (organisationNumber == null)
                    throw new ArgumentNullException("organisationNumber");

                if (posId == null)
                    throw new ArgumentNullException("posId");

                if (organisationNumber.Length != OrganisationNumberLength)
                    throw new ArgumentException("wrong length", "organisationNumber");

                var posIdLength = posId.Length;

                // For example, posId "A" (length 1) passes, while a 17-character id throws.
                if (posIdLength < MinPosIdLength || posIdLength > MaxPosIdLength)
                    throw new ArgumentException("wrong length", "posId");


                return _unit.GetUnitStatusInformation(organisationNumber, posId);
            }
            catch (Exception ex)
            {
                _logger.Error(LogTag, "GetUnitStatusInformation failed with exception {0}: {1}", ex.GetType().FullName, ex.Message);
                throw;
            }
        }


        private void LogOpen(ConnectionInfoBase connectionInfo)
        {
            // Without an injected logger, a logger is built from the connection info on each Open;
            // CloseLogger later disposes it.
            if (_injectedLogger == null)
                _logger = _loggerFactory.Create(connectionInfo);

            if (_disableLog == false)
                _logger.Info(LogTag, OpenLogFormat, ApiDescription, ApiVersion, connectionInfo.ToString());
        }


        private void CloseLogger()
        {
            // Only a logger that came from the factory is disposed, and it is replaced by a
            // DummyLogger so later log calls still have a target.
            if (_injectedLogger == null && (_logger is IDisposable))
            {
                ((IDisposable)_logger).Dispose();
                _logger = new DummyLogger();
            }
        }


        /// <summary>
        /// Opens the TelleNia.
        /// To connect via USB or Serial use the following class:
        ///   UsbConnectionInfo
        /// <example>
        /// To connect via the network use the following class:
        ///   NetworkConnectionInfo
        /// </example>
        /// </summary>
        /// <param name="connectionInfo"></param>
        public void Open(ConnectionInfoBase connectionInfo)
        {
            CheckDisposed();

            try
            {
                // A second Open without Close is rejected, so the existing unit is never
                // overwritten.
                if (IsOpen)
                    throw new InvalidOperationException("already open");

                if (connectionInfo == null)
                    throw new ArgumentNullException("connectionInfo");

                ConnectionInfo = connectionInfo;
                // Must come before the unit is created so the unit receives the per-connection
                // logger instead of the previous one.
                LogOpen(connectionInfo);
                _unit = _unitFactory.Create(_logger, connectionInfo);
                _unit.Open(connectionInfo);

                // Reached only when the unit opens without throwing, so a failed Open leaves the
                // instance closed.
                IsOpen = true;
            }
            catch (Exception ex)
            {
                if (_disableLog == false)
                    _logger.Error(LogTag, "Open failed with exception {0}: {1}", ex.GetType().FullName, ex.Message);

                // Disposes the factory-made logger after the error has been written to it.
                CloseLogger();
                throw;
            }
        }


        /// <summary>
        /// Closes the TelleNia.
        /// </summary>
        public void Close()
        {
            CheckDisposed();

            try
            {
                // Logged before CloseLogger so the message reaches the logger before it is
                // disposed.
                _logger.Info(LogTag, "Close");
                CloseLogger();

                if (_unit != null)
                {
                    _unit.Dispose();
                    _unit = null;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                // In the finally block, so the instance ends up closed even when disposing the
                // unit throws.
                IsOpen = false;
            }
        }


        /// <summary>
        /// Sends a receipt to the TeldeLor device.
        /// </summary>
        /// <param name="receiptData">The receipt details.</param>
        /// <returns>SendReceiptResult</returns>
        public SendReceiptResult SendReceipt(ReceiptData receiptData)
        {
            CheckOpen("SendReceipt");

            try
            {
                return _unit.SendReceipt(receiptData);
            }
            catch (Exception ex)
            {
                if (_disableLog == false)
                    _logger.Error(LogTag, "SendReceipt failed with exception {0}: {1}", ex.GetType().FullName, ex.Message);

                throw;
            }
        }



        /// <summary>
        /// Checks to see if the TeldeLor device is connected.
        /// </summary>
        public void TestConnection()
        {
            CheckOpen("TestConnection");

            try
            {
                _unit.CheckCommunicationStatus();
            }
            catch (Exception ex)
            {
                if (_disableLog == false)
                    _logger.Error(LogTag, "TestConnection failed with exception {0}: {1}", ex.GetType().FullName, ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Checks disposal first, so a disposed instance throws ObjectDisposedException instead of
        /// the not-open error.
        /// </summary>
        private void CheckOpen(string methodname)
        {
            CheckDisposed();
            if (IsOpen == false)
                throw new InvalidOperationException(string.Format("{0}() called when not open", methodname));
        }


        private void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }


        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            try
            {
                // Only an explicit Dispose closes the unit and logger; the finalizer path merely
                // marks the instance disposed.
                if (disposing)
                    Close();
            }
            catch (Exception)
            {
            }

            // Set after Close, because Close calls CheckDisposed and would throw if the flag were
            // already set.
            _disposed = true;
        }


        #region Implementation of IDisposable

        /// <summary>
        /// Performs application-defined tasks asociated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="TelleNia"/> is reclaimed by garbage collection.
        /// </summary>
        ~TelleNia()
        {
            Dispose(false);
        }


        #endregion
    }
}
