/*
 * Mirrors a terminal connector's state and messages for an operator, and turns the form's buttons
 * into events that the host handles. BindEvents attaches handlers to a TerminalConnector. Handlers
 * that touch controls check InvokeRequired and marshal onto the UI thread, because connector
 * events may arrive on another thread. Every status change goes through SetStatusBar, which
 * remembers the last lasting status in lastOpStatus so that short-lived states can be undone
 * afterwards. Payment, reversal, reconciliation and other notifications are inserted at the front
 * of in-memory lists, then trimmed and redrawn newest first. UnbindEventsAndTerminate removes the
 * same handlers and closes the form.
 */
using Dradario.Bribera.BelnoBexLib.DataModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Dradario.Bribera.BelnoBexLib
{
    public partial class ControlPanelForm : Form
    {
        /// <summary>
        /// Cap on the entries kept in each log list. Trimming happens only when a list is redrawn,
        /// and it keeps the first 100 entries, which are the newest because inserts go to index 0.
        /// </summary>
        private const int MAX_LOG_SIZE = 100;

        /// <summary>
        /// Event log lines, newest first, filled only from notifications whose EventToNotify is
        /// "EventLog" and shown in eventLogTextBox.
        /// </summary>
        private List<string> eventlog;
        /// <summary>
        /// Formatted payment, reversal, reconciliation and other notification lines, newest first,
        /// shown in notificationTextBox.
        /// </summary>
        private List<string> notificationlog;

        /// <summary>
        /// These are raised only by the matching button click handlers, with this form as sender.
        /// The form never calls the terminal itself, so a click does nothing unless the host
        /// subscribes.
        /// </summary>
        public event EventHandler<EventArgs> LoginPressed;
        public event EventHandler<EventArgs> LogoutPressed;
        public event EventHandler<EventArgs> ConnectPressed;
        public event EventHandler<EventArgs> DisconnectPressed;
        public event EventHandler<EventArgs> ReversalPressed;
        public event EventHandler<EventArgs> ReconciliationPressed;

        public ControlPanelForm()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because it writes to statusPanel and
            // statusLabel. It replaces the designer's red bar with the orange Disconnected look
            // and sets lastOpStatus, so an early OnDataSent has a defined status to restore.
            SetStatusBar(OperationalStatus.Disconnected);
            this.eventlog = new List<string>();
            this.notificationlog = new List<string>();
        }

        /// <summary>
        /// Adds one handler per connector event. Each call adds another set, so binding the same
        /// connector twice makes every event update the form twice. Pair each call with
        /// UnbindEventsAndTerminate on the same connector.
        /// </summary>
        public void BindEvents(TerminalConnector con)
        {
            con.Connected += OnConnected;
            con.Disconnected += OnDisconnected;
            con.LoggedIn += OnLoggedIn;
            con.LoggedOut += con_LoggedOut;
            con.ExceptionOccured += OnExceptionOccured;
            con.DisplayUpdated += OnDisplayUpdated;
            con.EventNotificationRecieved += OnEventNotificationRecieved;
            con.PaymentResponseRecieved += OnPaymentResponseRecieved;
            con.PrintRequestRecieved += OnPrintRequestRecieved;
            con.PromptNotificationRecieved += OnPromptNotificationRecieved;
            con.ReconciliationResponseRecieved += OnReconciliationResponseRecieved;
            con.ReversalResponseReceived += OnReversalResponseReceived;
            con.DataSent += OnDataSent;
            con.StartSendingData += OnStartSendingData;
        }
        /// <summary>
        /// Holds the last status that SetStatusBar applied other than Busy or SendingData. Those
        /// two leave it unchanged so they can be reverted. For example, LoggedIn, then SendingData,
        /// then DataSent shows "Inloggad" again.
        /// </summary>
        private OperationalStatus lastOpStatus;
        private void OnStartSendingData(object sender, EventArgs e)
        {
            // Invoke runs the update on the UI thread and blocks the raising thread until it
            // finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(OperationalStatus.SendingData);
                }));
            }
            else
            {
                SetStatusBar(OperationalStatus.SendingData);
            }
        }

        private void OnDataSent(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(this.lastOpStatus);
                }));
            }
            else
            {
                SetStatusBar(this.lastOpStatus);
            }
        }

        /// <summary>
        /// Logs the reversal and disables the reversal button. The button becomes usable again only
        /// when OnPaymentResponseRecieved enables it after the next payment.
        /// </summary>
        private void OnReversalResponseReceived(object sender, ReversalResponseEventArgs e)
        {
            // The "s" format writes a sortable timestamp, yyyy-MM-ddTHH:mm:ss, so entries from all
            // sources share one layout.
            var eventToLog = String.Format("[{0:s}] Reversal: {1} {2}", e.TimeStamp, e.Result, e.AdditionalResponse);
            this.notificationlog.Insert(0, eventToLog);
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    UpdateNotificationLog();
                    this.reversalButton.Enabled = false;
                }));
            }
            else
            {
                UpdateNotificationLog();
                this.reversalButton.Enabled = false;
            }
        }

        private void OnReconciliationResponseRecieved(object sender, ReconciliationEventArgs e)
        {
            // Unlike the payment and reversal lines, the timestamp here is the local time of
            // handling, not a value carried by the event arguments.
            var eventToLog = String.Format("[{0:s}] Reconciliation: {1} {2}", DateTime.Now, e.Result, e.AdditionalResponse);
            this.notificationlog.Insert(0, eventToLog);
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    UpdateNotificationLog();
                }));
            }
            else
            {
                UpdateNotificationLog();
            }
        }

        private void OnPromptNotificationRecieved(object sender, PromptEventArgs e)
        {

        }

        private void OnPrintRequestRecieved(object sender, PrintRequestEventArgs e)
        {

        }

        /// <summary>
        /// Logs the payment and enables the reversal button, which is the only place in this form
        /// that turns it on.
        /// </summary>
        private void OnPaymentResponseRecieved(object sender, PaymentResponseEventArgs e)
        {
            var eventToLog = String.Format("[{0:s}] Payment: {1} {2}", e.TimeStamp, e.Result, e.AdditionalResponse);
            this.notificationlog.Insert(0, eventToLog);
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    UpdateNotificationLog();
                    this.reversalButton.Enabled = true;
                }));
            }
            else
            {
                UpdateNotificationLog();
                this.reversalButton.Enabled = true;
            }
        }

        /// <summary>
        /// Detaches exactly the handlers BindEvents attached, before closing, so later connector
        /// events no longer reach a closed form. Close is marshalled like the other UI work because
        /// this may be called from a non-UI thread.
        /// </summary>
        public void UnbindEventsAndTerminate(TerminalConnector con)
        {
            con.Connected -= OnConnected;
            con.Disconnected -= OnDisconnected;
            con.LoggedIn -= OnLoggedIn;
            con.LoggedOut -= con_LoggedOut;
            con.ExceptionOccured -= OnExceptionOccured;
            con.DisplayUpdated -= OnDisplayUpdated;
            con.EventNotificationRecieved -= OnEventNotificationRecieved;
            con.PaymentResponseRecieved -= OnPaymentResponseRecieved;
            con.PrintRequestRecieved -= OnPrintRequestRecieved;
            con.PromptNotificationRecieved -= OnPromptNotificationRecieved;
            con.ReconciliationResponseRecieved -= OnReconciliationResponseRecieved;
            con.ReversalResponseReceived -= OnReversalResponseReceived;
            con.DataSent -= OnDataSent;
            con.StartSendingData -= OnStartSendingData;
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    Close();
                }));
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// Closes the form without detaching any connector handlers; only UnbindEventsAndTerminate
        /// does both.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Maps a status to a bar colour and text. Error, Disconnected, Connected, LoggedIn and
        /// Ready also store the status in lastOpStatus. Busy and SendingData do not, so they act as
        /// temporary overlays. A value with no case leaves the bar unchanged.
        /// </summary>
        private void SetStatusBar(OperationalStatus status)
        {
            switch (status)
            {
                case OperationalStatus.Error:
                    this.statusPanel.BackColor = Color.Red;
                    this.statusLabel.Text = "Status: Kommunikationsfel";
                    this.lastOpStatus = status;
                    break;
                case OperationalStatus.Disconnected:
                    this.statusPanel.BackColor = Color.Orange;
                    this.statusLabel.Text = "Status: Frånkopplad";
                    this.lastOpStatus = status;
                    break;
                case OperationalStatus.Connected:
                    this.statusPanel.BackColor = Color.Yellow;
                    this.statusLabel.Text = "Status: Ansluten men ej inloggad";
                    this.lastOpStatus = status;
                    break;
                case OperationalStatus.LoggedIn:
                    this.statusPanel.BackColor = Color.Green;
                    this.statusLabel.Text = "Status: Inloggad";
                    this.lastOpStatus = status;
                    break;
                case OperationalStatus.Ready:
                    this.statusPanel.BackColor = Color.Green;
                    this.statusLabel.Text = "Status: Redo";
                    this.lastOpStatus = status;
                    break;
                case OperationalStatus.Busy:
                    this.statusPanel.BackColor = Color.LightGoldenrodYellow;
                    this.statusLabel.Text = "Status: Upptagen";
                    break;
                case OperationalStatus.SendingData:
                    this.statusPanel.BackColor = Color.LightBlue;
                    this.statusLabel.Text = "Status: Skickar data till terminalen";
                    break;
            }
        }

        private void OnEventNotificationRecieved(object sender, EventRequestEventArgs e)
        {
            // Maintenance start shows Busy, and maintenance end restores lastOpStatus. The
            // following "EventLog" test is a separate if, so maintenance events also fall into the
            // else branch and are written to the notification log.
            if (e.EventToNotify == "BeginMaintenance")
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        SetStatusBar(OperationalStatus.Busy);
                    }));
                }
                else
                {
                    SetStatusBar(OperationalStatus.Busy);
                }
            }
            else if (e.EventToNotify == "EndMaintenance")
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        SetStatusBar(this.lastOpStatus);
                    }));
                }
                else
                {
                    SetStatusBar(this.lastOpStatus);
                }
            }

            if (e.EventToNotify == "EventLog")
            {
                // Splits on CRLF or LF and drops empty lines. For example, "A\r\nB\r\n" yields A
                // and B. Inserting each at index 0 puts B above A, so a batch appears with its
                // last line on top.
                var events = e.EventDetails.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Where(s => s != "");
                foreach (var ev in events)
                    this.eventlog.Insert(0, ev);

                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        UpdateEventLog();
                    }));
                }
                else
                {
                    UpdateEventLog();
                }
            }
            else
            {
                var eventToLog = String.Format("[{0:s}] {1}: {2}", e.Timestamp, e.EventToNotify, e.EventDetails);
                this.notificationlog.Insert(0, eventToLog);
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() =>
                    {
                        UpdateNotificationLog();
                    }));
                }
                else
                {
                    UpdateNotificationLog();
                }
            }
        }

        /// <summary>
        /// Trims to the newest MAX_LOG_SIZE entries and rewrites the whole text box. For example,
        /// 101 entries drop the one at index 100, which is the oldest.
        /// </summary>
        private void UpdateEventLog()
        {
            if (this.eventlog.Count > MAX_LOG_SIZE)
            {
                this.eventlog = this.eventlog.Take(MAX_LOG_SIZE).ToList();
            }
            eventLogTextBox.Text = string.Join(Environment.NewLine, this.eventlog.ToArray());
        }

        private void UpdateNotificationLog()
        {
            if (this.notificationlog.Count > MAX_LOG_SIZE)
            {
                this.notificationlog = this.notificationlog.Take(MAX_LOG_SIZE).ToList();
            }
            notificationTextBox.Text = string.Join(Environment.NewLine, this.notificationlog.ToArray());
        }


        /// <summary>
        /// Builds one line per row, each ending with a newline, and replaces the whole terminal
        /// text. This handler checks InvokeRequired on terminalDisplay instead of on the form.
        /// </summary>
        private void OnDisplayUpdated(object sender, DisplayRequestEventArgs e)
        {
            var sb = new StringBuilder();
            foreach (var row in e.Rows)
            {
                sb.AppendFormat("{0}{1}", row, Environment.NewLine);
            }
            if (terminalDisplay.InvokeRequired)
            {
                terminalDisplay.Invoke(new MethodInvoker(() =>
                {
                    terminalDisplay.Text = sb.ToString();
                }));
            }
            else
            {
                terminalDisplay.Text = sb.ToString();
            }
        }

        /// <summary>
        /// Any connector exception sets the Error status. Because Error is stored in lastOpStatus,
        /// a later DataSent or EndMaintenance shows the error again.
        /// </summary>
        private void OnExceptionOccured(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(OperationalStatus.Error);
                }));
            }
            else
            {
                SetStatusBar(OperationalStatus.Error);
            }
        }

        /// <summary>
        /// Logging out goes back to Connected, the same state OnConnected sets, since the
        /// connection itself remains.
        /// </summary>
        private void con_LoggedOut(object sender, LoggedOutEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(OperationalStatus.Connected);
                }));
            }
            else
            {
                SetStatusBar(OperationalStatus.Connected);
            }
        }

        private void OnLoggedIn(object sender, LoggedInEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(OperationalStatus.LoggedIn);
                }));
            }
            else
            {
                SetStatusBar(OperationalStatus.LoggedIn);
            }
        }

        private void OnDisconnected(object sender, DisconnectedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(OperationalStatus.Disconnected);
                }));
            }
            else
            {
                SetStatusBar(OperationalStatus.Disconnected);
            }
        }

        private void OnConnected(object sender, ConnectedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    SetStatusBar(OperationalStatus.Connected);
                }));
            }
            else
            {
                SetStatusBar(OperationalStatus.Connected);
            }
        }

        private void connectButton_Click(object sender, EventArgs e)
        {
            // The null check is there because the event field is null when nothing has subscribed,
            // and raising it then would throw NullReferenceException.
            if (ConnectPressed != null)
            {
                ConnectPressed(this, new EventArgs());
            }
        }

        private void disconnectButton_Click(object sender, EventArgs e)
        {
            if (DisconnectPressed != null)
            {
                DisconnectPressed(this, new EventArgs());
            }
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            if (LoginPressed != null)
            {
                LoginPressed(this, new EventArgs());
            }
        }

        private void logoutButton_Click(object sender, EventArgs e)
        {
            if (LogoutPressed != null)
            {
                LogoutPressed(this, new EventArgs());
            }
        }

        /// <summary>
        /// This is only clickable while reversalButton is enabled, that is, after a payment
        /// response and before the next reversal response.
        /// </summary>
        private void reversalButton_Click(object sender, EventArgs e)
        {
            if (ReversalPressed != null)
            {
                ReversalPressed(this, new EventArgs());
            }
        }

        private void reconciliationButton_Click(object sender, EventArgs e)
        {
            if (ReconciliationPressed != null)
            {
                ReconciliationPressed(this, new EventArgs());
            }
        }
    }
}
