/*
 * Windows Forms view for the payment terminal's control panel. It forwards each button press to a
 * ControlPanelViewModel and reacts to that view model's Close, EnableControls, DisableControls and
 * ShowDialog events. The view model is resolved from the TinyIoC container in Load, so _vm stays
 * null until then and remains null if resolving fails. The subscriptions made in Load are removed
 * in FormClosed, after the view model has been told the form closed. The form stays on top of
 * other windows but gives up that position while its buttons are disabled or a dialog is shown.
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
    public partial class ControlPanelForm : ISUGuiForm
    {
        /// <summary>
        /// Set in Load; FormClosed checks for null in case resolving failed.
        /// </summary>
        private ControlPanelViewModel _vm;

        public ControlPanelForm()
        {
            InitializeComponent();
            InitializeISUGui();
        }

        private void SubscribeToEvents()
        {
            _vm.Close += CloseHandler;
            _vm.EnableControls += EnableControlsHandler;
            _vm.DisableControls += DisableControlsHandler;
            _vm.ShowDialog += ShowDialogHandler;
        }

        private void UnsubscribeFromEvents()
        {
            _vm.Close -= CloseHandler;
            _vm.EnableControls -= EnableControlsHandler;
            _vm.DisableControls -= DisableControlsHandler;
            _vm.ShowDialog -= ShowDialogHandler;
        }

        /// <summary>
        /// Restores the topmost position and re-enables all eight buttons at once through their
        /// shared panel. DoEvents then pumps pending messages so the change is processed before
        /// control returns to the view model.
        /// </summary>
        private void EnableControlsHandler(object sender, EventArgs e)
        {
            TopMost = true;
            _buttonLayoutPanel.Enabled = true;
            Application.DoEvents();
        }

        /// <summary>
        /// Counterpart of EnableControlsHandler: it disables every button through the panel and
        /// drops TopMost.
        /// </summary>
        private void DisableControlsHandler(object sender, EventArgs e)
        {
            TopMost = false;
            _buttonLayoutPanel.Enabled = false;
            Application.DoEvents();
        }

        private void ShowDialogHandler(object sender, ShowDialogEventArgs e)
        {
            // Workaround because of Repaint problems when ISUGui (or rather TouchEvents) is on top
            TopMost = false;
            Application.DoEvents();
            DialogResult dlgRes = e.Show();
            // The answer goes back through SetDialogResult, not through the event arguments.
            _vm.SetDialogResult(dlgRes);
            TopMost = true;
        }

        private void CloseHandler(object sender, EventArgs e)
        {
            Close();
        }

        private void ControlPanelFormLoad(object sender, EventArgs e)
        {
            TinyIoCContainer container = TinyIoCContainer.Current;
            ILog log = container.Resolve<LoggerFactory<ControlPanelForm>>()
                .Get();
            try
            {
                // Subscribing and binding come before _vm.Load so that events and the Title
                // binding are live while it runs. A failure is logged, and the form is then
                // closed.
                _vm = container.Resolve<ControlPanelViewModel>();
                SubscribeToEvents();
                _vmBindingSource.Add(_vm);
                _vm.Load(this);
            }
            catch (Exception exc)
            {
                log.Error("Load failed", exc);
                // Closing is posted with BeginInvoke so it runs after the Load handler has
                // returned, whereas TransactionForm closes directly.
                BeginInvoke(new MethodInvoker(Close));
            }
        }

        private void CloseButtonClick(object sender, EventArgs e)
        {
            // This forces the form to close and unsubscribe from events
            _vm.Finish();
        }

        private void TestCommunicationButtonClick(object sender, EventArgs e)
        {
            _vm.CmdTestCommunication();
        }

        private void ControlPanelFormFormClosed(object sender, FormClosedEventArgs e)
        {
            // This is the situation when the form is somehow "forced" to close. For example
            // when the application is closed in some other way than the Close-button.
            if (_vm == null)
            {
                return;
            }
            // The view model is told first and the handlers are detached afterwards, so any event
            // it raises from FormClosed still reaches this form.
            _vm.FormClosed();
            UnsubscribeFromEvents();
        }

        private void PrintTurnoverButtonClick(object sender, EventArgs e)
        {
            _vm.CmdPrintTurnoverReport();
        }

        private void SendOfflineTransactionsButtonClick(object sender, EventArgs e)
        {
            _vm.CmdSendOfflineTransactions();
        }

        private void PrintStoredTransactionsButtonClick(object sender, EventArgs e)
        {
            _vm.CmdPrintStoredOfflineTransactions();
        }

        private void CopyLastReconcilliationButtonClick(object sender, EventArgs e)
        {
            _vm.CmdPrintLastReconcilliation();
        }

        private void ReverseLastTransactionButtonClick(object sender, EventArgs e)
        {
            // Without a reversible transaction, only an error box is shown and the view model is
            // not called.
            if (!_vm.ReversalPossible)
            {
                MessageBox.Show("Det finns ingen transaktion att makulera", "Fel", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                decimal amount = _vm.LastApprovedAmount;
                // The amount is formatted as currency under the current culture; only a Yes answer
                // starts the reversal.
                var dlgRes = MessageBox.Show(
                    $"Makulera senaste kvitto?\nBelopp: {amount:C}", 
                    "Makulera", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dlgRes == DialogResult.Yes)
                {
                    _vm.CmdReversal();
                }
            }
        }

        private void _copyLastTransactionButton_Click(object sender, EventArgs e)
        {
            _vm.CmdPrintCopyOfLastTransaction();
        }
    }
}
