/*
 * Exposes a COM-visible client for a TeldeLor control unit that wraps an ITelleNia connection and
 * reports result codes instead of throwing for most failures. A private state machine orders the
 * calls. Open creates the logger and the TelleNia connection. The older path then uses
 * RegisterPos, StartReceipt and SendReceipt, while the Ex methods take the organisation number and
 * POS id on each call from the Opened state. Outcomes are recorded in LastError, LastErrorMessage
 * and LastExtendedError through the SetSuccess and SetResult helpers, and exceptions from the
 * connection are translated into those codes. Unit identity and status are cached in fields,
 * refreshed by DoCheckStatus and by receipt responses, and some getters query the unit lazily when
 * the cache is empty.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using TeldeLor.Api.ServiceModel.Utils;

namespace TeldeLor.Api
{
    /// <summary>
    /// A COM class for communication with TeldeLor unit.
    /// </summary>
    [Guid("1CBFD143-CAAE-4FB4-92A9-5774579EE472")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("TeldeLor.Api.Communication")]
    [ComVisible(true)]
    public class Communication : ICommunication_1_1
    {
        #region Static members
        #region Private static members
        #region Constants
        /// <summary>
        /// Filled with the API description, the API version and the connection info text, and
        /// logged by Open.
        /// </summary>
        private const string OpenLogFormat = "Opening {0} {1} to '{2}'";
        private const string LogTag = "Communication";
        #endregion

        #region Private static fields
        /// <summary>
        /// Shared by all instances; turns the string passed to Open into the connection info used
        /// by the logger factory and by TelleNia.
        /// </summary>
        private static readonly IConnectionInfoFactory ConnectionInfoFactory = new ConnectionInfoFactory();
        #endregion
        #endregion
        #endregion

        #region Nested types
        /// <summary>
        /// Closed allows only Open, which moves to Opened. RegisterPos moves Opened or
        /// PosRegistered to PosRegistered, StartReceipt moves PosRegistered to InReceipt, and Close
        /// returns any other state to Closed. SendReceipt needs InReceipt, while CheckStatusEx and
        /// SendReceiptEx need exactly Opened.
        /// </summary>
        private enum ApiState
        {
            Closed,
            Opened,
            PosRegistered,
            InReceipt,
        }
        #endregion

        #region Constants
        /// <summary>
        /// Method names used as prefixes in log lines; TestConnection reports under the
        /// CheckConnectionStatus name.
        /// </summary>
        private const string CheckConnectionStatusMethod = "CheckConnectionStatus";
        private const string CheckStatusMethod = "CheckStatus";
        private const string CheckStatusExMethod = "CheckStatusEx";
        private const string CloseMethod = "Close";
        private const string OpenMethod = "Open";
        private const string RegisterPosMethod = "RegisterPos";
        private const string SendReceiptMethod = "SendReceipt";
        private const string SendReceiptMethodEx = "SendReceiptEx";
        private const string StartReceiptMethod = "StartReceipt";
        #endregion

        #region Private fields
        /// <summary>
        /// The open unit connection; it is assigned only after Open has fully succeeded and is set
        /// back to null by Close.
        /// </summary>
        private ITelleNia _api;
        private string _connectionString;
        private string _lastControlCode;
        private CommunicationResult _lastError;
        private int _lastExtendedError;
        private CommunicationStorage _lastStorageStatus;
        private int _licensesInstalled;
        private string _organisationNumber;
        private string _posId;
        private ApiState _state;
        private string _unitId;
        private CommunicationUnitType _unitType;
        private string _unitVersion;
        private bool _disposed;
        private CommunicationStatus _lastUnitStatus;
        private string _lastUnitStatusCodeList;
        private string _lastErrorMessage;
        /// <summary>
        /// Open replaces _logger with one from the logger factory, and CloseLogger resets it to a
        /// DummyLogger; a non-null _injectedLogger keeps both from replacing or disposing it.
        /// </summary>
        private ILogger _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly ILogger _injectedLogger;
        private readonly IUsbPortEnumerator _portEnumerator;
        #endregion

        #region Private methods
        /// <summary>
        /// Resets the cached unit identity and status to unknown or empty, which also makes the
        /// lazy UnitId, UnitType and UnitVersion getters query the unit on their next read.
        /// </summary>
        private void InitiallizeUnitProperties()
        {
            UnitId = string.Empty;
            UnitType = CommunicationUnitType.UNIT_TYPE_UNKNOWN;
            UnitVersion = string.Empty;
            LastUnitStatusCodeList = string.Empty;
            LastStorageStatus = CommunicationStorage.STORAGE_STATUS_UNKNOWN;
            LastUnitStatus = CommunicationStatus.STATUS_UNKNOWN;
        }
        
        /// <summary>
        /// Resets everything Open and later calls fill in, including the stored organisation
        /// number, the POS id and the state, so a reopened instance starts as if new.
        /// </summary>
        private void InitializeProperties()
        {
            InitiallizeUnitProperties();
            ConnectionString = string.Empty;
            LastControlCode = string.Empty;
            LastError = CommunicationResult.RC_SUCCESS;
            LastErrorMessage = string.Empty;
            LastExtendedError = 0;
            LicensesInstalled = 0;
            _organisationNumber = null;
            _posId = null;
            _state = ApiState.Closed;
        }

        private void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// Guard for getters whose values only exist while a connection is open; it throws, unlike
        /// the public operations, which return RC_E_ILLEGAL.
        /// </summary>
        private void CheckOpen()
        {
            CheckDisposed();
            if (_state == ApiState.Closed)
                throw new CommunicationException(CommunicationResult.RC_E_ILLEGAL);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public Communication()
        {
            // Starts with a logger that writes nothing, until Open creates a real one from the
            // connection info.
            _logger = new DummyLogger();
            _injectedLogger = null;
            _loggerFactory = new LoggerFactory();
            _portEnumerator = new UsbPortEnumerator();
            InitializeProperties();
        }

        /// <summary>
        /// Finalizer
        /// </summary>
        ~Communication()
        {
            // The finalizer path only marks the object disposed; the connection and logger are
            // released only through Dispose().
            Dispose(false);
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Closes the GG 1.1 communication API
        /// </summary>
        /// <param name="disposing">Must be <c>true</c> if called from Dispose(), false if from finalizer</param>
        protected void Dispose(bool disposing)
        {
            if (_disposed) return;
            if (disposing)
            {
                // Close runs only on the Dispose() path and releases the unit connection before
                // the logger it writes to. On an already closed instance Close just records
                // RC_E_ILLEGAL. The current logger is disposed here whether or not it was
                // injected.
                Close();
                var disposableLogger = _logger as IDisposable;
                if (disposableLogger != null)
                    disposableLogger.Dispose();
            }
            _disposed = true;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Validates both values against the RegexLib patterns and stores them only when both pass,
        /// so a bad POS id leaves the earlier organisation number in place. On failure LastError is
        /// already RC_E_INVALID_PARAMETER, with position 1 or 2 as the extended error and the value
        /// in LastErrorMessage, so callers just return that code. Null is reported as invalid, not
        /// missing.
        /// </summary>
        private bool SetOrganisationNumberAndPosId(string methodName, string organisationNumber, string posId)
        {
            if (organisationNumber == null || !RegexLib.OrganisationNumberRegex.Match(organisationNumber).Success)
            {
                SetInvalidParameter(methodName, 1, organisationNumber);
                return false;
            }
            if (posId == null || !RegexLib.PosIdRegex.Match(posId).Success)
            {
                SetInvalidParameter(methodName, 2, posId);
                return false;
            }
            _organisationNumber = organisationNumber;
            _posId = posId;
            return true;
        }

        /// <summary>
        /// Set the LastError property to RC_SUCCESS
        /// </summary>
        private CommunicationResult SetSuccess(string methodName)
        {
            _logger.Debug(LogTag, "{0}() = RC_SUCCESS", methodName);
            // Clears the message and the extended error so they never describe an earlier failure.
            LastErrorMessage = "";
            LastExtendedError = 0;
            return LastError = CommunicationResult.RC_SUCCESS;
        }

        /// <summary>
        /// Set the LastError property according to an error code
        /// </summary>
        private CommunicationResult SetResult(string methodName, CommunicationResult rc, int extendedError = 0)
        {
            return SetResult(methodName, rc, extendedError, string.Empty);
        }

        private CommunicationResult SetResult(string methodName, CommunicationResult rc, int extendedError, string message)
        {
            // Builds one log line; for example, Open failing with an IOException logs "Open() =
            // RC_E_FAILURE. Error: <message> Extended error: 800". An empty message and a zero
            // extended error are left out.
            var sb = new StringBuilder();
            sb.AppendFormat("{0}() = {1}.", methodName, rc);
            if (!string.IsNullOrEmpty(message))
                sb.AppendFormat(" Error: {0}", message);
            if (extendedError != 0)
                sb.AppendFormat(" Extended error: {0}", extendedError);
            _logger.Error(LogTag, "{0}", sb.ToString());
            // Stored even when empty, so a call that passes no message clears an older one.
            LastErrorMessage = message;
            LastExtendedError = extendedError;
            return LastError = rc;
        }

        /// <summary>
        /// Passes on the exception's result code, extended code and message unchanged, without the
        /// unit status updates that HandleCommunicationException makes.
        /// </summary>
        private CommunicationResult SetResult(string methodName, CommunicationException ex)
        {
            return SetResult(methodName, ex.ResultCode, (int)ex.ExtendedResultCode, ex.Message);
        }

        /// <summary>
        /// The parameter position travels in LastExtendedError: a null second parameter gives
        /// RC_E_MISSING_PARAMETER with extended error 2, and any other bad value gives
        /// RC_E_INVALID_PARAMETER. Position 0 means the failing argument is not known.
        /// </summary>
        private CommunicationResult SetInvalidParameter(string methodName, int paramNo, bool isNullParameter)
        {
            return SetResult(methodName, isNullParameter ? CommunicationResult.RC_E_MISSING_PARAMETER : CommunicationResult.RC_E_INVALID_PARAMETER, paramNo);
        }

        /// <summary>
        /// Always reports RC_E_INVALID_PARAMETER, even for null, then puts the rejected value in
        /// LastErrorMessage, written as (null) for null.
        /// </summary>
        private CommunicationResult SetInvalidParameter(string methodName, int paramNo, string value)
        {
            CommunicationResult rc = SetInvalidParameter(methodName, paramNo, false);
            LastErrorMessage = string.Format("Value = '{0}'", value ?? "(null)");
            return rc;
        }
        #endregion

        #region Public implementation of interface ICommunication_1_1
        public CommunicationResult TestConnection()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            if (_state == ApiState.Closed)
                return SetResult(CheckConnectionStatusMethod, CommunicationResult.RC_E_ILLEGAL);
            // Any exception from the connection test, whatever its type, becomes RC_E_FAILURE with
            // extended error 305 and no message.
            try
            {
                _api.TestConnection();
            }
            catch (Exception)
            {
                return SetResult(CheckConnectionStatusMethod, CommunicationResult.RC_E_FAILURE, 305);
            }

            return SetSuccess(CheckConnectionStatusMethod);
        }


        /// <summary>
        /// Queries the unit status for the given organisation number and POS id and copies it into
        /// the cached unit fields. The fields are reset first, so a failed query leaves them
        /// unknown or empty rather than stale. UnitId is not reset and is only overwritten on
        /// success. The status methods, the send path and the lazy getters all call this, so
        /// reading a property can change LastError.
        /// </summary>
        private CommunicationResult DoCheckStatus(string methodName, string organisationNumber, string posId)
        {
            try
            {
                LastStorageStatus = CommunicationStorage.STORAGE_STATUS_UNKNOWN;
                LastUnitStatus = CommunicationStatus.STATUS_UNKNOWN;
                LastUnitStatusCodeList = string.Empty;
                LicensesInstalled = 0;
                UnitType = CommunicationUnitType.UNIT_TYPE_UNKNOWN;
                UnitVersion = string.Empty;

                // Only a warning: the query still runs with the values passed in, which for
                // CheckStatus are the fallback strings of the OrganisationNumber and PosId
                // properties.
                if (_posId == null)
                {
                    _logger.Warning(LogTag, methodName + " called before PosId is set");
                }
                // Uses the arguments, not the stored fields; CheckStatusEx stores the same values
                // just before calling.
                var unitStatus = _api.GetUnitStatusInformation(organisationNumber, posId);

                UnitId = unitStatus.Id;
                // The unit's numeric codes are cast straight to the API enums, so each enum member
                // carries the same number as the matching unit code.
                UnitType = (CommunicationUnitType)unitStatus.Type;
                UnitVersion = unitStatus.Version;
                LastUnitStatus = (CommunicationStatus)unitStatus.UnitStatus;
                LastStorageStatus = (CommunicationStorage)unitStatus.StorageStatus;
                LicensesInstalled = unitStatus.LicensesInstalled;
                LastUnitStatusCodeList = unitStatus.UnitStatusCodeList;
                return SetSuccess(methodName);
            }
            catch (ArgumentException ex)
            {
                // Position 0, because the exception does not say which argument was rejected.
                return SetInvalidParameter(methodName, 0, ex is ArgumentNullException);
            }
            catch (CommunicationException ex)
            {
                return HandleCommunicationException(methodName, ex);
            }
            catch (IOException ex)
            {
                // Link I/O failures map to extended error 800 and any other unexpected exception
                // to 802, both keeping the exception message.
                return SetResult(methodName, CommunicationResult.RC_E_FAILURE, 800, ex.Message);
            }
            catch (Exception ex)
            {
                return SetResult(methodName, CommunicationResult.RC_E_FAILURE, 802, ex.Message);
            }
        }

        [Obsolete("Use CheckStatusEx() instead")]
        public CommunicationResult CheckStatus()
        {
            // Uses the organisation number and POS id stored by RegisterPos or by an Ex call, and
            // works in any state except Closed.
            CheckDisposed();
            if (_state == ApiState.Closed)
                return SetResult(CheckStatusMethod, CommunicationResult.RC_E_ILLEGAL);

            return DoCheckStatus(CheckStatusMethod, OrganisationNumber, PosId);
        }


        public CommunicationResult CheckStatusEx(string organisationNo, string posId)
        {
            CheckDisposed();
            // Parameters are checked before the state, so an empty argument is reported as invalid
            // even on a closed instance. Null and empty both give RC_E_INVALID_PARAMETER at
            // position 1 or 2.
            if (string.IsNullOrEmpty(organisationNo))
                return SetInvalidParameter(CheckStatusExMethod, 1, organisationNo);
            if (string.IsNullOrEmpty(posId))
                return SetInvalidParameter(CheckStatusExMethod, 2, posId);
            if (_state != ApiState.Opened)
                return SetResult(CheckStatusExMethod, CommunicationResult.RC_E_ILLEGAL);
            // The values are checked against the RegexLib patterns and stored, so they also become
            // the ones CheckStatus and the lazy getters use later.
            return SetOrganisationNumberAndPosId(CheckStatusExMethod, organisationNo, posId) ? DoCheckStatus(CheckStatusExMethod, organisationNo, posId) : CommunicationResult.RC_E_INVALID_PARAMETER;
        }


        public CommunicationResult Close()
        {
            CheckDisposed();
            if (_state == ApiState.Closed)
                return SetResult(CloseMethod, CommunicationResult.RC_E_ILLEGAL, 0);
            // Logged before CloseLogger runs, so this entry still reaches an owned file logger;
            // the success entry after it goes to the DummyLogger.
            _logger.Info(LogTag, CloseMethod);

            if (_api != null)
            {
                _api.Dispose();
                _api = null;
            }

            CloseLogger();

            _state = ApiState.Closed;
            return SetSuccess(CloseMethod);
        }

        /// <summary>
        /// Parses the connection string and creates the logger and the TelleNia connection. They
        /// become part of the instance only if every step succeeds.
        /// </summary>
        public CommunicationResult Open(string connectionString)
        {
            CheckDisposed();
            if (_state != ApiState.Closed)
                return SetResult(OpenMethod, CommunicationResult.RC_E_ILLEGAL, 0);
            // A null string gives RC_E_INVALID_PARAMETER for parameter 1 with the message Value =
            // '(null)'. The string overload is chosen because null cannot convert to bool.
            if (connectionString == null)
                return SetInvalidParameter(OpenMethod, 1, null);

            // Runs after the state and null checks, so a rejected Open keeps the earlier results.
            // Any Open that reaches here clears earlier results and stored POS data, even if it
            // then fails.
            InitializeProperties();

            ITelleNia api = null;
            var ok = false;
            try
            {
                // A connection left over while the state is Closed is refused; the general catch
                // reports it as RC_E_FAILURE 802.
                if (_api != null)
                    throw new ApplicationException();
                var connectionInfo = ConnectionInfoFactory.Create(connectionString);
                // Only a logger this class owns is replaced; the new one is built from the parsed
                // connection info.
                if (_injectedLogger == null)
                    _logger = _loggerFactory.Create(connectionInfo);
                _logger.Info(LogTag, OpenLogFormat, ApiDescription, ApiVersion, connectionInfo.ToString());
                api = new TelleNia(_logger, true);
                api.Open(connectionInfo);
                ok = true;
            }
            catch (ArgumentException ex)
            {
                // Errors parsing the connection string are reported against parameter 1, with the
                // exception text as the value.
                return SetInvalidParameter(OpenMethod, 1, ex.Message);
            }
            catch (CommunicationException ex)
            {
                return SetResult(OpenMethod, ex);
            }
            catch (IOException ex)
            {
                return SetResult(OpenMethod, CommunicationResult.RC_E_FAILURE, 800, ex.Message);
            }
            catch (Exception ex)
            {
                return SetResult(OpenMethod, CommunicationResult.RC_E_FAILURE, 802, ex.Message);
            }
            finally
            {
                // The finally block also runs after the returns in the catch blocks, so every
                // failed Open disposes the half-opened connection and its new logger, leaving _api
                // null and the state Closed.
                if (!ok)
                {
                    if (api != null)
                        api.Dispose();
                    CloseLogger();
                }
            }

            // Only at this point does the instance take over the connection.
            _api = api;
            ConnectionString = connectionString;
            _state = ApiState.Opened;
            return SetSuccess(OpenMethod);
        }

        private void CloseLogger()
        {
            // An injected logger belongs to the caller and is left alone. An owned disposable
            // logger is disposed and replaced, so later log calls still have a target.
            if (_injectedLogger == null && _logger is IDisposable)
            {
                ((IDisposable)_logger).Dispose();
                _logger = new DummyLogger();
            }
        }

        [Obsolete("Use *Ex-methods instead", false)]
        public CommunicationResult RegisterPos(string organisationNumber, string posId)
        {
            CheckDisposed();
            // RegisterPos may be repeated to change the POS data, but not once a receipt has been
            // started.
            if (_state != ApiState.Opened && _state != ApiState.PosRegistered)
                return SetResult(RegisterPosMethod, CommunicationResult.RC_E_ILLEGAL);
            // Invalid values return before the state changes, so a failed RegisterPos keeps the
            // earlier registration.
            if (!SetOrganisationNumberAndPosId(RegisterPosMethod, organisationNumber, posId))
                return CommunicationResult.RC_E_INVALID_PARAMETER;
            _state = ApiState.PosRegistered;

            return SetSuccess(RegisterPosMethod);
        }

        /// <summary>
        /// Maps the ParamName set by ReceiptData, or by the receipt type switch, to the argument
        /// position in the calling method. Positions follow SendReceipt; for SendReceiptEx
        /// (unitVersion 2) they shift by two past its leading organisation number and POS id, which
        /// wrap to the front. DateTime 1 becomes 3, OrganisationNumber 10 becomes 12 then 1, and
        /// PosId 11 becomes 13 then 2.
        /// </summary>
        private CommunicationResult HandleReceiptArgumentException(string methodName, int unitVersion, ArgumentException ex)
        {
            int paramNo;
            switch (ex.ParamName)
            {
                case "DateTime":
                    paramNo = 1;
                    break;
                case "ReceiptId":
                    paramNo = 2;
                    break;
                case "ReceiptType":
                    paramNo = 3;
                    break;
                case "ReceiptTotal":
                    paramNo = 4;
                    break;
                case "NegativeTotal":
                    paramNo = 5;
                    break;
                case "Vat1":
                    paramNo = 6;
                    break;
                case "Vat2":
                    paramNo = 7;
                    break;
                case "Vat3":
                    paramNo = 8;
                    break;
                case "Vat4":
                    paramNo = 9;
                    break;
                case "OrganisationNumber":
                    paramNo = 10;
                    break;
                case "PosId":
                    paramNo = 11;
                    break;
                default:
                    // Thrown from inside SendReceiptHelper's inner catch handler, so its outer
                    // ArgumentException catch reports RC_E_INVALID_PARAMETER at position 0.
                    throw new ArgumentOutOfRangeException("ex");
            }
            if (unitVersion == 2)
            {
                paramNo += 2;
                if (paramNo >= 12)
                    paramNo -= 11;
            }
            // Overwrites the empty message left by SetResult with the exception's own text.
            CommunicationResult rc = SetInvalidParameter(methodName, paramNo, ex is ArgumentNullException);
            LastErrorMessage = ex.Message;
            return rc;
        }

        /// <summary>
        /// Shared body of SendReceipt and SendReceiptEx; unitVersion 1 or 2 only selects the
        /// parameter numbering used in errors. The receipt carries the stored organisation number
        /// and POS id, so callers store them before calling.
        /// </summary>
        protected CommunicationResult SendReceiptHelper(string methodName, int unitVersion, string datetime, string receiptId,
                                                        CommunicationReceipt receiptType, string receiptTotal, string negativeTotal,
                                                        string vat1, string vat2, string vat3, string vat4)
        {
            try
            {
                // Results of the previous receipt are cleared, so a failure leaves no stale
                // control code or status.
                LastControlCode = string.Empty;
                LastStorageStatus = CommunicationStorage.STORAGE_STATUS_UNKNOWN;
                LastUnitStatus = CommunicationStatus.STATUS_UNKNOWN;
                LastUnitStatusCodeList = string.Empty;

                ReceiptData receiptData;
                try
                {
                    string receiptTypeStr;
                    // ReceiptData takes the receipt type as one of these fixed strings. Any other
                    // enum value is reported as the ReceiptType parameter, position 3, or 5 for
                    // SendReceiptEx.
                    switch (receiptType)
                    {
                        case CommunicationReceipt.RECEIPT_NORMAL:
                            receiptTypeStr = "normal";
                            break;

                        case CommunicationReceipt.RECEIPT_COPY:
                            receiptTypeStr = "kopia";
                            break;

                        case CommunicationReceipt.RECEIPT_PRO_FORMA:
                            receiptTypeStr = "profo";
                            break;

                        case CommunicationReceipt.RECEIPT_TRAINING:
                            receiptTypeStr = "ovning";
                            break;

                        default:
                            throw new ArgumentException("ReceiptType out of range", "ReceiptType");
                    }

                    receiptData = new ReceiptData(receiptTypeStr, datetime, receiptId, PosId, OrganisationNumber,
                                                  receiptTotal, negativeTotal, vat1, vat2, vat3, vat4);
                }
                catch (ArgumentException ex)
                {
                    return HandleReceiptArgumentException(methodName, unitVersion, ex);
                }

                // If the unit identity is not cached, a status query runs first and its failure
                // ends the call with that code. The status code list it filled is then cleared, so
                // the receipt reports none.
                if (string.IsNullOrEmpty(_unitId) || _unitType == CommunicationUnitType.UNIT_TYPE_UNKNOWN)
                {
                    var checkStatusResult = DoCheckStatus("SendReceiptHelper", OrganisationNumber, PosId);
                    if (checkStatusResult != CommunicationResult.RC_SUCCESS)
                        return checkStatusResult;
                    LastUnitStatusCodeList = string.Empty;
                }
                
                var response = _api.SendReceipt(receiptData);

                LastControlCode = response.Code ?? string.Empty;
                // If the response names another unit than the cached one, the status is queried
                // again under the caller's method name. If that fails or still reports another
                // unit, the cached unit details are cleared and only the response's id is kept. A
                // failed query's code is overwritten by SetSuccess below.
                if (response.UnitId != _unitId)
                {
                    if (DoCheckStatus(methodName, OrganisationNumber, PosId) != CommunicationResult.RC_SUCCESS || _unitId != response.UnitId)
                    {
                        InitiallizeUnitProperties();
                        UnitId = response.UnitId;
                    }
                }

                // The status from the receipt response replaces anything the status query set.
                LastUnitStatus = (CommunicationStatus)response.UnitMainStatus;
                LastStorageStatus = (CommunicationStorage)response.UnitStorageStatus;
                return SetSuccess(methodName);
            }
            catch (ArgumentException ex)
            {
                return SetInvalidParameter(methodName, 0, ex is ArgumentNullException);
            }
            catch (CommunicationException ex)
            {
                return HandleCommunicationException(methodName, ex);
            }
            catch (Exception ex)
            {
                return SetResult(methodName, CommunicationResult.RC_E_FAILURE, 802, ex.Message);
            }
        }

        /// <summary>
        /// Before recording the exception, marks the cached unit status for some RC_E_FAILURE
        /// extended codes. 6 and 8 set STATUS_FATAL_ERROR, 10 also sets STORAGE_STATUS_FULL, and
        /// other codes leave the cache unchanged.
        /// </summary>
        private CommunicationResult HandleCommunicationException(string methodName, CommunicationException exception)
        {
            if (exception.ResultCode == CommunicationResult.RC_E_FAILURE && exception.ExtendedResultCode != 0)
            {
                switch ((int)exception.ExtendedResultCode)
                {
                    case 6:
                    case 8:
                        LastUnitStatus = CommunicationStatus.STATUS_FATAL_ERROR;
                        break;

                    case 10:
                        LastUnitStatus = CommunicationStatus.STATUS_FATAL_ERROR;
                        LastStorageStatus = CommunicationStorage.STORAGE_STATUS_FULL;
                        break;
                }
            }
            return SetResult(methodName, exception.ResultCode, (int)exception.ExtendedResultCode, exception.Message);
        }

        [Obsolete("Use SendReceiptEx() instead")]
        public CommunicationResult SendReceipt(string dateTime, string receiptId, CommunicationReceipt receiptType,
                        string receiptTotal, string negativeTotal,
                        string vat1, string vat2, string vat3, string vat4)
        {
            CheckDisposed();
            // Needs RegisterPos and StartReceipt first, and the state stays InReceipt afterwards,
            // so several receipts can follow one StartReceipt.
            if (_state != ApiState.InReceipt)
                return SetResult(SendReceiptMethod, CommunicationResult.RC_E_ILLEGAL);

            return SendReceiptHelper(SendReceiptMethod, 1, dateTime, receiptId, receiptType, receiptTotal, negativeTotal,
                                     vat1, vat2, vat3, vat4);
        }

        public CommunicationResult SendReceiptEx(string organisationNumber, string posId, string dateTime,
                                                 string receiptId, CommunicationReceipt receiptType,
                                                 string receiptTotal, string negativeTotal,
                                                 string vat1, string vat2, string vat3, string vat4)
        {
            CheckDisposed();
            // Works only from Opened, so it cannot be mixed with a RegisterPos session; the passed
            // values are validated and stored before the send.
            if (_state != ApiState.Opened)
                return SetResult(SendReceiptMethodEx, CommunicationResult.RC_E_ILLEGAL);
            if (!SetOrganisationNumberAndPosId(SendReceiptMethodEx, organisationNumber, posId))
                return CommunicationResult.RC_E_INVALID_PARAMETER;
            return SendReceiptHelper(SendReceiptMethodEx, 2, dateTime, receiptId, receiptType, receiptTotal, negativeTotal,
                                     vat1, vat2, vat3, vat4);
        }

        [Obsolete("Use *Ex-methods instead", false)]
        public CommunicationResult StartReceipt()
        {
            CheckDisposed();
            if (_state != ApiState.PosRegistered)
                return SetResult(StartReceiptMethod, CommunicationResult.RC_E_ILLEGAL);

            // The state changes before the status check. The check's result is not returned, and
            // SetSuccess overwrites the LastError it set.
            _state = ApiState.InReceipt;

            if (_unitType == CommunicationUnitType.UNIT_TYPE_UNKNOWN)
                CheckStatus();

            return SetSuccess(StartReceiptMethod);
        }
        #endregion

        #region Public implementation of IDisposable
        /// <inheritdoc />
        public void Dispose() 
        {
            Dispose(true);
            // The finalizer is suppressed because Dispose(true) has already done the cleanup.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// A comma-separated list of the ports the enumerator finds, empty when there are none; it
        /// needs no open connection.
        /// </summary>
        public string AvailableUsbConnectedPorts
        {
            get
            {
                CheckDisposed();
                return string.Join(",", _portEnumerator.GetPorts());
            }
        }

        public string ApiDescription
        {
            get
            {
                CheckDisposed();
                return "TeldeLor Communication API";
            }
        }

        private string _apiVersion;
        public string ApiVersion
        {
            get
            {
                CheckDisposed();
                if (_apiVersion != null)
                    return _apiVersion;
                var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                var m = Regex.Match(version, @"^(?<version>\d+\.\d+\.\d+)\.\d+$");
                return _apiVersion = m.Groups["version"].Value;
            }
        }

        /// <summary>
        /// Theoretically cashierId is a concept that could be mapped to the TeldeLor unit.
        /// </summary>
        [Obsolete("Do not use, the API does not send on this information to the control unit", true)]
        public string CashierId { get; set; }

        /// <summary>
        /// Like the other getters guarded by CheckOpen, this throws CommunicationException with
        /// RC_E_ILLEGAL on a closed instance instead of returning a code.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                CheckOpen();
                return _connectionString;
            }
            private set
            {
                _connectionString = value;
            }
        }

        public string LastControlCode
        {
            get
            {
                CheckOpen();
                return _lastControlCode;
            }
            private set
            {
                _lastControlCode = value;
            }
        }

        /// <summary>
        /// The Last* result properties check only disposal, so the outcome of Close or of a failed
        /// Open can still be read while closed.
        /// </summary>
        public CommunicationResult LastError
        {
            get
            {
                CheckDisposed();
                return _lastError;
            }
            private set
            {
                _lastError = value;
            }
        }

        public string LastErrorMessage
        {
            get
            {
                CheckDisposed();
                return _lastErrorMessage;
            }
            private set
            {
                _lastErrorMessage = value;
            }
        }

        public int LastExtendedError
        {
            get
            {
                CheckDisposed();
                return _lastExtendedError;
            }
            private set
            {
                _lastExtendedError = value;
            }
        }

        public CommunicationStorage LastStorageStatus
        {
            get
            {
                CheckOpen();
                return _lastStorageStatus;
            }
            private set
            {
                _lastStorageStatus = value;
            }
        }

        public CommunicationStatus LastUnitStatus
        {
            get
            {
                CheckOpen();
                return _lastUnitStatus;
            }
            private set
            {
                _lastUnitStatus = value;
            }
        }

        public string LastUnitStatusCodeList
        {
            get
            {
                CheckOpen();
                return _lastUnitStatusCodeList;
            }
            private set
            {
                _lastUnitStatusCodeList = value;
            }
        }

        public int LicensesInstalled
        {
            get
            {
                CheckOpen();
                return _licensesInstalled;
            }
            private set
            {
                _licensesInstalled = value;
            }
        }

        /// <summary>
        /// Falls back to a fixed string when none has been stored; DoCheckStatus and receipts
        /// receive that string in that case.
        /// </summary>
        public string OrganisationNumber
        {
            get
            {
                CheckOpen();
                return _organisationNumber ?? "0000000000";
            }
        }

        public string PosId
        {
            get
            {
                CheckOpen();
                return _posId ?? "PosId NOT SET";
            }
        }

        /// <summary>
        /// An empty id triggers a status query on read, which also updates LastError; if the query
        /// fails, the empty id is returned.
        /// </summary>
        public string UnitId
        {
            get
            {
                CheckOpen();
                if (_unitId == "")
                    DoCheckStatus("UnitId", OrganisationNumber, PosId);
                return _unitId;
            }
            private set
            {
                _unitId = value;
            }
        }

        /// <summary>
        /// An unknown type triggers a status query on read; on failure the reset value
        /// UNIT_TYPE_UNKNOWN is returned.
        /// </summary>
        public CommunicationUnitType UnitType
        {
            get
            {
                CheckOpen();
                if (_unitType == CommunicationUnitType.UNIT_TYPE_UNKNOWN)
                    DoCheckStatus("UnitType", OrganisationNumber, PosId);
                return _unitType;
            }
            private set
            {
                _unitType = value;
            }
        }

        public string UnitVersion
        {
            get
            {
                CheckOpen();
                // Same lazy query as UnitId; an empty version after a failed query is returned as
                // is.
                if (_unitVersion == "")
                    DoCheckStatus("UnitVersion", OrganisationNumber, PosId);
                return _unitVersion;
            }

            private set
            {
                _unitVersion = value;
            }
        }
        #endregion
    }
}
