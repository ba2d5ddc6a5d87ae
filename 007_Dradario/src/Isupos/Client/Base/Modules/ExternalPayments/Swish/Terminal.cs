/*
 * Runs one Swish payment, refund or malfunction reversal per Terminal at a time. Transaction or
 * MalfunctionReversal locks the cashier and starts a background worker. The worker creates a
 * Connector and polls PaymentResult every 500 ms until a final status arrives. Meanwhile the
 * calling thread either shows a modal ProgressDialog or joins the worker. The Connector reports
 * back through the two callbacks bound into Settings: OnTransactionStarted stores the start
 * result, updates the dialog and may open a QR dialog on its own thread, and
 * OnPaymentStatusUpdated stores each status, sets the dialog text and closes the QR dialog. The
 * three result properties are shared across these threads under one lock, and the last status is
 * kept statically so MalfunctionReversal can undo a Paid one.
 */
using log4net;
using Newtonsoft.Json;
using System.Reflection;
using System.Windows.Forms;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish
{
    using Extensions;
    using Exceptions;
    using System.Threading;
    using Data.Receipt;
    using SwishClientSettings = Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish.Settings;

    public class Terminal
    {
        /// <summary>
        /// Picks the status texts shown by the callbacks; on the receipt, Payment maps to Payment
        /// and any other value to Refund.
        /// </summary>
        protected enum TransactionType {
            Payment,
            Refund,
            Reversal
        }
        public enum WorkingStateEnum
        {
            Idle,
            OngoingQrTransaction,
            OngoingPhoneNumberTransaction,
            OngoingRefund
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static WorkingStateEnum ExpectedWorkingState { get; set; }
        /// <summary>
        /// Background thread driving the current transaction; while it is non-null, Transaction and
        /// MalfunctionReversal throw SwishOngoingTransactionException.
        /// </summary>
        private Thread worker;
        /// <summary>
        /// Latest status from the Connector, written by OnPaymentStatusUpdated or by
        /// OnTransactionStarted on a failed start; the worker polls it to know when to stop.
        /// </summary>
        private ISwishStatusResult _paymentResult = null;
        /// <summary>
        /// Start result from the Connector; the QR cancel path passes this field to StartCancel.
        /// </summary>
        private ISwishTransactionResult _transactionResult = null;
        /// <summary>
        /// Separate QR window shown on its own thread; OnPaymentStatusUpdated disposes it and sets
        /// it to null once a final status arrives.
        /// </summary>
        private QRCodeDialog qrCodeDialog;
        /// <summary>
        /// Created by the caller's using block; callbacks on other threads reach it through
        /// null-conditional calls, so they do nothing when no dialog was created.
        /// </summary>
        private ProgressDialog progressDialog;
        private TransactionType transType;
        /// <summary>
        /// The user's reason for leaving the flow, set by dialog buttons or the QR dialog;
        /// Transaction returns it when the result is not Paid.
        /// </summary>
        private CancelationReason _cancelationReason = CancelationReason.None;

        /// <summary>
        /// Written from UI and dialog threads and read on the caller thread, so every access goes
        /// through the lock.
        /// </summary>
        public CancelationReason CancelationReason
        {
            get
            {
                CancelationReason res;
                lock (DavyJonesLocker)
                {
                    res = _cancelationReason;
                }
                return res;
            }
            set
            {
                lock (DavyJonesLocker)
                {
                    _cancelationReason = value;
                }
            }
        }

        /// <summary>
        /// Read repeatedly by the worker's poll loop while Connector callbacks write it from
        /// another thread.
        /// </summary>
        public ISwishStatusResult PaymentResult
        {
            get
            {
                ISwishStatusResult res;
                lock (DavyJonesLocker)
                {
                    res = _paymentResult;
                }
                return res;
            }
            set
            {
                lock (DavyJonesLocker)
                {
                    _paymentResult = value;
                }
            }
        }

        public ISwishTransactionResult TransactionResult
        {
            get
            {
                ISwishTransactionResult res = null;
                lock (DavyJonesLocker)
                {
                    res = _transactionResult;
                }
                return res;
            }
            set
            {
                lock (DavyJonesLocker)
                {
                    _transactionResult = value;
                }
            }
        }

        /// <summary>
        /// One lock guards all three shared result fields, held only for the single read or write,
        /// never across a callback.
        /// </summary>
        private readonly object DavyJonesLocker = new object();
        public Terminal()
        {
            // Binds this instance's callbacks into the settings, so the Connector reports start
            // and status events to OnTransactionStarted and OnPaymentStatusUpdated.
            Settings = new SwishSettings().Configure(OnTransactionStarted, OnPaymentStatusUpdated);
        }
        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>
        /// The settings.
        /// </value>
        public SwishSettings Settings { get; private set; }
        /// <summary>
        /// The transaction.
        /// </summary>
        /// <param name="payment">
        /// The payment.
        /// </param>
        /// <param name="mobileNo">
        /// The mobile no.
        /// </param>
        /// <param name="cashierTag">
        /// The cashier tag.
        /// </param>
        /// <param name="useQr">
        /// The use qr.
        /// </param>
        /// <returns>
        /// The <see cref="CancelationReason"/>.
        /// </returns>
        /// <exception cref="SwishOngoingTransactionException">
        /// </exception>
        public CancelationReason Transaction(ReceiptPayment payment, string mobileNo, string cashierTag = null
            , bool useQr = true)
        {
            // Checked before Cashier.Lock, so a refusal leaves the till unlocked.
            if (worker != null)
            {
                throw new SwishOngoingTransactionException("There is already an ongoing transaction.");
            }

            // Throws on the caller's thread while the till is still unlocked, instead of inside
            // the worker.
            if (payment.Amount == 0)
            {
                throw new SwishOngoingTransactionException($"Amount cannot be 0!");
            }

            // The till stays locked until the wait ends and the receipt entry is written.
            Cashier.Lock();
            worker = new Thread(() =>
            {
                // The sign of the amount picks the flow: positive is a payment, negative a refund.
                // Zero is rejected before the till is locked and the worker is started.
                if (payment.Amount > 0)
                {
                    // Set on the worker before the Connector starts, so the callbacks it triggers
                    // already select the payment texts.
                    transType = TransactionType.Payment;
                    var connector = new Connector
                    {
                        Settings = this.Settings,
                        TransactionInitialized = () =>
                        {
                            // Only payments get this hook; it enables the dialog button for the
                            // other way of paying (phone number after QR, QR after phone number).
                            this.TransactionInitialized(useQr);
                        }
                    };
                    // Amount, payer number and QR choice go to the Connector; statuses come back
                    // through the callbacks in Settings.
                    connector.StartPayment(payment.Amount, mobileNo, useQr);
                }
                else if (payment.Amount < 0)
                {
                    transType = TransactionType.Refund;
                    var connector = new Connector
                    {
                        Settings = this.Settings
                    };
                    // The negative amount and cashier tag are passed as given; no
                    // TransactionInitialized hook is set, so the switch buttons stay off for
                    // refunds.
                    connector.StartRefund(cashierTag, payment.Amount, mobileNo);
                }
                else
                {
                    throw new SwishOngoingTransactionException($"Amount cannot be 0!");
                }

                // Waits in 500 ms steps while there is no status yet or the status is None,
                // CancelRequested, CancelReversalRefundRequested or the value 1000; any other
                // status, such as Paid, Declined, Aborted or Error, ends the loop.
                while (PaymentResult == null
                    || PaymentResult?.ResultStatus == ResultStatus.None
                    || PaymentResult?.ResultStatus == ResultStatus.CancelRequested
                    || PaymentResult?.ResultStatus == ResultStatus.CancelReversalRefundRequested
                    || (int)PaymentResult?.ResultStatus == 1000)
                {
                    Thread.Sleep(500);
                }

                // On Error the dialog stays open so the user can read the message and press the
                // close button that ShowClose added; any other final status closes it
                // automatically.
                if (!(PaymentResult?.ResultStatus == ResultStatus.Error) && progressDialog != null)
                {
                    progressDialog.NiceClose();
                }
            })
            { IsBackground = true };
            worker.Start();

            // With the dialog, ShowDialog blocks this thread until the worker or the user closes
            // it; without it, Join blocks until the worker's loop ends.
            if (SwishClientSettings.ShowProgressDialog)
            {
                using (progressDialog = new ProgressDialog { TransResult = null })
                {
                    // The dialog's switch buttons only record the user's choice; Transaction
                    // returns that choice to the caller when the result is not Paid.
                    progressDialog.ChangeToPhoneNumber = () =>
                    {
                        CancelationReason = CancelationReason.ChangeToPhoneNumber;
                    };
                    progressDialog.ChangeToQrCode = () =>
                    {
                        CancelationReason = CancelationReason.ChangeToQrCode;
                    };
                    progressDialog.CancelRetry = () =>
                    {
                        // Retry after a communication error goes through a static hook on
                        // Connector, null-checked because it may be unset.
                        Connector.RequestCancelRetry?.Invoke();
                    };

                    progressDialog.SetText("Ansluter till Swish...");
                    progressDialog.ShowDialog();
                }
            }
            else
            {
                worker.Join();
            }

            // Read once into a local, so the receipt check and the return value use the same
            // snapshot even if a late callback replaces PaymentResult.
            var transResult = PaymentResult;

            // Kept statically, shared across Terminal instances, whatever its status;
            // MalfunctionReversal later acts on it only if it is Paid.
            LastPaymentResult = PaymentResult;

            // Requirement by Swish certified payment terminals:
            // All successful transactions should be logged by the client.
            if (transResult != null && transResult.ResultStatus == ResultStatus.Paid)
            {
                // A Paid result is copied field by field onto the receipt payment, with TransType
                // taken from the flow chosen by the amount's sign.
                payment.SwishPayment = new SwishPaymentEntry()
                {
                    Amount = transResult.Amount,
                    CashierTag = transResult.CashierTag,
                    Currency = transResult.Currency,
                    DatePaid = transResult.DatePaid,
                    Message = transResult.Message,
                    OrderId = transResult.OrderId,
                    PaymentReference = transResult.PaymentReference,
                    SwishPayeeAlias = transResult.SwishPayeeAlias,
                    SwishPayerAlias = transResult.SwishPayerAlias,
                    SwishPaymentId = transResult.SwishPaymentId,
                    SwishPaymentReference = transResult.SwishPaymentReference,
                    TransType = transType == TransactionType.Payment ? Data.Receipt.TransactionType.Payment : Data.Receipt.TransactionType.Refund
                };
            }

            Cashier.Unlock();

            // A Paid result reports None even if a reason was recorded earlier, for example when
            // the user pressed a switch button before the payment completed.
            if (transResult != null && transResult.ResultStatus == ResultStatus.Paid)
            {
                return CancelationReason.None;
            }
            // For any other result the caller gets the recorded reason, which is still None when
            // the transaction failed without a user action.
            return CancelationReason;
        }

        /// <summary>
        /// Enables the opposite switch button: after a QR start the user may move to a phone
        /// number, and after a phone-number start to QR.
        /// </summary>
        private void TransactionInitialized(bool useQr)
        {
            if (useQr)
            {
                progressDialog?.EnableChangeToCellphone();
            }
            else
            {
                progressDialog?.EnableChangeToQr();
            }
        }

        /// <summary>
        /// The last status seen by Transaction on any Terminal, read by MalfunctionReversal.
        /// </summary>
        private static ISwishStatusResult LastPaymentResult = null;

        /// <summary>
        /// Reverses the last Paid transaction; returns true only when the reversal's own status is
        /// Paid, and false when nothing qualifies or the reversal fails.
        /// </summary>
        public bool MalfunctionReversal()
        {
            if (worker != null)
            {
                throw new SwishOngoingTransactionException("There is already an ongoing transaction.");
            }

            // A null or non-Paid last result is logged and skipped before the cashier is locked or
            // a worker is started.
            if (LastPaymentResult == null || LastPaymentResult.ResultStatus != ResultStatus.Paid)
            {
                log.Warn("Last Swish transaction was eihter null or not successful. Ignoring MalfunctionReversal.");
                return false;
            }

            // Set before the worker starts, so the callbacks show reversal texts and
            // OnTransactionStarted shows the start text whatever ShowProgressDialog says.
            transType = TransactionType.Reversal;
            // Captured into a local so the worker reverses exactly this result even if
            // LastPaymentResult is replaced meanwhile.
            var orginalPayment = LastPaymentResult;
            Cashier.Lock();
            worker = new Thread(() =>
            {
                var connector = new Connector
                {
                    Settings = this.Settings
                };
                connector.StartMalfunctionReversal(orginalPayment);

                // Same wait as in Transaction, except that the value 1000 is not listed here and
                // so ends the loop.
                while (PaymentResult == null
                    || PaymentResult?.ResultStatus == ResultStatus.None
                    || PaymentResult?.ResultStatus == ResultStatus.CancelRequested
                    ||  PaymentResult?.ResultStatus == ResultStatus.CancelReversalRefundRequested)
                {
                    Thread.Sleep(500);
                }

                if (PaymentResult?.ResultStatus != ResultStatus.Error && progressDialog != null)
                {
                    progressDialog.NiceClose();
                }
            })
            { IsBackground = true };
            worker.Start();

            // Reversals always show the progress dialog, whatever ShowProgressDialog says, so this
            // thread blocks until the worker or the user closes it.
            using (progressDialog = new ProgressDialog { TransResult = null })
            {
                progressDialog.SetText("Ansluter till Swish...");
                progressDialog.ShowDialog();
            }

            var transResult = PaymentResult;
            Cashier.Unlock();
            // Null means no status arrived before the dialog closed, which counts as failure.
            if (transResult == null)
            {
                return false;
            }
            return transResult.ResultStatus == ResultStatus.Paid;
        }

        /// <summary>
        /// Runs when the Connector answers a transaction start. It stores the result and updates
        /// the dialog. On a failed start it also sets an error status, so the worker's poll loop
        /// ends.
        /// </summary>
        private void OnTransactionStarted(ISwishTransactionResult result)
        {
            if(result is SwishQRCodeTransactionResult)
            {
                // Logs a clone with the QR image replaced by a short note, keeping the Base64
                // image data out of the log while the real result keeps it.
                var tmpResult = ((SwishQRCodeTransactionResult)result).Clone();
                tmpResult.QRCode = $"[Truncated Base64 encoded data]";
                log.Debug(JsonConvert.SerializeObject(tmpResult, Newtonsoft.Json.Formatting.Indented));
            }
            else
            {
                log.Debug(JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.Indented));
            }
            
            TransactionResult = result;
            if(progressDialog != null)
            {
                progressDialog.TransResult = result;
            }

            // Once a refund has started it cannot be cancelled from the progress dialog.
            if (transType == TransactionType.Refund && progressDialog != null)
            {
                progressDialog.DisableCancel();
            }

            if (!result.Success)
            {
                // A failed start gets no status from Swish, so an error result is built from
                // ExtraInformation; Error ends the worker's loop and keeps the dialog open.
                PaymentResult = new SwishErrorResult(result.ExtraInformation);

                switch (transType)
                {
                    case TransactionType.Payment:
                        progressDialog?.SetText("Kunde inte starta betalning");
                        break;
                    case TransactionType.Refund:
                        progressDialog?.SetText("Kunde inte starta återköp");
                        break;
                    case TransactionType.Reversal:
                        progressDialog?.SetText("Kunde inte starta makulering");
                        break;
                }

                progressDialog?.ShowClose();
                // Also forwarded to the status callback, which is OnPaymentStatusUpdated here, so
                // the Error text and close button follow the same path as a reported error.
                Settings.PaymentStatusUpdated?.Invoke(PaymentResult);
                return;
            }

            // Reversals always have a dialog, so their start text is set even when the
            // progress-dialog setting is off.
            if (SwishClientSettings.ShowProgressDialog || transType == TransactionType.Reversal)
            {
                switch (transType)
                {
                    case TransactionType.Payment:
                        progressDialog?.SetText("Startar betalning");
                        break;
                    case TransactionType.Refund:
                        progressDialog?.SetText("Startar återköp");
                        break;
                    case TransactionType.Reversal:
                        progressDialog?.SetText("Startar makulering");
                        break;
                }
            }

            // The code is shown inside the progress dialog only when EmbedQrCodeInProgressDialog
            // and ShowProgressDialog are both on; otherwise it opens its own dialog on the
            // configured screen.
            if (result is SwishQRCodeTransactionResult qrResult)
            {
                TransactionInitialized(true);
                if (!SwishClientSettings.EmbedQrCodeInProgressDialog || !SwishClientSettings.ShowProgressDialog)
                {
                    qrCodeDialog = new QRCodeDialog
                    {
                        Base64QRCode = qrResult.QRCode,
                        Screen = SwishClientSettings.QrCodeScreen
                    };

                    progressDialog?.SetText("Visar QR kod");

                    // The QR dialog runs modally on its own background thread, so this callback
                    // returns to the Connector without waiting for it.
                    new Thread(() =>
                    {
                        var dialogResult = qrCodeDialog.ShowDialog();

                        // Cancel means the user closed the QR dialog, because a status-driven
                        // close sets OK. The reason is recorded, a pending retry is signalled with
                        // a one-second pause, and the cancel is sent on another thread.
                        if (dialogResult == DialogResult.Cancel)
                        {
                            CancelationReason = qrCodeDialog.CancelationReason;
                            if (Connector.RequestCancelRetry != null)
                            {
                                Connector.RequestCancelRetry.Invoke();
                                System.Threading.Thread.Sleep(1000);
                            }

                            new Thread(() =>
                                {
                                    var connector = new Connector
                                    {
                                        Settings = new SwishSettings().Configure()
                                    };
                                    connector.StartCancel(_transactionResult);
                                })
                            { IsBackground = true }.Start();
                        }
                        log.DebugFormat($"QR Dialog result: {dialogResult}");
                    }) { IsBackground = true }.Start();
                }
                else
                {
                    progressDialog?.SetText("Visar QR kod");
                    progressDialog?.ShowQrCode(qrResult.QRCode);
                }
            }
            else
            {
                TransactionInitialized(false);
            }
        }

        /// <summary>
        /// Called by the Connector for each status change, and by OnTransactionStarted after a
        /// failed start. It stores the status for the polling worker, then picks dialog text by
        /// status and transaction type.
        /// </summary>
        private void OnPaymentStatusUpdated(ISwishStatusResult result)
        {
            log.Debug(JsonConvert.SerializeObject(result, Newtonsoft.Json.Formatting.Indented));
            PaymentResult = result;
            switch (result.ResultStatus)
            {
                case ResultStatus.Aborted:
                    switch (transType)
                    {
                        case TransactionType.Payment:
                            progressDialog?.SetText("Betalningen avbröts");
                            break;
                        case TransactionType.Refund:
                            progressDialog?.SetText("Återköpet avbröts");
                            break;
                        case TransactionType.Reversal:
                            progressDialog?.SetText("Makuleringen avbröts");
                            break;
                    }
                    break;
                case ResultStatus.None:
                    switch (transType)
                    {
                        case TransactionType.Payment:
                            progressDialog?.SetText("Väntar på att betalningen skall genomföras");
                            break;
                        case TransactionType.Refund:
                            progressDialog?.SetText("Väntar på att återköpet skall genomföras");
                            break;
                        case TransactionType.Reversal:
                            progressDialog?.SetText("Väntar på att makuleringen skall genomföras");
                            break;
                    }
                    break;
                case ResultStatus.Declined:
                    switch (transType)
                    {
                        case TransactionType.Payment:
                            progressDialog?.SetText("Betalningen nekades");
                            break;
                        case TransactionType.Refund:
                            progressDialog?.SetText("Återköpet nekades");
                            break;
                        case TransactionType.Reversal:
                            progressDialog?.SetText("Makuleringen nekades");
                            break;
                    }
                    break;
                case ResultStatus.Error:
                    {
                        // Adds the close button, because the worker leaves the dialog open on
                        // Error.
                        progressDialog?.ShowClose();
                        switch (transType)
                        {
                            case TransactionType.Payment:
                                progressDialog?.SetText("Ett fel har uppstått vid betalningen." +
                                    "\n\r\n\rFelmeddelande från Swish:\n\r" + result.SwishErrorMessage);
                                break;
                            case TransactionType.Refund:
                                progressDialog?.SetText("Ett fel har uppstått vid återköpet." +
                                    "\n\r\n\rFelmeddelande från Swish:\n\r" + result.SwishErrorMessage);
                                break;
                            case TransactionType.Reversal:
                                progressDialog?.SetText("Ett fel har uppstått vid makuleringen." +
                                    "\n\r\n\rFelmeddelande från Swish:\n\r" + result.SwishErrorMessage);
                                break;
                        }
                    }
                    break;
                case ResultStatus.CommunicationError:
                    {
                        // Shows the retry button, which invokes Connector.RequestCancelRetry
                        // through the dialog's CancelRetry action.
                        progressDialog?.ShowCancelRetry();
                        progressDialog?.SetText("Ett kommunikationsfel har uppståt.\n\r" +
                            "\n\r" + result.SwishErrorMessage);
                    }
                    break;
                case ResultStatus.Paid:
                    switch (transType)
                    {
                        case TransactionType.Payment:
                            progressDialog?.SetText("Betalningen genomförd");
                            break;
                        case TransactionType.Refund:
                            progressDialog?.SetText("Återköpet genomförd");
                            break;
                        case TransactionType.Reversal:
                            progressDialog?.SetText("Makuleringen genomförd");
                            break;
                    }
                    break;
                // Payments have no text for the cancel states, so the previous text remains.
                case ResultStatus.CancelRequested:
                    switch (transType)
                    {
                        case TransactionType.Refund:
                            progressDialog?.SetText("Verifierar om återköp är möjligt");
                            break;
                        case TransactionType.Reversal:
                            progressDialog?.SetText("Verifierar om makulering är möjligt");
                            break;
                    }
                    break;
                case ResultStatus.CancelReversalRefundRequested:
                    switch (transType)
                    {
                        case TransactionType.Refund:
                            progressDialog?.SetText("Väntar på att återköpet skall genomföras");
                            break;
                        case TransactionType.Reversal:
                            progressDialog?.SetText("Väntar på att makuleringen skall genomföras");
                            break;
                    }
                    break;
            }

            // Any status outside the in-progress set closes the separate QR dialog with OK, so the
            // QR thread does not take the close for a user cancel.
            if (qrCodeDialog != null && result != null
                && result.ResultStatus != ResultStatus.None
                && result.ResultStatus != ResultStatus.CancelReversalRefundRequested
                && result.ResultStatus != ResultStatus.CancelRequested
                && (int)result.ResultStatus != 1000)
            {
                // The dialog was created on its own thread, so a close from another thread is
                // marshalled there through Invoke.
                if (qrCodeDialog.InvokeRequired)
                {
                    qrCodeDialog.Invoke((MethodInvoker)(() =>
                    {
                        qrCodeDialog.DialogResult = DialogResult.OK;
                        qrCodeDialog.Dispose();
                        qrCodeDialog = null;
                    }));
                }
                else
                {
                    qrCodeDialog.DialogResult = DialogResult.OK;
                    qrCodeDialog.Dispose();
                    qrCodeDialog = null;
                }
            }
        }
    }
}
