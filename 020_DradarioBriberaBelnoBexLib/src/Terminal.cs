/*
 * Wraps a TerminalConnector for the till. Connection and login settings are handed to it on each
 * call, the terminal's events subscribe straight onto the connector's own events, and the till's
 * requests become connector calls. The constructor's own handlers keep the last approved payment
 * as the target of a malfunction reversal. They also end a reconciliation when it is answered,
 * fails with an exception or loses the connection. A single control panel, made on first use, is
 * bound to the same connector and runs its buttons through Run, which reports failures in a
 * message box instead of throwing them.
 */
namespace Dradario.Bribera.BelnoBexLib
{
    using System;
    using System.Windows.Forms;
    using log4net;
    using DataModel;

    /// <summary>
    /// The till's WestInt (ePAS) terminal: connection settings, the operations the till starts and
    /// the terminal's events, raised by its TerminalConnector. The control panel works on the same
    /// connector.
    /// </summary>
    public class Terminal
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Terminal));

        /// <summary>
        /// Made with the Terminal and never replaced, so handlers attached through the events below
        /// and the control panel's binding stay valid across disconnects and reconnects.
        /// </summary>
        private readonly TerminalConnector connector = new TerminalConnector();
        private ControlPanelForm controlPanel;
        /// <summary>
        /// The last approved payment, kept until a successful reversal; only this payment can be
        /// reversed.
        /// </summary>
        private PaymentResponseEventArgs lastPayment;
        /// <summary>
        /// Set by Reconciliation so that EndReconciliation raises ReconciliationFormHidden for a
        /// reconciliation the till started, not for every error or disconnect.
        /// </summary>
        private bool reconciliationOngoing;

        public string Host { get; set; }
        public string Port { get; set; }
        public string PoiID { get; set; }
        public string TxnAddress { get; set; }
        public string ConfigAddress { get; set; }
        public string Language { get; set; }

        /// <summary>
        /// Subscribing here subscribes on the connector itself; Terminal keeps no list of handlers
        /// of its own.
        /// </summary>
        public event EventHandler<ConnectedEventArgs> Connected { add { connector.Connected += value; } remove { connector.Connected -= value; } }
        public event EventHandler<DisconnectedEventArgs> Disconnected { add { connector.Disconnected += value; } remove { connector.Disconnected -= value; } }
        public event EventHandler<LoggedInEventArgs> LoggedIn { add { connector.LoggedIn += value; } remove { connector.LoggedIn -= value; } }
        public event EventHandler<LoggedOutEventArgs> LoggedOut { add { connector.LoggedOut += value; } remove { connector.LoggedOut -= value; } }
        public event EventHandler<EventArgs> ExceptionOccured { add { connector.ExceptionOccured += value; } remove { connector.ExceptionOccured -= value; } }
        public event EventHandler<DisplayRequestEventArgs> DisplayUpdated { add { connector.DisplayUpdated += value; } remove { connector.DisplayUpdated -= value; } }
        public event EventHandler<PromptEventArgs> PromptNotificationRecieved { add { connector.PromptNotificationRecieved += value; } remove { connector.PromptNotificationRecieved -= value; } }
        public event EventHandler<EventRequestEventArgs> EventNotificationRecieved { add { connector.EventNotificationRecieved += value; } remove { connector.EventNotificationRecieved -= value; } }
        public event EventHandler<PrintRequestEventArgs> PrintRequestRecieved { add { connector.PrintRequestRecieved += value; } remove { connector.PrintRequestRecieved -= value; } }
        public event EventHandler<PaymentResponseEventArgs> PaymentResponseRecieved { add { connector.PaymentResponseRecieved += value; } remove { connector.PaymentResponseRecieved -= value; } }
        public event EventHandler<ReversalResponseEventArgs> ReversalResponseReceived { add { connector.ReversalResponseReceived += value; } remove { connector.ReversalResponseReceived -= value; } }
        public event EventHandler<ReconciliationEventArgs> ReconciliationResponseRecieved { add { connector.ReconciliationResponseRecieved += value; } remove { connector.ReconciliationResponseRecieved -= value; } }
        /// <summary>The reconciliation has ended (answered, or the link failed).</summary>
        public event EventHandler<EventArgs> ReconciliationFormHidden;
        /// <summary>The operator logs out from the control panel; the connection stays open.</summary>
        public event EventHandler<EventArgs> ManualLogout;

        public Terminal()
        {
            // A declined payment leaves the earlier approved one in place as the reversal target.
            connector.PaymentResponseRecieved += (s, e) => { if (e.Result == PaymentResultEnum.Success) lastPayment = e; };
            // After a successful reversal nothing remains to reverse, so a second
            // MalfunctionReversal only logs a warning.
            connector.ReversalResponseReceived += (s, e) => { if (e.Result == ReversalResultEnum.Success) lastPayment = null; };
            // An answer, an exception and a disconnect all end a reconciliation.
            connector.ReconciliationResponseRecieved += (s, e) => EndReconciliation();
            connector.ExceptionOccured += (s, e) => EndReconciliation();
            connector.Disconnected += (s, e) => EndReconciliation();
        }

        public void Connect()
        {
            if (connector.IsConnected)
                throw new AlreadyConnectedException();
            connector.PoiID = PoiID;
            // PoiID is copied on each connect, so a changed PoiID takes effect on the next
            // Connect; int.Parse throws on empty or non-numeric Port text, which from the control
            // panel ends in a message box.
            connector.Connect(Host, int.Parse(Port));
        }

        public void Disconnect()
        {
            connector.Disconnect();
        }

        public void Login()
        {
            connector.Login(TxnAddress, ConfigAddress, Language);
        }

        public void Logout()
        {
            connector.Logout();
        }

        /// <summary>
        /// A purchase, or with refund set a refund, of amount plus cash back.
        /// </summary>
        public void Transaction(string currency, decimal amount, decimal cashBack, bool refund)
        {
            connector.Payment(currency, amount, cashBack, refund);
        }

        /// <summary>
        /// Reverses the last approved payment after a till malfunction.
        /// </summary>
        public void MalfunctionReversal()
        {
            // Read once into a local so the null check and the reversal use the same payment.
            var payment = lastPayment;
            if (payment == null)
            {
                log.Warn("No approved payment to reverse.");
                return;
            }
            connector.Reversal(payment.TransactionID, payment.TimeStamp, ReversalReasonEnum.Malfunction);
        }

        public void Reconciliation()
        {
            // The flag is set before the request, so an answer or failure that arrives during the
            // call already ends the reconciliation.
            reconciliationOngoing = true;
            connector.Reconciliation(ReconciliationTypeEnum.SaleReconciliation);
        }

        /// <summary>
        /// The till's abort key: aborts the payment in progress.
        /// </summary>
        public void OnCancelPressed(object sender, EventArgs e)
        {
            // Without a connection there is nothing to abort, so the key does nothing.
            if (connector.IsConnected)
                connector.AbortPayment("Cancelled by the cashier");
        }

        public void ShowControlPanel()
        {
            // The panel is created and bound only once; later calls just show it again.
            if (controlPanel == null)
            {
                controlPanel = new ControlPanelForm();
                controlPanel.BindEvents(connector);
                // One panel per terminal: closing it only hides it, so it stays bound to the connector.
                controlPanel.FormClosing += (s, e) =>
                {
                    // Closing for any other reason, such as shutdown, is let through.
                    if (e.CloseReason != CloseReason.UserClosing) return;
                    e.Cancel = true;
                    controlPanel.Hide();
                };
                controlPanel.ConnectPressed += (s, e) => Run(Connect);
                controlPanel.DisconnectPressed += (s, e) => Run(Disconnect);
                controlPanel.LoginPressed += (s, e) => Run(Login);
                controlPanel.LogoutPressed += (s, e) =>
                {
                    // ManualLogout is raised before the logout request is sent, so listeners learn
                    // of it first.
                    if (ManualLogout != null) ManualLogout(this, EventArgs.Empty);
                    Run(Logout);
                };
                controlPanel.ReversalPressed += (s, e) => Run(MalfunctionReversal);
                controlPanel.ReconciliationPressed += (s, e) => Run(Reconciliation);
            }
            controlPanel.Show();
            controlPanel.BringToFront();
        }

        /// <summary>
        /// Exceptions from a panel button are logged and shown rather than thrown out of the click
        /// handler.
        /// </summary>
        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                log.Error("Control panel action failed", ex);
                MessageBox.Show(ex.Message, "Terminal", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void EndReconciliation()
        {
            // With no reconciliation in progress, exceptions and disconnects raise nothing, and
            // the flag makes sure each reconciliation raises the event at most once.
            if (!reconciliationOngoing)
                return;
            reconciliationOngoing = false;
            if (ReconciliationFormHidden != null)
                ReconciliationFormHidden(this, EventArgs.Empty);
        }
    }
}
