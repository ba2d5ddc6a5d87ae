/*
 * Tries to upload one stored receipt and decides what happens to its file. The return value tells
 * ReceiptQueueList what to do. Null means the receipt was sent and its file deleted, or there was
 * nothing to send, so the entry is removed. A returned object carries the new NextRetry after
 * ReQueue has recorded the failure, raised RetryCount and rewritten the file. Exceptions raised
 * while sending are caught here and turned into a retry.
 */
using System.Reflection;
using log4net;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.ReceiptSender
{
    public class ReceiptSynchronizer
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private ReceiptSynchronizer()
        {
        }

        public static ReceiptSyncInfo Sync(ReceiptSyncInfo infoObj)
        {
            if (infoObj == null)
            {
                log.Warn($"infoObj was unexpectingly NULL");
                return null;
            }

            try
            {
                // With no internet nothing is sent, but the attempt still counts as a failure, so
                // offline time raises RetryCount and lengthens the back-off.
                if (Cashier.HasInternet)
                {
                    log.DebugFormat($"Sending receipt {infoObj.Receipt?.ReceiptNumber} ({infoObj.Filename}) to Apps.");
                    // .Result blocks the worker thread and wraps any failure of the task in an
                    // AggregateException, which the catch clauses below unpack.
                    var uploadedReceipt = AppsApi.SendReceiptAsync(infoObj.Receipt).Result;
                    if (uploadedReceipt != null)
                    {
                        log.DebugFormat($"Receipt successfully created with ID: {uploadedReceipt.Guid}");
                        // Deleting the file on success means a later reload of the queue will not
                        // find this receipt again.
                        infoObj.Delete();
                        return null;
                    }

                    // A null reply from the backend counts as a failed attempt.
                    ReQueue(infoObj, "No valid data returned from backend");
                    log.Fatal("Unable to send receipt to backend. Response data unparsable.");
                }
                else
                {
                    ReQueue(infoObj, "No internet");
                }
            }
            catch (System.AggregateException e) when (e.InnerException is RestApiClientException)
            {
                // For a RestApiClientException the message of its own inner exception is used when
                // there is one; this filtered clause must stay above the plain AggregateException
                // clause, or it would never be reached.
                var exception = e.InnerException.InnerException ?? e.InnerException;
                ReQueue(infoObj, exception.Message);
                log.Fatal($"Unable to send receipt to backend. {exception.Message}");
            }
            catch (System.AggregateException e)
            {
                // Other task failures report the first inner exception's message.
                var exception = e.InnerException ?? e;
                ReQueue(infoObj, exception.Message);
                log.Fatal($"Unable to send receipt to backend. {exception.Message}");
            }
            catch (System.Exception e)
            {
                // Exceptions not wrapped by the task end up here and are requeued the same way.
                ReQueue(infoObj, e.Message);
                log.Fatal($"Unable to send receipt to backend. {e.Message}");
            }

            return infoObj;
        }

        private static void ReQueue(ReceiptSyncInfo infoObj, string result)
        {
            // Worked example of the tiers below: a receipt that keeps failing waits 1 minute, then
            // 5 minutes four times, then 10 minutes five times, so the 11th attempt comes about 71
            // minutes after the first failure, each wait measured from the failed attempt.
            infoObj.LastSyncResult = result;
            infoObj.RetryCount++;
            // If this is the first retry,
            // try again in 1 minute
            if (infoObj.RetryCount <= 1)
            {
                infoObj.NextRetry = System.DateTime.Now.AddMinutes(1);
            }
            // If this retry is retry 2 - 5, 
            // try again in 5 minutes
            else if (infoObj.RetryCount >= 2 && infoObj.RetryCount <= 5)
            {
                infoObj.NextRetry = System.DateTime.Now.AddMinutes(5);
            }
            // If this retry is retry 6 - 10, 
            // try again in 10 minutes
            else if (infoObj.RetryCount >= 6 && infoObj.RetryCount <= 10)
            {
                infoObj.NextRetry = System.DateTime.Now.AddMinutes(10);
            }
            // If this retry is retry 11 - 20, 
            // try again in 30 minutes
            else if (infoObj.RetryCount >= 11 && infoObj.RetryCount <= 20)
            {
                infoObj.NextRetry = System.DateTime.Now.AddMinutes(30);
            }
            // If this retry is retry 21 - 50, 
            // try again in 1 hour
            else if (infoObj.RetryCount >= 21 && infoObj.RetryCount <= 50)
            {
                infoObj.NextRetry = System.DateTime.Now.AddHours(1);
            }
            // If this retry is retry 51 or bigger, 
            // try again in 1 day
            else
            {
                infoObj.NextRetry = System.DateTime.Now.AddDays(1);
            }

            // Saving keeps the new count and time across a restart; for a receipt over six months
            // old this deletes the file instead.
            infoObj.Save();
            log.DebugFormat($"Requing receipt {infoObj.Receipt?.ReceiptNumber}, next sync try will be {infoObj.NextRetry}");
        }
    }
}
