/*
 * Fetches service orders, their attachments and Fortnox orders from Central by queuing one-shot
 * CentralTask requests that are due immediately, then acts on each result in the task's success
 * callback. A service order becomes rows and discounts on the current receipt: rows with the same
 * article number are merged unless the article is non-accumulative, and row discounts are spread
 * per unit. Attachments are saved and opened, and chunked ones collect in the shared fileChunks
 * field until every part has arrived. Callbacks reach controls through Invoke, and creating a
 * receipt or opening an attachment closes the dialog with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using Dradario.Isupos.UiManager.Gui;

using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data;

using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.ServiceOrder;
using Dradario.Isupos.Client.Base.Data.Fortnox;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public partial class CentralOrderDialog : ISUGuiForm
    {
        /// <summary>
        /// Queues the fetch of one service order and returns at once; the receipt is filled in
        /// later, when the task's success callback runs.
        /// </summary>
        private void LoadServiceOrderAndCreateReceipt(string ordernum)
        {
            Central central = Cashier.Central;
            CentralTask<ServiceOrderEntry> ct = new CentralTask<ServiceOrderEntry>();
            // The order number is appended to the path as given, with no escaping.
            ct.RequestURI = "api/service/" + ordernum;
            ct.ExecuteAfter = DateTime.Now;
            ct.IsRecurring = false;
            ct.OnExecution = delegate(CentralTask x)
            {
                log.Debug(string.Format("Retrieving order details for order {2} and preparing to create a receipt from that. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI, ordernum));
            };
            // Runs only when the request succeeds. Any exception inside, including a missing
            // article, is logged and reported in a message box, and the dialog stays open.
            ct.OnOKAfterExecution = delegate(CentralTask x)
            {
                try
                {
                    ServiceOrderEntry data = (ServiceOrderEntry)x.TaskResult.Result;
                    ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                    // These header fields are set before the article loop, so they stay on the
                    // receipt even if a later article fails.
                    receipt.CentralServiceOrderNumber = data.OrderNumber;
                    receipt.CentralOrderOurReference = data.OurReference;
                    receipt.CentralServicePerformedBy = data.PerformedBy;

                    // First pass: merge the order's rows by article number. Second pass: add the
                    // merged rows to the receipt and attach their discounts.
                    List<ServiceOrderArticleEntry> mergedArticles = new List<ServiceOrderArticleEntry>();

                    foreach (var entry in data.Articles) {
                        Cashier.UpdateOneArticleFromCentral(entry.ArticleNumber);

                        var article = Cashier.DS.ArticleDatastore.GetArticleEntry(entry.ArticleNumber);

                        // An article missing both locally and after the refresh aborts the whole
                        // receipt through the catch block below.
                        if (article == null)
                            throw new InvalidOperationException("Article not found: " + entry.ArticleNumber);

                        if (article != null) {
                            // Non-accumulative articles keep one receipt row per order row, even
                            // when the article number repeats.
                            if (article.NonAccumulative)
                                mergedArticles.Add(entry);
                            else {
                                // Example: two rows of article A with quantities 1 and 2,
                                // discounts 5 and 10 and row sums 45 and 90 merge into one row
                                // with quantity 3, discount 15 and row sum 135.
                                var mergedEntry = mergedArticles.FirstOrDefault(e => e.ArticleNumber == entry.ArticleNumber);

                                if (mergedEntry == null)
                                    mergedArticles.Add(entry);
                                else {
                                    // The sums are added onto the first occurrence, so that entry
                                    // object from data.Articles is changed in place.
                                    mergedEntry.Quantity += entry.Quantity;
                                    mergedEntry.Discount += entry.Discount;
                                    mergedEntry.RowSum += entry.RowSum;
                                }
                            }
                        }
                    }

                    // The new rows start at the current row count. The index assumes each
                    // AddArticleToCurrentReceipt call appends exactly one row at the end.
                    int indexOnReceipt = receipt.Articles.Count;

                    foreach (var e in mergedArticles)
                    {
                        // Looked up again here because the first pass used a loop-local variable.
                        // Every article here passed the null check in the first pass.
                        ArticleEntry article = Cashier.DS.ArticleDatastore.GetArticleEntry(e.ArticleNumber);

                        // The quantity is rounded to at most four decimals by formatting, then
                        // parsed back; for example 1.23456 becomes 1.2346. Both steps use the
                        // current culture.
                        Cashier.AddArticleToCurrentReceipt(e.ArticleNumber, Convert.ToDecimal(e.Quantity.ToString("0.####")));

                        // For an article with no net price, the row total is set to the
                        // pre-discount sum; for example a row sum of 80 with a discount of 20
                        // gives 100.
                        if (article.NetPrice == 0) {
                            receipt.Articles[indexOnReceipt].SetNewNetPriceSum(article.GrossPrice, article.NetPrice, e.RowSum + e.Discount, false);
                        }

                        // One amount discount is added per started unit, each for Discount /
                        // Ceiling(Quantity). Quantity 3 with a discount of 30 gives three
                        // discounts of 10. Quantity 2.5 runs the loop for i = 0, 1 and 2, giving
                        // three discounts of Discount / 3.
                        for (int i = 0; i < e.Quantity; i++)
                        {
                            // All discounts of this row point at the same receipt row, through its
                            // ArticleGuid.
                            if (e.Discount != 0) {
                                Cashier.GetCurrentReceipt().Discount.Add(new ArticleDiscountEntry
                                {
                                    ArticleRef = receipt.Articles[indexOnReceipt].ArticleGuid,
                                    DiscountType = DiscountType.Amount,
                                    OrginalAmount = e.RetailPrice,
                                    Value = (e.Discount / Math.Ceiling(e.Quantity)),
                                    ArticleNumber = receipt.Articles[indexOnReceipt].ArticleNumber,
                                    Name = "Rabatt",
                                    Note = ""
                                });
                            }
                        }

                        // Moves to the row that the next AddArticleToCurrentReceipt call appends.
                        indexOnReceipt++;
                    }
                    
                    // The order-level discount becomes one percent discount on the whole receipt.
                    // Its label shows at most two decimals, so 12.5 reads "12.5%".
                    if (data.Discount != 0) {
                        Cashier.GetCurrentReceipt().Discount.Add(new ReceiptDiscountEntry
                        {
                            DiscountType = DiscountType.Percent, Value = data.Discount,
                            Name = string.Format("Rabatt på kvitto {0:0.##}%", data.Discount), Note = ""
                        });
                    }

                    // The callback runs through Invoke, so the dialog is closed on the grid's UI
                    // thread.
                    this.orderArticleGrid.Invoke((MethodInvoker) delegate() {
                        DialogResult = DialogResult.OK;
                        Close();
                    });

                    log.Debug("Successfully created receipt.");

                }
                catch (Exception ex)
                {
                    log.Error("Unable to create receipt from Service order", ex);
                    this.Invoke((MethodInvoker)delegate() {
                        MessageBox.Show("Servicen innehåller artiklar som varken finns i kassan eller Central.\n\nKontrollera servicen i Central.", "Kontrollera servicen i Central.", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    });
                }
            };
            central.AddTask(ct);
        }

        /// <summary>
        /// Requests one chunk of the work order attachment. The default chunk 0 is the call that
        /// starts a download; the reply tells whether more chunks exist.
        /// </summary>
        private void DownloadServiceOrderWorkorder(string ordernum, int chunk = 0)
        {
            Central central = Cashier.Central;
            CentralTask<CentralAttachment> ct = new CentralTask<CentralAttachment>();
            ct.RequestURI = "api/service/" + ordernum + "/attachment/workorder/" + chunk.ToString();
            ct.ExecuteAfter = DateTime.Now;
            ct.IsRecurring = false;
            ct.OnExecution = delegate(CentralTask x)
            {
                log.Info(string.Format("Retrieving order document. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            ct.OnOKAfterExecution = delegate(CentralTask x)
            {
                CentralAttachment attachment = (CentralAttachment)x.TaskResult.Result;
                log.InfoFormat("Filename: {0}, Type: {1}, IsChunked: {2}, Chunk: {3}, TotalChunks: {4}", attachment.Filename, attachment.Mimetype, attachment.IsChunked, attachment.CurrentChunk, attachment.ChunksTotal);
                // A single-part file is saved, opened with its associated program through
                // Process.Start, and the dialog then closes.
                if (!attachment.IsChunked)
                {
                    string path = attachment.SaveFile();
                    log.InfoFormat("Saving attachment to: {0}", path);
                    Process.Start(path);
                    // Clears the shared chunk list so a later download starts fresh.
                    fileChunks = null;
                    PleaseMinimize = true;
                    orderArticleGrid.Invoke((MethodInvoker)delegate() {  DialogResult = DialogResult.OK; Close(); });
                }
                else if (attachment.IsChunked)
                {
                    // Only the reply for chunk 0 creates the shared list and queues requests for
                    // the remaining chunks. Replies for other chunks just add to the list.
                    if (attachment.CurrentChunk == 0)
                    {
                        fileChunks = new List<CentralAttachment>();
                        log.Debug("Queuing up a load of CentralTasks to get the rest of the chunks.");
                        // Counts down from the last chunk; with ChunksTotal 4 this queues chunks
                        // 3, 2 and 1 through DownloadOrderDocument.
                        for (int i = attachment.ChunksTotal - 1; i > 0; i--)
                        {
                            DownloadOrderDocument(ordernum, i);
                        }
                    }
                    // Replies are stored in arrival order, which can differ from chunk order.
                    fileChunks.Add(attachment);

                    log.DebugFormat("The file Chunksize is {0}. ", fileChunks.Count);

                    
                    // The file is built only when the number of stored parts equals ChunksTotal.
                    // For example, with 4 chunks the fourth reply to arrive saves the file, opens
                    // it and closes the dialog.
                    if (fileChunks.Count == attachment.ChunksTotal)
                    {
                        string path = CentralAttachment.SaveFile(fileChunks);
                        log.InfoFormat("Saving attachment to: {0}", path);
                        Process.Start(path);
                        fileChunks = null;
                        PleaseMinimize = true;
                        orderArticleGrid.Invoke((MethodInvoker)delegate() { DialogResult = DialogResult.OK; Close(); });
                    }

                }
            };
            central.AddTask(ct);
        }

        /// <summary>
        /// Same flow as DownloadServiceOrderWorkorder, but for the receipt attachment. It shares
        /// the same fileChunks field, so only one chunked download can run at a time without mixing
        /// parts.
        /// </summary>
        private void DownloadServiceOrderReceipt(string ordernum, int chunk = 0)
        {
            Central central = Cashier.Central;
            CentralTask<CentralAttachment> ct = new CentralTask<CentralAttachment>();
            ct.RequestURI = "api/service/" + ordernum + "/attachment/receipt/" + chunk.ToString();
            ct.ExecuteAfter = DateTime.Now;
            ct.IsRecurring = false;
            ct.OnExecution = delegate(CentralTask x)
            {
                log.Info(string.Format("Retrieving order document. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            ct.OnOKAfterExecution = delegate(CentralTask x)
            {
                CentralAttachment attachment = (CentralAttachment)x.TaskResult.Result;
                log.InfoFormat("Filename: {0}, Type: {1}, IsChunked: {2}, Chunk: {3}, TotalChunks: {4}", attachment.Filename, attachment.Mimetype, attachment.IsChunked, attachment.CurrentChunk, attachment.ChunksTotal);
                if (!attachment.IsChunked)
                {
                    string path = attachment.SaveFile();
                    log.InfoFormat("Saving attachment to: {0}", path);
                    Process.Start(path);
                    fileChunks = null;
                    PleaseMinimize = true;
                    orderArticleGrid.Invoke((MethodInvoker)delegate() { DialogResult = DialogResult.OK; Close(); });
                }
                else if (attachment.IsChunked)
                {
                    if (attachment.CurrentChunk == 0)
                    {
                        fileChunks = new List<CentralAttachment>();
                        log.Debug("Queuing up a load of CentralTasks to get the rest of the chunks.");
                        for (int i = attachment.ChunksTotal - 1; i > 0; i--)
                        {
                            DownloadOrderDocument(ordernum, i);
                        }
                    }
                    fileChunks.Add(attachment);

                    log.DebugFormat("The file Chunksize is {0}. ", fileChunks.Count);


                    if (fileChunks.Count == attachment.ChunksTotal)
                    {
                        string path = CentralAttachment.SaveFile(fileChunks);
                        log.InfoFormat("Saving attachment to: {0}", path);
                        Process.Start(path);
                        fileChunks = null;
                        PleaseMinimize = true;
                        orderArticleGrid.Invoke((MethodInvoker)delegate() { DialogResult = DialogResult.OK; Close(); });
                    }
                }
            };
            central.AddTask(ct);
        }

        /// <summary>
        /// Same flow as the other attachment downloads, for the service document attachment, using
        /// the shared fileChunks field.
        /// </summary>
        private void DownloadServiceOrderServiceDocument(string ordernum, int chunk = 0)
        {
            Central central = Cashier.Central;
            CentralTask<CentralAttachment> ct = new CentralTask<CentralAttachment>();
            ct.RequestURI = "api/service/" + ordernum + "/attachment/servicedocument/" + chunk.ToString();
            ct.ExecuteAfter = DateTime.Now;
            ct.IsRecurring = false;
            ct.OnExecution = delegate(CentralTask x)
            {
                log.Info(string.Format("Retrieving order document. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            ct.OnOKAfterExecution = delegate(CentralTask x)
            {
                CentralAttachment attachment = (CentralAttachment)x.TaskResult.Result;
                log.InfoFormat("Filename: {0}, Type: {1}, IsChunked: {2}, Chunk: {3}, TotalChunks: {4}", attachment.Filename, attachment.Mimetype, attachment.IsChunked, attachment.CurrentChunk, attachment.ChunksTotal);
                if (!attachment.IsChunked)
                {
                    string path = attachment.SaveFile();
                    log.InfoFormat("Saving attachment to: {0}", path);
                    Process.Start(path);
                    fileChunks = null;
                    PleaseMinimize = true;
                    orderArticleGrid.Invoke((MethodInvoker)delegate() { DialogResult = DialogResult.OK; Close(); });
                }
                else if (attachment.IsChunked)
                {
                    if (attachment.CurrentChunk == 0)
                    {
                        fileChunks = new List<CentralAttachment>();
                        log.Debug("Queuing up a load of CentralTasks to get the rest of the chunks.");
                        for (int i = attachment.ChunksTotal - 1; i > 0; i--)
                        {
                            DownloadOrderDocument(ordernum, i);
                        }
                    }
                    fileChunks.Add(attachment);

                    log.DebugFormat("The file Chunksize is {0}. ", fileChunks.Count);


                    if (fileChunks.Count == attachment.ChunksTotal)
                    {
                        string path = CentralAttachment.SaveFile(fileChunks);
                        log.InfoFormat("Saving attachment to: {0}", path);
                        Process.Start(path);
                        fileChunks = null;
                        PleaseMinimize = true;
                        orderArticleGrid.Invoke((MethodInvoker)delegate() { DialogResult = DialogResult.OK; Close(); });
                    }
                }
            };
            central.AddTask(ct);
        }

        /// <summary>
        /// Loads one page of open Fortnox orders into the order list grid, applying the current
        /// filter text.
        /// </summary>
        private void LoadFortnoxOrderListData(int page = 1)
        {
            // Returns without queuing any request when Fortnox orders are not allowed.
            if (!AllowFortnoxOrder)
                return;
            
            Central central = Cashier.Central;
            CentralTask<FortnoxOrderListEntry> ct = new CentralTask<FortnoxOrderListEntry>();
            ct.RequestURI = string.Format("api/fortnox/1/order/open/{0}", page);
            ct.ExecuteAfter = DateTime.Now;
            ct.IsRecurring = false;
            ct.OnExecution = delegate(CentralTask x)
            {
                // Clears the list, the detail grid and the summary texts before the fetch. This
                // runs only when called from a thread other than the grid's; otherwise the block
                // is skipped.
                if (this.fortnoxOrderDataGrid.InvokeRequired)
                    this.fortnoxOrderDataGrid.Invoke((MethodInvoker)delegate()
                    {
                        fortnoxOrderDataGrid.DataSource = null;
                        fortnoxOrderArticleGrid.DataSource = null;
                        fortnoxOrderNumberText.Text = "";
                        fortnoxOrderIncomingDateText.Text = "";
                        fortnoxOrderTotalIncVatText.Text = "";
                        fortnoxOrderTotalVatText.Text = "";
                    });
                log.Debug(string.Format("Retrieving list of all open Fortnox orders. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            ct.OnOKAfterExecution = delegate(CentralTask x)
            {
                var data = (FortnoxOrderListEntry)x.TaskResult.Result;
                // The grid is filled only through Invoke; on the grid's own thread this block is
                // skipped and nothing is shown.
                if (this.fortnoxOrderDataGrid.InvokeRequired)
                    this.fortnoxOrderDataGrid.Invoke((MethodInvoker) delegate()
                    {
                        var list = data.Orders;
                        // A row matches if its order number equals the filter exactly, or if its
                        // customer number or name contains the filter, ignoring case. Filter "ab"
                        // matches customer name "Abbe" but matches order 12 only if the filter is
                        // "12".
                        if (!string.IsNullOrWhiteSpace(FortnoxOrderFilterText))
                            list = data.Orders.Where(e => e.OrderNumber.ToString() == FortnoxOrderFilterText ||
                                e.CustomerNumber.ToLower().Contains(FortnoxOrderFilterText.ToLower()) ||
                                e.CustomerName.ToLower().Contains(FortnoxOrderFilterText.ToLower())
                                ).ToList();
                        fortnoxOrderDataGrid.DataSource = list;
                        fortnoxOrderDataGrid.ClearSelection();
                        // The header name is matched ignoring case. A blank or missing value
                        // leaves the tab title as plain "Ordrar".
                        var origin = x.TaskResult.Headers.FirstOrDefault(h => string.Equals(h.Key, "central-origin", StringComparison.OrdinalIgnoreCase)).Value;
                        if (string.IsNullOrWhiteSpace(origin))
                            fortnoxOrderTab.Text = "Ordrar";
                        else
                            fortnoxOrderTab.Text = "Ordrar i " + origin;
                    });
            };
            central.AddTask(ct);
        }

        /// <summary>
        /// Loads one Fortnox order and shows its rows and totals in the detail controls.
        /// </summary>
        private void LoadFortnoxOrderData(string ordernum)
        {
            Central central = Cashier.Central;
            CentralTask<FortnoxOrderEntry> ct = new CentralTask<FortnoxOrderEntry>();
            ct.RequestURI = string.Format("api/fortnox/1/order/{0}", ordernum);
            ct.ExecuteAfter = DateTime.Now;
            ct.IsRecurring = false;
            ct.OperationType = CentralTaskOperationType.GET;
            // Empties every detail field before the request, so old values are not shown while it
            // runs.
            ct.OnExecution = delegate(CentralTask x)
            {
                fortnoxOrderArticleGrid.Invoke((MethodInvoker)delegate()
                {
                    fortnoxOrderArticleGrid.DataSource = null;
                    fortnoxOrderNumberText.Text = "";
                    fortnoxOrderIncomingDateText.Text = "";
                    fortnoxOrderCustomerNumberText.Text = "";
                    fortnoxOrderCustomerNameText.Text = "";
                    fortnoxOrderTotalIncVatText.Text = "";
                    fortnoxOrderTotalVatText.Text = "";
                    fortnoxOrderAdminFee.Text = "";
                    fortnoxOrderFreight.Text = "";
                });
            };
            ct.OnOKAfterExecution = delegate(CentralTask x)
            {
                var data = (FortnoxOrderEntry)x.TaskResult.Result;

                // Each row is given the order's VAT-included flag before binding, so every row
                // uses the order's VAT setting.
                data.Articles.ForEach(a => { a.VatIncluded = data.VATIncluded; });
                this.fortnoxOrderArticleGrid.Invoke((MethodInvoker)delegate()
                {
                    // Rows with a blank article number are left out of the grid.
                    this.fortnoxOrderArticleGrid.DataSource = data.Articles.Where(e => !string.IsNullOrWhiteSpace(e.ArticleNumber)).ToList();
                    fortnoxOrderNumberText.Text = data.OrderNumber.ToString();
                    fortnoxOrderIncomingDateText.Text = data.OrderDate;
                    fortnoxOrderCustomerNumberText.Text = data.CustomerNumber;
                    fortnoxOrderCustomerNameText.Text = data.CustomerName;
                    // Amounts are formatted with the current culture's currency format.
                    fortnoxOrderTotalIncVatText.Text = data.TotalInclVat.ToString("C");
                    fortnoxOrderTotalVatText.Text = data.TotalVat.ToString("C");
                    fortnoxOrderAdminFee.Text = data.AdminFee.ToString("C");
                    fortnoxOrderFreight.Text = data.Freight.ToString("C");
                });
            };
            central.AddTask(ct);
        }
    }
}
