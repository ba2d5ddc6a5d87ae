/*
 * Backs a form whose controls are switched off while an admin command runs. Show must run before
 * Load: it stores the integration and account and subscribes to AdminTransactionFormHidden, once
 * per form manager. Each Cmd method goes through StartAdmin, which disables the controls and marks
 * an operation in progress before calling the integration. The controls come back either when the
 * admin transaction form is hidden, or straight after an error dialog when the call throws.
 * FormClosed detaches from the form manager.
 */
using System;
using Dradario.Bribera.PaypointIntegration.Forms;
using Dradario.Bribera.PaypointIntegration.Log;
using TinyMessenger;

namespace Dradario.Bribera.PaypointIntegration.ViewModels
{
    internal class ControlPanelViewModel : ViewModelBase
    {
        private readonly ITinyMessengerHub _hub;

        /// <summary>
        /// True from the start of StartAdmin until the admin form is hidden or the call fails; the
        /// hidden handler checks it so that it re-enables controls only for an operation started
        /// here.
        /// </summary>
        private bool _inOperation;
        private IPaypointIntegration _integration;

        public const string AccountPropName = "Account";
        private string _account;

        public const string AccountStringPropName = "AccountString";
        private string _accountString;

        public const string ReversalPossiblePropName = "ReversalPossible";
        private bool _reversalPossible;

        public const string TitlePropName = "Title";
        private string _title;

        private IFormManager _formManager;

        /// <summary>
        /// Returns 0 when Show has not supplied an integration yet, or when the integration has no
        /// approved amount.
        /// </summary>
        public decimal LastApprovedAmount
        {
            get
            {
                if (_integration == null)
                    return 0m;
                return _integration.LastApprovedAmount ?? 0m;
            }
        }

        public event EventHandler EnableControls;
        public event EventHandler DisableControls;

        /// <summary>
        /// Handlers run on View's UI thread and may be queued, so they can fire after this method
        /// returns; View must already have been set by Load.
        /// </summary>
        protected virtual void OnEnableControls()
        {
            var h = EnableControls;
            if (h != null)
                View.RunOnUiThread(() => h(this, EventArgs.Empty));
        }

        protected virtual void OnDisableControls()
        {
            var h = DisableControls;
            if (h != null)
                View.RunOnUiThread(() => h(this, EventArgs.Empty));
        }

        /// <summary>
        /// Changing the account also updates AccountString, which raises a second change
        /// notification; setting the same value raises nothing.
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                if (value == _account)
                    return;
                _account = value;
                OnPropertyChanged(AccountPropName);
                AccountString = _account == null ? null : _account.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public string AccountString
        {
            get { return _accountString; }
            private set
            {
                if (value == _accountString)
                    return;
                _accountString = value;
                OnPropertyChanged(AccountStringPropName);
            }
        }

        /// <summary>
        /// Unlike the other properties, this raises a change notification even when the value is
        /// unchanged.
        /// </summary>
        public bool ReversalPossible
        {
            get { return _reversalPossible; }
            set
            {
                _reversalPossible = value;
                OnPropertyChanged(ReversalPossiblePropName);
            }
        }

        public string Title
        {
            get { return _title; }
            private set
            {
                if (value == _title)
                    return;
                _title = value;
                OnPropertyChanged(TitlePropName);
            }
        }

        public ControlPanelViewModel(LoggerFactory<ControlPanelViewModel> loggerFactory) : base(loggerFactory.Get()) { }

        /// <summary>
        /// base.Load runs first so that View is set before the change notifications below are
        /// marshalled through it. _integration is read directly, so Show must have run first. Title
        /// falls back to "Standard" for a null or empty account; for example, account "2" gives
        /// "... (Konto 2)".
        /// </summary>
        public override void Load(System.Windows.Forms.Form view)
        {
            base.Load(view);
            ReversalPossible = _integration.LastApprovedAmount != null;
            Title = string.Format("Verifone Kontrollpanel (Konto {0})", string.IsNullOrEmpty(Account) ? "Standard" : Account);
        }

