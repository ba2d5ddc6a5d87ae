/*
 * Drives a card terminal over a REST API for sales, refunds, referral refunds, reversal of the
 * previous transaction, end-of-day closing and device queries, and reports progress and results
 * through public Action fields. Each public operation sets an optional Cancel delegate and then
 * runs a WorkFlowTask chain on a background thread. The chain's steps share one ResultResponse by
 * ref: start the transaction, poll its status every three seconds until it is finished, fetch the
 * result, then wait for the UI to verify a signature where needed and confirm the transaction.
 * Every HTTP call goes through HandleRequest, which records responses and errors in this
 * Connector's TransactionHistoryEntry; these entries sit in a static list shared by the whole
 * process. The cancellation and signature flags are shared between the worker thread and UI calls,
 * under davyJonesLocker.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using ralveRex.Lib.Std.Helper.WorkFlow;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Helper;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;
using ralveRex.Lib.Std.RestApiClient;
using UriBuilder = ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Helper.UriBuilder;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus
{
    public class Connector : ICardPaymentConnector
    {
        /// <summary>
        /// One logger for all Connectors. It takes fatal entries for failed confirmations and
        /// unexpected exceptions, and debug output from LogTransactionBucket.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Properties
        /// <summary>
        /// Milliseconds to sleep between status polls while the terminal has not yet reported
        /// Finished.
        /// </summary>
        private const int STATUS_RETRY_SLEEPTIME = 3000;
        /// <summary>
        /// Passed to each client's LogAsInfo and to the confirm Post call.
        /// </summary>
        private const bool LOG_AS_INFO = false;
        /// <summary>
        /// Assigned to the Timeout of every RestApiClient built here.
        /// </summary>
        private const int REQUEST_TIMEOUT_SECONDS = 10;

        /// <summary>
        /// Set by CancelTransaction under davyJonesLocker. It is read by the retry loops in
        /// StartTransaction and ConfirmTransaction, which stop retrying once they see it.
        /// </summary>
        private bool cancelOngoing = false;
        /// <summary>
        /// True while the worker thread waits in WaitForSignatureVerification; VerifyAndContinue
        /// clears it.
        /// </summary>
        private bool signatureVerificationPending = false;
        /// <summary>
        /// The UI's signature verdict. It is only meaningful once signatureVerificationPending has
        /// been cleared.
        /// </summary>
        private bool signatureVerified = false;
        /// <summary>
        /// Guards cancelOngoing, signatureVerificationPending and signatureVerified, which are
        /// written and read from different threads.
        /// </summary>
        private readonly object davyJonesLocker = new object();
        /// <summary>
        /// Static, so every Connector in the process adds its entry here. MalfunctionReversal uses
        /// it to find the transaction made before this one.
        /// </summary>
        private static List<TransactionHistoryEntry> transactionBucket = new List<TransactionHistoryEntry>();
        /// <summary>
        /// Receives every response, error body and exception message that HandleRequest sees for
        /// this Connector's transaction.
        /// </summary>
        private TransactionHistoryEntry currentTransHist;
        private TransactionHistoryEntry previousTransHist;

        private Settings Settings;
        /// <summary>
        /// A new GUID per Connector. Every start, status, result, cancel and confirm request made
        /// by this instance carries it, so one Connector stands for one terminal transaction.
        /// </summary>
        public string TransactionId { get; private set; }

        // UI
        public Action<int, string> UpdateDisplayStatus;
        /// <summary>
        /// Raised with a success flag and the current ResultResponse. Each workflow step raises it
        /// itself when it fails, and the last step raises it on completion.
        /// </summary>
        public Action<bool, ResultResponse> TransactionEnded;
        public Action<bool, ResultResponse> PaymentCompleted;
        public Action<bool, ResultResponse> EodReportEnded;
        public Action AuthError;
        public Action<string> Error;
        public Action<MessageResponse> MessageError;
        public Action<string> StatusMessage;

        public Action<bool, InfoResponse> DeviceInfoCompleted;
        public Action<bool, TerminalResponse> DeviceStatusCompleted;

        /// <summary>
        /// Raised on the worker thread when a signature must be checked. The UI must answer through
        /// VerifyAndContinue, or the wait times out after about 55 seconds.
        /// </summary>
        public Action VerifySignature;
        public Action<ResultResponse> PrintSignReceipt;
        public Action<ResultResponse> PrintCanceledReceipt;
        #endregion

        /// <summary>
        /// Registers this Connector's history entry in the shared list and remembers the one added
        /// before it.
        /// </summary>
        public Connector(Settings settings)
        {
            this.Settings = settings;
            // Read before the new entry is added, so this is the transaction of the previously
            // built Connector, not this one, and null for the first Connector in the process.
            previousTransHist = transactionBucket.LastOrDefault();
            TransactionId = Guid.NewGuid().ToString();
            currentTransHist = new TransactionHistoryEntry(TransactionId);
            transactionBucket.Add(currentTransHist);
        }


        public void MalfunctionReversal()
        {
            // Runs on a background thread, so the process is not kept alive by it and the caller
            // returns at once. Results arrive only through the Action callbacks.
            Thread t = new Thread(new ThreadStart(delegate
            {
                // previousTransHist comes from transactionBucket in the constructor. When no
                // Connector was created before this one, there is nothing to reverse.
                if (previousTransHist == null)
                {
                    TransactionEnded?.Invoke(false, null);
                    return;
                }
                // Sends this Connector's new id together with the id of the previous Connector's
                // transaction, which is the one being reversed.
                ReversalRequest request = new ReversalRequest(new ReversalRequestDetails(TransactionId, previousTransHist.TransactionId, ""), this.Settings.SecureString);
               
                new WorkFlowTask<ResultResponse>()
                .Do((ref ResultResponse response) =>
                {
                    // StartReversal keeps retrying until the terminal reports the transaction as
                    // started, or until a cancel is seen.
                    bool status = StartReversal(request);
                    if (status == false)
                        TransactionEnded?.Invoke(status, response);
                        return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    // Polls until the status is Finished. Any failed status request ends the loop
                    // with withoutErrors false, which makes this step fail.
                    bool isFinished = false;
                    bool withoutErrors = true;
                    while (isFinished == false && withoutErrors)
                    {
                        withoutErrors = TransactionStatus(out isFinished);
                        if (!isFinished)
                            Thread.Sleep(STATUS_RETRY_SLEEPTIME);
                    }
                    if (!withoutErrors)
                        TransactionEnded?.Invoke(withoutErrors, response);
                    return withoutErrors;
                })

                .Do((ref ResultResponse response) =>
                {
                    // The result's response code is not checked here. Any non-null result is
                    // marked as a malfunction reversal and a canceled receipt is printed.
                    bool status = TransactionResult(ref response);
                    if (response == null)
                    {
                        TransactionEnded?.Invoke(false, response);
                        return false;
                    }
                    response.ResponseMessage = "TRANSAKTION MAKULERAD";
                    response.ResponseCode = "malfunction_reversal";
                    PrintCanceledReceipt?.Invoke(response);
                    TransactionEnded?.Invoke(status, response);
                    return status;
                });
            }));

            t.IsBackground = true;
            t.Start();
        }

        // Transaction with external amount, that have been sold beforehand
        public void Refund(decimal amount, decimal tip, ref Action Cancel)
        {
            // Assigned before the thread starts, so the caller can cancel even while the start
            // request is still being retried.
            Cancel = () => CancelTransaction(TransactionId);
            Thread t = new Thread(new ThreadStart(delegate
            {

                // The amount in minor units is sent unsigned and truncated toward zero. For
                // example, amount -12.345 and tip 0 give -1234.5, which becomes -1234 and then
                // 1234.
                RefundRequest request = new RefundRequest(new RefundRequestDetails(TransactionId, Math.Abs((int)((amount + tip) * 100)), Settings.CurrencyCode, "", ""), Settings.SecureString);
                new WorkFlowTask<ResultResponse>()
                .Do((ref ResultResponse response) =>
                {
                    bool status = StartRefund(request);
                    if (status == false)
                        TransactionEnded?.Invoke(status, response);
                    return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool isFinished = false;
                    bool withoutErrors = true;
                    while (isFinished == false && withoutErrors)
                    {
                        withoutErrors = TransactionStatus(out isFinished);
                        if (!isFinished)
                            Thread.Sleep(STATUS_RETRY_SLEEPTIME);
                    }
                    if (!withoutErrors)
                        TransactionEnded?.Invoke(withoutErrors, response);
                    return withoutErrors;
                })

                .Do((ref ResultResponse response) =>
                {
                    bool status = TransactionResult(ref response);

                    // TransactionResult does not report the terminal's verdict, so success is
                    // judged from the response and its code alone.
                    if (response == null || !ResultCodeParser.IsSuccess(response.ResponseCode))
                    {
                        status = false;
                        TransactionEnded?.Invoke(status, response);
                    }
                    return status;
                })

                .Do((ref ResultResponse response) =>
                {
                    // Refunds always go through signature verification, unlike Sale, which asks
                    // for it only when ManualSignatureRequired says so.
                    bool status = true;
                    bool confirmStatus = true;
                    PrintSignReceipt?.Invoke(response);

                    // The flag is set before VerifySignature is raised, so an answer that comes
                    // back at once through VerifyAndContinue is not overwritten.
                    lock (davyJonesLocker)
                        signatureVerificationPending = true; 

                    VerifySignature?.Invoke();
                    status = WaitForSignatureVerification();
                    if (!status)
                    {
                        // A rejected signature replaces the terminal's message and code, so the
                        // receipt data and TransactionEnded show the rejection.
                        response.ResponseMessage = "Signatur ej godkänd";
                        response.ResponseCode = "InvalidSignature";
                        confirmStatus = status;
                        // The terminal is told the transaction is not confirmed. confirmStatus is
                        // already false, so a failed send only gets logged.
                        if (!ConfirmTransaction(status, out ConfirmResponse _))
                        {
                            log.Fatal("Unable to send TransactionVerification!");
                        }
                    }
                    else
                    {
                        // The signature was accepted, so the transaction is confirmed. If the
                        // confirmation cannot be delivered within ConfirmTransaction's retry
                        // window, the operation is reported as failed.
                        if (!ConfirmTransaction(status, out ConfirmResponse _))
                        {
                            log.Fatal("Unable to send TransactionVerification!");
                            confirmStatus = false;
                        }
                    }

                    TransactionEnded?.Invoke(confirmStatus, response);
                    return confirmStatus;
                });
            }));

            t.IsBackground = true;
            t.Start();
        }

        // Transaction with refund from receipt
        public void ReferralRefund(decimal amount, decimal tip, string refundId, string refundAID, string refundCardNo, string refundCardProduct, ref Action Cancel)
        {
            Cancel = () => CancelTransaction(TransactionId);
            Thread t = new Thread(new ThreadStart(delegate
            {
                // Builds the amount the same way as Refund: absolute value in minor units,
                // truncated. The argument order differs from RefundRequestDetails; this
                // Connector's id and the original refundId are both passed.
                ReferralRefundRequest request = new ReferralRefundRequest(new ReferralRefundRequestDetails(Math.Abs((int)((amount + tip) * 100)), Settings.CurrencyCode, "", TransactionId, refundId), Settings.SecureString);
                new WorkFlowTask<ResultResponse>()
                .Do((ref ResultResponse response) =>
                {
                    bool status = StartReferralRefund(request);
                    if (status == false)
                        TransactionEnded?.Invoke(status, response);
                    return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool isFinished = false;
                    bool withoutErrors = true;
                    while (isFinished == false && withoutErrors)
                    {
                        withoutErrors = TransactionStatus(out isFinished);
                        if (!isFinished)
                            Thread.Sleep(STATUS_RETRY_SLEEPTIME);
                    }
                    if (!withoutErrors)
                        TransactionEnded?.Invoke(withoutErrors, response);
                    return withoutErrors;
                })

                .Do((ref ResultResponse response) =>
                {
                    // Strips a literal null dateTimeTerminal member from the raw JSON before it is
                    // parsed. DateTimeTerminal then keeps its default value and is filled in
                    // further down.
                    bool status = TransactionResult(ref response, inData => inData.Replace("\"dateTimeTerminal\":null,", ""));
                    if (response != null)
                    {
                        // Card data supplied by the caller from the original receipt takes
                        // precedence over what the terminal returned for the referral.
                        if (!String.IsNullOrWhiteSpace(refundAID))
                            response.Aid = refundAID;
                        if (!String.IsNullOrWhiteSpace(refundCardNo))
                        {
                            // Splits on " / " into PAN and sequence number. For example, "1234 /
                            // 01" gives Pan "1234" and PanSequenceNumber "01"; a value without the
                            // separator fills only Pan.
                            string[] tmpCardInfo = refundCardNo.Split(new string[] { " / " }, StringSplitOptions.None);
                            if (tmpCardInfo.Length > 0)
                                response.Pan = tmpCardInfo[0];
                            if (tmpCardInfo.Length > 1)
                                response.PanSequenceNumber = tmpCardInfo[1];
                        }
                        if (!String.IsNullOrWhiteSpace(refundCardProduct))
                            response.AppLabel = refundCardProduct;
                    }

                    if (response == null || !ResultCodeParser.IsSuccess(response.ResponseCode))
                    {
                        status = false;
                        TransactionEnded?.Invoke(status, response);
                        // A non-null but unsuccessful response still falls through, so it gets a
                        // terminal time and the Referral input type before the step returns false.
                        if (response == null)
                            return status;
                    }
                    // DateTime.MinValue means the terminal sent no time, often because of the
                    // stripping done above. The local time is used instead.
                    if (response.DateTimeTerminal == DateTime.MinValue)
                    {
                        response.DateTimeTerminal = DateTime.Now;
                    }
                    response.CardInputType = CardInputType.Referral;
                    return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool status = true;
                    bool confirmStatus = true;

                    PrintSignReceipt?.Invoke(response);
                    lock (davyJonesLocker)
                        signatureVerificationPending = true;
                    VerifySignature?.Invoke();

                    status = WaitForSignatureVerification();
                    if (!status)
                    {
                        response.ResponseMessage = "Signatur ej godkänd";
                        response.ResponseCode = "InvalidSignature";
                        confirmStatus = status;
                        if (!ConfirmTransaction(status, out ConfirmResponse _))
                        {
                            log.Fatal("Unable to send TransactionVerification!");
                        }
                    }
                    else
                    {
                        if (!ConfirmTransaction(status, out ConfirmResponse _))
                        {
                            log.Fatal("Unable to send TransactionVerification!");
                            confirmStatus = false;
                        }
                    }

                    TransactionEnded?.Invoke(confirmStatus, response);
                    return confirmStatus;
                });
            }));

            t.IsBackground = true;
            t.Start();
        }

        // Transaction with external amount
        public void Sale(decimal amount, decimal cashback, decimal tip, ref Action Cancel)
        {
            Cancel = () => CancelTransaction(TransactionId);
            Thread t = new Thread(new ThreadStart(delegate
            {
                // The terminal amount is amount plus cashback in minor units, truncated; tip does
                // not enter it. For example, 100.00 plus 20.00 gives 12000.
                PaymentRequest request = new PaymentRequest(
                    new PaymentRequestDetails((int)((amount + cashback) * 100), Settings.CurrencyCode, "", "", TransactionId),
                    Settings.SecureString
                    );
                new WorkFlowTask<ResultResponse>()
                .Do((ref ResultResponse response) =>
                {
                    bool status = StartPayment(request);
                    if (status == false)
                        TransactionEnded?.Invoke(status, response);
                    return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool isFinished = false;
                    bool withoutErrors = true;
                    while (isFinished == false && withoutErrors)
                    {
                        withoutErrors = TransactionStatus(out isFinished);
                        if (!isFinished)
                            Thread.Sleep(STATUS_RETRY_SLEEPTIME);
                    }
                    if (!withoutErrors)
                        TransactionEnded?.Invoke(withoutErrors, response);
                    return withoutErrors;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool status = TransactionResult(ref response);
                    if (response == null || !ResultCodeParser.IsSuccess(response.ResponseCode))
                    {
                        status = false;
                        TransactionEnded?.Invoke(status, response);
                    }
                    return status;
                })

                .Do((ref ResultResponse response) =>
                {
                    bool status = true;
                    bool confirmStatus = true;

                    // A signature is required when the card's CVM list asks for one or the card
                    // was read by magstripe. Otherwise the code goes straight to confirmation.
                    if (ManualSignatureRequired(ref response))
                    {
                        PrintSignReceipt?.Invoke(response);
                        lock (davyJonesLocker)
                            signatureVerificationPending = true;
                        VerifySignature?.Invoke();

                        status = WaitForSignatureVerification();
                        if (!status)
                        {
                            response.ResponseMessage = "Signatur ej godkänd";
                            response.ResponseCode = "InvalidSignature";
                            confirmStatus = status;
                            // A rejected signature sends a negative confirmation here. status is
                            // now false, so the positive confirmation below is skipped.
                            if (!ConfirmTransaction(status, out ConfirmResponse _))
                            {
                                log.Fatal("Unable to send TransactionVerification!");
                            }
                        }
                    }



                    // Reached when no signature was needed or the signature was accepted.
                    if (status)
                    {
                        if (!ConfirmTransaction(status, out ConfirmResponse _))
                        {
                            log.Fatal("Unable to send TransactionVerification!");
                            confirmStatus = false;
                        }
                    }

                    TransactionEnded?.Invoke(confirmStatus, response);
                    return confirmStatus;
                });
            }));

            t.IsBackground = true;
            t.Start();
        }


        /// <summary>
        /// Polls the pending flag every 500 ms. For example, if the UI answers on the first poll,
        /// tryCount ends at 1 and the result is signatureVerified. With no answer, the check passes
        /// at tryCount 110, tryCount becomes 111, and the method returns false after about 55
        /// seconds, whatever signatureVerified holds.
        /// </summary>
        private bool WaitForSignatureVerification()
        {
            bool waitForValidation = true;
            int tryCount = 0;

            while (waitForValidation)
            {
                lock (davyJonesLocker)
                    waitForValidation = signatureVerificationPending;
                Thread.Sleep(500);

                if (tryCount++ >= 110)
                    waitForValidation = false;
            }

            lock (davyJonesLocker)
                return tryCount < 110 && signatureVerified;
        }

        /// <summary>
        /// The UI's reply to VerifySignature. The verdict is written before pending is cleared,
        /// inside one lock, so the waiting thread always reads a verdict that matches the cleared
        /// flag.
        /// </summary>
        public void VerifyAndContinue(bool result)
        {
            lock (davyJonesLocker)
            {
                signatureVerified = result;
                signatureVerificationPending = false;
            }
        }

        public void DeviceInfo()
        {
            Thread t = new Thread(new ThreadStart(delegate
            {
                new WorkFlowTask<InfoResponse>()
                .Do((ref InfoResponse response) =>
                {
                    // GetDeviceInfo uses a plain GET with no request body, and the result goes
                    // straight to DeviceInfoCompleted.
                    bool status = GetDeviceInfo(ref response);
                    DeviceInfoCompleted?.Invoke(status, response);
                    return status;
                });
            }));

            t.IsBackground = true;
            t.Start();
        }

        public void DeviceStatus()
        {
            Thread t = new Thread(new ThreadStart(delegate
            {
                // The client and request are built once, outside the workflow step. The Post is
                // then made only once, with no retry.
                TerminalRequest request = new TerminalRequest(true, this.Settings.SecureString);

                RestApiClient<TerminalRequest, TerminalResponse, MessageResponse> client = new RestApiClient<TerminalRequest, TerminalResponse, MessageResponse>(UriBuilder.Build(UriBuilder.OperationType.Terminal, this.Settings), null, false, true, false)
                {
                    Timeout = REQUEST_TIMEOUT_SECONDS
                };
                new WorkFlowTask<TerminalResponse>()
                .Do((ref TerminalResponse response) =>
                {
                    bool status = HandleRequest<TerminalResponse, MessageResponse>(client, () => { return client.Post(request).Result; }, ref response);
                    DeviceStatusCompleted?.Invoke(status, response);
                    return status;
                });
            }));

            t.IsBackground = true;
            t.Start();

        }
        /// <summary>
        /// Confirms or rejects any transaction by id on a background thread without waiting. The
        /// outcome is only visible through StatusMessage, Error and MessageError.
        /// </summary>
        public void SendConfirmation(bool isConfirmed, string transactionId)
        {
            Thread t = new Thread(new ThreadStart(delegate
            {
                ConfirmTransaction(isConfirmed, transactionId, out _);
            }));

            t.IsBackground = true;
            t.Start();

        }
        public bool ConfirmTransaction(bool isConfirmed, out ConfirmResponse response) 
        {
            return ConfirmTransaction(isConfirmed, TransactionId, out response);
        }
        /// <summary>
        /// Keeps posting the confirmation until it succeeds, the 50-second deadline passes, or a
        /// cancel is seen. Each failure waits about five seconds: five countdown messages, each
        /// followed by four 250 ms sleeps that check cancelOngoing. The deadline is only checked
        /// between attempts, so the last attempt can start just before it passes.
        /// </summary>
        public bool ConfirmTransaction(bool isConfirmed, string transactionId, out ConfirmResponse response)
        {
            response = null;
            RestApiClient<ConfirmRequest, ConfirmResponse, MessageResponse> client = new RestApiClient<ConfirmRequest, ConfirmResponse, MessageResponse>(UriBuilder.Build(UriBuilder.OperationType.Confirm, Settings), null, true, true, true)
            {
                Timeout = REQUEST_TIMEOUT_SECONDS
            };
            ConfirmRequest request = new ConfirmRequest(isConfirmed, this.Settings.SecureString, transactionId);

            bool success = false;
            DateTime timeout = DateTime.Now.AddSeconds(50);
            bool cancel = false;
            while (success == false && timeout > DateTime.Now && !cancel)
            {
                StatusMessage?.Invoke("Bekräftar transaktion");
                success = HandleRequest<ConfirmResponse, MessageResponse>(client, () => { return client.Post(request, LOG_AS_INFO).Result; }, ref response);
                if (!success && !cancel)
                {
                    for (int i = 5; i > 0 && !cancel; i--)
                    {
                        StatusMessage?.Invoke("Bekräftelse misslyckad\n\nFörsöker igen om " + i + " sekund" + (i > 1 ? "er" : ""));
                        for (int j = 0; j < 4 && !cancel; j++)
                        {
                            lock (davyJonesLocker)
                                cancel = cancelOngoing;
                            Thread.Sleep(250);
                        }
                    }
                }
            }

            return success;
        }

        public void EndOfDay(ref System.Action Cancel)
        {
            // Cancel targets this Connector's TransactionId, so a closing in progress can be
            // aborted in the same way as a payment.
            Cancel = () => CancelTransaction(TransactionId);
            Thread t = new Thread(new ThreadStart(delegate
            {
                ClosingRequest request = new ClosingRequest(
                    new ClosingRequestDetails(TransactionId, ""),
                    Settings.SecureString);
                new WorkFlowTask<ResultResponse>()
                .Do((ref ResultResponse response) =>
                {
                    bool status = StartClosing(request);
                    if (status == false)
                        TransactionEnded?.Invoke(status, response);
                    return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool isFinished = false;
                    bool withoutErrors = true;
                    while (isFinished == false && withoutErrors)
                    {
                        withoutErrors = TransactionStatus(out isFinished);
                        if (!isFinished)
                            Thread.Sleep(STATUS_RETRY_SLEEPTIME);
                    }
                    if (!withoutErrors)
                        TransactionEnded?.Invoke(withoutErrors, response);
                    return withoutErrors;
                })
                .Do((ref ResultResponse response) =>
                {
                    bool status = TransactionResult(ref response);
                    // Closing success needs the exact response code "OK", while the payment flows
                    // use ResultCodeParser.IsSuccess.
                    if (response == null || response.ResponseCode != "OK")
                    {
                        status = false;
                        TransactionEnded?.Invoke(status, response);
                    }
                    return status;
                })
                .Do((ref ResultResponse response) =>
                {
                    // After a successful closing, the terminal id is fetched and copied into the
                    // result. The final TransactionEnded reflects whether this device-info call
                    // succeeded.
                    InfoResponse infoResponse = null;
                    bool status = GetDeviceInfo(ref infoResponse);
                    if (status)
                    {
                        response.TerminalId = infoResponse.TerminalId;
                    }
                    TransactionEnded?.Invoke(status, response);
                    return status;
                });
            }));

            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// The display update, at level 99, happens on the caller's thread. The cancel request
        /// itself is posted on a separate background thread, so the caller does not block.
        /// </summary>
        private void CancelTransaction(string transactionID)
        {
            UpdateDisplayStatus?.Invoke(99, "Avbryter köp");
            Thread t = new Thread(new ThreadStart(() =>
            {
                 new WorkFlowTask().Do(() => Cancel());
            }));
            t.IsBackground = true;
            t.Start();
            // Setting the flag makes the start and confirm retry loops on the worker thread stop
            // at their next check.
            lock (davyJonesLocker)
                cancelOngoing = true;
        }

        /// <summary>
        /// Returns false when response or CvmTypeList is null, even for a magstripe read. For
        /// example, CardInputType Magnetic with a null CvmTypeList does not ask for a signature.
        /// </summary>
        private bool ManualSignatureRequired(ref ResultResponse response)
        {
            if (response == null || response.CvmTypeList == null)
                return false;

            if (response.CvmTypeList.Contains(CvmType.Signature) || response.CardInputType == CardInputType.Magnetic || response.CardInputType == CardInputType.MagneticFallback || response.CardInputType == CardInputType.ContactlessMagstripe)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Posts a cancel for this Connector's transaction. Any error reaches the UI through
        /// HandleRequest's callbacks, and the return value does not depend on the outcome.
        /// </summary>
        private bool Cancel()
        {
            RestApiClient<CancelRequest, CancelResponse, MessageResponse> client = new RestApiClient<CancelRequest, CancelResponse, MessageResponse>(UriBuilder.Build(UriBuilder.OperationType.Cancel, Settings), null, false, true, false)
            {
                LogResult = true,
                LogAsInfo = LOG_AS_INFO,
                Timeout = REQUEST_TIMEOUT_SECONDS
            };
            CancelResponse response = null;
            string transactionId = TransactionId;
            CancelRequest request = new CancelRequest(this.Settings.SecureString, transactionId);

            HandleRequest<CancelResponse, MessageResponse>(client, () => { return client.Post(request).Result; }, ref response);

            return false;
        }
        private bool StartRefund(RefundRequest request)
        {
            return StartTransaction(UriBuilder.OperationType.Refund, request);
        }

        private bool StartPayment(PaymentRequest request)
        {
            return StartTransaction(UriBuilder.OperationType.Payment, request);
        }
        private bool StartClosing(ClosingRequest request)
        {
            return StartTransaction(UriBuilder.OperationType.Closing, request);
        }

        private bool StartReversal(ReversalRequest request)
        {
            return StartTransaction(UriBuilder.OperationType.Reverse, request);
        }

        private bool StartReferralRefund(ReferralRefundRequest request)
        {
            return StartTransaction(UriBuilder.OperationType.ReferralRefund, request);
        }

        /// <summary>
        /// Retries the start request with no time limit until the terminal reports IsStarted or a
        /// cancel is seen. After each failure it shows a five-step countdown; cancelOngoing is read
        /// once per step, and once it is set, the remaining sleeps are skipped. Returns false
        /// whenever a cancel was seen, even if the last request succeeded.
        /// </summary>
        private bool StartTransaction<T>(UriBuilder.OperationType opType, T request)
        {
            RestApiClient<T, StartTransactionResponse, MessageResponse> client = new RestApiClient<T, StartTransactionResponse, MessageResponse>(UriBuilder.Build(opType, Settings), null, false, true, false)
            {
                LogResult = true,
                LogAsInfo = LOG_AS_INFO,
                Timeout = REQUEST_TIMEOUT_SECONDS
            };

            bool successful = false;
            bool result = false;
            bool cancel = false;
            while (successful == false && cancel == false)
            {
                StartTransactionResponse startTransactionResponse = null;
                result = HandleRequest<StartTransactionResponse, MessageResponse>(client, () => { return client.Post(request).Result; }, ref startTransactionResponse);
                // A response that parses but has IsStarted other than true counts as a failure,
                // and its Status text is shown in the retry message.
                if (result && startTransactionResponse?.IsStarted == true)
                    successful = true;
                else
                {
                    for (int i = 5; i > 0; i--)
                    {
                        lock (davyJonesLocker)
                            cancel = cancelOngoing;
                        StatusMessage?.Invoke("Felmeddelande: " + (startTransactionResponse?.Status ?? "") + "\n\nFörsöker igen om " + i + " sekund" + (i > 1 ? "er" : ""));
                        for (int j = 0; j < 4; j++)
                            if (!cancel)
                                Thread.Sleep(250);
                    }
                    if (!cancel)
                        StatusMessage?.Invoke("Felmeddelande: " + startTransactionResponse?.Status + "\n\nFörsöker igen");
                    else
                        StatusMessage?.Invoke("Avbryter");
                }
            }

            return result && !cancel;
        }

        /// <summary>
        /// Makes one status request. Its return value says whether the request succeeded, and
        /// isFinished is set only when the status is Finished. The callers handle the polling loop
        /// and the sleep between polls.
        /// </summary>
        private bool TransactionStatus(out bool isFinished)
        {
            isFinished = false;
            RestApiClient<StatusRequest, StatusResponse, MessageResponse> client = new RestApiClient<StatusRequest, StatusResponse, MessageResponse>(UriBuilder.Build(UriBuilder.OperationType.Status, Settings), null, false, true, false)
            {
                LogResult = true,
                LogAsInfo = LOG_AS_INFO,
                Timeout = REQUEST_TIMEOUT_SECONDS
            };
            StatusResponse response = null;
            string transactionId = TransactionId;
            StatusRequest request = new StatusRequest(this.Settings.SecureString, transactionId);

            bool result = HandleRequest<StatusResponse, MessageResponse>(client, () => { return client.Post(request).Result; }, ref response);
            if (result)
            {
                // Each status received is shown through StatusMessage as text from
                // StatusTextBuilder.
                StatusMessage?.Invoke(StatusTextBuilder.ToString(response.Status));
                if (response.Status == StatusType.Finished)
                    isFinished = true;
            }

            return result;
        }

        /// <summary>
        /// Returns true whatever happens to the request. A failed fetch leaves response unchanged,
        /// which is null in every caller here, so callers judge the outcome from response.
        /// </summary>
        private bool TransactionResult(ref ResultResponse response, Func<string, string> modifier = null)
        {
            RestApiClient<ResultRequest, ResultResponse, MessageResponse> client = new RestApiClient<ResultRequest, ResultResponse, MessageResponse>(UriBuilder.Build(UriBuilder.OperationType.Result, Settings), null, true, true, true)
            {
                LogResult = true,
                LogAsInfo = LOG_AS_INFO,
                PreParseModifier = modifier,
                Timeout = REQUEST_TIMEOUT_SECONDS
            };

            string transactionId = TransactionId;
            ResultRequest request = new ResultRequest(this.Settings.SecureString, transactionId);

            // modifier is applied by the client as PreParseModifier, before the body is parsed
            // into ResultResponse.
            HandleRequest<ResultResponse, MessageResponse>(client, () => { return client.Post(request).Result; }, ref response);
            return true;
        }

        private bool GetDeviceInfo(ref InfoResponse response)
        {
            // Uses the client with one type parameter, which has no typed error body. Parse
            // exceptions are not logged for this call.
            RestApiClient<InfoResponse> client = new RestApiClient<InfoResponse>(UriBuilder.Build(UriBuilder.OperationType.Info, Settings), null)
            {
                LogParseException = false,
                Timeout = REQUEST_TIMEOUT_SECONDS
            };
            return HandleRequest<InfoResponse, MessageResponse>(client, () => { return client.Get().Result; }, ref response);
        }

        /// <summary>
        /// Passes invokeMessageError as false, so an error body is handed back to the caller
        /// without MessageError being raised.
        /// </summary>
        private bool HandleRequest<T1, T2>(ralveRex.Lib.Std.RestApiClient.RestApiClient client, Func<T1> func, ref T1 response, ref T2 errorResponse)
        {
            return HandleRequest(client, func, ref response, ref errorResponse, false);
        }

        /// <summary>
        /// Passes invokeMessageError as true and discards the error body once MessageError has
        /// received it.
        /// </summary>
        private bool HandleRequest<T1, T2>(ralveRex.Lib.Std.RestApiClient.RestApiClient client, Func<T1> func, ref T1 response)
        {
            T2 errorResponse = default(T2);
            return HandleRequest(client, func, ref response, ref errorResponse, true);
        }

        /// <summary>
        /// Calls func, which blocks on a Post or Get task through .Result, so any failure arrives
        /// wrapped in an AggregateException. Returns true only when func returns without throwing,
        /// and adds whatever it sees to the current history entry.
        /// </summary>
        private bool HandleRequest<T1, T2>(ralveRex.Lib.Std.RestApiClient.RestApiClient client, Func<T1> func, ref T1 response, ref T2 errorResponse, bool InvokeMessageError)
        {
            try
            {
                response = func.Invoke();
                // Every successful response is recorded, so the history shows each status poll,
                // not just the final result.
                currentTransHist.Add(response);
                return true;
            }
            catch (AggregateException ex)
            {
                foreach (Exception exInner in ex.InnerExceptions)
                {
                    if (exInner is RestApiClientErrorResultException<T2>)
                    {
                        // A 401 raises AuthError only. The error body is neither recorded nor
                        // passed on.
                        if (client.StatusCode == HttpStatusCode.Unauthorized)
                            AuthError?.Invoke();
                        else
                        {
                            errorResponse = (exInner as RestApiClientErrorResultException<T2>).ErrorResult;
                            currentTransHist.Add(errorResponse);
                            if (InvokeMessageError)
                                MessageError?.Invoke((exInner as RestApiClientErrorResultException<MessageResponse>).ErrorResult);
                        }
                    }
                    else
                        Error?.Invoke(exInner.Message);
                }
            }
            catch (Exception e)
            {
                // Exceptions that are not wrapped in an AggregateException are recorded by
                // message, shown, and logged as fatal.
                currentTransHist.Add(e.Message);
                Error?.Invoke(e.Message);
                log.Fatal(e);
            }
            return false;
        }

        /// <summary>
        /// Writes every Connector's history in the process as one debug log entry: a transaction
        /// line, then a type and payload pair for each recorded item.
        /// </summary>
        public static void LogTransactionBucket()
        {
            StringBuilder sb = new StringBuilder();
            foreach(TransactionHistoryEntry entry in transactionBucket)
            {
                sb.AppendLine("Transaction: " + entry.TransactionId);
                foreach (KeyValuePair<string, object> history in entry.History)
                {
                    sb.AppendLine("Type: " + history.Key);
                    sb.AppendLine($"Payload: {history.Value}");
                }
            }

            log.Debug(sb.ToString());
        }
    }
}
