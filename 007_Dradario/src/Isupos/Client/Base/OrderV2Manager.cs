/*
 * Closes ServeIT orders through tasks queued on Cashier.Central, choosing the v3 (legacy) or v4
 * endpoints, and also resends closes that failed and loads order data. Each public method queues
 * its tasks one at a time and blocks on a flag, polled in a sleep loop, until the task's success
 * or error callback clears it. Results are appended by those callbacks to the OrderResponse list
 * that the calling method reset at its start. Legacy results arrive as CloseServeItV1OrderResponse
 * and are converted, so the summary and callers see one type. CloseCentralV2Order saves each close
 * with a failed step to ServeItOrderCache, storing the same flags that ResendCentralV2Order takes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Order.v2;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.ServeItFileCache;
using Dradario.Bribera.Translation;
using log4net;
using TranslationManager = Dradario.Bribera.Translation.Manager;

namespace Dradario.Isupos.Client.Base
{
  /// <summary>
  /// Result of closing one order: whether the close and the invoice step succeeded, plus the order
  /// data the summary reads its number and invoice total from.
  /// </summary>
  public class CloseCentralV2OrderResponse
  {
    public bool PrintInvoiceVoucher { get; set; }
    public PurchaseResponse PurchaseResponse { get; set; }
    public OrderData OrderData { get; set; } 
    /// <summary>
    /// Both status flags default to false, so a response built without setting them counts as a
    /// failed close and a failed invoice in the summary.
    /// </summary>
    public bool OrderCloseOk { get; set; }
    public bool OrderInvoiceOk { get; set; }
  }

  /// <summary>
  /// Result shape returned by the v3 (legacy) close endpoint; the same flags as the v2 response,
  /// but with order data in the legacy form.
  /// </summary>
  public class CloseServeItV1OrderResponse
  {
    public bool PrintInvoiceVoucher { get; set; }
    public PurchaseResponse PurchaseResponse { get; set; }
    public ServeItV1OrderData OrderData { get; set; } 
    public bool OrderCloseOk { get; set; }
    public bool OrderInvoiceOk { get; set; }

    /// <summary>
    /// Copies the four scalar members across unchanged and converts only the order data, through
    /// ServeItV1OrderData.ToOrderData, so legacy results can go into the same OrderResponse list.
    /// </summary>
    public static CloseCentralV2OrderResponse GetV2OrderResponse(CloseServeItV1OrderResponse v1)
    {
      return new CloseCentralV2OrderResponse
      {
        PrintInvoiceVoucher = v1.PrintInvoiceVoucher,
        PurchaseResponse = v1.PurchaseResponse,
        OrderCloseOk = v1.OrderCloseOk,
        OrderInvoiceOk = v1.OrderInvoiceOk,
        OrderData = ServeItV1OrderData.ToOrderData(v1.OrderData)
      };
    }
  }

  /// <summary>
  /// A manager for orders
  /// </summary>
  public class OrderV2Manager
  {
    /// <summary>
    /// One logger for the declaring type, shared by all instances.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// Set to true before a task is queued and cleared by that task's callbacks. The wait loops in
    /// CloseCentralV2Orders and ResendCentralV2Order spin until it becomes false.
    /// </summary>
    private bool isRunning;

    /// <summary>
    /// Replaced with a new list at the start of each close or resend call; the task callbacks
    /// append to whichever list is current when they run.
    /// </summary>
    public List<CloseCentralV2OrderResponse> OrderResponse { get; set; }

    /// <summary>
    /// Closes the orders strictly one after another: each task is queued only after the previous
    /// one's callback has finished. The responses are then summarised, and an alert is shown if any
    /// step failed.
    /// </summary>
    public List<CloseCentralV2OrderResponse> CloseCentralV2Orders(List<string> orderIds, string cashierID,
      string cashierName, string receiptNumber, DateTime transactionTime, bool useLegacy)
    {
      OrderResponse = new List<CloseCentralV2OrderResponse>();
      
      Cashier.UI.PleaseWait(TranslationManager.Tr("Kvitterar order - vänligen vänta."));

      // Called once after the wait message is shown and before the first task is queued.
      Cashier.EaseThePain();

      foreach (var orderId in orderIds)
      {
        // Blank IDs are skipped without adding a response, so the returned list can be shorter
        // than orderIds.
        if (string.IsNullOrWhiteSpace(orderId))
          continue;
        
        // Set before the task is queued, so a callback that runs quickly cannot have its clearing
        // of the flag overwritten afterwards.
        isRunning = true;
        CloseCentralV2Order(orderId, cashierID, cashierName, receiptNumber, transactionTime, useLegacy);
        
        // Polls every 200 ms and exits only when one of the callbacks in CloseCentralV2Order
        // clears the flag.
        while (isRunning)
        {
          Cashier.EaseThePain();
          Thread.Sleep(200);
        }
      }

      Cashier.UI.PleaseDontWait();

      // Always show a summary
      var sb = new StringBuilder();
      // These flags are accumulated across all responses. They select which retry note is added
      // below the per-order lines.
      var hasError = false;
      var invoiceAnyFailed = false;
      var orderAnyFailed = false;
      foreach (var response in OrderResponse)
      {
        if (!response.OrderCloseOk)
          orderAnyFailed = true;

        if (!response.OrderInvoiceOk)
          invoiceAnyFailed = true;

        if (!response.OrderInvoiceOk || !response.OrderCloseOk)
          hasError = true;

        var orderCloseMsg = "";
        var orderInvoiceMsg = "";

        if (response.OrderCloseOk)
        {
          orderCloseMsg = TranslationManager.Tr("har kvitterats");
        }
        else
        {
          orderCloseMsg = TranslationManager.Tr("kunde inte kvitteras");
        }

        // The invoice clause is added only for orders with a non-zero invoice total, so an order
        // with nothing to invoice reports only its close result.
        if (response.OrderData.Data.TotalInvoiceAmountInclVat != 0)
        {
          if (response.OrderInvoiceOk)
          {
            // The conjunction depends on whether the two outcomes match. Close failed and invoice
            // created takes the contrasting word "men"; both succeeded takes "och". The
            // invoice-failed branch below applies the same rule the other way round.
            orderInvoiceMsg = (!response.OrderCloseOk ? TranslationManager.Tr("men") : TranslationManager.Tr("och")) + " " +
                              TranslationManager.Tr("en faktura har skapats");
          }
          else
          {
            orderInvoiceMsg = (response.OrderCloseOk ? TranslationManager.Tr("men") : TranslationManager.Tr("och")) + " " +
                              TranslationManager.Tr("ingen faktura kunde skapas");
          }
        }



        // One line per response: a bullet, the order number, the close clause, then the invoice
        // clause, which may be empty.
        sb.AppendLine($"• {TranslationManager.Tr("Order")} {response.OrderData.Data.Number} {orderCloseMsg} {orderInvoiceMsg}");

        log.DebugFormat("OrderID: [{0}], InvoiceStatus: [{1}], OrderStatus: [{2}]",
          response.OrderData.Data.Number, response.OrderInvoiceOk, response.OrderCloseOk);
      }

      // The built text is shown only when some step failed. Otherwise it is discarded and only the
      // debug log holds the per-order status.
      if (hasError)
      {
        // Exactly one retry note is chosen, by which kind of step failed: invoices only, orders
        // only, or both.
        if (invoiceAnyFailed && !orderAnyFailed)
          sb.AppendLine().AppendLine(TranslationManager.Tr("Kassan kommer att försöka skapa faktura igen i bakgrunden"));

        else if (!invoiceAnyFailed & orderAnyFailed)
          sb.AppendLine().AppendLine(TranslationManager.Tr("Kassan kommer att försöka kvittera order igen i bakgrunden"));
        else if (invoiceAnyFailed & orderAnyFailed)
          sb.AppendLine().AppendLine(TranslationManager.Tr("Kassan kommer att försöka kvittera order och skapa faktura igen i bakgrunden"));

        // The hint depends on whether the order cache's background processing is running. The
        // first text points to where failed closes are listed; the second says automatic resending
        // is not enabled.
        if (ServeItOrderCache.IsRunning())
        {
          sb.AppendLine(TranslationManager.Tr("Du kan hitta information om misslyckade kvitterigar under Admin / Integrationer / ServeIT"));
        }
        else
        {
          sb.AppendLine(TranslationManager.Tr("Automatisk omsändning av fel är inte aktiverat. Aktivera det under Admin / Integrationer / ServeIT"));
        }

        // An extra hint about the external invoicing connection is appended whenever any invoice
        // failed, whether or not a close also failed.
        if (invoiceAnyFailed)
        {
          sb.AppendLine().AppendLine(TranslationManager.Tr("Kontrollera även att Visma-kopplingen är aktiv i LorbeDor Apps"));
        }

        Cashier.UI.AlertThem(sb.ToString(), TranslationManager.Tr("Kvitteringsresultat"), MessageIcon.Warning, true);
      }

      // Entries follow the order in which the IDs were processed, because each close is awaited
      // before the next is queued.
      return OrderResponse;
    }

    /// <summary>
    /// Queues a PUT close request and returns at once. Its callbacks record the response, cache
    /// failures and clear isRunning, and the caller's wait loop depends on that last step.
    /// </summary>
    private void CloseCentralV2Order(string orderId, string cashierID, string cashierName, string receiptNumber,
      DateTime transactionTime, bool useLegacy)
    {
       // The receipt reference sent to the server combines the cashier number with the receipt
       // number. For example, cashier "3" and receipt "1045" give "3:1045". A blank receipt number
       // leaves it null.
       var cashierNumber = Cashier.GetSettingString("CashierNumber");
       string receiptNumString = null;
       if(!string.IsNullOrWhiteSpace(receiptNumber))
         receiptNumString = cashierNumber + ":" + receiptNumber;

       // The legacy path uses the v3 endpoint and the legacy response type. The other branch uses
       // v4 and needs no conversion.
       if (useLegacy)
       {
         Cashier.Central.AddTask(new CentralTask<CloseServeItV1OrderResponse>
         {
           RequestURI = $"api/v3/serveitorder/{orderId}/close",
           ExecuteAfter = DateTime.Now,
           IsRecurring = false,
           Data = new CentralTaskData
           {
             Data = new {
               CashierId = cashierID,
               CashierName = cashierName,
               ReceiptNumber = receiptNumString,
               PurchaseDate = transactionTime
             }
           },
           OperationType = CentralTaskOperationType.Put,
           OnExecution = x =>
           {
             log.Info($"Closing order {orderId}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
           },
           OnOKAfterExecution = x => {
             var response = (CloseServeItV1OrderResponse) x.TaskResult.Result;

             log.Info($"The order {orderId} has been closed (maybe)."); 
            
             // Only a close with a failed step is cached, storing the two flags so that a later
             // resend can repeat just the missing step.
             if (!response.OrderCloseOk || !response.OrderInvoiceOk)
             {
               var csc = new ServeItOrderCache
               {
                 CashierId = cashierID,
                 CashierName = cashierName,
                 ReceiptNumber = receiptNumString,
                 PurchaseDate = transactionTime,
                 InvoiceStatus = response.OrderInvoiceOk,
                 OrderStatus = response.OrderCloseOk,
                 OrderId = orderId,
                 LegacyServeIT = useLegacy
               };

               csc.Save();
             }

             // Converted before adding, so the list and the summary only ever handle the v2
             // response type.
             OrderResponse.Add(CloseServeItV1OrderResponse.GetV2OrderResponse(response));
             // Cleared last, after the response is in the list, so the wait loop finds it when it
             // resumes.
             isRunning = false;
           },
           OnErrorAfterExecution = x =>
           {
             try
             {
               // If the task carries no usable result, the cast or the property access throws, and
               // the catch records a placeholder instead.
               var response = (CloseServeItV1OrderResponse) x.TaskResult.Result;
               // Because OrderCloseOk is forced to true here, the cache entry below records the
               // close step as done and stores only the invoice flag from the result.
               response.OrderCloseOk = true;
               OrderResponse.Add(CloseServeItV1OrderResponse.GetV2OrderResponse(response));
               
               var csc = new ServeItOrderCache
               {
                 CashierId = cashierID,
                 CashierName = cashierName,
                 ReceiptNumber = receiptNumString,
                 PurchaseDate = transactionTime,
                 InvoiceStatus = response.OrderInvoiceOk,
                 OrderStatus = response.OrderCloseOk,
                 OrderId = orderId,
                 LegacyServeIT = useLegacy
               };

               csc.Save();
             }
             catch
             {
               // No result: the summary lists the order as neither closed nor invoiced, as it is cached.
               OrderResponse.Add(new CloseCentralV2OrderResponse { OrderData = new OrderData { Data = new Order { Number = int.TryParse(orderId, out int number) ? number : 0 } } });
               // With both flags false, the cached entry asks a later resend for a full close.
               var csc = new ServeItOrderCache
               {
                 CashierId = cashierID,
                 CashierName = cashierName,
                 ReceiptNumber = receiptNumString,
                 PurchaseDate = transactionTime,
                 InvoiceStatus = false,
                 OrderStatus = false,
                 OrderId = orderId,
                 LegacyServeIT = useLegacy
               };

               csc.Save();
             }

             log.Error($"The order {orderId} was NOT closed!");
             // Cleared in both the try and the catch path, so the caller's loop ends even when no
             // result could be read.
             isRunning = false;
           }
         });
       }
       else
       {
         // Same flow as the legacy branch, against the v4 endpoint, with the result already in the
         // v2 type.
         Cashier.Central.AddTask(new CentralTask<CloseCentralV2OrderResponse>
         {
           RequestURI = $"api/v4/serveitorder/{orderId}/close",
           ExecuteAfter = DateTime.Now,
           IsRecurring = false,
           Data = new CentralTaskData
           {
             Data = new
             {
               CashierId = cashierID,
               CashierName = cashierName,
               ReceiptNumber = receiptNumString,
               PurchaseDate = transactionTime
             }
           },
           OperationType = CentralTaskOperationType.Put,
           OnExecution = x =>
           {
             log.Info($"Closing order {orderId}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
           },
           OnOKAfterExecution = x => {
             var response = (CloseCentralV2OrderResponse) x.TaskResult.Result;

             log.Info($"The order {orderId} has been closed (maybe).");

             // As in the legacy branch, a response is cached only when the close or the invoice
             // step failed.
             if (!response.OrderCloseOk || !response.OrderInvoiceOk)
             {
               var csc = new ServeItOrderCache
               {
                 CashierId = cashierID,
                 CashierName = cashierName,
                 ReceiptNumber = receiptNumString,
                 PurchaseDate = transactionTime,
                 InvoiceStatus = response.OrderInvoiceOk,
                 OrderStatus = response.OrderCloseOk,
                 OrderId = orderId,
                 LegacyServeIT = useLegacy
               };

               csc.Save();
             }

             // Added unconverted because the v4 endpoint already returns the v2 type.
             OrderResponse.Add(response);
             isRunning = false;
           },
           OnErrorAfterExecution = x =>
           {
             try
             {
               // A missing or mistyped result throws here, and the catch adds a placeholder
               // numbered from the ID, or 0 when the ID is not an integer.
               var response = (CloseCentralV2OrderResponse) x.TaskResult.Result;
               response.OrderCloseOk = true;
               OrderResponse.Add(response);

               var csc = new ServeItOrderCache
               {
                 CashierId = cashierID,
                 CashierName = cashierName,
                 ReceiptNumber = receiptNumString,
                 PurchaseDate = transactionTime,
                 InvoiceStatus = response.OrderInvoiceOk,
                 OrderStatus = response.OrderCloseOk,
                 OrderId = orderId,
                 LegacyServeIT = useLegacy
               };

               csc.Save();
             }
             catch
             {
               // No result: the summary lists the order as neither closed nor invoiced, as it is cached.
               OrderResponse.Add(new CloseCentralV2OrderResponse { OrderData = new OrderData { Data = new Order { Number = int.TryParse(orderId, out int number) ? number : 0 } } });
               var csc = new ServeItOrderCache
               {
                 CashierId = cashierID,
                 CashierName = cashierName,
                 ReceiptNumber = receiptNumString,
                 PurchaseDate = transactionTime,
                 InvoiceStatus = false,
                 OrderStatus = false,
                 OrderId = orderId,
                 LegacyServeIT = useLegacy
               };

               csc.Save();
             }

             log.Error($"The order {orderId} was NOT closed!");
             // The flag is cleared after logging, whichever path ran above.
             isRunning = false;
           }
         });
       }   
    }

    /// <summary>
    /// Repeats whichever step the stored flags mark as failed and waits for it. Returns the first
    /// response, or null when nothing was queued or no response was added.
    /// </summary>
    public CloseCentralV2OrderResponse ResendCentralV2Order(string orderId, string cashierID, string cashierName,
      string receiptNumber, DateTime transactionTime, bool invoiceStatus, bool orderStatus, bool useLegacy)
    {
      OrderResponse = new List<CloseCentralV2OrderResponse>();

      // A blank ID queues nothing, leaves the list empty, and makes the method return null.
      if (!string.IsNullOrWhiteSpace(orderId))
      {
        isRunning = true;

        // Both steps failed means a full close. A failed invoice alone means invoice only. A
        // failed close alone means order only. Both succeeded means nothing is sent and the flag
        // is cleared at once.
        if (!invoiceStatus && !orderStatus)
          _resendCentralV2Order(orderId, cashierID, cashierName, receiptNumber, transactionTime, useLegacy);
        else if (!invoiceStatus & orderStatus)
          _resendCentralV2OrderInvoiceOnly(orderId, cashierID, cashierName, receiptNumber, transactionTime, useLegacy);
        else if (invoiceStatus && !orderStatus)
          _resendCentralV2OrderOrderOnly(orderId, cashierID, cashierName, receiptNumber, transactionTime, useLegacy);
        else
          isRunning = false;

        // Same 200 ms polling as CloseCentralV2Orders; it ends only when a resend callback clears
        // isRunning.
        while (isRunning)
        {
          Cashier.EaseThePain();
          Thread.Sleep(200);
        }
      }

      foreach (var response in OrderResponse)
      {
        // Placeholder or partial results without order data are skipped in the log but still count
        // for the return value.
        if (response.OrderData != null && response.OrderData.Data != null)
        {
          log.DebugFormat("OrderID: [{0}], InvoiceStatus: [{1}], OrderStatus: [{2}]",
            response.OrderData.Data.Number, response.OrderInvoiceOk, response.OrderCloseOk);
        }
      }

      return OrderResponse.FirstOrDefault();
    }

    /// <summary>
    /// Full close resend. The receipt value is sent unchanged, without the cashier-number prefix
    /// that CloseCentralV2Order adds, and the result is read as the v2 type for both endpoints.
    /// </summary>
    private void _resendCentralV2Order(string orderId, string cashierID, string cashierName, string receiptNumString, DateTime transactionTime, bool useLegacy)
    {
      // The order ID fills the placeholder. For example, ID "812" on the v4 path gives
      // "api/v4/serveitorder/812/close".
      var requestURL = useLegacy ? "api/v3/serveitorder/{0}/close" : "api/v4/serveitorder/{0}/close";
      Cashier.Central.AddTask(new CentralTask<CloseCentralV2OrderResponse>
        {
          RequestURI = string.Format(requestURL, orderId),
          ExecuteAfter = DateTime.Now,
          IsRecurring = false,
          Data = new CentralTaskData
          {
            Data = new
            {
              CashierId = cashierID,
              CashierName = cashierName,
              ReceiptNumber = receiptNumString,
              PurchaseDate = transactionTime
            }
          },
          OperationType = CentralTaskOperationType.Put,
          OnExecution = x =>
          {
            log.Info($"Closing order {orderId}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
          },
          OnOKAfterExecution = x =>
          {
            var result = (CloseCentralV2OrderResponse)x.TaskResult.Result;

            log.Info($"The order {orderId} has been (re)closed (maybe).");
            // Resend callbacks write nothing to ServeItOrderCache; only the returned response
            // reflects the outcome.
            OrderResponse.Add(result);
            isRunning = false;
          },
          OnErrorAfterExecution = x =>
          {
            try
            {
              var result = (CloseCentralV2OrderResponse) x.TaskResult.Result;
              result.OrderCloseOk = true;
              OrderResponse.Add(result);
            }
            catch { }
          log.Error($"The order {orderId} was NOT closed!");
          isRunning = false;
          }
        }
      );
    }

    /// <summary>
    /// Asks the server to create only the invoice for an order whose close step already succeeded;
    /// the response and flag handling match the full resend.
    /// </summary>
    private void _resendCentralV2OrderInvoiceOnly(string orderId, string cashierID, string cashierName, string receiptNumString, DateTime transactionTime, bool useLegacy)
    {
      var requestURL = useLegacy ? "api/v3/serveitorder/{0}/close/onlyinvoice" : "api/v4/serveitorder/{0}/close/onlyinvoice";
      Cashier.Central.AddTask(new CentralTask<CloseCentralV2OrderResponse>
      {
        RequestURI = string.Format(requestURL, orderId),
        ExecuteAfter = DateTime.Now,
        IsRecurring = false,
        Data = new CentralTaskData
        {
          Data = new
          {
            CashierId = cashierID,
            CashierName = cashierName,
            ReceiptNumber = receiptNumString,
            PurchaseDate = transactionTime
          }
        },
        OperationType = CentralTaskOperationType.Put,
        OnExecution = x =>
        {
          log.Info($"Creating invoice for order {orderId}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
        },
        OnOKAfterExecution = x =>
        {
          var result = (CloseCentralV2OrderResponse)x.TaskResult.Result;

          log.Info($"The invocie for order {orderId} has been created (maybe).");
          OrderResponse.Add(result);
          isRunning = false;
        },
        OnErrorAfterExecution = x =>
        {
          try
          {
            var result = (CloseCentralV2OrderResponse) x.TaskResult.Result;
            result.OrderCloseOk = true;
            OrderResponse.Add(result);
          }
          catch { }
          log.Error($"The invoice order {orderId} was NOT created!");
          isRunning = false;
        }
      }
      );
    }

    /// <summary>
    /// Asks the server to perform only the order close. The request always goes to the v4 endpoint,
    /// and useLegacy is not read.
    /// </summary>
    private void _resendCentralV2OrderOrderOnly(string orderId, string cashierID, string cashierName, string receiptNumString, DateTime transactionTime, bool useLegacy)
    {
      Cashier.Central.AddTask(new CentralTask<CloseCentralV2OrderResponse>
        {
          RequestURI = $"api/v4/serveitorder/{orderId}/close/onlyorder",
          ExecuteAfter = DateTime.Now,
          IsRecurring = false,
          Data = new CentralTaskData
          {
            Data = new
            {
              CashierId = cashierID,
              CashierName = cashierName,
              ReceiptNumber = receiptNumString,
              PurchaseDate = transactionTime
            }
          },
          OperationType = CentralTaskOperationType.Put,
          OnExecution = x =>
          {
            log.Info($"Closing order {orderId}. After:{x.ExecuteAfter} Url:{x.RequestURI}");
          },
          OnOKAfterExecution = x =>
          {
            var result = (CloseCentralV2OrderResponse)x.TaskResult.Result;

            log.Info($"The order {orderId} has been closed (maybe).");
            OrderResponse.Add(result);
            isRunning = false;
          },
          OnErrorAfterExecution = x =>
          {
            try
            {
              var result = (CloseCentralV2OrderResponse) x.TaskResult.Result;
              result.OrderCloseOk = true;
              OrderResponse.Add(result);
            }
            catch { }
            log.Error($"The order {orderId} was NOT closed!");
            isRunning = false;
          }
        }
      );
    }

    /// <summary>
    /// Fetches one order and blocks until the task finishes. It returns null when the request fails
    /// or the result cannot be cast or converted.
    /// </summary>
    public OrderData LoadServeITOrderData(string orderId, bool useLegacy)
    {
      OrderData result = null;
      // A local flag, captured by the callbacks, so this wait is independent of isRunning and of
      // any close or resend in progress.
      var running = true;

      if (useLegacy)
      {
        log.DebugFormat("Loading ServeIT order using legacy api call. OrderId: " + orderId);

        Cashier.Central.AddTask(new CentralTask<ServeItV1OrderData>()
        {
          RequestURI = "api/v3/serveitorder/" + orderId,
          ExecuteAfter = DateTime.Now,
          IsRecurring = false,
          OnOKAfterExecution = x =>
          {
            // A failed cast or legacy conversion is swallowed, leaving the result null while still
            // ending the wait.
            try
            {
              var serveItOrder = (ServeItV1OrderData)x.TaskResult.Result;
              result = ServeItV1OrderData.ToOrderData(serveItOrder);
            }
            catch { }
            running = false;
          },
          OnErrorAfterExecution = x =>
          {
            // On error the result stays null; only the flag is cleared.
            running = false;
          }
        });
      }
      else
      {
        log.DebugFormat("Loading ServeIT order using new api call. OrderId: " + orderId);

        Cashier.Central.AddTask(new CentralTask<OrderData>()
        {
          RequestURI = "api/v4/serveitorder/" + orderId,
          ExecuteAfter = DateTime.Now,
          IsRecurring = false,
          OnOKAfterExecution = x =>
          {
            try
            {
              result = (OrderData)x.TaskResult.Result;
            }
            catch { }
            running = false;
          },
          OnErrorAfterExecution = x =>
          {
            running = false;
          }
        });
      }


      // Polls every 100 ms, sleeping before each Cashier.EaseThePain call, until a callback clears
      // the local flag.
      while (running)
      {
        Thread.Sleep(100);
        Cashier.EaseThePain();
      }

      return result;
    }
  }
}
