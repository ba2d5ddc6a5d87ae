/*
 * Drives a card-payment terminal over HTTP. Each public operation starts a background thread that
 * runs WorkFlowTask steps, and results come back only through the public delegate fields, not
 * through return values. A sale or refund is posted to the start endpoint, then the status
 * endpoint is polled until it stops answering 206 Partial Content. Approved results are kept in a
 * static list shared by all instances, which a malfunction reversal pops to reverse the newest one
 * by its UTI. Settings supply the auth token for every call except pairing, which sends none.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using log4net;
using ralveRex.Lib.Std.Helper.WorkFlow;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Helpers;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models;
using ralveRex.Lib.Std.RestApiClient;

#endregion

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX
{
    public class PaxConnector : ICardPaymentConnector
    {
        /// <summary>
        /// One logger per declaring type; only errors and debug-level status codes are written
        /// through it.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Receives a status number and text for display; terminal statuses come from the last
        /// entry of each polled response, while local messages use the number 99.
        /// </summary>
        public Action<int, string> UpdateDisplayStatus;

        /// <summary>
        /// Raised with false and a possibly null response whenever a transaction is not approved,
        /// so subscribers must handle a null payload.
        /// </summary>
        public Action<bool, TransactionResponse> TransactionEnded;
        public Action<bool, ReportResponse> EodReportEnded;
        public Action<bool, PairResponse> PairCompleted;
        public Action AuthError;
        /// <summary>
        /// Static, so one lock guards the shared transaction list across every connector instance.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// Holds approved transactions, newest last, capped at 100 entries. It is static, so all
        /// connectors read and pop the same history.
        /// </summary>
        private static List<TransactionResponse> transactionBucket = new List<TransactionResponse>();
        private PaxSettings Settings;

        public PaxConnector(PaxSettings settings)
        {
            Settings = settings;
        }

        /// <summary>
        /// Reverses the most recent approved transaction and removes it from the shared list first.
        /// Calling this again therefore targets the next older one, and with an empty list nothing
        /// happens.
        /// </summary>
        public void MalfunctionReversal()
        {
            var prevTrans = PopLastFromTransBucket();

            if (prevTrans == null) return;

            new Thread(() =>
            {
                new WorkFlowTask<TransactionResponse>()
                    .Do((ref TransactionResponse response) =>
                    {
                        // Amounts are zero because the terminal identifies what to reverse by the
                        // previous transaction's UTI alone.
                        var req = new TransactionRequest
                        {
                            Language = Settings.Language,
                            AmountCashback = 0,
                            AmountGratuity = 0,
                            AmountTrans = 0,
                            TransType = TransactionRequest.TransTypeEnum.REVERSAL,
                            Uti = prevTrans.Uti
                        };
                        return StartTransaction(ref response, req);
                    },
                    (ref TransactionResponse response) =>
                    {
                        // The status check's result is not used; the status call and a single
                        // cancel request are both issued, and the delegate returns false.
                        IsStarted(ref response, prevTrans.Uti);
                        CancelTransaction();
                        return false;
                    })
                    .Do((ref TransactionResponse response) => WaitForTransaction(ref response, prevTrans.ReceiptNumber));
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Hands back a cancel action through the ref parameter before the thread starts, so the
        /// caller can abort while the refund is pending.
        /// </summary>
        public void Refund(decimal amount, decimal tip, ref Action Cancel)
        {
            Cancel = () => CancelTransaction();

            new Thread(() =>
            {
                new WorkFlowTask<TransactionResponse>()
                   .Do((ref TransactionResponse response) =>
                   {
                       var request = new TransactionRequest
                       {
                           Language = Settings.Language,
                           AmountCashback = 0,
                           AmountGratuity = Math.Abs((int)(tip * 100M)),
                           AmountTrans = Math.Abs((int)(amount * 100M)),
                           TransType = TransactionRequest.TransTypeEnum.REFUND
                       };
                       return StartTransaction(ref response, request);
                   },
                   (ref TransactionResponse response) =>
                   {
                       // When the start step fails, the terminal state is unknown, so cancels are
                       // repeated and the failure is reported with a null response.
                       UpdateDisplayStatus?.Invoke(99, "Unable to verify transaction and will therefor cancel any ongoing transactions.");
                       RepeatedCancel();
                       TransactionEnded?.Invoke(false, null);
                       return false;
                   })
                .Do((ref TransactionResponse response) => WaitForTransaction(ref response));
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Works like Refund, but amounts are sent with their sign kept, and the request is built
        /// once outside the workflow steps.
        /// </summary>
        public void Sale(decimal amount, decimal cashback, decimal tip, ref Action Cancel)
        {
            Cancel = () => CancelTransaction();
            new Thread(() =>
            {
                var request = new TransactionRequest
                {
                    Language = Settings.Language,
                    AmountCashback = (int)(cashback * 100M),
                    AmountGratuity = (int)(tip * 100M),
                    AmountTrans = (int)(amount * 100M),
                    TransType = TransactionRequest.TransTypeEnum.SALE,
                };
                new WorkFlowTask<TransactionResponse>()
                    .Do((ref TransactionResponse response) => StartTransaction(ref response, request),
                    (ref TransactionResponse response) =>
                    {
                        UpdateDisplayStatus?.Invoke(99, "Unable to verify transaction and will therefor cancel any ongoing transactions.");
                        RepeatedCancel();
                        TransactionEnded?.Invoke(false, null);
                        return false;
                    })
                    .Do((ref TransactionResponse response) => WaitForTransaction(ref response));

            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Fetches the end-of-day report on a background thread and always reports the outcome,
        /// success only on HTTP 200, through EodReportEnded.
        /// </summary>
        public void EndOfDay()
        {
            new Thread(() =>
            {
                new WorkFlowTask<ReportResponse>()
                    .Do((ref ReportResponse response) =>
                    {
                        var end = StartEndOfDay(ref response);
                        EodReportEnded?.Invoke(end, response);
                        return end;
                    });
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// The address and serial number are written into the shared settings before the thread
        /// starts, so the pairing URI and all later requests use them.
        /// </summary>
        public void Pair(string address, string tid, string pairCode)
        {
            Settings.TransactionAddress = address;
            Settings.SerialNumber = tid;
            new Thread(() =>
            {
                new WorkFlowTask<PairResponse>()
                    .Do((ref PairResponse response) =>
                    {
                        var ret = StartPair(ref response, pairCode);
                        PairCompleted?.Invoke(ret, response);
                        return ret;
                    });
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Polls the status of the transaction named by response's UTI until the terminal stops
        /// returning 206. Only an approved result is stored and reported as true; every other
        /// outcome, including exceptions, reaches TransactionEnded as false.
        /// </summary>
        private bool WaitForTransaction(ref TransactionResponse response, int? prevReceiptNo = null)
        {
            try
            {
                var signalchange = true;
                var client = new RestApiClient<TransactionResponse>(
                    PaxUriBuilder.Build(PaxUriBuilder.OperationType.TransactionStatus, Settings, response?.Uti),
                    new ClientAuthentication
                    {
                        AuthenticationType = AuthenticationType.Token,
                        Token = Settings.AuthToken
                    })
                {
                    LogParseException = true,
                    LogJsonResul = log.IsDebugEnabled
                };
                do
                {
                    // Blocks on the async call; each poll replaces response, so after the loop it
                    // holds the last reply.
                    response = client.Get(true).Result;
                    log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");
                    if (response?.Statuses?.Count > 0)
                    {
                        var status = response?.Statuses?.LastOrDefault();
                        if (status != null) UpdateDisplayStatus?.Invoke(status.StatusValue.Value, status.StatusDescription);
                    }

                    // 206 Partial Content means the transaction is still running; any other code
                    // ends polling, and 1.5 seconds separate polls.
                    if (client.StatusCode != HttpStatusCode.PartialContent)
                        signalchange = false;
                    else
                        Thread.Sleep(1500);
                } while (signalchange);

                // A null final reply gets exactly one more status request after 1.5 seconds before
                // it is treated as a failure.
                if (response == null)
                {
                    log.Error("Unexpected NULL response from PAX, trying again in 1500ms");
                    Thread.Sleep(1500);
                    response = client.Get(true).Result;
                    log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");
                }

                if (response != null)
                {
                    if (response.TransApproved.HasValue)
                    {
                        if (response.TransApproved.Value)
                        {
                            // The terminal's reversal reply gets the reversed sale's receipt
                            // number, but only when MalfunctionReversal supplied it.
                            if (response.TransType == TransactionResponse.TransTypeEnum.REVERSAL && prevReceiptNo.HasValue)
                                response.ReceiptNumber = prevReceiptNo;
                            AddToTransBucker(response);
                            TransactionEnded?.Invoke(true, response);
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            TransactionEnded?.Invoke(false, response);
            return false;
        }

        /// <summary>
        /// Posts the request and counts it as started only when the terminal answers 201 Created. A
        /// failed post is swallowed here, with a 403 raising AuthError, so the status code still
        /// decides the result.
        /// </summary>
        private bool StartTransaction(ref TransactionResponse response, TransactionRequest request)
        {
            try
            {
                var client = new RestApiClient<TransactionRequest, TransactionResponse>(
                    PaxUriBuilder.Build(PaxUriBuilder.OperationType.StartTransaction, Settings), new ClientAuthentication
                    {
                        AuthenticationType = AuthenticationType.Token,
                        Token = Settings.AuthToken
                    }, true, true);
                try
                {
                    response = client.Post(request).Result;
                }
                catch
                {
                    if (client.StatusCode == HttpStatusCode.Forbidden)
                        AuthError?.Invoke();
                }

                log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");
                return client.StatusCode == HttpStatusCode.Created;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Tries the cancel up to six times with 500 ms pauses, about 2.5 seconds in all. Each step
        /// returns the inverse of Cancel, that is, true while the terminal has not yet answered
        /// 200.
        /// </summary>
        private void RepeatedCancel()
        {
            new WorkFlowTask { }
                .Do(() => !Cancel())
                .Do(() =>
                {
                    Thread.Sleep(500);
                    return !Cancel();
                })
                .Do(() =>
                {
                    Thread.Sleep(500);
                    return !Cancel();
                })
                .Do(() =>
                {
                    Thread.Sleep(500);
                    return !Cancel();
                })
                .Do(() =>
                {
                    Thread.Sleep(500);
                    return !Cancel();
                })
                .Do(() =>
                {
                    Thread.Sleep(500);
                    return !Cancel();
                });
        }

        /// <summary>
        /// Checks whether a transaction is still in progress, falling back to the newest stored UTI
        /// when none is given. It returns false when no UTI is available, on any code other than
        /// 206, or on an exception.
        /// </summary>
        private bool IsStarted(ref TransactionResponse response, string uti = null)
        {
            var utiOrLast = string.IsNullOrWhiteSpace(uti) ? GetLastUTI() : uti;
            if (utiOrLast == null) return false;
            try
            {
                var client = new RestApiClient<TransactionResponse>(
                    PaxUriBuilder.Build(PaxUriBuilder.OperationType.TransactionStatus, Settings, utiOrLast),
                    new ClientAuthentication
                    {
                        AuthenticationType = AuthenticationType.Token,
                        Token = Settings.AuthToken
                    })
                {
                    LogParseException = false
                };

                response = client.Get(true).Result;
                log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");
                // Here 401 signals an authentication problem, whereas StartTransaction reacts to
                // 403.
                if (client.StatusCode == HttpStatusCode.Unauthorized)
                    AuthError?.Invoke();

                if (client.StatusCode == HttpStatusCode.PartialContent) return true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Sends DELETE to the cancel endpoint and treats only HTTP 200 as a successful cancel;
        /// exceptions are logged and give false.
        /// </summary>
        private bool Cancel()
        {
            try
            {
                var client = new RestApiClient<string>(PaxUriBuilder.Build(PaxUriBuilder.OperationType.CancelTransaction, Settings), new ClientAuthentication
                {
                    AuthenticationType = AuthenticationType.Token,
                    Token = Settings.AuthToken
                })
                {
                    LogParseException = false
                };

                var res = client.Delete(true).Result;
                log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");

                return client.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Used as the caller's cancel action: it shows a status, fires one cancel attempt on a
        /// background thread and returns at once without reporting the result.
        /// </summary>
        private void CancelTransaction()
        {
            UpdateDisplayStatus?.Invoke(99, "Manual cancel from POS");
            new Thread(() =>
            {
                new WorkFlowTask()
                    .Do(Cancel);
            })
            { IsBackground = true }.Start();
        }

        /// <summary>
        /// Appends under the lock and drops the oldest entry once the list passes 100, so the 101st
        /// add removes index 0.
        /// </summary>
        private void AddToTransBucker(TransactionResponse response)
        {
            lock (locker)
            {
                transactionBucket.Add(response);
                if (transactionBucket.Count > 100)
                    transactionBucket.RemoveAt(0);
            }
        }

        /// <summary>
        /// Requests the Z report with a GET; the response is filled even when the status code is
        /// not 200, so callers should check the returned flag.
        /// </summary>
        private bool StartEndOfDay(ref ReportResponse response)
        {
            try
            {
                var client = new RestApiClient<ReportResponse>(
                    PaxUriBuilder.Build(PaxUriBuilder.OperationType.ZReport,
                        Settings), 
                    new ClientAuthentication
                    {
                        AuthenticationType = AuthenticationType.Token,
                        Token = Settings.AuthToken
                    })
                {
                    LogParseException = false
                };

                response = client.Get(true).Result;
                log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");

                return client.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Pairing sends no token, since the pairing code in the URI identifies the request;
        /// success is HTTP 200.
        /// </summary>
        private bool StartPair(ref PairResponse response, string pairCode)
        {
            try
            {
                var client = new RestApiClient<PairResponse>(
                        PaxUriBuilder.Build(PaxUriBuilder.OperationType.Pair,
                            Settings, pairingCode: pairCode),
                    new ClientAuthentication
                    {
                        AuthenticationType = AuthenticationType.None
                    })

                {
                    LogParseException = false
                };

                response = client.Get(true).Result;
                log.DebugFormat($"PAX terminal status code: {client.StatusCode} ({(int)client.StatusCode})");

                return client.StatusCode == HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Reads the newest stored UTI without removing it, or null when the list is empty.
        /// </summary>
        private string GetLastUTI()
        {
            lock (locker)
            {
                var lastUti = transactionBucket?.LastOrDefault();
                if (lastUti != null) return lastUti.Uti;
            }

            return null;
        }

        /// <summary>
        /// Removes and returns the newest stored transaction under the lock; with an empty list it
        /// returns null and leaves the list unchanged.
        /// </summary>
        private TransactionResponse PopLastFromTransBucket()
        {
            TransactionResponse response = null;
            lock (locker)
            {
                if (transactionBucket.Count > 0)
                {
                    response = transactionBucket.Last();
                    transactionBucket.RemoveAt(transactionBucket.Count - 1);
                }
            }

            return response;
        }
    }
}
