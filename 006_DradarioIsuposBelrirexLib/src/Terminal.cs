/*
 * Drives a payment terminal over Connect2T. Transaction, Refund, Reversal and Settle go through
 * Start, which connects if needed, records the operation in pending, can show the transaction
 * form, and sends the request. OnResponse later routes the terminal's answer by message type,
 * clears pending, writes the transaction log and raises the matching completed or failed event. A
 * lost connection or a forced cancel instead ends whatever is pending through
 * EndPendingWithoutAnswer. Every event goes through Raise, which logs a handler's exception rather
 * than letting it escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using global::Belrirex.Connect2T;
using Dradario.Isupos.Belrirex.Lib.DataMapper;
using Dradario.Isupos.Belrirex.Lib.DataModel;
using Dradario.Isupos.Belrirex.Lib.Extensions;
using log4net;
using MsgTypes = global::Belrirex.Connect2T.Transaction.Types;

namespace Dradario.Isupos.Belrirex.Lib
{
    /// <summary>
    /// The till's side of a Belrirex terminal speaking Connect2T. Each operation sends one request;
    /// the terminal's dialogs and its answer come back as events (raised on the connection's reader
    /// thread), which also drive the transaction form and the control panel.
    /// </summary>
    public class Terminal
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public event EventHandler<EventArgs> BeforeDisplayError;
        public event EventHandler<EventArgs> Connected;
        public event EventHandler<ErrorEventArgs> ConnectionFailed;
        public event EventHandler<EventArgs> ControlPanelHidden;
        public event EventHandler<EventArgs> ControlPanelShown;
        public event EventHandler<EventArgs> Disconnected;
        public event EventHandler<ErrorEventArgs> DisconnectionFailed;
        public event EventHandler<ErrorDisplayEventArgs> DisplayError;
        public event EventHandler<DisplayEventArgs> DisplayUpdated;
        public event EventHandler<EventArgs> ForcedCancel;
        public event EventHandler<TransactionEndedEventArgs> ReversalCompleted;
        public event EventHandler<TransactionEndedEventArgs> ReversalFailed;
        public event EventHandler<SettleCompletedEventArgs> SettleCompleted;
        public event EventHandler<ErrorEventArgs> SettleFailed;
        public event EventHandler<TransactionEndedEventArgs> TransactionCompleted;
        public event EventHandler<TransactionEndedEventArgs> TransactionFailed;
        /// <summary>A reversal or settlement ended without an answer from the terminal.</summary>
        public event EventHandler<EventArgs> VoidTransaction;
        public event EventHandler<EventArgs> TransactionFormHidden;
        public event EventHandler<EventArgs> TransactionFormShown;
        public event EventHandler<EventArgs> ErrorMessage;
        public event EventHandler<EventArgs> NetworkMessage;
        /// <summary>An approval arrived after the till stopped waiting (OngoingTransaction 0); the till reverses it.</summary>
        public event EventHandler<TransactionEndedEventArgs> TransactionAborted;
        public event EventHandler<EventArgs> UnsupportedProtocol;

        public ControlPanelForm controlPanel;
        private SimpleTransactionForm transactionForm;
        private Connection connection;
        /// <summary>The operation waiting for the terminal's answer, null when none.</summary>
        private TransactionTypeEnum? pending;

        public ClientInformation ClientInfo { get; set; }
        /// <summary>Mirrors the till's waiting state: 1 while it waits for the end of an operation.</summary>
        public int OngoingTransaction { get; set; }
        /// <summary>Internal reference of the last approved payment or refund; what Reversal reverses.</summary>
        public string LastInternalReference { get; private set; }

        public Terminal()
        {
            ClientInfo = new ClientInformation();

            controlPanel = new ControlPanelForm();
            controlPanel.BindEvents(this);
            // Closing the panel with its window's X only hides it, so it can be shown again.
            controlPanel.FormClosing += (s, e) => { if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing) { e.Cancel = true; controlPanel.Hide(); } };
            controlPanel.Shown += (s, e) => Raise(ControlPanelShown, e);
            controlPanel.Hidden += (s, e) => Raise(ControlPanelHidden, e);
            // Reconnect closes the current connection and opens a new one from the current
            // ClientInfo.
            controlPanel.Reconnect += (s, e) => { Disconnect(); Connect(); };
            controlPanel.RestartTerminal += (s, e) => Send(new RestartRequest());

            transactionForm = new SimpleTransactionForm();
            transactionForm.BindEvents(this);
            transactionForm.Shown += (s, e) => Raise(TransactionFormShown, e);
            transactionForm.Hidden += (s, e) => Raise(TransactionFormHidden, e);
            // Cancel only asks the terminal, and pending stays set until the terminal's answer
            // arrives.
            transactionForm.CancelPressed += (s, e) => Send(new CancelRequest());
            // A forced cancel does not wait for the terminal: the pending operation is failed
            // locally at once.
            transactionForm.ForceCancelPressed += (s, e) =>
            {
                Raise(ForcedCancel, EventArgs.Empty);
                EndPendingWithoutAnswer();
            };
            transactionForm.ErrorConfirmed += (s, e) => transactionForm.HideOnEvent();
            // Result 0 together with the chosen option answers the terminal's DialogRequest.
            transactionForm.OptionSelected += (s, e) => Send(new DialogResponse { Result = 0, DialogResult = e.SelectedOption });
        }

        public bool ConnectionStatus()
        {
            // connection is null until the first Connect.
            return connection != null && connection.IsOpen;
        }

        public void Connect()
        {
            try
            {
                // Serial uses the COM port and baud rate; every other connection type uses the IP
                // address and port.
                connection = ClientInfo.ConnectionType == TerminalConnectionType.Serial
                    ? new Connection(ClientInfo.ComPort, ClientInfo.BaudRate)
                    : new Connection(ClientInfo.IpAddress, ClientInfo.Port);
                connection.ResponseReceived += OnResponse;
                connection.Disconnected += OnConnectionLost;
                connection.UnsupportedProtocol += OnUnsupportedProtocol;
                connection.NetworkMessage += (s, e) => Raise(NetworkMessage, e);
                // If Open fails, ConnectionFailed is raised, and neither the logon nor Connected
                // follows.
                if (!connection.Open())
                {
                    Raise(ConnectionFailed, new ErrorEventArgs { Message = "Could not connect to the terminal" });
                    return;
                }
                // Connected is raised as soon as the logon is sent, not when the LogonResponse
                // arrives, which OnResponse ignores.
                connection.SendLoggedRequest(new LogonRequest { EnableDialog = ClientInfo.DialogOption, EnableExternalNetworking = ClientInfo.ExternalNetworking });
                Raise(Connected, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                log.Error("Connect", ex);
                // Any exception, including one from building the Connection, becomes
                // ConnectionFailed, so Connect itself never throws.
                Raise(ConnectionFailed, new ErrorEventArgs { Message = ex.Message });
            }
        }

        public void Disconnect()
        {
            try
            {
                if (connection != null)
                {
                    // Unhooking first means a Disconnected raised during Close cannot reach
                    // OnConnectionLost, which would fail the pending operation and raise
                    // Disconnected a second time.
                    connection.Disconnected -= OnConnectionLost;
                    connection.Close();
                }
                // Disconnected is raised even when no connection was ever made.
                Raise(Disconnected, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                log.Error("Disconnect", ex);
                Raise(DisconnectionFailed, new ErrorEventArgs { Message = ex.Message });
            }
        }

        /// <summary>
        /// Starts a purchase of the amount (in kronor).
        /// </summary>
        public void Transaction(decimal amount)
        {
            Start(TransactionTypeEnum.Sale, true, new AuthorizeRequest
            {
                BaseAmount = ToMinorUnits(amount),
                CurrencyCode = ClientInfo.CurrencyCode,
                EnableDialog = ClientInfo.DialogOption,
                EnableExternalNetworking = ClientInfo.ExternalNetworking
            });
        }

        public void Refund(decimal amount)
        {
            Start(TransactionTypeEnum.Refund, true, new RefundRequest
            {
                BaseAmount = ToMinorUnits(amount),
                CurrencyCode = ClientInfo.CurrencyCode,
                EnableDialog = ClientInfo.DialogOption,
                EnableExternalNetworking = ClientInfo.ExternalNetworking
            });
        }

        /// <summary>
        /// Reverses the last approved payment or refund (LastInternalReference).
        /// </summary>
        public void Reversal()
        {
            // This sends null when nothing has been approved yet or when the last approval was
            // already reversed.
            Start(TransactionTypeEnum.Reversal, true, new ReversalRequest
            {
                OriginalInternalReference = LastInternalReference,
                EnableDialog = ClientInfo.DialogOption,
                EnableExternalNetworking = ClientInfo.ExternalNetworking
            });
        }

        /// <summary>
        /// Closes the terminal's batch (end of day).
        /// </summary>
        public void Settle(bool showTransactionForm)
        {
            // A settlement may run without the transaction form, e.g. from an end-of-day job.
            Start(TransactionTypeEnum.Settle, showTransactionForm, new SettleRequest());
        }

        public void ShowControlPanel()
        {
            controlPanel.Show();
        }

        private static int ToMinorUnits(decimal amount)
        {
            // The amount is rounded half away from zero: 12.345m kr is 1234.5, which becomes 1235
            // öre. An amount whose öre value is outside the int range makes the cast throw
            // OverflowException.
            return (int)Math.Round(amount * 100, MidpointRounding.AwayFromZero);
        }

        private void Start(TransactionTypeEnum type, bool showForm, Transaction request)
        {
            // Connect reports failure by an event rather than by throwing, so the second check is
            // what stops Start and throws InvalidOperationException to the caller.
            if (!ConnectionStatus())
                Connect();
            if (!ConnectionStatus())
                throw new InvalidOperationException("The terminal is not connected");
            // Only one operation is tracked, and a new Start overwrites any earlier pending value.
            pending = type;
            if (showForm)
                transactionForm.Show();
            connection.SendLoggedRequest(request);
        }

        private void Send(Transaction request)
        {
            try
            {
                // When there is no connection the request is dropped silently, and a send error is
                // only logged; this suits the form and panel buttons, which have no caller to
                // tell.
                if (ConnectionStatus())
                    connection.SendLoggedRequest(request);
            }
            catch (Exception ex)
            {
                log.Error("Send " + request.Type, ex);
            }
        }

        private void OnResponse(object sender, Response r)
        {
            log.DebugFormat("Terminal message {0}", r.Type);
            switch (r.Type)
            {
                case MsgTypes.DialogRequest:
                    // A DialogRequest only updates the display; it neither ends nor changes the
                    // pending operation.
                    Raise(DisplayUpdated, Mapper.TransactionStatusUpdatedToEventArgs(r));
                    break;
                case MsgTypes.LogonResponse:
                    break;
                case MsgTypes.AuthorizeResponse:
                case MsgTypes.RefundResponse:
                case MsgTypes.ReversalResponse:
                    TransactionEnded(r);
                    break;
                case MsgTypes.SettleResponse:
                    // A settlement answer clears pending and is logged; only result 0 counts as
                    // success.
                    pending = null;
                    Log(r);
                    if (r.TransactionResult == (int)DataModel.TransactionResult.Ok)
                        Raise(SettleCompleted, Mapper.SettleToEventArgs(r));
                    else
                        Raise(SettleFailed, new ErrorEventArgs { Message = r.DialogText ?? "" });
                    break;
                default:
                    // Unknown message types leave pending untouched.
                    log.WarnFormat("Unexpected terminal message {0}", r.Type);
                    Raise(ErrorMessage, EventArgs.Empty);
                    break;
            }
        }

        private void TransactionEnded(Response r)
        {
            // pending is cleared first, so a later connection loss does not fail this operation a
            // second time.
            pending = null;
            Log(r);
            TransactionEndedEventArgs e = Mapper.TransactionToEventArgs(r);
            // Only result 0 counts as success; Denied (1) and Aborted (2) both fail.
            e.TransactionSuccessful = r.TransactionResult == (int)DataModel.TransactionResult.Ok;
            bool reversal = r.Type == MsgTypes.ReversalResponse;

            if (!e.TransactionSuccessful)
            {
                // Splits the terminal's text at CRLF or LF, so "Nekad\r\nKort spärrat" gives two
                // lines; a null text gives one empty line.
                var lines = (r.DialogText ?? "").Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
                // The order of events is BeforeDisplayError, then DisplayError, then the failed
                // event.
                Raise(BeforeDisplayError, EventArgs.Empty);
                Raise(DisplayError, new ErrorDisplayEventArgs { Lines = lines, ErrorDetails = "Result " + r.TransactionResult });
                Raise(reversal ? ReversalFailed : TransactionFailed, e);
                return;
            }
            if (reversal)
            {
                // An approved reversal clears the reference, so a second Reversal sends null
                // rather than reversing the same payment twice.
                LastInternalReference = null;
                Raise(ReversalCompleted, e);
                return;
            }
            // Each approved payment or refund replaces the reference before any event is raised.
            LastInternalReference = r.InternalReference;
            // The till gave up waiting for this answer, so the approval must not stand.
            Raise(OngoingTransaction == 0 ? TransactionAborted : TransactionCompleted, e);
        }

        private static void Log(Response r)
        {
            bool ok = r.TransactionResult == (int)DataModel.TransactionResult.Ok;
            // EchoData identifies the log entry. Result 0 marks it Completed and anything else
            // Aborted, and the numeric result is stored as text.
            TransactionLog.Instance.SetResult(r.EchoData,
                ok ? TransactionLogEntry.TransactionLogStatus.Completed : TransactionLogEntry.TransactionLogStatus.Aborted,
                Convert.ToString(r.TransactionResult));
        }

        private void OnConnectionLost(object sender, EventArgs e)
        {
            log.Warn("Connection to the terminal lost");
            // The pending operation is failed before Disconnected is raised.
            EndPendingWithoutAnswer();
            Raise(Disconnected, EventArgs.Empty);
        }

        /// <summary>
        /// Ends the waiting operation as failed when no answer will come.
        /// </summary>
        private void EndPendingWithoutAnswer()
        {
            // The value is read and cleared before any event is raised. A second call, for example
            // a forced cancel followed by a connection loss, therefore finds null and raises
            // nothing.
            TransactionTypeEnum? type = pending;
            pending = null;
            if (type == null)
                return;
            // The result is Aborted (2) because the terminal gave no answer.
            var failed = new TransactionEndedEventArgs { TransactionResult = (int)DataModel.TransactionResult.Aborted };
            switch (type)
            {
                case TransactionTypeEnum.Reversal:
                    // Reversals and settlements also raise VoidTransaction; payments and refunds
                    // do not.
                    Raise(VoidTransaction, EventArgs.Empty);
                    Raise(ReversalFailed, failed);
                    break;
                case TransactionTypeEnum.Settle:
                    Raise(VoidTransaction, EventArgs.Empty);
                    Raise(SettleFailed, new ErrorEventArgs { Message = "No answer from the terminal" });
                    break;
                default:
                    // Sale, Refund and any other type end here with TransactionFailed.
                    Raise(TransactionFailed, failed);
                    break;
            }
        }

        private void OnUnsupportedProtocol(object sender, EventArgs e)
        {
            // An unsupported protocol clears pending without raising any failed event for it.
            pending = null;
            Raise(UnsupportedProtocol, e);
        }

        /// <summary>
        /// A handler that throws is logged, so the reader thread keeps going.
        /// </summary>
        private void Raise<T>(EventHandler<T> handler, T args)
        {
            // A null handler means the event has no subscribers.
            if (handler == null)
                return;
            try
            {
                handler(this, args);
            }
            catch (Exception ex)
            {
                log.Error("Terminal event handler", ex);
            }
        }
    }
}
