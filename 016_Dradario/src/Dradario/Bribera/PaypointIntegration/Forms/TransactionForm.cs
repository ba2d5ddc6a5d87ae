/*
 * Windows Forms view shown during a terminal transaction. It binds its labels to a
 * TransactionViewModel, lets the view model close it or show dialogs through events, and forwards
 * the cancel button to CancelTransaction. The container and logger are taken in the constructor;
 * the view model is resolved in Load and its events are detached in FormClosed.
 */
using System;
using System.Windows.Forms;
using Dradario.Bribera.PaypointIntegration.Log;
using Dradario.Bribera.PaypointIntegration.ViewModels;
using Dradario.Isupos.UiManager.Gui;

using log4net;

using TinyIoC;

namespace Dradario.Bribera.PaypointIntegration.Forms
{
    public partial class TransactionForm : ISUGuiForm
    {
        private TransactionViewModel _vm;
        private readonly ILog _log;
        private readonly TinyIoCContainer _container;

        public TransactionForm()
        {
            InitializeComponent();
            InitializeISUGui();
            _container = TinyIoCContainer.Current;
            _log = _container.Resolve<LoggerFactory<TransactionForm>>()
                .Get();

        }

        private void SubscribeToEvents()
        {
            _vm.Close += CloseHandler;
            _vm.ShowDialog += ShowDialogHandler;
        }
        
        private void UnsubscribeFromEvents()
        {
            _vm.Close -= CloseHandler;
            _vm.ShowDialog -= ShowDialogHandler;
        }

        private void ShowDialogHandler(object sender, ShowDialogEventArgs e)
        {
            // Workaround because of Repaint problems when ISUGui (or rather TouchEvents) is on top
            TopMost = false;
            // Unlike the control panel, this handler opens the dialog without running DoEvents
            // first.
            DialogResult dlgRes = e.Show();
            _vm.SetDialogResult(dlgRes);
            TopMost = true;
        }

        private void CloseHandler(object sender, EventArgs e)
        {
            Close();
        }

        private void TransactionFormLoad(object sender, EventArgs e)
        {
            try
            {
                _vm = _container.Resolve<TransactionViewModel>();

                SubscribeToEvents();
                _vmBindingSource.Add(_vm);
                _vm.Load(this);
                // Brings the form to the foreground once the view model has loaded.
                Activate();
            }
            catch (Exception exc)
            {
                _log.Error("Exception in Load", exc);
                // FormClosed still runs after this and skips the view model only when resolving it
                // failed.
                Close();
            }
        }

        private void CancelButtonClick(object sender, EventArgs e)
        {
            _vm.CancelTransaction();
        }

        private void TransactionFormFormClosed(object sender, FormClosedEventArgs e)
        {
            if (_vm == null)
                return;
            _vm.FormClosed();
            UnsubscribeFromEvents();
        }
    }
}
