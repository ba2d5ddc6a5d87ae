/*
 * Drives card payments through a PayClient. Connect creates the client; Transaction, Refund and
 * Reversal all lead to Start, which shows the waiting window and gives the client two callbacks.
 * Status updates and the final result are moved to the UI thread through the transaction form, and
 * Ended sorts the outcome into the public events. Several fields tie the calls together: client
 * must be set by Connect first, runningTransaction lets Cancel abort, pendingRefund holds a refund
 * until its PIN is checked, and lastApproved with lastLegalEntity feed Reversal.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Dradario.Isupos.PayworksLib.DataMapper;
using Dradario.Isupos.PayworksLib.DataModel;
using log4net;
using Payworks.PayClient;
using PWErrors = Payworks.PayClient.Errors;
using PWTransactions = Payworks.PayClient.Transactions;

namespace Dradario.Isupos.PayworksLib
{
    /// <summary>
    /// The till's Payworks card reader, reached through the local PayServer with the PayClient SDK.
    /// Build it on the till's UI thread: its waiting window and control panel live there, and every
    /// event is raised there, the window hidden before the result event of a transaction.
    /// </summary>
    public class Terminal
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Static, so SetCurrency changes the currency for every Terminal instance, not just one.
        /// </summary>
        private static string currencyCode = "SEK";

        private PayClient client;
        private string cardReaderId;
        /// <summary>
        /// Holds the identifier from the latest status update and is null between transactions. A
        /// Cancel pressed before the first status update therefore aborts nothing.
        /// </summary>
        private string runningTransaction;
        /// <summary>
        /// Holds the last approved charge or refund. An approved reversal sets it to null, so
        /// Reversal pressed twice for the same charge raises VoidTransaction the second time.
        /// </summary>
        private PWTransactions.Transaction lastApproved;
        private readonly TransactionForm transactionForm;
        private readonly ControlPanelForm controlPanel;

        public ClientInformation ClientInfo { get; set; }

        public event EventHandler<EventArgs> Connected;
        public event EventHandler<ErrorEventArgs> ConnectionFailed;
        public event EventHandler<EventArgs> Disconnected;
        public event EventHandler<ErrorEventArgs> DisconnectionFailed;

        public event EventHandler<TransactionEndedEventArgs> TransactionCompleted;
        public event EventHandler<TransactionEndedEventArgs> TransactionFailed;
        public event EventHandler<TransactionEndedEventArgs> ReversalCompleted;
        public event EventHandler<TransactionEndedEventArgs> ReversalFailed;

        public event EventHandler<EventArgs> TransactionFormShown;
        public event EventHandler<EventArgs> TransactionFormHidden;
        public event EventHandler<EventArgs> ControlPanelShown;
        public event EventHandler<EventArgs> ControlPanelHidden;

        /// <summary>The request ended before it reached the card reader; nothing was charged.</summary>
        public event EventHandler<EventArgs> VoidTransaction;
        /// <summary>The request was broken off by an error; nothing is known to be charged.</summary>
        public event EventHandler<EventArgs> ForcedCancel;
        public event EventHandler<ErrorDisplayEventArgs> DisplayError;
        public event EventHandler<EventArgs> InvalidRefundPin;

        /// <summary>Currency of every later transaction, e.g. "SEK".</summary>
        public static void SetCurrency(string currency)
        {
            currencyCode = currency;
        }

        public Terminal()
        {
            transactionForm = new TransactionForm();
            transactionForm.Shown += (s, e) => TransactionFormShown?.Invoke(this, new EventArgs());
            transactionForm.Hidden += (s, e) => TransactionFormHidden?.Invoke(this, new EventArgs());
            transactionForm.CancelPressed += transactionForm_CancelPressed;
            transactionForm.RefundPinEntered += transactionForm_RefundPinEntered;

            controlPanel = new ControlPanelForm();
            controlPanel.Shown += (s, e) => ControlPanelShown?.Invoke(this, new EventArgs());
            controlPanel.Hidden += (s, e) => ControlPanelHidden?.Invoke(this, new EventArgs());
            // Reuses the reader id of the last Connect. Before any Connect it is null, and Connect
            // then falls back to ClientInfo.
            controlPanel.ReconnectPressed += (s, e) => Connect(cardReaderId);
            controlPanel.ReversalPressed += (s, e) => Reversal();
        }

        /// <summary>
        /// An empty cardReaderId takes the reader from ClientInfo.
        /// </summary>
        public void Connect(string cardReaderId)
        {
            // ClientInfo must be set before the first Connect, since it supplies the host, port
            // and environment.
            this.cardReaderId = string.IsNullOrEmpty(cardReaderId) ? ClientInfo.CardReaderId : cardReaderId;
            client = new PayClient(ClientInfo.ServerHost, ClientInfo.ServerPort, Mapper.PayClientEvironment(ClientInfo.Environment));

            var error = client.Connect(this.cardReaderId);
            if (error != null)
            {
                log.Error("Payworks connect failed: " + error.DeveloperMessage);
                // Leaving client null makes any later Start report that no reader is connected.
                client = null;
                ConnectionFailed?.Invoke(this, Mapper.PayClientErrorToErrorEventArgs(error));
                return;
            }
            Connected?.Invoke(this, new EventArgs());
        }

        public void Disconnect()
        {
            if (client == null)
            {
                DisconnectionFailed?.Invoke(this, new ErrorEventArgs { Message = "Not connected" });
                return;
            }
            // Only drops the reference; no call is made on the PayClient.
            client = null;
            Disconnected?.Invoke(this, new EventArgs());
        }

        public void Transaction(decimal amount, string subject, string legalEntity)
        {
            Start(PWTransactions.TransactionType.Charge, amount, subject, legalEntity, false);
        }

        /// <summary>
        /// The cashier first types the refund PIN in the waiting window; a wrong PIN ends the
        /// refund with InvalidRefundPin.
        /// </summary>
        public void Refund(decimal amount, string subject, string legalEntity)
        {
            // The captured arguments wait here; nothing reaches the reader until the PIN matches.
            // A second Refund before the PIN is entered replaces the first.
            pendingRefund = () => Start(PWTransactions.TransactionType.Refund, amount, subject, legalEntity, false);
            transactionForm.AskRefundPin();
        }

        /// <summary>
        /// Pays back the last approved payment in full; with none, raises VoidTransaction.
        /// </summary>
        public void Reversal()
        {
            var last = lastApproved;
            if (last == null || last.Type != PWTransactions.TransactionType.Charge)
            {
                VoidTransaction?.Invoke(this, new EventArgs());
                return;
            }
            // Pays back the full amount of the last charge. It passes that charge's legal entity,
            // so Start picks the same merchant account it was paid into.
            Start(PWTransactions.TransactionType.Refund, last.Amount, last.Subject, lastLegalEntity, true);
        }

        public void ShowControlPanel()
        {
            controlPanel.Show();
            controlPanel.BringToFront();
        }

        private Action pendingRefund;
        private string lastLegalEntity;

        private void transactionForm_RefundPinEntered(object sender, string pin)
        {
            // Clearing pendingRefund before the check means a second PIN entry cannot start the
            // refund twice. With no RefundPin set, only an empty entry passes.
            var refund = pendingRefund;
            pendingRefund = null;
            if (pin != (ClientInfo.RefundPin ?? ""))
            {
                // The window is hidden here because no transaction was started; otherwise the end
                // callback hides it.
                transactionForm.Hide();
                InvalidRefundPin?.Invoke(this, new EventArgs());
                return;
            }
            refund?.Invoke();
        }

        private void transactionForm_CancelPressed(object sender, EventArgs e)
        {
            // A Cancel pressed while the PIN is asked ends the refund before it starts.
            if (pendingRefund != null)
            {
                pendingRefund = null;
                transactionForm.Hide();
                VoidTransaction?.Invoke(this, new EventArgs());
                return;
            }
            // A Cancel pressed during a running transaction asks the server to abort it. A failed
            // abort is only shown through DisplayError; the window is left as it is.
            if (client != null && runningTransaction != null)
            {
                var error = client.AbortTransaction(runningTransaction);
                if (error != null)
                {
                    DisplayError?.Invoke(this, Mapper.TransactionErrorToEventArgs(error));
                }
            }
        }

        private void Start(PWTransactions.TransactionType type, decimal amount, string subject, string legalEntity, bool reversal)
        {
            // The waiting window is never shown in this case, so nothing needs hiding.
            if (client == null)
            {
                DisplayError?.Invoke(this, Mapper.TransactionErrorToEventArgs(new PWErrors.Error { Type = "NotConnected", Message = "Ingen anslutning till kortläsaren" }));
                ForcedCancel?.Invoke(this, new EventArgs());
                return;
            }

            // A legal entity with its own Payworks account pays into that account.
            string merchantId = ClientInfo.MerchantId, merchantKey = ClientInfo.MerchantKey;
            SubMerchant sub;
            if (legalEntity != null && ClientInfo.SubMerchants != null && ClientInfo.SubMerchants.TryGetValue(legalEntity, out sub))
            {
                merchantId = sub.MerchantId;
                merchantKey = sub.MerchantKey;
            }

            // Tipping is offered only on charges, never on refunds or reversals.
            var parameters = new PWTransactions.TransactionParameters
            {
                Type = type,
                Amount = amount,
                Currency = currencyCode,
                Subject = subject,
                MerchantId = merchantId,
                MerchantKey = merchantKey,
                CardReaderId = cardReaderId,
                Tipping = ClientInfo.EnableTipping && type == PWTransactions.TransactionType.Charge
            };

            // The window is shown before the transaction starts, so the first status update finds
            // it open.
            transactionForm.ShowWaiting();
            client.StartTransaction(parameters,
                (transaction, lines, state) => transactionForm.OnUiThread(() =>
                {
                    // The PayClient callbacks may come on another thread; OnUiThread makes these
                    // fields change, and the events fire, only on the UI thread.
                    runningTransaction = transaction.Identifier;
                    transactionForm.ShowStatus(Mapper.TransactionStatusUpdatedToEventArgs(lines, state));
                }),
                (transaction, error) => transactionForm.OnUiThread(() =>
                {
                    // Cleared before Ended, so a Cancel pressed after the end does not try to
                    // abort a finished transaction.
                    runningTransaction = null;
                    transactionForm.Hide();
                    Ended(transaction, error, legalEntity, reversal);
                }));
        }

        private void Ended(PWTransactions.Transaction transaction, PWErrors.Error error, string legalEntity, bool reversal)
        {
            // A result with no transaction or without both receipts counts as broken off, even
            // when error is null. In that case a generic Unknown error is shown in its place.
            if (transaction == null || transaction.CustomerReceipt == null || transaction.MerchantReceipt == null)
            {
                log.Error("Payworks transaction broken off: " + (error == null ? "" : error.DeveloperMessage));
                DisplayError?.Invoke(this, Mapper.TransactionErrorToEventArgs(error ?? new PWErrors.Error { Type = "Unknown", Message = "Okänt fel" }));
                ForcedCancel?.Invoke(this, new EventArgs());
                return;
            }

            var args = Mapper.TransactionToEventArgs(transaction);
            bool approved = transaction.State == PWTransactions.TransactionState.Approved;
            if (approved)
            {
                // An approved charge or refund becomes the one that Reversal pays back. The legal
                // entity is stored alongside it so the reversal goes to the same merchant account.
                lastApproved = reversal ? null : transaction;
                lastLegalEntity = legalEntity;
            }
            else if (error != null)
            {
                DisplayError?.Invoke(this, Mapper.TransactionErrorToEventArgs(error));
            }

            // Example: an approved reversal raises ReversalCompleted, and a declined charge raises
            // DisplayError, when an error came, and then TransactionFailed. A refund made through
            // Refund is not a reversal, so it uses the Transaction events.
            if (reversal)
            {
                (approved ? ReversalCompleted : ReversalFailed)?.Invoke(this, args);
            }
            else
            {
                (approved ? TransactionCompleted : TransactionFailed)?.Invoke(this, args);
            }
        }
    }
}
