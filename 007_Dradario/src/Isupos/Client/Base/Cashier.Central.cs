using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Central;
using Dradario.Isupos.Client.Base.Data.Customer;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.ArticleUpdater;
using Dradario.Isupos.Client.Base.Modules.ReceiptSender;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using static Dradario.Bribera.Translation.Manager;
using OrderV2 = Dradario.Isupos.Client.Base.Data.Order.v2.Order;
using Visma = Dradario.Isupos.ISUVisma.ServiceLibrary;
using MemberCardResult = Dradario.Lagerkoll.CentralServiceLibrary.MemberCardResult;
using CentralResultStatus = Dradario.Lagerkoll.CentralServiceLibrary.ResultStatusEnum;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The cashier's links to the central server (Apps), the Visma service and the orders closed
    /// from receipts.
    /// </summary>
    public partial class Cashier
    {
        /// <summary>Central server integration switched on (setting CentralServiceActive).</summary>
        public static bool IsCentralServiceActive
        {
            get { return GetSetting("CentralServiceActive", false); }
        }

        /// <summary>Where the customer register comes from (setting CustomerDatasource).</summary>
        public static CustomerDatasourceEnum CustomerDatasource
        {
            get
            {
                object value = GetSetting("CustomerDatasource");
                CustomerDatasourceEnum result;
                if (value != null && Enum.TryParse(value.ToString(), out result))
                    return result;
                return CustomerDatasourceEnum.Local;
            }
        }

        /// <summary>Orders V2 closed by the last receipt; their vouchers and documents follow the receipt.</summary>
        public static List<CloseCentralV2OrderResponse> ClosedV2Orders { get; set; }

        /// <summary>Raised when the articles in the datastore changed, so screens showing them reload.</summary>
        public static event EventHandler ArticleListUpdated;
        public static event EventHandler NotificationsUpdated;
        public static event EventHandler SupportInformationUpdated;
        public static event EventHandler VersionInformationUpdated;

        public static void UpdateArticleList()
        {
            ArticleListUpdated?.Invoke(null, EventArgs.Empty);
        }

        public static void RaiseNotificationsUpdated()
        {
            NotificationsUpdated?.Invoke(null, EventArgs.Empty);
        }

        public static void RaiseSupportInformationUpdated()
        {
            SupportInformationUpdated?.Invoke(null, EventArgs.Empty);
        }

        public static void RaiseVersionInformationUpdated()
        {
            VersionInformationUpdated?.Invoke(null, EventArgs.Empty);
        }

        /// <summary>Starts the task queue of the central server client (Cashier.Central).</summary>
        public static void StartCentralAPI()
        {
            if (Central != null)
                return;
            Central = new CentralAPI.Central(GetSettingString("CentralServiceUrl"), GetSettingString("CentralServiceUsername"), GetSettingString("CentralServicePassword"));
            Central.Start();
        }

        /// <summary>Asks the central server whether it is there (api/ping); HasInternet is its answer.</summary>
        public static void CheckInternet()
        {
            try
            {
                ArticleSynchronizer.SetServerTimeOffset();
                HasInternet = true;
            }
            catch (Exception ex)
            {
                log.Warn("The central server does not answer.", ex);
                HasInternet = false;
            }
            InternetChecked = true;
        }

        /// <summary>Sends what waits in the local caches, once the server answers: receipts, and the EOD vouchers.</summary>
        public static void SendCacheToCentral()
        {
            CheckInternet();
            if (ReceiptQueueList.Instance.Queue == null)
                ReceiptQueueList.Instance.Load();
            while (!ReceiptQueueList.Instance.SendNextInQueue())
            {
            }
            Modules.VoucherExport.Export.ResendCache();
        }

        /// <summary>An article on the open receipt is not replaced by a sync until the receipt is done.</summary>
        public static bool IsArticleUsedOnCurrentReceipt(string articleNumber)
        {
            var receipt = DS?.CurrentReceipt;
            return receipt != null && receipt.Articles.Any(a => a.ArticleNumber == articleNumber);
        }

        /// <summary>Writes one article as the central server sent it into the datastore.</summary>
        public static void UpdateArticleInDBFromCentralArt(CentralArticleResult article)
        {
            if (article?.Article == null)
                return;
            DS.ArticleDatastore.Upsert(article.Article);
            UpdateArticleList();
        }

        /// <summary>Fetches one article from the central server into the datastore.</summary>
        public static void UpdateOneArticleFromCentral(string articleNumber)
        {
            if (!IsCentralServiceActive || string.IsNullOrWhiteSpace(articleNumber))
                return;
            new SingleArticleSynchronizer().Load(articleNumber);
        }

        /// <summary>Lets the screen and its messages run while the caller waits for the central server.</summary>
        public static void EaseThePain()
        {
            Application.DoEvents();
        }

        /// <summary>Creates an order in Apps (an invoice draft sent as an Apps order); the answer is logged.</summary>
        public static void CreateOrderInCentral(Data.Order.OrderEntry order)
        {
            if (Central == null || order == null)
                return;
            Central.AddTask(new CentralTask<string>
            {
                RequestURI = "api/order",
                ExecuteAfter = DateTime.Now,
                OperationType = CentralTaskOperationType.Post,
                Data = new CentralTaskData { Data = order },
                OnOKAfterExecution = x => log.InfoFormat("Order for customer {0} created in Apps.", order.MemberNo),
                OnErrorAfterExecution = x => log.ErrorFormat("Unable to create order for customer {0} in Apps: {1}", order.MemberNo, x.TaskResult?.Content)
            });
        }

        /// <summary>A value card sold on the receipt is created in, or topped up on, the central card list.</summary>
        private static void RegisterCardInCentral(ReceiptArticleEntry article, string customerNumber)
        {
            if (string.IsNullOrWhiteSpace(article.CardNumber))
                return;
            MemberCardResult result = article.OpType == CardOpType.Increase
                ? CentralWcf.IncreaseAmount(article.CardNumber, article.CardAmount)
                : CentralWcf.AddValueCard(article.CardNumber, article.CardAmount, article.CardValidTo);
            if (result == null || result.Status != CentralResultStatus.Ok)
                log.ErrorFormat("Card {0} of customer {1} was not registered in Apps: {2}", article.CardNumber, customerNumber, result?.Message);
        }

        /// <summary>Closes the Fortnox order the receipt was made from, with the rows that were sold.</summary>
        private static void CloseFortnoxOrder(int orderNumber, List<ReceiptArticleEntry> articles)
        {
            if (Central == null)
                return;
            Central.AddTask(new CentralTask<string>
            {
                RequestURI = string.Format("api/fortnox/1/order/{0}/close", orderNumber),
                ExecuteAfter = DateTime.Now,
                OperationType = CentralTaskOperationType.Put,
                Data = new CentralTaskData
                {
                    Data = articles.Select(a => new { a.ArticleNumber, a.Quantity, a.NetPriceSum }).ToList()
                },
                OnOKAfterExecution = x => log.InfoFormat("Fortnox order {0} closed.", orderNumber),
                OnErrorAfterExecution = x => log.ErrorFormat("Unable to close Fortnox order {0}: {1}", orderNumber, x.TaskResult?.Content)
            });
        }

        /// <summary>A receipt that is not an order's note goes to Visma as an order, when the Visma service is on.</summary>
        private static void SendToVisma()
        {
            if (!GetSetting("VismaServiceActive", false) || VismaWcf == null)
                return;
            ReceiptEntry receipt = DS.CurrentReceipt;
            var order = new Visma.Order
            {
                CustomerNumber = string.IsNullOrWhiteSpace(receipt.CustomerNumber) ? GetSettingString("VismaDefaultCustomer") : receipt.CustomerNumber,
                YourReference = GetSettingString("CashierNumber") + ":" + receipt.ReceiptNumber
            };
            int line = 1;
            foreach (ReceiptArticleEntry a in receipt.Articles)
            {
                order.Rows.Add(new Visma.OrderRow { LineNumber = line++, ArticleNumber = a.ArticleNumber, Text = a.Name, Quantity = a.Quantity, PriceIncVat = a.NetPriceSum });
            }
            Visma.OrderAddResult result = VismaWcf.OrderAdd(order);
            if (result.Status != Visma.ResultStatusEnum.OK)
                log.ErrorFormat("Receipt {0} not sent to Visma: {1}", receipt.ReceiptNumber, result.Message);
        }

        /// <summary>A receipt closing a Visma order makes a delivery note of the rows that were sold.</summary>
        private static void CreateNoteFromOrderReceipt()
        {
            if (!GetSetting("VismaServiceActive", false) || VismaWcf == null)
                return;
            ReceiptEntry receipt = DS.CurrentReceipt;
            double orderNumber;
            if (!double.TryParse(receipt.OrderNumber, out orderNumber))
                return;
            var rows = new Dictionary<int, Visma.OrderUpdateEntry>();
            int line = 1;
            foreach (ReceiptArticleEntry a in receipt.Articles)
                rows.Add(line++, new Visma.OrderUpdateEntry { ArticleNumber = a.ArticleNumber, Quantity = a.Quantity });
            Visma.OrderCreateNoteResult result = VismaWcf.CreateNote(orderNumber, rows);
            if (result.Status != Visma.ResultStatusEnum.OK)
                log.ErrorFormat("No Visma note for order {0}: {1}", orderNumber, result.Message);
        }

        /// <summary>Prints the receipt an order was closed with as the order's acknowledgement.</summary>
        public static void PrintV3OrderAcknowledgement(ReceiptEntry receipt, string documentName)
        {
            PrinterInfo printer = ReceiptPrinter.GetReceiptPrinter();
            if (printer?.PrinterName == null)
                return;
            PrintLines(printer.PrinterName, documentName,
                new[] { Legal.CompanyName, documentName, DateTime.Now.ToString("yyyy-MM-dd HH:mm"), "" }
                .Concat(receipt.Articles.Select(a => string.Format("{0:0.##} x {1}  {2:0.00}", a.Quantity, a.Name, a.NetPriceSum)))
                .Concat(new[] { "", Tr("Kvittens") }));
        }

        /// <summary>Prints the voucher of the part of an order V2 that was invoiced.</summary>
        private static void PrintOrderV2InvoiceVoucher(OrderV2 order)
        {
            if (order == null || order.TotalInvoiceAmountInclVat == 0)
                return;
            PrinterInfo printer = ReceiptPrinter.GetReceiptPrinter();
            if (printer?.PrinterName == null)
                return;
            PrintLines(printer.PrinterName, Tr("Fakturaunderlag") + " " + order.Number, new[]
            {
                Legal.CompanyName, Tr("Fakturaunderlag"), Tr("Order") + " " + order.Number,
                order.CustomerFullName ?? order.MemberCompanyName ?? "", order.RequisitionNumber ?? "", "",
                Tr("Fakturerat") + string.Format(" {0:0.00}", order.TotalInvoiceAmountInclVat)
            });
        }

        private static void PrintLines(string printerName, string documentName, IEnumerable<string> lines)
        {
            var text = lines.ToList();
            using (var document = new PrintDocument { DocumentName = documentName })
            using (var font = new Font(FontFamily.GenericMonospace, 8))
            {
                document.PrinterSettings.PrinterName = printerName;
                document.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top;
                    foreach (string line in text)
                    {
                        e.Graphics.DrawString(line ?? "", font, Brushes.Black, e.MarginBounds.Left, y);
                        y += font.GetHeight(e.Graphics);
                    }
                };
                try
                {
                    document.Print();
                }
                catch (Exception ex)
                {
                    log.Error("Unable to print " + documentName, ex);
                }
            }
        }

        /// <summary>Lists the documents the central server made for the closed orders, each opened by a click.</summary>
        private static void ShowServeITDocumentDialog(List<CloseCentralV2OrderResponse> orders)
        {
            var documents = orders.Where(o => o.PurchaseResponse?.Documents != null).SelectMany(o => o.PurchaseResponse.Documents).Where(d => !string.IsNullOrWhiteSpace(d.Url)).ToList();
            if (documents.Count == 0)
                return;
            using (var dialog = new Form { Text = Tr("Dokument"), StartPosition = FormStartPosition.CenterScreen, Width = 420, Height = 120 + 28 * documents.Count })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
                foreach (var d in documents)
                {
                    var link = new LinkLabel { Text = d.Name ?? d.Url, AutoSize = true };
                    string url = d.Url;
                    link.LinkClicked += (s, e) => Process.Start(url);
                    panel.Controls.Add(link);
                }
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dialog.Controls.Add(panel);
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                dialog.ShowDialog(UI);
            }
        }
    }
}
