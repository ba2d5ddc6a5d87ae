/*
 * Runs the control panel and the transaction form as modal dialogs, each on its own thread, and
 * turns the view models' shown and hidden notifications into eight public events. One transaction
 * view model serves three kinds of use. ShowTransactionForm records the kind in _showHideEvents
 * before starting the transaction, and the shared shown and hidden handlers read that field to
 * choose which events to raise. Each Show method first hands its data to the view model, then
 * starts a dialog thread only if none is alive, so a call while a dialog is open reuses it. After
 * Dispose, both Show methods throw ObjectDisposedException.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using TinyMessenger;
using log4net;

using Forms = Dradario.Bribera.PaypointIntegration.Forms;
using Dradario.Bribera.PaypointIntegration.Log;
using Dradario.Bribera.PaypointIntegration.ViewModels;

namespace Dradario.Bribera.PaypointIntegration
{
    internal class FormManager : IFormManager, IDisposable
    {
        #region Events

        /// <summary>
        /// The admin transaction, reconciliation and transaction pairs all come from the one
        /// transaction view model and are told apart by _showHideEvents.
        /// </summary>
        public event EventHandler AdminTransactionFormShown;
        public event EventHandler AdminTransactionFormHidden;
        public event EventHandler ControlPanelShown;
        public event EventHandler ControlPanelHidden;
        public event EventHandler ReconciliationFormShown;
        public event EventHandler ReconciliationFormHidden;
        public event EventHandler TransactionFormShown;
        public event EventHandler TransactionFormHidden;

        protected virtual void OnAdminTransactionFormShown()
        {
            // The delegate is copied to a local first, so a handler removed on another thread
            // between the check and the call cannot leave a null to invoke.
            var handler = AdminTransactionFormShown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnAdminTransactionFormHidden()
        {
            var handler = AdminTransactionFormHidden;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnControlPanelShown()
        {
            var handler = ControlPanelShown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnControlPanelHidden()
        {
            var handler = ControlPanelHidden;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnReconciliationFormHidden()
        {
            var handler = ReconciliationFormHidden;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnReconciliationFormShown()
        {
            var handler = ReconciliationFormShown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnTransactionFormShown()
        {
            var handler = TransactionFormShown;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        protected virtual void OnTransactionFormHidden()
        {
            var handler = TransactionFormHidden;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion Events


        /// <summary>
        /// Written by each ShowTransactionForm call and read when the transaction view model
        /// reports shown or hidden. A later call overwrites it, so a hide that arrives after that
        /// call is reported under the new kind.
        /// </summary>
        private ShowHideEvents _showHideEvents;
        private readonly Forms.ControlPanelForm _controlPanelForm;
        private readonly ControlPanelViewModel _controlPanelViewModel;
        private readonly Forms.TransactionForm _transactionForm;
        private readonly TransactionViewModel _transactionViewModel;
        private readonly ITinyMessengerHub _hub;
        private readonly ILog _log;
        private bool _disposed;

        /// <summary>
        /// Threads that run the modal dialogs, kept so that a Show call can tell whether its dialog
        /// is still open.
        /// </summary>
        private Thread _controlPanelThread;
        private Thread _transactionFormThread;


        private void SubscribeToEvents()
        {
            _controlPanelViewModel.FormShown += ControlPanelShownHandler;
            _controlPanelViewModel.FormHidden += ControlPanelHiddenHandler;
            _transactionViewModel.FormShown += TransactionFormShownHandler;
            _transactionViewModel.FormHidden += TransactionFormHiddenHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // The null checks matter because Dispose can also run from the finalizer, even on an
            // object whose constructor threw before the view models were assigned.
            if (_controlPanelViewModel != null)
            {
                _controlPanelViewModel.FormShown -= ControlPanelShownHandler;
                _controlPanelViewModel.FormHidden -= ControlPanelHiddenHandler;
            }

            if (_transactionViewModel != null)
            {
                _transactionViewModel.FormShown -= TransactionFormShownHandler;
                _transactionViewModel.FormHidden -= TransactionFormHiddenHandler;
            }
        }


        private void ControlPanelHiddenHandler(object sender, EventArgs e)
        {
            OnControlPanelHidden();
        }

        private void ControlPanelShownHandler(object sender, EventArgs e)
        {
            OnControlPanelShown();
        }

        private void TransactionFormHiddenHandler(object sender, EventArgs e)
        {
            // Any value other than the three listed raises no event.
            switch (_showHideEvents)
            {
                case ShowHideEvents.AdminTransaction: OnAdminTransactionFormHidden(); break;
                case ShowHideEvents.Reconcilliation: OnReconciliationFormHidden(); break;
                case ShowHideEvents.Transaction: OnTransactionFormHidden(); break;
            }
        }

        private void TransactionFormShownHandler(object sender, EventArgs e)
        {
            switch (_showHideEvents)
            {
                case ShowHideEvents.AdminTransaction: OnAdminTransactionFormShown(); break;
                case ShowHideEvents.Reconcilliation: OnReconciliationFormShown(); break;
                case ShowHideEvents.Transaction: OnTransactionFormShown(); break;
            }
        }


        public FormManager(
            LoggerFactory<FormManager> loggerFactory,
            ITinyMessengerHub hub,
            ControlPanelViewModel controlPanelViewModel,
            TransactionViewModel transactionViewModel)
        {
            _log = loggerFactory.Get();
            _hub = hub;
            // Both forms are built once, on the constructing thread, and reused for every dialog.
            _controlPanelForm = new Forms.ControlPanelForm();
            _transactionForm = new Forms.TransactionForm();
            _controlPanelViewModel = controlPanelViewModel;
            _transactionViewModel = transactionViewModel;
            
            // Subscribing last means the handlers run only after every field they use has been
            // set.
            SubscribeToEvents();
        }

        public void ShowControlPanel(string account, IPaypointIntegration integration)
        {
            CheckDisposed();

            // The view model gets the account and integration whether or not a new dialog thread
            // is started below.
            _controlPanelViewModel.Show(this, integration, account);

            // A panel still open keeps its dialog thread.
            if (_controlPanelThread != null && _controlPanelThread.IsAlive) return;

            // ShowDialog blocks this thread until the form closes. The thread then ends and
            // IsAlive becomes false, so the next call starts a fresh one. An exception from the
            // dialog is logged here and never reaches the caller.
            _controlPanelThread = new Thread(() =>
            {
                try
                {
                    _controlPanelForm.ShowDialog();
                }
                catch (Exception ex)
                {
                    _log.Error("Control panel could not be shown", ex);
                }
            });
            _controlPanelThread.Start();
        }

        /// <summary>
        /// amount and cashbackAmount default to 0 and are passed to the view model as given.
        /// </summary>
        public void ShowTransactionForm(ShowHideEvents showHideEvents, TransactionTypes transactionType, string account, decimal amount = 0, decimal cashbackAmount = 0)
        {
            CheckDisposed();

            // This is set before StartTransaction, so if the view model raises FormShown during
            // that call, the handler already sees the new kind.
            _showHideEvents = showHideEvents;

            _transactionViewModel.StartTransaction(transactionType, account, amount, cashbackAmount);

            // A form still open shows the new transaction through its view model.
            if (_transactionFormThread != null && _transactionFormThread.IsAlive) return;

            // This works the same way as the control panel thread: it lives while the dialog is
            // open and logs any exception thrown by ShowDialog.
            _transactionFormThread = new Thread(() =>
            {
                try
                {
                    _transactionForm.ShowDialog();
                }
                catch (Exception ex)
                {
                    _log.Error("TransactionForm could not be shown", ex);
                }
            });
            _transactionFormThread.Start();
        }


        private void CheckDisposed()
        {
            // Guards both public Show methods once Dispose has run.
            if (_disposed) throw new ObjectDisposedException(GetType().FullName);
        }

        private void Dispose(bool disposing)
        {
            // A repeated call returns at once, so each form is disposed only once.
            if (_disposed) return;

            // Cleanup failures are swallowed so that _disposed is still set below.
            try
            {
                UnsubscribeFromEvents();
                if (_controlPanelForm != null)
                    _controlPanelForm.Dispose();
                if (_transactionForm != null)
                    _transactionForm.Dispose();
            }
            catch (Exception)
            { }

            // Because this is set even if cleanup threw, every later Show call throws and a
            // repeated Dispose does nothing.
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has run, the finalizer is not called.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs only if Dispose was never called. It takes the same cleanup path.
        /// </summary>
        ~FormManager()
        {
            Dispose(false);
        }
    }
}
