using Dradario.Isupos.Client.Base.Data.WebAPI.Invoices;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.ThirdPartyInvoice.InvoiceSender
{
    public class Synchronizer
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Synchronizer() { }

        /// <summary>
        /// Performs a synchronization action against the Apps synchronization API and removes
        /// the local cache of the Invoice if successfull. If the action fails, the invoice
        /// is re-queued with an interval that grows with the number of attempts.
        /// </summary>
        /// <param name="infoObj">SyncInfo object to check the retry/attempt count</param>
        public static SyncInfo Sync(SyncInfo infoObj)
        {
            if (infoObj == null)
            {
                log.Warn("infoObj was unexpectingly NULL");
                return null;
            }
            try
            {
                if (Cashier.HasInternet)
                {
                    log.DebugFormat("Sending Third Party Invoice (" + infoObj.Filename + ") to Apps.");
                    // Blocks on the async call; failures arrive wrapped in AggregateException and
                    // are caught below.
                    var result = AppsApi.SendInvoicesAsync(new List<Invoice> { infoObj.Invoice }).Result;
                    // A null result or list falls through without a requeue, so NextRetry stays
                    // unchanged and the item is picked again on the next pass.
                    if (result != null && result.list != null)
                    {
                        var errors = "";
                        bool success = true;
                        // NOTE: We always expect the list to contain 1 result since we're only sending 1 income to the API
                        foreach (var receivedInvoice in result.list)
                        {
                            if (receivedInvoice.Success)
                            {
                                log.DebugFormat("Invoice successfully created with ID: " + receivedInvoice.Id);
                            }
                            else
                            {
                                success = false;
                                if (receivedInvoice.ExtraInformation == null)
                                {
                                    receivedInvoice.ExtraInformation = new List<string>();
                                }
                                log.DebugFormat(String.Format("Invoice not created. Error code: {0}, ExtraInfo: {1}",
                                receivedInvoice.ErrorCode, string.Join("\n", receivedInvoice.ExtraInformation)));
                                errors += String.Format("Error code: {0}, ExtraInfo: {1}",
                                    receivedInvoice.ErrorCode, string.Join("\n", receivedInvoice.ExtraInformation));
                            }
                        }

                        if (success)
                        {
                            infoObj.Delete();
                            return null;
                        }
                        else
                        {
                            ReQueue(infoObj, errors);
                        }
                    }
                }
                else
                {
                    ReQueue(infoObj, "No internet");
                }
            }
            catch (AggregateException ax) when (ax.InnerException is RestApiClientException)
            {
                // For REST client errors the innermost message is stored, because it holds the
                // server's reason.
                ReQueue(infoObj, (ax.InnerException.InnerException ?? ax.InnerException).Message);
                log.Fatal("Unable to send invoices to backend. " + (ax.InnerException.InnerException ?? ax.InnerException).Message);
            }
            catch (AggregateException ax)
            {
                ReQueue(infoObj, (ax.InnerException ?? ax).Message);
                log.Fatal("Unable to send invoices to backend. " + (ax.InnerException ?? ax).Message);
            }
            catch (Exception ex)
            {
                ReQueue(infoObj, ex.Message);
                log.Fatal("Unable to send invoices to backend. " + ex.Message);
            }
            return infoObj;
        }

        /// <summary>
        /// Re-queue an failed attempt to deliver an invoice to Apps (CentralCabinet)
        /// </summary>
        /// <param name="infoObj">SyncInfo object to check the retry/attempt count</param>
        /// <param name="result">LastSyncResult if any, null or string.empty if not</param>
        private static void ReQueue(SyncInfo infoObj, string result)
        {
            infoObj.LastSyncResult = result;
            // The count only grows, so the interval grows too. Example: the 3rd failure waits 5
            // min, the 12th waits 30 min and the 51st waits a day.
            infoObj.RetryCount++;

            // Set the next retry interval
            if (infoObj.RetryCount <= 1)
            {
                infoObj.NextRetry = DateTime.Now.AddMinutes(1); // first retry 1 minute after
            }
            else if (infoObj.RetryCount >= 2 && infoObj.RetryCount <= 5)
            {
                infoObj.NextRetry = DateTime.Now.AddMinutes(5); // more retries every 5 minutes
            }
            else if (infoObj.RetryCount >= 6 && infoObj.RetryCount <= 10)
            {
                infoObj.NextRetry = DateTime.Now.AddMinutes(10); // more retries every 10 minutes
            }
            else if (infoObj.RetryCount >= 11 && infoObj.RetryCount <= 20)
            {
                infoObj.NextRetry = DateTime.Now.AddMinutes(30); // more retries every 30 minutes
            }
            else if (infoObj.RetryCount >= 21 && infoObj.RetryCount <= 50)
            {
                infoObj.NextRetry = DateTime.Now.AddHours(1); // more retries every hour
            }
            else
            {
                infoObj.NextRetry = DateTime.Now.AddDays(1); // else every day
            }

            infoObj.Save();

            log.DebugFormat(String.Format("Requing invoices, next sync try will be {0}", infoObj.NextRetry));
        }
    }
}