        public void SetDialogResult(System.Windows.Forms.DialogResult res)
        {
        }

        /// <summary>
        /// Comparing with the current manager stops repeated calls with the same manager from
        /// subscribing the handler twice.
        /// </summary>
        public void Show(IFormManager formManager, IPaypointIntegration integration, string account)
        {
            // Default stuff
            _integration = integration;
            Account = account;

            // Event handling
            if (formManager != _formManager)
            {
                _formManager = formManager;
                _formManager.AdminTransactionFormHidden += AdminTransactionFormHiddenHandler;
            }
        }

        /// <summary>
        /// The flag is cleared before re-enabling, so a second hide event without a new operation
        /// does nothing.
        /// </summary>
        private void AdminTransactionFormHiddenHandler(object sender, EventArgs e)
        {
            if (_inOperation)
            {
                _inOperation = false;
                OnEnableControls();
            }
        }

        public void Finish()
        {
            OnClose();
        }

        /// <summary>
        /// Controls are disabled and the flag is set before the call, so a hidden event raised
        /// during or after the call finds the operation marked. On success nothing re-enables the
        /// controls here; that waits for the hidden handler.
        /// </summary>
        private void StartAdmin(EftAdminCommands adminCommand)
        {
            try
            {
                OnDisableControls();
                _inOperation = true;
                _integration.StartAdmin(_account, adminCommand);
            }
            catch (PaypointIntegrationException ex)
            {
                // Integration errors show their own name and code next to the message, while the
                // general handler below shows the exception type name and message. Both handlers
                // then clear the flag and re-enable the controls, so the form does not stay
                // disabled after a failed call.
                OnShowDialog(new ShowDialogEventArgs(ShowDialogEventArgs.IconTypes.Error,
                    string.Format("Kunde inte utföra kommandot.\n{0}\nFel: {1} ({2})", ex.Message, ex.ErrorName, ex.ErrorCode),
                    "Fel",
                    ShowDialogEventArgs.Buttons.Ok));
                _inOperation = false;
                OnEnableControls();
                return;
            }
            catch (Exception ex)
            {
                OnShowDialog(new ShowDialogEventArgs(ShowDialogEventArgs.IconTypes.Error,
                    string.Format("Kunde inte utföra kommandot.\n\nFel: {0} ({1})", ex.GetType().Name, ex.Message),
                    "Fel",
                    ShowDialogEventArgs.Buttons.Ok));
                _inOperation = false;
                OnEnableControls();
            }
        }

        /// <summary>
        /// Each Cmd method passes one EftAdminCommands value through StartAdmin for the current
        /// account.
        /// </summary>
        public void CmdPrintTurnoverReport()
        {
            StartAdmin(EftAdminCommands.PrintTurnoverReport);
        }

        public void CmdTestCommunication()
        {
            StartAdmin(EftAdminCommands.TestCommunication);
        }

        /// <summary>
        /// Unsubscribes and forgets the manager, so the next Show subscribes again instead of being
        /// skipped by its equality check.
        /// </summary>
        public override void FormClosed()
        {
            if (_formManager != null)
            {
                _formManager.AdminTransactionFormHidden -= AdminTransactionFormHiddenHandler;
                _formManager = null;
            }
            base.FormClosed();
        }

        public void CmdSendOfflineTransactions()
        {
            StartAdmin(EftAdminCommands.StartSendingOfflineTransactions);
        }

        public void CmdPrintStoredOfflineTransactions()
        {
            StartAdmin(EftAdminCommands.PrintStoredOfflineTransactionInformation);
        }

        public void CmdPrintLastReconcilliation()
        {
            StartAdmin(EftAdminCommands.StartCopyOfLastReconcilliation);
        }

        public void CmdReversal()
        {
            StartAdmin(EftAdminCommands.ReverseLastTransaction);
        }

        public void CmdPrintCopyOfLastTransaction()
        {
            StartAdmin(EftAdminCommands.StartCopyOfLastReceipt);
        }

        public enum DialogStates
        {
            Default
        }
    }
}
