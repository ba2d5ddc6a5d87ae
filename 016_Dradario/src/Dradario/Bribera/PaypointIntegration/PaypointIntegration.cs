/*
 * Wraps a payment terminal driver (IPim, created as PimDotNet) in a state machine that starts
 * connection tests, purchases, refunds, cashback, reversals, reconciliations and admin commands.
 * It turns the driver's asynchronous Return callback into typed completed and failed events. Each
 * public operation checks disposal and connection, records itself in _state, shows the matching
 * form through IFormManager and makes one driver call. When the driver later raises Return,
 * ReturnHandler reads _state to pick the event and, except in admin mode, resets it to Default.
 * Display text, completions and failures also go out on a TinyMessenger hub, which can in turn
 * send a cancel request. Connect must first end in Connected, because CheckConnected needs both a
 * driver and the connected flag.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Dradario.Bribera.PaypointIntegration.DataModel;
using Dradario.Bribera.PaypointIntegration.Log;
using Dradario.Bribera.PaypointIntegration.Messages;
using Dradario.Bribera.PaypointIntegration.Pim;
using TinyIoC;
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration
{
    /// <summary>
    /// Holds at most one driver at a time in _pim; Dispose releases it and detaches from the form
    /// manager and the hub.
    /// </summary>
    public class PaypointIntegration : IPaypointIntegration, IDisposable
    {
        /// <summary>
        /// Set only in HandleSuccess, when the driver reports data with a non-zero amount.
        /// StartReversal reverses this amount and refuses with code 501 while it is still null.
        /// </summary>
        public decimal? LastApprovedAmount { get; protected set; }

        /// <summary>
        /// Names the operation that is waiting for the driver's Return callback; HandleSuccess and
        /// HandleFailure switch on it to pick the event. Default means idle. InAdmin means the
        /// control panel is open, and it survives completed or failed operations until the panel is
        /// hidden.
        /// </summary>
        enum States
        {
            Default,
            Connecting,
            InTransaction,
            InReconcilliation,
            InReversal,
            InAdmin,
        }

        /// <summary>
        /// Shared by every public method and every callback; Open proceeds only from Default.
        /// </summary>
        private States _state = States.Default;
        /// <summary>
        /// Passed to the driver as the integration version argument of Open.
        /// </summary>
        private const string IntegrationVersion = "ISU001";
        private readonly log4net.ILog _log;
        private bool _disposed;
        /// <summary>
        /// True only between OnConnected and OnDisconnected; CheckConnected requires it together
        /// with a non-null _pim.
        /// </summary>
        private bool _isConnected;
        private readonly ITinyMessengerHub _hub;

        /// <summary>
        /// Accepts input such as "COM3:19200", or "com3:19200" since matching ignores case. The
        /// port name is upper-cased later, and the speed, at least four digits, must be a
        /// PimBaudrates value.
        /// </summary>
        private static readonly Regex ComRegex = new Regex(@"(?i)^(?<portName>COM\d{1,}):(?<speed>\d{4,})$", RegexOptions.Compiled);
        /// <summary>
        /// Checks only the shape: four dotted groups of one to three digits, then an optional colon
        /// and a port of up to five digits. Group values above 255 still match.
        /// </summary>
        private static readonly Regex EthernetRegex = new Regex(@"^\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}(?:\:\d{1,5})?$", RegexOptions.Compiled);
        /// <summary>
        /// Matches "USB" alone, or "USB:" followed by a speed of at least four digits, ignoring
        /// case.
        /// </summary>
        private static readonly Regex UsbRegex = new Regex(@"(?i)^USB(?:\:(?<speed>\d{4,}))?$", RegexOptions.Compiled);
        
        /// <summary>
        /// Retailer id reported with the last approved amount; StartReversal passes it to SetBax
        /// again.
        /// </summary>
        private string _lastAccount;
        /// <summary>
        /// Set by StartTransaction for purchase, cashback, return of goods and reversal. Only for
        /// these does a non-Ok result count as a failure in ReturnHandler.
        /// </summary>
        private bool _isFinancialTransaction;
        /// <summary>
        /// Latest terminal display message. It is cleared when each operation starts and becomes
        /// the text of the TransactionFailedMessage when the driver reports a failure.
        /// </summary>
        private string _lastDisplayText = string.Empty;

        /// <summary>
        /// Created by CreatePim on Open and set to null by Disconnect or Dispose; null means there
        /// is no driver.
        /// </summary>
        private Pim.IPim _pim;
        private IFormManager _formManager;

        /// <summary>
        /// Kept so Dispose can remove the cancel handler from the hub.
        /// </summary>
        private TinyMessageSubscriptionToken _cancelTransactionSubscription;

        public event EventHandler Connected;
        public event EventHandler<DisconnectedEventArgs> Disconnected;
        public event EventHandler<AdminCompletedEventArgs> AdminCompleted;
        public event EventHandler<AdminFailedEventArgs> AdminFailed;
        public event EventHandler<TransactionCompletedEventArgs> TransactionCompleted;
        public event EventHandler<TransactionFailedEventArgs> TransactionFailed;
        public event EventHandler<ReconciliationCompletedEventArgs> ReconciliationCompleted;
        public event EventHandler<ReconciliationFailedEventArgs> ReconciliationFailed;
        public event EventHandler<ReversalCompletedEventArgs> ReversalCompleted;
        public event EventHandler<ReversalFailedEventArgs> ReversalFailed;

        public event EventHandler<EventArgs> ControlPanelFormShown;
        public event EventHandler<EventArgs> ControlPanelFormHidden;
        public event EventHandler<EventArgs> TransactionFormShown;
        public event EventHandler<EventArgs> TransactionFormHidden;
        public event EventHandler<EventArgs> ReconciliationFormShown;
        public event EventHandler<EventArgs> ReconciliationFormHidden;

        /// <summary>
        /// Sets the flag before raising Connected, so a handler can at once call Transaction or
        /// StartAdmin and pass CheckConnected. Each raiser copies the delegate to a local first, so
        /// a subscriber removed between the null check and the call cannot cause a
        /// NullReferenceException.
        /// </summary>
        protected virtual void OnConnected()
        {
            _isConnected = true;
            EventHandler handler = Connected;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// One raiser serves both form events: true raises the shown event and false the hidden
        /// one.
        /// </summary>
        protected virtual void OnControlPanelFormShown(bool shown)
        {
            var handler = shown ? ControlPanelFormShown : ControlPanelFormHidden;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnReconcilliationFormShown(bool shown)
        {
            var handler = shown ? ReconciliationFormShown : ReconciliationFormHidden;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected virtual void OnTransactionFormShown(bool shown)
        {
            var handler = shown ? TransactionFormShown : TransactionFormHidden;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Clears the flag before raising the event, so handlers already see the integration as not
        /// connected.
        /// </summary>
        protected virtual void OnDisconnected(DisconnectedEventArgs args)
        {
            _isConnected = false;
            EventHandler<DisconnectedEventArgs> handler = Disconnected;
            if (handler != null)
                handler(this, args);
        }

        protected virtual void OnAdminCompleted(AdminCompletedEventArgs e)
        {
            EventHandler<AdminCompletedEventArgs> handler = AdminCompleted;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnAdminFailed(AdminFailedEventArgs e)
        {
            EventHandler<AdminFailedEventArgs> handler = AdminFailed;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnReversalCompleted(ReversalCompletedEventArgs e)
        {
            EventHandler<ReversalCompletedEventArgs> handler = ReversalCompleted;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnReversalFailed(ReversalFailedEventArgs e)
        {
            EventHandler<ReversalFailedEventArgs> handler = ReversalFailed;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnReconciliationCompleted(ReconciliationCompletedEventArgs e)
        {
            EventHandler<ReconciliationCompletedEventArgs> handler = ReconciliationCompleted;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnReconciliationFailed(ReconciliationFailedEventArgs e)
        {
            EventHandler<ReconciliationFailedEventArgs> handler = ReconciliationFailed;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnTransactionCompleted(TransactionCompletedEventArgs e)
        {
            EventHandler<TransactionCompletedEventArgs> handler = TransactionCompleted;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnTransactionFailed(TransactionFailedEventArgs e)
        {
            EventHandler<TransactionFailedEventArgs> handler = TransactionFailed;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// The resolves below read from the shared TinyIoCContainer.Current after
        /// Bootstrapper.Bootstrap has run. The form and hub subscriptions made here are removed
        /// only by Dispose.
        /// </summary>
        public PaypointIntegration()
        {
            Bootstrapper.Bootstrap();
            var container = TinyIoCContainer.Current;
            _log = container.Resolve<LoggerFactory<PaypointIntegration>>().Get();
            _hub = container.Resolve<ITinyMessengerHub>();
            _formManager = container.Resolve<IFormManager>();
            SubscribeToEvents();
            SubscribeToMessages();
        }

        /// <summary>
        /// Any component that publishes CancelTransactionMessage on the hub reaches
        /// CancelTransactionHandler.
        /// </summary>
        private void SubscribeToMessages()
        {
            _cancelTransactionSubscription = _hub.Subscribe<CancelTransactionMessage>(m => CancelTransactionHandler());
        }
        private void UnsubscribeFromMessages()
        {
            _hub.Unsubscribe<CancelTransactionMessage>(_cancelTransactionSubscription);
        }

        /// <summary>
        /// Forwards the form manager's show and hide notifications as this class's form events.
        /// </summary>
        private void SubscribeToEvents()
        {
            _formManager.ControlPanelHidden += ControlPanelHiddenHandler;
            _formManager.ControlPanelShown += ControlPanelShownHandler;
            _formManager.ReconciliationFormHidden += ReconciliationHiddenHandler;
            _formManager.ReconciliationFormShown += ReconciliationShownHandler;
            _formManager.TransactionFormHidden += TransactionHiddenHandler;
            _formManager.TransactionFormShown += TransactionShownHandler;
        }

        /// <summary>
        /// The null check covers an object whose constructor threw before the form manager was
        /// resolved, which the finalizer can still dispose.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            if (_formManager != null)
            {
                _formManager.ControlPanelHidden -= ControlPanelHiddenHandler;
                _formManager.ControlPanelShown -= ControlPanelShownHandler;
                _formManager.ReconciliationFormHidden -= ReconciliationHiddenHandler;
                _formManager.ReconciliationFormShown -= ReconciliationShownHandler;
                _formManager.TransactionFormHidden -= TransactionHiddenHandler;
                _formManager.TransactionFormShown -= TransactionShownHandler;
            }
        }

        /// <summary>
        /// Cancels only while the driver reports bank mode; otherwise the request is ignored.
        /// Failures are logged as warnings, so no exception reaches whoever published the hub
        /// message.
        /// </summary>
        private void CancelTransactionHandler()
        {
            try
            {
                if (_pim != null && _pim.IsInBankMode)
                    _pim.CancelRequest();
            }
            catch (Exception ex)
            {
                _log.Warn(GetExceptionMessage("Could not cancel transaction", ex));
            }
        }

        /// <summary>
        /// Reuses an existing driver, so handlers are attached once per driver instance; Disconnect
        /// detaches them before dropping the driver.
        /// </summary>
        private void CreatePim()
        {
            if (_pim != null)
                return;
            _pim = new PimDotNet();
            _pim.Display += DisplayHandler;
            _pim.Return += ReturnHandler;
        }

        /// <summary>
        /// Runs when the driver finishes any operation, including the StartTestCom issued by Open.
        /// </summary>
        void ReturnHandler(object sender, PimReturnEventArgs e)
        {
            try
            {
                _log.Debug("In ReturnHandler");
                // && binds tighter than ||, so the reply is a failure when (financial operation
                // and result not Ok) or IsError. For example, a turnover report with Result not Ok
                // and IsError false goes to HandleSuccess, while a purchase with the same data
                // goes to HandleFailure.
                if (_isFinancialTransaction && e.LocalModeData.Result != LocalModeData.Results.Ok || e.LocalModeData.IsError)
                {
                    HandleFailure(e);
                    return;
                }
                HandleSuccess(e);
            }
            catch (Exception ex)
            {
                // Exceptions from the two handlers stop here and are logged. These include
                // exceptions from event subscribers and the NotImplementedException for an
                // unexpected state, so the driver callback never receives them.
                _log.Error("Exception in ReturnHandler", ex);
            }
        }

        /// <summary>
        /// Raises the failure event that matches the state active when the driver replied.
        /// </summary>
        private void HandleFailure(PimReturnEventArgs e)
        {
            _log.ErrorFormat("Transaction Complete\nResult: {0} ({1})\nAcc: {2}\nLMD: {3}\nNormal: {4}\nSignature: {5}",
                    e.LocalModeData.Result, e.LocalModeData.IsError ? "Error" : "Rejected",
                    e.LocalModeData.Accumulator, e.LocalModeData, e.PrintNormal, e.PrintSignature);
            // The old state is captured before the reset, because the switch below routes on it.
            var oldState = _state;
            // InAdmin is kept so an open control panel stays in admin mode. Every other state
            // returns to Default before any event is raised, so subscribers can start a new
            // operation.
            if (_state != States.InAdmin)
                _state = States.Default;

            var args = new TransactionFailedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature);
            // Published asynchronously with the last display text, while the event below is raised
            // synchronously within this call.
            _hub.PublishAsync(new TransactionFailedMessage(_lastDisplayText, args, this));

            switch (oldState)
            {
                case States.Connecting:
                    // A failed connection test raises Disconnected and clears _isConnected, but
                    // the driver stays open and assigned.
                    OnDisconnected(new DisconnectedEventArgs(e.LocalModeData, string.Empty));
                    break;
                case States.InAdmin:
                    OnAdminFailed(new AdminFailedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                case States.InReconcilliation:
                    OnReconciliationFailed(new ReconciliationFailedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                case States.InReversal:
                    OnReversalFailed(new ReversalFailedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                case States.InTransaction:
                    OnTransactionFailed(new TransactionFailedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                // Reached for Default, for example when hiding the control panel reset the state
                // before the reply came. The throw is caught and logged by ReturnHandler.
                default:
                    _log.Error("Unrecognized state " + oldState);
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Counterpart of HandleFailure for replies that ReturnHandler accepts.
        /// </summary>
        private void HandleSuccess(PimReturnEventArgs e)
        {
            var oldState = _state;

            if (oldState == States.Connecting)
            {
                _log.Info("Connected");
            }
            else
            {
                _log.InfoFormat("Transaction Complete\nResult: {0} ({1})\nAcc: {2}\nLMD: {3}\nNormal: {4}\nSignature: {5}",
                e.LocalModeData.Result, e.LocalModeData.IsError ? "Error" : "OK",
                e.LocalModeData.Accumulator, e.LocalModeData, e.PrintNormal, e.PrintSignature);
            }

            // A reply with no data or a zero amount leaves the stored amount and account for
            // reversal unchanged.
            if (e.LocalModeData.IsDataAvailable && e.LocalModeData.Amount != 0)
            {
                LastApprovedAmount = e.LocalModeData.Amount;
                _lastAccount = e.LocalModeData.RetailerId;
            }


            _hub.PublishAsync(new TransactionCompleteMessage(this));

            // Same rule as in HandleFailure: only InAdmin survives, so the control panel keeps
            // receiving AdminCompleted.
            if (oldState != States.InAdmin)
                _state = States.Default;

            switch (oldState)
            {
                case States.Connecting:
                    // The connection is confirmed only here, after the test exchange succeeds, not
                    // when Open returns.
                    OnConnected();
                    break;
                case States.InAdmin:
                    OnAdminCompleted(new AdminCompletedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                case States.InTransaction:
                    OnTransactionCompleted(new TransactionCompletedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                case States.InReconcilliation:
                    OnReconciliationCompleted(new ReconciliationCompletedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                case States.InReversal:
                    OnReversalCompleted(new ReversalCompletedEventArgs(e.LocalModeData, e.PrintNormal, e.PrintSignature));
                    break;
                // The Default state ends here; ReturnHandler logs the exception.
                default:
                    throw new NotImplementedException("state " + oldState);
            }
        }

        void TransactionShownHandler(object sender, EventArgs e)
        {
            OnTransactionFormShown(true);
        }

        void TransactionHiddenHandler(object sender, EventArgs e)
        {
            OnTransactionFormShown(false);
        }

        void ReconciliationShownHandler(object sender, EventArgs e)
        {
            OnReconcilliationFormShown(true);
        }

        void ReconciliationHiddenHandler(object sender, EventArgs e)
        {
            OnReconcilliationFormShown(false);
        }

        void ControlPanelShownHandler(object sender, EventArgs e)
        {
            OnControlPanelFormShown(true);
        }

        /// <summary>
        /// Hiding the control panel ends admin mode by returning to Default, whatever operation is
        /// still in flight. A later driver reply then falls into the default branch of
        /// HandleSuccess or HandleFailure.
        /// </summary>
        private void ControlPanelHiddenHandler(object sender, EventArgs e)
        {
            _state = States.Default;
            OnControlPanelFormShown(false);
        }

        /// <summary>
        /// Raised by the driver for each terminal display change. The text is stored for failure
        /// messages and forwarded on the hub.
        /// </summary>
        void DisplayHandler(object sender, PimDisplayEventArgs e)
        {
            _log.DebugFormat("Display: {0}", e.Message);
            _lastDisplayText = e.Message;

            _hub.PublishAsync(new DisplayTextMessage(e.Message, this));
        }

        /// <summary>
        /// Validates and parses data for the connection type, then delegates to Open. The call
        /// returns once the connection test has started; the outcome arrives later as Connected or
        /// Disconnected.
        /// </summary>
        public void Connect(ConnectionTypeEnum connectionType, string data, string configPath, string logPath)
        {
            CheckDisposed();
            if (data == null)
                throw new ArgumentNullException("data");
            if (configPath == null)
                throw new ArgumentNullException("configPath");
            if (logPath == null)
                throw new ArgumentNullException("logPath");

            PimProtocols protocol;
            // Default speed, kept for Ethernet and for a bare "USB".
            PimBaudrates baudrate = PimBaudrates.B19200;
            Match m;
            string hostOrPort;

            switch (connectionType)
            {
                case ConnectionTypeEnum.Ethernet:
                    m = EthernetRegex.Match(data);
                    if (!m.Success)
                        throw new ArgumentException("Invalid format", "data");
                    hostOrPort = data;
                    protocol = PimProtocols.Ethernet;
                    break;
                case ConnectionTypeEnum.Serial:
                    m = ComRegex.Match(data);
                    if (!m.Success)
                        throw new ArgumentException("Invalid format", "data");
                    // The group holds only digits, so parsing cannot fail on format. A speed too
                    // long for int throws OverflowException rather than ArgumentException.
                    int intSpeed = int.Parse(m.Groups["speed"].Value);
                    // For example, "COM3:12345" matches the pattern but fails here unless 12345 is
                    // a PimBaudrates value.
                    if (!Enum.IsDefined(typeof(PimBaudrates), intSpeed))
                        throw new ArgumentException("Invalid baudrate", "data");
                    baudrate = (PimBaudrates)intSpeed;
                    // The driver receives the upper-cased port name, so "com3:19200" gives host
                    // "COM3".
                    hostOrPort = m.Groups["portName"].Value.ToUpper();
                    protocol = PimProtocols.Paypoint;
                    break;
                case ConnectionTypeEnum.Usb:
                    m = UsbRegex.Match(data);
                    if (!m.Success)
                        throw new ArgumentException("Invalid format", "data");
                    // The group is empty when only "USB" was given, which keeps 19200.
                    if(!string.IsNullOrEmpty(m.Groups["speed"].Value))
                    {
                        intSpeed = int.Parse(m.Groups["speed"].Value);
                        if (!Enum.IsDefined(typeof(PimBaudrates), intSpeed))
                            throw new ArgumentException("Invalid baudrate", "data");
                        baudrate = (PimBaudrates)intSpeed;
                    }

                    // The driver always gets "USB", whatever case the input used.
                    hostOrPort = "USB";
                    protocol = PimProtocols.Paypoint;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("connectionType");
            }

            Open(hostOrPort, baudrate, protocol, logPath);
        }

        /// <summary>
        /// Sets shared state for an operation before the driver call, so the driver's reply finds
        /// the right state. Connection setup skips the form and is never financial.
        /// </summary>
        private void StartTransaction(States state, string account, TransactionTypes transactionType, ShowHideEvents showHideEvents, decimal amount = decimal.Zero,  decimal cashback = decimal.Zero)
        {
            _lastDisplayText = string.Empty;
            _state = state;
            _isFinancialTransaction = false;

#region Show Transaction Form
            if (state != States.Connecting)
            {
                // Only these four types make a non-Ok result a failure; admin and report types are
                // judged by IsError alone.
                switch (transactionType)
                {
                    case TransactionTypes.Cashback:
                    case TransactionTypes.Purchase:
                    case TransactionTypes.ReturnOfGoods:
                    case TransactionTypes.Reversal:
                        _isFinancialTransaction = true;
                        break;
                }

                _formManager.ShowTransactionForm(showHideEvents, transactionType, account, amount, cashback);
            }
#endregion
        }
        
        
        /// <summary>
        /// Allowed only from Default, so Connect while another operation is pending throws
        /// InvalidOperationException.
        /// </summary>
        private void Open(string hostOrPort, PimBaudrates baudrate, PimProtocols protocol, string logPath)
        {
            if (_state != States.Default)
                throw new InvalidOperationException("Cannot connect when in state " + _state);
            try
            {
                _log.Debug("Configuring pim");
                CreatePim();


                // The state becomes Connecting before the driver is touched, so the reply to
                // StartTestCom is routed to OnConnected or OnDisconnected.
                StartTransaction(States.Connecting, null, TransactionTypes.Connect, ShowHideEvents.None);

                // An already open driver is reused and only the test is repeated. The home
                // directory, options, open and language are applied only when opening.
                if (!_pim.IsOpen)
                {
                    // Path.Combine returns logPath unchanged when it is absolute; a relative path
                    // is resolved against the current directory.
                    var path = Path.Combine(Directory.GetCurrentDirectory(), logPath);
                    _pim.HomeDirectory = path;
                    _log.Debug("Calling pim.Open()");
                    _pim.SetOptConfig(PimConfigFlags.SuppressCutMessage | PimConfigFlags.Multiterminal);
                    _pim.Open(hostOrPort, baudrate, IntegrationVersion, protocol, 1);
                    _pim.SetEcrLanguage(PimEcrLanguages.Swedish);
                }

                _log.Debug("Calling pim.StartTestCom()");
                // Returns before the result is known; ReturnHandler receives it.
                _pim.StartTestCom();
            }
            catch (PimException e)
            {
                // Resets to Default so a later Connect passes the state check. The driver is
                // closed only if it reached the open state, and the error is rethrown with the
                // driver's code and name.
                _state = States.Default;
                LogPimException(e);
                if (_pim.IsOpen)
                    _pim.Close();
                throw new PaypointIntegrationException(e.Message, (int)e.ErrorCode, e.ErrorCode.ToString());
            }
            catch (Exception e)
            {
                _state = States.Default;
                LogException("Open failed", e);
                if (_pim.IsOpen)
                    _pim.Close();
                // Failures from outside the driver use code 500 and the exception's type name.
                throw new PaypointIntegrationException(e.Message, 500, e.GetType().Name);
            }
        }

        /// <summary>
        /// Builds the message, a newline, "Fel:", then the error code's name with its number in
        /// parentheses.
        /// </summary>
        private string GetLocalisedPimErrorMessage(string message, PimErrorCodes errorCode)
        {
            return string.Format("{0}\nFel: {1} ({2})", message, errorCode, (int)errorCode);
        }

        /// <summary>
        /// Uses "PimException" in place of the message when the exception has none.
        /// </summary>
        private string GetPimExceptionMessage(PimException ex)
        {
            return string.Format("{0}. Error: {1} ({2})", string.IsNullOrEmpty(ex.Message) ? "PimException" : ex.Message, ex.ErrorCode, (int)ex.ErrorCode);
        }
        
        private string GetLocalisedExceptionMessage(string message, Exception ex)
        {
            return string.Format("{0}. {1}: {2}", message, ex.GetType().Name, ex.Message);
        }

        private string GetExceptionMessage(Exception ex)
        {
            return ex.GetType().Name + ": " + ex.Message;
        }

        private string GetExceptionMessage(string message, Exception ex)
        {
            return message + ". Error: " + ex.GetType().Name + ": " + ex.Message;
        }

        private void LogPimException(PimException ex)
        {
            _log.Error(GetPimExceptionMessage(ex));
        }

        private void LogException(string message, Exception ex)
        {
            _log.Error(message, ex);
        }

        /// <summary>
        /// Closes and releases the driver, then raises Disconnected with LocalModeData built from
        /// errorcode, or the default LocalModeData for 0. Disconnected is raised even when there is
        /// no driver.
        /// </summary>
        private void Disconnect(int errorcode)
        {
            try
            {
                if (_pim != null)
                {
                    try
                    {
                        _pim.Close();
                    }
                    catch (PimException e)
                    {
                        _log.Error("Could not disconnect: " + e.ErrorCode, e);
                        // Thrown before the handlers are detached, so _pim stays set with its
                        // handlers attached. The outer catch rethrows this type unchanged.
                        throw new PaypointIntegrationException(e.Message, (int)e.ErrorCode, e.ErrorCode.ToString());
                    }
                    _pim.Display -= DisplayHandler;
                    _pim.Return -= ReturnHandler;
                    _pim = null;
                }

                var error = errorcode == 0 ? new LocalModeData() : new LocalModeData(errorcode);
                OnDisconnected(new DisconnectedEventArgs(error, null));
            }
            catch (PaypointIntegrationException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception, including one thrown by a Disconnected subscriber, is
                // logged and swallowed.
                _log.Error("Disconnect error", ex);
            }
        }

        /// <summary>
        /// Public disconnect with code 0, which means no error.
        /// </summary>
        public void Disconnect()
        {
            CheckDisposed();
            Disconnect(0);
        }

        /// <summary>
        /// Throws ObjectDisposedException when disposed. Otherwise it throws code 107 named
        /// ComNotInited when there is no driver or no confirmed connection.
        /// </summary>
        private void CheckConnected(string method)
        {
            CheckDisposed();
            if (_pim == null || !_isConnected)
            {
                _log.ErrorFormat("{0} called when not connected.", method);
                throw new PaypointIntegrationException("Not connected", 107, PimErrorCodes.ComNotInited.ToString());
            }
        }

        /// <summary>
        /// Starts a transaction.
        /// </summary>
        /// <param name="account">Account number.</param>
        /// <param name="amount">Amount e.g. 350.25 SEK. Must be positive.</param>
        /// <param name="cashBack">Cash back (if any). Should not be negative. Should be a positive number greater than zero, or set to zero.</param>
        /// <exception cref="PaypointIntegrationException" />
        /// <exception cref="ArgumentException" />
        public void Transaction(string account, decimal amount, decimal cashBack)
        {
            // Checked before CheckConnected, so a negative cashback throws ArgumentException even
            // when not connected.
            if (cashBack < 0)
                throw new ArgumentException("cashBack cannot be negative", "cashBack");
            CheckConnected("Transaction");
            // Chooses the driver's transaction type, total and cashier values. Amount 100 and
            // cashBack 20 give Cashback, total 120, cashier 100. Amount -50 and cashBack 0 give
            // ReturnOfGoods, total 50, cashier 0. Amount 100 and cashBack 0 give Purchase, total
            // 100, cashier 0.
            var cashier = cashBack;
            var total = cashier;
            var transType = PimTransactionTypes.Purchase;
            var showTransType = TransactionTypes.Purchase;
            
            if (amount < 0)
            {
                if (cashBack != 0)
                    throw new ArgumentException("cashBack must be zero for refunds", "cashBack");
                transType = PimTransactionTypes.ReturnOfGoods;
                showTransType = TransactionTypes.ReturnOfGoods;
                total = Math.Abs(amount);
                // The form is shown the positive amount for a refund.
                amount = total;
            }
            else if (cashBack != 0)
            {
                total = amount + cashBack;
                cashier = amount;
                transType = PimTransactionTypes.Cashback;
                showTransType = TransactionTypes.Cashback;
            }
            else
                total = amount;

            try
            {
                // Order matters: state and form first, then the account, then the driver call, so
                // the reply is matched to InTransaction.
                StartTransaction(States.InTransaction, account, showTransType, ShowHideEvents.Transaction, amount, cashBack);
                SetBax(account);
                _pim.StartTransaction(transType, total, cashier, PimTransactionModes.Normal, 0, 0);
            }
            catch (PimException e)
            {
                // On a driver error the state is reset, the failure is logged and published
                // synchronously on the hub, then the driver is disconnected with its own code. If
                // closing also fails, Disconnect's exception propagates instead of the one below.
                _state = States.Default;
                LogPimException(e);
                _hub.Publish(new TransactionFailedMessage(
                    GetLocalisedPimErrorMessage("Kunde inte starta transaktionen", e.ErrorCode),
                    new TransactionFailedEventArgs
                        {
                            LocalModeData = new LocalModeData(500),
                            PrintNormal = string.Format("{0}\nError: {1}\nCode: {2}",
                                                        string.IsNullOrEmpty(e.Message) ? "PimException" : e.Message,
                                                        e.ErrorCode, (int) e.ErrorCode)
                        }, this));
                Disconnect((int) e.ErrorCode);
                throw new PaypointIntegrationException(e.Message, (int) e.ErrorCode, e.ErrorCode.ToString());
            }
            catch (Exception e)
            {
                // The same sequence for other exceptions, using code 500.
                _state = States.Default;
                LogException("StartTransaction failed", e);
                _hub.Publish(new TransactionFailedMessage(
                    GetLocalisedExceptionMessage("Kunde inte starta transaktionen", e),
                    new TransactionFailedEventArgs
                        {
                            LocalModeData = new LocalModeData(500),
                            PrintNormal = string.Format("{0}\nError: {1}", e.GetType().Name, e.Message)
                        }, this));
                Disconnect(500);
                throw new PaypointIntegrationException(e.Message, 500, e.GetType().Name);
            }
        }

        /// <summary>
        /// Skipped for a null or empty account, so the driver keeps whatever account it already
        /// has.
        /// </summary>
        private void SetBax(string account)
        {
            if (!string.IsNullOrEmpty(account))
            {
                _log.DebugFormat("Setting MultiBaxNumber to: {0}", account);
                _pim.SetMultiBaxNumber(account);
            }
        }

        /// <summary>
        /// Maps the public admin command to a driver command and form type, chooses the state and
        /// form events, then starts the driver command. Exceptions propagate to StartAdmin.
        /// </summary>
        private void DoAdmin(string account, EftAdminCommands adminCommand, bool calledFromControlPanel)
        {
            PimAdminCommands command;
            TransactionTypes transType;
            // From the control panel the form uses admin events; otherwise it uses ordinary
            // transaction events.
            ShowHideEvents showHideEvents = calledFromControlPanel ? ShowHideEvents.AdminTransaction : ShowHideEvents.Transaction;
            switch (adminCommand)
            {
                case EftAdminCommands.PrintStoredOfflineTransactionInformation:
                    command = PimAdminCommands.PrintStoredOfflineTransactionInformation;
                    transType = TransactionTypes.PrintStoredOfflineTransactions;
                    break;
                case EftAdminCommands.PrintTurnoverReport:
                    command = PimAdminCommands.PrintTurnoverReport;
                    transType = TransactionTypes.PrintTurnoverReport;
                    break;
                case EftAdminCommands.ReverseLastTransaction:
                    // Reversal has its own error handling and driver call, so it returns before
                    // the shared code below.
                    StartReversal(calledFromControlPanel);
                    return;
                case EftAdminCommands.StartCopyOfLastReceipt:
                    command = PimAdminCommands.StartCopyOfLastReceipt;
                    transType = TransactionTypes.CopyOfLastReceipt;
                    break;
                case EftAdminCommands.StartCopyOfLastReconcilliation:
                    command = PimAdminCommands.StartCopyOfLastReconcilliation;
                    transType = TransactionTypes.CopyOfLastReconcilliation;
                    break;
                case EftAdminCommands.StartReconciliation:
                    command = PimAdminCommands.StartReconcilliation;
                    transType = TransactionTypes.Reconcilliation;
                    // Only outside the control panel is reconciliation shown with reconciliation
                    // form events. Only then does the state become InReconcilliation; from the
                    // panel it stays InAdmin.
                    if(showHideEvents == ShowHideEvents.Transaction)
                        showHideEvents = ShowHideEvents.Reconcilliation;
                    break;
                case EftAdminCommands.StartSendingOfflineTransactions:
                    command = PimAdminCommands.StartSendingOfflineTransactions;
                    transType = TransactionTypes.SendOfflineTransactions;
                    break;
                case EftAdminCommands.TestCommunication:
                    command = PimAdminCommands.TestCommunication;
                    transType = TransactionTypes.TestCommunication;
                    break;
                default:
                    throw new NotImplementedException();
            }
            // StartReconciliation from the panel gives AdminTransaction events and InAdmin;
            // outside the panel it gives Reconcilliation and InReconcilliation. Any other command
            // outside the panel gives Transaction and InTransaction.
            var state = States.InTransaction;
            if (showHideEvents == ShowHideEvents.Reconcilliation)
                state = States.InReconcilliation;
            else
                state = calledFromControlPanel ? States.InAdmin : States.InTransaction;

            StartTransaction(state, account, transType, showHideEvents, 0, 0);
            SetBax(account);
            _pim.StartAdmin(command);
        }

        public void StartAdmin(string account, EftAdminCommands adminCommand)
        {
            CheckConnected("StartAdmin");

            // Read before DoAdmin changes _state; InAdmin is the only sign that the call comes
            // from an open control panel.
            var calledFromControlPanel = _state == States.InAdmin;

            try
            {
                DoAdmin(account, adminCommand, calledFromControlPanel);
            }
            catch (PimException e)
            {
                // Restores InAdmin when the panel was open so it stays in admin mode, then
                // publishes the failure, disconnects with the driver's code and rethrows.
                _state = calledFromControlPanel ? States.InAdmin : States.Default;
                LogPimException(e);
                _hub.Publish(new TransactionFailedMessage(
                    GetLocalisedPimErrorMessage("Kunde inte utföra adminkommando", e.ErrorCode),
                    new TransactionFailedEventArgs
                        {
                            LocalModeData = new LocalModeData(500),
                            PrintNormal =
                                string.Format("{0}\nError: {1}\nCode: {2}",
                                              string.IsNullOrEmpty(e.Message) ? "PimException" : e.Message,
                                              e.ErrorCode, (int) e.ErrorCode)
                        }, this));
                Disconnect((int) e.ErrorCode);
                throw new PaypointIntegrationException(e.Message, (int) e.ErrorCode, e.ErrorCode.ToString());
            }
            catch (PaypointIntegrationException)
            {
                // Passed on unchanged. StartReversal has already published, disconnected and
                // wrapped its own errors, and the no-previous-transaction error involves no
                // disconnect.
                throw;
            }
            catch (Exception e)
            {
                _state = calledFromControlPanel ? States.InAdmin : States.Default;
                LogException("Admin command failed", e);
                _hub.Publish(new TransactionFailedMessage(
                    GetLocalisedExceptionMessage("Kunde inte utföra adminkommando", e),
                    new TransactionFailedEventArgs
                        {
                            LocalModeData = new LocalModeData(500),
                            PrintNormal = string.Format("{0}\nError: {1}", e.GetType().Name, e.Message)
                        }, this));
                Disconnect(500);
                throw new PaypointIntegrationException(e.Message, 500, e.GetType().Name);
            }
        }

        /// <summary>
        /// Sends the last approved amount again as a reversal for the last account. It throws code
        /// 501 when nothing has been approved yet, before any state change.
        /// </summary>
        private void StartReversal(bool fromControlPanel)
        { 
            if (!LastApprovedAmount.HasValue)
            {
                _log.ErrorFormat("Reversal requested when no transaction to reverse");
                throw new PaypointIntegrationException("No previous transaction", 501, PimErrorCodes.ExtNoTransactionToReverse.ToString());
            }
            try
            {
                var amount = LastApprovedAmount.Value;
                // From the panel the reversal runs under InAdmin, so AdminCompleted or AdminFailed
                // is raised. Otherwise InReversal leads to ReversalCompleted or ReversalFailed.
                var state = fromControlPanel ? States.InAdmin : States.InReversal;
                var showEvent = fromControlPanel ? ShowHideEvents.AdminTransaction : ShowHideEvents.Transaction;
                StartTransaction(state, _lastAccount, TransactionTypes.Reversal, showEvent, amount, 0);
                SetBax(_lastAccount);
                _pim.StartTransaction(PimTransactionTypes.Reversal, amount, 0, PimTransactionModes.Normal, 0, 0);
            }
            catch (PimException e)
            {
                _state = fromControlPanel ? States.InAdmin : States.Default;
                LogPimException(e);
                _hub.Publish(new TransactionFailedMessage(
                    GetLocalisedPimErrorMessage("Kunde inte makulera", e.ErrorCode),
                    new TransactionFailedEventArgs
                        {
                            LocalModeData = new LocalModeData(500),
                            PrintNormal =
                                string.Format("{0}\nError: {1}\nCode: {2}",
                                              string.IsNullOrEmpty(e.Message) ? "PimException" : e.Message,
                                              e.ErrorCode, (int) e.ErrorCode)
                        }, this));
                Disconnect((int) e.ErrorCode);
                throw new PaypointIntegrationException(e.Message, (int) e.ErrorCode, e.ErrorCode.ToString());
            }
            catch (Exception e)
            {
                _state = fromControlPanel ? States.InAdmin : States.Default;
                LogException("Reversal failed", e);
                _hub.Publish(new TransactionFailedMessage(
                    GetLocalisedExceptionMessage("Kunde inte makulera", e),
                    new TransactionFailedEventArgs
                        {
                            LocalModeData = new LocalModeData(500),
                            PrintNormal = string.Format("{0}\nError: {1}", e.GetType().Name, e.Message)
                        }, this));
                Disconnect(500);
                throw new PaypointIntegrationException(e.Message, 500, e.GetType().Name);
            }
        }

        /// <summary>
        /// Reverses the last approved transaction outside the control panel.
        /// </summary>
        public void Reversal()
        {
            CheckConnected("Reversal");
            StartReversal(false);
        }

        public void Reconciliation(string account)
        {
            CheckConnected("Reconciliation");

            // Setting InReconcilliation first means StartAdmin never sees InAdmin, even when the
            // panel is open. So the reconciliation form and state are used, and after the reply or
            // an error the state becomes Default.
            _state = States.InReconcilliation;
            _log.DebugFormat("Reconciliation requested for BAX: {0}", account);
            StartAdmin(account, EftAdminCommands.StartReconciliation);
        }

        /// <summary>
        /// Calls made while already in InAdmin return early with a warning. Hiding the panel later
        /// resets the state to Default through ControlPanelHiddenHandler.
        /// </summary>
        public void ShowControlPanel(string account)
        {
            CheckConnected("ShowControlPanel");

            if (_state == States.InAdmin)
            {
                // No need to show the form if it's allready visible.
                _log.Warn("ShowControlPanel called when already shown");
                return;
            }
            _state = States.InAdmin;
            _formManager.ShowControlPanel(account,this);
        }

        #region IDisposable Pattern

        private void CheckDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        /// <summary>
        /// With disposing true the driver is disposed and dropped; from the finalizer it is left
        /// alone. Unsubscribing runs in both cases, and any exception there is swallowed so
        /// _disposed is always set.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            try
            {
                if (disposing)
                {
                    if (_pim != null)
                    {
                        _pim.Dispose();
                        _pim = null;
                    }
                }

                UnsubscribeFromEvents();
                UnsubscribeFromMessages();
            }
            catch (Exception)
            {
            }
            
            _disposed = true;
        }

        /// <summary>
        /// SuppressFinalize stops the finalizer from running Dispose(false) again after an explicit
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~PaypointIntegration()
        {
            Dispose(false);
        }
        #endregion
    }
}
