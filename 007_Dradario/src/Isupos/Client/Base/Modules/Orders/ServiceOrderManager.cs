/*
 * Fetches a service order from the central server over REST, copies its rows and discounts onto
 * the cashier's current receipt, and marks the order closed on the server. CloseOrder is the entry
 * point: it creates a manager for the order guid, loads the order, and branches on payment status.
 * A paid order is confirmed in a dialog, built into a receipt and closed at once. An unpaid order
 * stays on the receipt, and closing is deferred to a completion action on that receipt. A failed
 * close is handed to SaveToCache, and CloseCachedOrder replays it later. Every request uses basic
 * authentication from the CentralServiceUsername and CentralServicePassword settings and the
 * base-class ServerUrl and OrderGuid.
 */
using Dradario.Isupos.Client.Base.Data.Customer;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.ServiceOrder;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using static Dradario.Bribera.Translation.Manager;
using FenviFen.Order;
using FenviFen.OrderPayment;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ralveRex.Lib.Std.RestApiClient;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
    public class ServiceOrderManager : OrderManager
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const V3OrderOriginTypeEnum ORIGIN_TYPE = V3OrderOriginTypeEnum.ServiceOrder;
        /// <summary>
        /// The same key is given to the confirmation dialog and read here with a default of true,
        /// so acknowledgements print unless the setting is explicitly false.
        /// </summary>
        private const string PRINT_ACC_ON_CLOSE_SETTING = "ServiceOrder.PrintAcknowledgement.OnAck";

        /// <summary>
        /// Has no access modifier, so it is private: instances are created only by this class's
        /// static methods, each of which passes the guid to the base OrderManager.
        /// </summary>
        ServiceOrderManager(string guid) : base(guid)
        {
        }

        /// <summary>
        /// Close a ServiceOrder from the one currently open on that cashier.
        /// </summary>
        /// <returns>true if everything went ok.</returns>
        public static async Task<bool> CloseOrder(string orderGuid)
        {
            ServiceOrderManager manager = new ServiceOrderManager(orderGuid);

            // The result becomes false on every failure or cancel path: load failure, busy
            // receipt, dialog cancel, or a receipt that could not be built.
            bool b = true;
            // The wait indicator is cleared before the dialog and again at the end of the method,
            // so every path leaves it hidden.
            Cashier.UI.PleaseWait(Tr("Hämtar serviceinformation"));
            var order = await manager.LoadOrder();
            if (order == null)
            {
                b = false;
            }
            else if (order.PaymentStatus == PaymentStatus.Paid && Cashier.GetCurrentReceipt().Articles.Count > 0)
            {
                // CreateReceipt appends to the current receipt, and the paid path then starts a
                // new receipt, so a paid order is refused while unrelated rows are in progress.
                b = false;
                Cashier.UI.AlertThem(Tr("Du kan inte kvittera en service när du har ett pågående kvitto.") + Environment.NewLine + Environment.NewLine + Tr("Avsluta kvittot och försök igen."), Tr("Kan ej kvittera service"));
            }
            else if (order.PaymentStatus == PaymentStatus.Paid)
            {
                // The wait indicator is hidden before the modal dialog so the cashier can answer
                // it.
                Cashier.UI.PleaseDontWait();
                ConfirmCloseOrder msgBox = new ConfirmCloseOrder
                {
                    PrintSettingsKey = PRINT_ACC_ON_CLOSE_SETTING,
                    AskforPrintText = Tr("Skriv ut kvittens när") + " " + Tr("ordern") + " " + Tr("stängs") + "?",
                    MessageText = Tr("Den här") + " " + Tr("service ordern") + " " + Tr("är redan betald") + ".\n\n" + Tr("Vill du stänga och markera den som utförd?")
                };
                using (msgBox)
                {
                    if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        // Even an already paid order is placed on the current receipt, because the
                        // acknowledgement below is printed from that receipt.
                        var receipt = manager.CreateReceipt(order);
                        Cashier.DiscountManager.RecalculateDiscount();
                        if (receipt == null)
                        {
                            b = false;
                        }
                        else
                        {
                            Cashier.UI.PleaseWait(Tr("Stänger service"));
                            //Mark Order as closed in APPS
                            var data = new V3OrderCloseEntry
                            {
                                OrderNumber = order.OrderNumber,
                            };
                            // The order is closed with only its number, since payment was already
                            // recorded on the server.
                            if (await manager.CloseInApps(data))
                            {
                                if (Cashier.GetSetting(PRINT_ACC_ON_CLOSE_SETTING, true))
                                {
                                    Cashier.PrintV3OrderAcknowledgement(receipt, $"ServiceOrder #{order.OrderNumber}");
                                }

                                Cashier.UI.AlertThem($"{Tr("Service")} {order.OrderNumber} {Tr("är nu stängd och kvitterad")}.", Tr("Service stängd"));
                            }
                            else
                            {
                                // The acknowledgement still prints when the server close fails.
                                // The close entry is cached under orderGuid so CloseCachedOrder
                                // can resend it.
                                if (Cashier.GetSetting(PRINT_ACC_ON_CLOSE_SETTING, true))
                                {
                                    Cashier.PrintV3OrderAcknowledgement(receipt, $"ServiceOrder #{order.OrderNumber}");
                                }

                                Cashier.NewReceipt();
                                Cashier.UI.AlertThem(Tr("Det gick inte att stänga service ordern i Apps.") + Environment.NewLine + Environment.NewLine + Tr("Ordern är köad för stängning och kommer att stängas automatiskt "), Tr("Service order kvitterad"));
                                log.DebugFormat($"Unable to close ServiceOrder with id {order.OrderNumber}. It will be cached to file and resent later.");
                                SaveToCache(V3OrderOriginTypeEnum.ServiceOrder, data, orderGuid);
                            }

                            // Starts a fresh receipt so the paid order's rows do not remain on the
                            // till.
                            Cashier.NewReceipt();
                        }
                    }
                    else
                    {
                        b = false;
                    }
                }
            }
            else
            {
                // For an unpaid order, the rows stay on the current receipt for the customer to
                // pay. The order is added to V3Orders so the completion action can find it.
                var receipt = manager.CreateReceipt(order);
                if (receipt != null)
                {
                    if (receipt.V3Orders == null)
                    {
                        receipt.V3Orders = new List<V3OrderEntry>();
                    }
                    receipt.V3Orders.Add(order);
                    //als vi köar ordern i Apps nu, får vi problem med reprint senare(order in apps kommer inte vara stängd).
                    if (receipt.V3OrderReceiptCompleteAction == null)
                    {
                        // The action is set only when none exists. A receipt holding several
                        // orders therefore keeps a single action, which closes all of them when
                        // the receipt completes.
                        receipt.V3OrderReceiptCompleteAction = async (r) =>
                        {
                            //check for other orders in receipt & update them also
                            await CloseAllOrdersInApps(r);
                        };
                    }
                }
                else
                {
                    b = false;
                }
            }
            Cashier.UI.PleaseDontWait();

            return b;
        }

        /// <summary>
        /// Sends a GET to {ServerUrl}/api/service/{OrderGuid}. Any exception is logged and yields
        /// null. A null response throws on the origin-type line and is caught, so the result is
        /// still null.
        /// </summary>
        private async Task<ServiceOrderEntry> LoadOrder()
        {
            ServiceOrderEntry o = null;
            var auth = new ClientAuthentication
            {
                AuthenticationType = AuthenticationType.Basic,
                Username = Cashier.GetSetting("CentralServiceUsername", ""),
                Password = Cashier.GetSetting("CentralServicePassword", "")
            };

            string url = $"{ServerUrl}/api/service/{OrderGuid}";
            try
            {
                var r = new RestApiClient<ServiceOrderEntry>(url, auth);
                var msg = await r.Get();
                o = msg;
                //der skal sætte guid, pga. det er brugt til at konfigurere serveren ud fra.
                o.OrderOriginType = V3OrderOriginTypeEnum.ServiceOrder;
                // The entry's Guid is replaced by the order number. CloseAllInApps builds its
                // manager from this value, so the later close URL uses the order number.
                o.Guid = msg.OrderNumber.ToString();
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return o;
        }

        /// <summary>
        /// Works in two passes. The first pass syncs each article that has a number and a non-zero
        /// row sum from the central server and checks that it exists locally. Any missing article
        /// aborts the method before the receipt is changed. The second pass adds every order row to
        /// the receipt. The method returns the receipt, or null on a missing article or any
        /// exception.
        /// </summary>
        private ReceiptEntry CreateReceipt(ServiceOrderEntry order)
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            try
            {
                /*
                 Update articles
                 */
                foreach (var orderArticle in order.Articles.Where(e => !string.IsNullOrWhiteSpace(e.ArticleNumber) && e.RowSum != 0))
                {
                    if (!string.IsNullOrWhiteSpace(orderArticle.ArticleNumber))
                    {
                        try
                        {
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Updating article {0} from Central.", orderArticle.ArticleNumber);
                            }
                            // A sync failure is only logged. The local datastore lookup below
                            // decides whether the article can be used.
                            new SingleArticleSynchronizer().Load(orderArticle.ArticleNumber);
                        }
                        catch (Exception ex)
                        {
                            log.ErrorFormat("Error while updating one article from Central [{0}]", orderArticle.ArticleNumber);
                            log.Error(ex);
                        }

                        var a = Cashier.DS.ArticleDatastore.GetArticleEntry(orderArticle.ArticleNumber);
                        if (a == null)
                        {
                            //Not found even when updated from central server.
                            if (log.IsDebugEnabled)
                            {
                                log.DebugFormat("Article {0} is not current in Central.", orderArticle.ArticleNumber);
                            }

                            Cashier.UI.AlertThem(Tr("Artikeln ") + orderArticle.ArticleNumber + Tr(" är inte tillgänglig.") + Environment.NewLine
                                    + Environment.NewLine + Tr("Om artikeln är nyligen skapa kan det ta lite tid innan den är tillgänglig för kassan.")
                                    + Environment.NewLine + Tr("Prova om en liten stund igen."), Tr("Artikel inte tillgänglig"));
                            // This return happens before anything has been written to the receipt,
                            // so the cashier can retry later without leaving half an order behind.
                            return null;
                        }
                    }
                }


                if (order?.MemberNo != null)
                {
                    // The customer is taken only when the receipt holds no orders yet, so the
                    // first order on a receipt decides the customer.
                    if (!(receipt.V3Orders?.Count > 0))
                    {
                        receipt.Customer = GetCustomer(order?.MemberNo);
                        if (receipt.Customer == null)
                        {
                            receipt.CustomerName = receipt.CustomerName;
                            receipt.CustomerNumber = receipt.CustomerNumber;

                        }
                        else
                        {
                            // A customer record that was found supplies the name and number shown
                            // on the receipt, with empty strings in place of null values.
                            receipt.CustomerName = receipt.Customer?.Name ?? "";
                            receipt.CustomerNumber = receipt.Customer?.CustomerNumber ?? "";

                        }
                    }
                }
                // These receipt-level service fields are overwritten by each order built into the
                // same receipt, so the last order's values remain.
                receipt.NonAccumulativeReceipt = true;
                receipt.CentralServiceOrderNumber = order.OrderNumber;
                receipt.CentralOrderOurReference = order.OurReference;
                receipt.CentralServicePerformedBy = order.PerformedBy;
                receipt.TakeawayEnabled = order.TakeawayEnabled;
                receipt.ServiceRepairEnabled = order.ServiceReparEnabled;

                // Each add is expected to append exactly one row at the end. If the receipt
                // already has 3 rows, the first order row is at index 3, and the index moves on by
                // one per row.
                int nonAccumulatedIndex = receipt.Articles.Count;

                foreach (var orderArticle in order.Articles)
                {
                    // The quantity is rounded to at most four decimals before conversion. For
                    // example, 1.23456 is formatted as "1.2346" and becomes 1.2346m.
                    Cashier.AddArticleToCurrentReceiptAsNonAccumulative(orderArticle.ArticleNumber, Convert.ToDecimal(orderArticle.Quantity.ToString("0.####")), false, orderArticle.ArticleName);


                    // The row is priced at its sum before discount. With RowSum 80 and Discount
                    // 20, the net sum is set to 100, and the amount discount added below takes the
                    // 20 back off.
                    receipt.Articles[nonAccumulatedIndex].SetNewNetPriceSum(0, 0, orderArticle.RowSum + orderArticle.Discount);
                    // These origin fields tag the row with its service order number, type and
                    // display name, linking it back to this order.
                    receipt.Articles[nonAccumulatedIndex].V3OrderOrigin = order.OrderNumber.ToString();
                    receipt.Articles[nonAccumulatedIndex].V3OrderOriginType = V3OrderOriginTypeEnum.ServiceOrder;
                    receipt.Articles[nonAccumulatedIndex].V3OrderOriginName = $"{Tr("Service")} {order.OrderNumber}"; ;

                    if (orderArticle.Discount != 0)
                    {

                        List<DiscountEntry> discounts = Cashier.DS.CurrentReceipt.Discount;
                        ArticleDiscountEntry newRowDiscount = new ArticleDiscountEntry();
                        // The discount is tied to its row through the row's ArticleGuid. It is
                        // marked non-accumulative like the row, and Quantity and OrginalAmount
                        // mirror the row's values.
                        newRowDiscount.ArticleRefs = new List<string> { receipt.Articles[nonAccumulatedIndex].ArticleGuid };
                        newRowDiscount.DiscountType = DiscountType.Amount;
                        newRowDiscount.Quantity = receipt.Articles[nonAccumulatedIndex].Quantity;
                        newRowDiscount.OrginalAmount = orderArticle.RowSum + orderArticle.Discount;
                        newRowDiscount.Value = orderArticle.Discount;
                        newRowDiscount.ArticleNumber = receipt.Articles[nonAccumulatedIndex].ArticleNumber;
                        newRowDiscount.Name = string.Format(Tr("Rabatt"), receipt.Articles[nonAccumulatedIndex].Name, orderArticle.Discount);
                        newRowDiscount.Note = "";
                        newRowDiscount.NonAccumulativeArticle = true;

                        discounts.Add(newRowDiscount);
                    }
                    // Discounts, campaigns and calculated sets are reapplied after every row, and
                    // once more after the order-level discount.
                    Cashier.DiscountManager.RecalculateDiscount();
                    Cashier.CampaignManager.ApplyCampaigns(receipt);
                    Cashier.ArticleSetManager.ApplyCalculatedSets();

                    if (log.IsDebugEnabled)
                    {
                        log.DebugFormat("Article {0} was added to the receipt", orderArticle.ArticleNumber);
                    }

                    nonAccumulatedIndex++;

                }
                // An order-level discount becomes a percent entry. With order 123 and Discount
                // 12.5, the name reads along the lines of "Order 123 12.5% rabatt" after
                // translation. TotalOrderDiscount carries the order's total discount alongside the
                // percent.
                if (order.Discount != 0)
                {
                    List<DiscountEntry> discounts = Cashier.GetCurrentReceipt().Discount;
                    V3OrderDiscountEntry newTotRowDiscount = new V3OrderDiscountEntry
                    {
                        DiscountType = DiscountType.Percent,
                        Name = string.Format(string.Format("{0} {1} {2:0.##}% {3}", Tr("Order"), order.OrderNumber, order.Discount, Tr("rabatt"))),
                        Value = order.Discount,
                        Note = "",
                        TotalOrderDiscount = order.TotalDiscount,
                        V3OrderOrigin = order.OrderNumber.ToString(),
                        V3OrderOriginType = V3OrderOriginTypeEnum.ServiceOrder
                    };
                    discounts.Add(newTotRowDiscount);
                }
                Cashier.DiscountManager.RecalculateDiscount();
                Cashier.CampaignManager.ApplyCampaigns(receipt);
                Cashier.ArticleSetManager.ApplyCalculatedSets();

                log.Debug("Successfully loaded order details.");
                return receipt;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Sends a PUT of the close entry to {ServerUrl}/api/service/{OrderGuid}/close/withpayment.
        /// It returns true only when the call completes without an exception, ignores the response
        /// body, and logs any failure.
        /// </summary>
        private async Task<bool> CloseInApps(V3OrderCloseEntry order)
        {
            var b = false;
            var auth = new ClientAuthentication
            {
                AuthenticationType = AuthenticationType.Basic,
                Username = Cashier.GetSetting("CentralServiceUsername", ""),
                Password = Cashier.GetSetting("CentralServicePassword", "")
            };

            string url = $"{ServerUrl}/api/service/{OrderGuid}/close/withpayment";
            try
            {
                var r = new RestApiClient<V3OrderCloseEntry, object>(url, auth, true, true, true);
                await r.Put(order);
                b = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
            return b;
        }

        /// <summary>
        /// Closes every ServiceOrder-type entry in the receipt's V3Orders with card payment
        /// details. Each failure is cached and the loop moves on to the next order, so one failed
        /// close does not stop the others.
        /// </summary>
        public static async Task CloseAllInApps(ReceiptEntry receipt)
        {
            var terminalId = Cashier.GetSettingString("CashierNumber");
            //Mark all Service Orders in the Receipt as closed in APPS
            foreach (ServiceOrderEntry o in receipt.V3Orders.Where(e => e.OrderOriginType == V3OrderOriginTypeEnum.ServiceOrder))
            {
                var data = new V3OrderCloseEntry
                {
                    OrderNumber = o.OrderNumber,
                    PaymentOption = PaymentOption.TerminalCard,
                    PaymentOrigin = "LorbeDor",
                    PaymentReference = (receipt.IsInvoice ? Tr("Order/Faktura") : terminalId) + ":" + receipt.ReceiptNumber.ToString(),
                    PaymentStatus = PaymentStatus.Paid
                };

                // Each order gets its own manager built from its Guid, which LoadOrder set to the
                // order number.
                var manager = new ServiceOrderManager(o.Guid);
                if (!await manager.CloseInApps(data))
                {
                    log.DebugFormat("Unable to close ServiceOrder with id " + o.Guid + ". It will be cached to file and resent later.");
                    SaveToCache(V3OrderOriginTypeEnum.ServiceOrder, data, o.Guid);
                }
            }
        }

        /// <summary>
        /// Returns false for a null file, a file of another origin type, or a file without data.
        /// Otherwise it returns the outcome of resending the stored close entry, using the file's
        /// Id as the order guid.
        /// </summary>
        public static async Task<bool> CloseCachedOrder(OrderCacheFile cacheFile)
        {
            var b = false;
            if (cacheFile != null)
            {
                if (cacheFile.FileType == V3OrderOriginTypeEnum.ServiceOrder)
                {
                    if (cacheFile.Data != null)
                    {
                        log.DebugFormat($"Resending Close for Service Order {cacheFile?.Data?.OrderNumber}");
                        var manager = new ServiceOrderManager(cacheFile.Id);
                        b = await manager.CloseInApps(cacheFile.Data);
                    }
                }
            }

            return b;
        }


    }
}
