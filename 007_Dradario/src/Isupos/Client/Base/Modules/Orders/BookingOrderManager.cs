/*
 * Loads booking orders from a remote order service and settles them at the till in one of three
 * ways. An unpaid booking's rows are added to the current receipt and the booking is closed after
 * payment. A paid booking is closed directly, with an optional printed acknowledgement. A booking
 * can also be cancelled. Each public static entry point builds a short-lived manager for one order
 * guid, fetches the order with LoadOrder, checks its state and payment status, asks the user to
 * confirm, and then calls CloseInApps or CancelInApps. Closes that fail are saved to the order
 * cache under the booking origin type, and CloseCachedOrder resends them.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using Dradario.Bribera.Translation;
using FenviFen.BookingOrder;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
    /// <summary>
    /// Instances exist for one order each and are created only by the static methods below, since
    /// the constructor is private. The request URLs take their guid from the base class's OrderGuid
    /// and their host from ServerUrl.
    /// </summary>
    public class BookingOrderManager : OrderManager
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Marks cache entries and receipt orders as booking orders. CloseAllInApps filters on it,
        /// and CloseCachedOrder ignores cache files of any other type.
        /// </summary>
        private const FenviFen.Order.V3OrderOriginTypeEnum ORIGIN_TYPE = FenviFen.Order.V3OrderOriginTypeEnum.BookingOrder;
        /// <summary>
        /// The same key is handed to the confirmation dialog and read after a paid close to decide
        /// whether to print. A missing setting counts as true.
        /// </summary>
        private const string PRINT_ACC_ON_CLOSE_SETTING = "BookingOrder.PrintAcknowledgement.OnAck";

        private BookingOrderManager(string guid)
                        : base(guid)
        {

        }

        /// <summary>
        /// Returns false when the order cannot be loaded, is cancelled or closed, is paid while the
        /// current receipt already has articles, cannot be turned into receipt rows, or the user
        /// declines. Otherwise it returns true, including when a paid close fails remotely and is
        /// queued in the cache.
        /// </summary>
        public static async Task<bool> CloseOrder(string orderGuid)
        {
            bool result = true;
            var manager = new BookingOrderManager(orderGuid);
            Cashier.UI.PleaseWait(Manager.Tr("Hämtar bokningsinformation"));
            var order = await manager.LoadOrder();
            if (order is null)
            {
                result = false;
            }
            else if (order.State == BookingOrderState.Cancelled || order.State == BookingOrderState.Closed)
            {
                result = false;
                Cashier.UI.AlertThem(Manager.Tr("Den här bokningen kan inte kvitteras då den inte längre är öppen."), Manager.Tr("Kvittering ej möjlig"));
            }
            else if (order.PaymentStatus == FenviFen.OrderPayment.PaymentStatus.Paid && Cashier.GetCurrentReceipt().Articles.Count > 0)
            {
                result = false;
                Cashier.UI.AlertThem(Manager.Tr("Du kan inte kvittera en tidsbokning när du har ett pågående kvitto.")
                    + Environment.NewLine
                    + Environment.NewLine
                    + Manager.Tr("Avsluta kvittot och försök igen."),
                Manager.Tr("Kan ej kvittera bokning"));
            }
            else if (order.PaymentStatus == FenviFen.OrderPayment.PaymentStatus.Paid)
            {
                // The wait indicator is dropped before the modal dialog is shown.
                Cashier.UI.PleaseDontWait();
                using (var msgBox = new ConfirmCloseOrder
                {
                    PrintSettingsKey = PRINT_ACC_ON_CLOSE_SETTING,
                    AskforPrintText = Manager.Tr("Skriv ut kvittens när") + " " + Manager.Tr("tidsbokningen") + " " + Manager.Tr("stängs") + "?",
                    MessageText = Manager.Tr("Den här") + " " + Manager.Tr("tidsbokningen") + " " + Manager.Tr("är redan betald") + $".\n\n{Manager.Tr("Vill du stänga och markera den som utförd?")}"
                })
                {
                    if (msgBox.ShowDialog() == DialogResult.OK)
                    {
                        // Rows are built on the current receipt only to print the acknowledgement.
                        // NewReceipt afterwards replaces that receipt, so a paid booking never
                        // goes through payment.
                        var receipt = manager.CreateReceipt(order);
                        if (receipt is null)
                        {
                            result = false;
                        }
                        else
                        {
                            Cashier.UI.PleaseWait(Manager.Tr("Stänger tidsbokningen"));                            
                            // Only the order number is sent. Unlike CloseAllInApps, no payment
                            // fields are set for a booking that is already paid.
                            var data = new V3OrderCloseEntry
                            {
                                OrderNumber = order.OrderNumber,
                            };

                            // True only when the server answers with the order in Closed state.
                            if (await manager.CloseInApps(data))
                            {
                                if (Cashier.GetSetting(PRINT_ACC_ON_CLOSE_SETTING, true))
                                {
                                    Cashier.PrintV3OrderAcknowledgement(receipt, $"BookingOrder #{order.OrderNumber}");
                                }

                                Cashier.UI.AlertThem($"{Manager.Tr("Tidsbokning")} {order.OrderNumber} {Manager.Tr("är nu stängd och kvitterad")}.", Manager.Tr("Tidsbokning stängd"));
                            }
                            else
                            {
                                // On a failed close the acknowledgement is still printed. The
                                // close request is stored with SaveToCache under the order guid so
                                // that CloseCachedOrder can resend it.
                                if (Cashier.GetSetting(PRINT_ACC_ON_CLOSE_SETTING, true))
                                {
                                    Cashier.PrintV3OrderAcknowledgement(receipt, $"BookingOrder #{order.OrderNumber}");
                                }
                                Cashier.NewReceipt();

                                Cashier.UI.AlertThem(
                                    Manager.Tr("Det gick inte att stänga bokningen i Apps.")
                                    + Environment.NewLine
                                    + Environment.NewLine
                                    + Manager.Tr("Bokningen är köad för stängning och kommer att stängas automatiskt "), Manager.Tr("Bokning kvitterad"));
                                log.DebugFormat($"Unable to close BookingOrder with id {order.Guid}. It will be cached to file and resent later.");
                                OrderManager.SaveToCache(ORIGIN_TYPE, data, orderGuid);
                            }

                            Cashier.NewReceipt();
                        }

                    }
                    else
                    {
                        // Avbryt kvittera
                        result = false;
                    }
                }
            }
            else
            {
                // Unpaid booking: its rows join the current receipt, and the remote close happens
                // once the receipt completes, through V3OrderReceiptCompleteAction.
                var receipt = manager.CreateReceipt(order);

                if (receipt is null)
                {
                    result = false;
                }
                else
                {
                    // Several bookings can share one receipt. The list is created on first use,
                    // and each call appends one more order.
                    if (receipt.V3Orders is null)
                    {
                        receipt.V3Orders = new List<V3OrderEntry>();
                    }

                    receipt.V3Orders.Add(order);

                    // The completion action is set only once per receipt, so an action assigned
                    // earlier is kept rather than replaced.
                    if (receipt.V3OrderReceiptCompleteAction is null)
                    {
                        receipt.V3OrderReceiptCompleteAction = async r => { await CloseAllOrdersInApps(r); };
                    }

                    Cashier.DiscountManager.RecalculateDiscount();
                    Cashier.CampaignManager.ApplyCampaigns(receipt);
                    Cashier.ArticleSetManager.ApplyCalculatedSets();
                }
            }

            // Every branch falls through to here, so the wait indicator is cleared on the failure
            // paths as well.
            Cashier.UI.PleaseDontWait();
            return result;
        }

        /// <summary>
        /// Appends the order's rows to the current receipt and returns that receipt. It returns
        /// null when an article is unavailable or any step throws; in the throwing case, rows
        /// already added remain on the receipt.
        /// </summary>
        private ReceiptEntry CreateReceipt(BookingOrderEntry order)
        {
            var receipt = Cashier.GetCurrentReceipt();
            try
            {
                // This first pass only verifies articles. Each row with an article number and no
                // receipt note is refreshed from the central service, and the method returns null
                // before touching the receipt if any such article is still missing locally.
                foreach (var row in order.Rows.Where(x => !string.IsNullOrWhiteSpace(x.ArticleNumber) && string.IsNullOrWhiteSpace(x.ReceiptNote)))
                {
                    if (!string.IsNullOrWhiteSpace(row.ArticleNumber))
                    {
                        try
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Updating article {0} from Central.", row.ArticleNumber);
                            }
                            var single = new SingleArticleSynchronizer();
                            single.Load(row.ArticleNumber);
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("Error while updating one article from Central [{0}]", row.ArticleNumber);
                            log.Error(ex);
                        }
                        
                        if (Cashier.DS.ArticleDatastore.GetArticleEntry(row.ArticleNumber) is null)
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Article {0} is not current in Central.", row.ArticleNumber);
                            }

                            Cashier.UI.AlertThem(Manager.Tr("Artikeln ") + row.ArticleNumber + Manager.Tr(" är inte tillgänglig.") + Environment.NewLine + Environment.NewLine + Manager.Tr("Om artikeln är nyligen skapa kan det ta lite tid innan den är tillgänglig för kassan.") + Environment.NewLine + Manager.Tr("Prova om en liten stund igen."), Manager.Tr("Artikel inte tillgänglig"));
                            return null;
                        }
                    }
                }

                // Customer data is copied only when the receipt holds no booking orders yet, so
                // with several bookings on one receipt the first one's customer is kept.
                if (order?.Customer != null)
                {
                    if(!(receipt.V3Orders?.Count > 0))
                    {
                        receipt.CustomerName = order?.Customer?.Name ?? "";
                        receipt.CustomerNumber = order?.Customer?.CustomerNumber ?? "";
                        receipt.Customer = GetCustomer(order.Customer);
                    }
                }

                receipt.NonAccumulativeReceipt = true;
                // minRow is the article count before this order's rows, and currentRow indexes
                // each new article, relying on every added article landing at the next index.
                // Example: a receipt with 2 articles and 3 allowed rows fills indices 2, 3 and 4,
                // leaving currentRow at 5.
                var minRow = receipt.Articles.Count;
                var currentRow = minRow;
                // Collects rows that have an article number, no receipt note and a known local
                // article. Rows carrying a receipt note are never added as articles, even if they
                // also have an article number.
                List<BookingOrderRowEntry> allowedRows = new List<BookingOrderRowEntry>();
                int maxRow = minRow;
                foreach (var row in order.Rows)
                {
                    if (!string.IsNullOrWhiteSpace(row.ArticleNumber) || string.IsNullOrWhiteSpace(row.ReceiptNote))
                    {
                        if (!string.IsNullOrWhiteSpace(row.ArticleNumber) && string.IsNullOrWhiteSpace(row.ReceiptNote) && Cashier.DS.ArticleDatastore.GetArticleEntry(row.ArticleNumber) != null)
                        {
                            allowedRows.Add(row);
                            maxRow++;
                        }
                    }

                }

                foreach (var row in allowedRows)
                {
                    if (!string.IsNullOrWhiteSpace(row.ArticleNumber) && string.IsNullOrWhiteSpace(row.ReceiptNote))
                    {
                        // A missing quantity becomes 0, and the row's own article name overrides
                        // the catalog name.
                        Cashier.AddArticleToCurrentReceiptAsNonAccumulative(row.ArticleNumber, row.Quantity ?? 0, overriddenArticleName: row.ArticleName);
                        // The booked prices replace the catalog price, and the third argument is
                        // the pre-discount line total. Example: a total including VAT and discount
                        // of 80 with a discount of 20 gives 100.
                        receipt.Articles[currentRow].SetNewNetPriceSum(row.UnitAmountExclVatExclDiscount,
                            row.UnitAmountInclVatExclDiscount ?? 0,
                            (row.TotalAmountInclVatInclDiscount ?? 0) + (row.TotalDiscountAmount ?? 0));
                        receipt.Articles[currentRow].V3OrderOrigin = order.OrderNumber.ToString();
                        receipt.Articles[currentRow].V3OrderOriginType = FenviFen.Order.V3OrderOriginTypeEnum.BookingOrder;
                        receipt.Articles[currentRow].V3OrderOriginName = $"{Manager.Tr("Bokning")} {order.OrderNumber}";
                        // A non-zero row discount is recreated as an amount discount tied to this
                        // article's guid. Its OrginalAmount is the same pre-discount total and its
                        // Value is the row discount.
                        if ((row.TotalDiscountAmount ?? 0) != decimal.Zero)
                        {
                            Cashier.DS.CurrentReceipt.Discount.Add(new ArticleDiscountEntry
                            {
                                ArticleRefs = new List<string>() { receipt.Articles[currentRow].ArticleGuid },
                                DiscountType = DiscountType.Amount,
                                Quantity = receipt.Articles[currentRow].Quantity,
                                OrginalAmount = (row.TotalAmountInclVatInclDiscount ?? 0) + (row.TotalDiscountAmount ?? 0),
                                Value = row.TotalDiscountAmount ?? 0,
                                ArticleNumber = receipt.Articles[currentRow].ArticleNumber,
                                Name = string.Format(Manager.Tr("Rabatt"), receipt.Articles[currentRow].Name, row.TotalDiscountAmount ?? 0),
                                V3OrderDiscountInfo = Manager.Tr("Tidsbokning") + $" #{order.OrderNumber}",
                                Note = "",
                                NonAccumulativeArticle = true,
                                V3OrderOrigin = order.OrderNumber.ToString()
                            });
                        }
                        currentRow++;
                    }
                    // Discounts, campaigns and sets are recalculated after every allowed row,
                    // inside the loop, not once at the end.
                    Cashier.DiscountManager.RecalculateDiscount();
                    Cashier.CampaignManager.ApplyCampaigns(receipt);
                    Cashier.ArticleSetManager.ApplyCalculatedSets();
                }

                // Applies only when at least one article was added. The first new row gets a
                // heading with the order number. The last new row gets every receipt note of the
                // order joined by CRLF, including notes from rows that also have an article
                // number.
                if (currentRow > minRow)
                {
                    receipt.Articles[minRow].PreText = Manager.Tr("Tidsbokning") + " " + order.OrderNumber.ToString();
                    receipt.Articles[currentRow - 1].PostText = string.Join("\r\n", order.Rows.Where(x => !string.IsNullOrWhiteSpace(x.ReceiptNote)).Select(x => x.ReceiptNote));
                }

                // An order-level percentage discount is added once for the whole booking; null or
                // zero adds nothing. The 0.## format prints 12.50 as 12.5 and 10 as 10.
                if (order.OrderDiscountPercent.HasValue && order.OrderDiscountPercent.Value != decimal.Zero)
                {
                    Cashier.GetCurrentReceipt().Discount.Add(new V3OrderDiscountEntry
                    {
                        DiscountType = DiscountType.Percent,
                        Name = string.Format($"{Manager.Tr("Bokning")} {order.OrderNumber} {order.OrderDiscountPercent:0.##}% {Manager.Tr("rabatt")}"),
                        Value = order.OrderDiscountPercent.Value,
                        Note = "",
                        TotalOrderDiscount = order.TotalDiscount,
                        V3OrderOrigin = order.OrderNumber.ToString(),
                        V3OrderOriginType = FenviFen.Order.V3OrderOriginTypeEnum.BookingOrder
                    });
                    Cashier.DiscountManager.RecalculateDiscount();
                }

                return receipt;
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the method falls through to return null.
                log.Error(ex);
            }

            return null;
        }

        /// <summary>
        /// Closes remotely every booking order on the paid receipt, one request per order. Each
        /// failed close is cached on its own, so one failure does not stop the rest.
        /// </summary>
        public static async Task CloseAllInApps(ReceiptEntry receipt)
        {
            string terminalId = Cashier.GetSettingString("CashierNumber");

            foreach (BookingOrderEntry order in receipt.V3Orders.Where(e => e.OrderOriginType == ORIGIN_TYPE))
            {
                // Unlike the direct close, this request carries payment details. PaymentReference
                // joins the terminal number, or a translated order/invoice label for invoice
                // receipts, with the receipt number; for example, terminal 3 and receipt 1042 give
                // 3:1042.
                var data = new V3OrderCloseEntry
                {
                    OrderNumber = order.OrderNumber,
                    PaymentOption = FenviFen.OrderPayment.PaymentOption.Prepayment,
                    PaymentOrigin = "LorbeDor",
                    PaymentReference = (receipt.IsInvoice ? Manager.Tr("Order/Faktura") : terminalId) + ":" + receipt.ReceiptNumber,
                    PaymentStatus = FenviFen.OrderPayment.PaymentStatus.Paid
                };
                // CloseInApps catches its own exceptions and reports failure as false, so this
                // loop needs no try block.
                if (!await new BookingOrderManager(order.Guid).CloseInApps(data))
                {
                    log.DebugFormat($"Unable to close BookingOrder with id {order.Guid}. It will be cached to file and resent later.");
                    OrderManager.SaveToCache(ORIGIN_TYPE, data, order.Guid);
                }
            }
        }

        /// <summary>
        /// Resends a cached close. It returns false without a request for a null file, a file of
        /// another origin type, or one without data. The file's Id serves as the order guid in the
        /// URL.
        /// </summary>
        public static async Task<bool> CloseCachedOrder(OrderCacheFile cacheFile)
        {
            bool b = false;
            if (cacheFile != null && cacheFile.FileType == ORIGIN_TYPE && cacheFile.Data != null)
            {
                log.DebugFormat($"Resending Close for Booking Order {cacheFile?.Data?.OrderNumber}");
                b = await new BookingOrderManager(cacheFile.Id).CloseInApps(cacheFile.Data);
            }
            return b;
        }

        /// <summary>
        /// Returns false when loading fails, the order is not open, or the user declines. When the
        /// user confirms, it returns true whether or not the remote cancel succeeded. A failed
        /// cancel is not cached, unlike a failed close; the user is asked to retry instead.
        /// </summary>
        public static async Task<bool> CancelOrder(string orderGuid)
        {
            bool result = true;
            var manager = new BookingOrderManager(orderGuid);
            Cashier.UI.PleaseWait(Manager.Tr("Hämtar orderdata"));
            var order = await manager.LoadOrder();
            if (order is null)
            {
                Cashier.UI.PleaseDontWait();
                return false;
            }
            if (order.State == BookingOrderState.Cancelled || order.State == BookingOrderState.Closed)
            {
                Cashier.UI.PleaseDontWait();
                Cashier.UI.AlertThem(Manager.Tr("Den här ordern kan inte avbokas då den inte längre är öppen."), Manager.Tr("Avbokning ej möjlig"));
                return false;
            }

            Cashier.UI.PleaseDontWait();
            using (var msgBox = new ConfirmCancelOrder())
            {
                // The message starts empty and gains a paid notice before the question, so a paid
                // booking shows both.
                msgBox.MessageText = "";

                if (order.PaymentStatus == FenviFen.OrderPayment.PaymentStatus.Paid)
                {
                    msgBox.MessageText = Manager.Tr("Den här") + " " + Manager.Tr("tidsbokningen") + " " + Manager.Tr("är redan betald") + $".\n\n";
                }
                msgBox.MessageText += Manager.Tr("Vill du avboka den här tidsbokningen?");

                if (msgBox.ShowDialog() == DialogResult.OK)
                {
                    // Update in Apps

                    Cashier.UI.PleaseWait(Manager.Tr("Avbokar tidsbokning"));
                    var data = new V3OrderCloseEntry
                    {
                        OrderNumber = order.OrderNumber,
                    };
                    if (await manager.CancelInApps(data))
                    {
                        Cashier.UI.AlertThem($"{Manager.Tr("Tidsbokning")} {order.OrderNumber} {Manager.Tr("är nu avbokad")}.", Manager.Tr("Tidsbokning avbokad"));
                    }
                    else
                    {
                        Cashier.UI.AlertThem(
                            Manager.Tr("Det gick inte att avboka bokningen i Apps.")
                            + Environment.NewLine
                            + Environment.NewLine
                            + Manager.Tr("Kontrollera att du har internet access och försök igen."),
                            Manager.Tr("Tidsbokning ej avbokad"));
                    }
                }
                else
                {
                    // Avbryt kvittera
                    result = false;
                }
            }

            Cashier.UI.PleaseDontWait();
            return result;
        }

        /// <summary>
        /// Fetches one booking order by guid, using basic authentication from the settings (empty
        /// when unset). Returns null on any exception, including a response without an entry, since
        /// setting the origin type on a null entry throws and is caught.
        /// </summary>
        private async Task<BookingOrderEntry> LoadOrder()
        {
            BookingOrderEntry order = null;

            var auth = new ClientAuthentication
            {
                AuthenticationType = AuthenticationType.Basic,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
            };

            var url = $"{ServerUrl}/api/bookingorder/{OrderGuid}";
            try
            {
                var r = await new RestApiClient<GenericOrderResult<BookingOrderEntry>>(url, auth).Get();
                order = r.Entry;
                // The origin type is set locally so that later filtering, such as in
                // CloseAllInApps, recognises the order as a booking.
                order.OrderOriginType = FenviFen.Order.V3OrderOriginTypeEnum.BookingOrder;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return order;
        }

        /// <summary>
        /// Sends the close request with PUT and reports success only when the returned order is in
        /// Closed state. A thrown error or a missing entry leaves order2 null and yields false.
        /// </summary>
        private async Task<bool> CloseInApps(V3OrderCloseEntry order)
        {
            BookingOrderEntry order2 = null;

            var auth = new ClientAuthentication
            {
                AuthenticationType = AuthenticationType.Basic,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
            };

            var url = $"{ServerUrl}/api/bookingorder/{OrderGuid}/close";
            try
            {
                var r = await new RestApiClient<V3OrderCloseEntry, GenericOrderResult<BookingOrderEntry>>(url, auth, true, true, true).Put(order);
                order2 = r.Entry;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return order2?.State == BookingOrderState.Closed;
        }

        /// <summary>
        /// Works like CloseInApps but against the cancel endpoint, and succeeds only when the
        /// returned order is Cancelled.
        /// </summary>
        private async Task<bool> CancelInApps(V3OrderCloseEntry order)
        {
            BookingOrderEntry order2 = null;

            var auth = new ClientAuthentication
            {
                AuthenticationType = AuthenticationType.Basic,
                Username = Cashier.GetSetting<string>("CentralServiceUsername", ""),
                Password = Cashier.GetSetting<string>("CentralServicePassword", ""),
            };

            var url = $"{ServerUrl}/api/bookingorder/{OrderGuid}/cancel";
            try
            {
                var r = await new RestApiClient<V3OrderCloseEntry, GenericOrderResult<BookingOrderEntry>>(url, auth, true, true, true).Put(order);
                order2 = r.Entry;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }

            return order2?.State == BookingOrderState.Cancelled;
        }
    }
}
