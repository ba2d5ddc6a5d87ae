/*
 * Event handlers and requests to the central server behind a dialog that lists orders, service
 * orders, bookings and Fortnox orders, and turns a chosen one into the current receipt. Each
 * loader builds a one-shot CentralTask with a request path and callbacks, then queues it on
 * Cashier.Central. The callbacks update grids and text boxes through Invoke, since they may run
 * off the thread that owns the controls. Grid clicks load the details of the clicked row, and the
 * row buttons act only on the first selected row. The Shown handler removes the tabs this dialog
 * may not show and loads the starting lists, and later tab changes reload the selected tab by its
 * Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FenviFen.Order;
using Dradario.Isupos.UiManager.Gui;
using log4net;
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base.Data.Order;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.ServiceOrder;
using Dradario.Isupos.Client.Base.Data.Fortnox;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base;
using Dradario.Bribera.Translation;
using FenviFen.Settings;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// Dialog that lists orders from central
    /// </summary>
    public partial class CentralOrderDialog : ISUGuiForm
    {
        #region Private methods
        /// <summary>
        /// Fills the current receipt from one Fortnox order once the central query succeeds, then
        /// closes the dialog with OK. The click handler sets the customer on the same current
        /// receipt before queuing this task, so the articles land on a receipt that already names
        /// the customer.
        /// </summary>
        private void LoadFortnoxOrderAndCreateReceipt(string ordernum)
        {
            Central central = Cashier.Central;

            CentralTask<FortnoxOrderEntry> task = new CentralTask<FortnoxOrderEntry>();
            task.RequestURI = string.Format(@"api/fortnox/1/order/{0}", ordernum);
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OperationType = CentralTaskOperationType.Query;
            // The success callback is the only place the receipt is changed. A failed query leaves
            // the receipt untouched and the dialog open.
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                FortnoxOrderEntry data = (FortnoxOrderEntry)x.TaskResult.Result;
                // The order carries one VAT flag for all of its rows, so each article copies it
                // before the prices below are applied.
                data.Articles.ForEach(a => a.VatIncluded = data.VATIncluded);

                ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                receipt.NonAccumulativeReceipt = true;
                receipt.FortnoxOrderNumber = data.OrderNumber;
                // This counts every row of the order, including rows without an article number
                // that add no receipt line below.
                receipt.ExternalOrderOrginalRowCount = data.Articles.Count;
                receipt.ExternalOrderHasVatIncludedOnArticles = data.VATIncluded;

                // lineNumber advances for every order row, skipped or not, so each receipt line
                // keeps its row position in the order. If row 2 has no article number, row 3
                // becomes the second added receipt line but still gets line number 3.
                int lineNumber = 1;
                int addedReceiptArticle = receipt.Articles.Count;
                foreach (var article in data.Articles)
                {
                    if (!string.IsNullOrWhiteSpace(article.ArticleNumber))
                    {
                        // The article is refreshed from central before it is added, so the receipt
                        // line starts from central's current article data.
                        Cashier.UpdateOneArticleFromCentral(article.ArticleNumber);
                        Cashier.DS.ArticleDatastore.GetArticleEntry(article.ArticleNumber);
                        // Formatting with "0.####" rounds the quantity to at most four decimals
                        // before it becomes a decimal, so 1.23456 is added as 1.2346 and 2.5000001
                        // as 2.5.
                        Cashier.AddArticleToCurrentReceiptAsNonAccumulative(article.ArticleNumber, Convert.ToDecimal(article.Quantity.ToString("0.####")));
                        // The receipt line is addressed by addedReceiptArticle, not by the loop
                        // position, because rows without an article number are skipped and add no
                        // receipt line. It starts after any lines the receipt already held
                        // before this order was loaded. Unit prices are the order's totals divided by
                        // quantity, so a row of 3 with 300 ex VAT and 375 inc VAT gives 100 and
                        // 125 per unit, while the line total stays the order's 375. A zero
                        // quantity keeps the article's own prices, since the divisions would fail.
                        if (article.Quantity != 0)
                        {
                            receipt.Articles[addedReceiptArticle].SetNewNetPriceSum(article.TotalPriceExVat / article.Quantity, article.TotalPriceIncVat / article.Quantity, article.TotalPriceIncVat, false);
                        }
                        receipt.Articles[addedReceiptArticle].ExternalOrderLineNumber = lineNumber;
                        addedReceiptArticle++;
                    }
                    lineNumber++;
                }

                // Closing has to happen on the UI thread, so it is marshalled through one of the
                // dialog's controls.
                fortnoxOrderArticleGrid.Invoke(new MethodInvoker(delegate
                {
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }));
            };
            central.AddTask(task);
        }
        #endregion

        #region Booking
        /// <summary>
        /// SelectedTab is null when the control has no tab left, and LoadTabData reads its Name, so
        /// the null check keeps that call from failing.
        /// </summary>
        private void orderTypesTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (orderTypesTabs.SelectedTab != null)
            {
                log.Debug("Selected tab is now: " + orderTypesTabs.SelectedTab.Name);
                LoadTabData();
            }
        }

        /// <summary>
        /// Loads the open bookings into bookingDataGrid and clears the detail panel while the
        /// request runs. Without the service order permission it returns before any request, which
        /// matches the Shown handler removing the booking tab in that case.
        /// </summary>
        private void LoadBookingListData()
        {
            if (!AllowServiceOrder)
            {
                return;
            }
            Central central = Cashier.Central;

            CentralTask<List<ServiceOrderInfoEntry>> task = new CentralTask<List<ServiceOrderInfoEntry>>();
            task.RequestURI = @"api/service/open";
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OnExecution = delegate (CentralTask x)
            {
                if (bookingDataGrid.InvokeRequired)
                {
                    bookingDataGrid.Invoke(new MethodInvoker(delegate
                    {
                        bookingDataGrid.DataSource = null;
                        bookingArticleDataGrid.DataSource = null;
                        bookingStartTimeText.Text = "";
                        bookingEndTimeText.Text = "";
                        bookingCustomerNameText.Text = "";
                        bookingCustomerNumberText.Text = "";
                        bookingTotalIncVatText.Text = "";
                        bookingTotalVatText.Text = "";
                    }));
                }
                log.Debug(string.Format("Retrieving list of all open service orders. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                List<ServiceOrderInfoEntry> data = (List<ServiceOrderInfoEntry>)x.TaskResult.Result;
                // Only shipped entries that start on or after 1 January 1970 are kept, sorted by
                // start time. An entry with the default DateTime start, year 1, is dropped.
                data = data.Where(e => e.BookingStartTime >= new DateTime(1970, 1, 1) && e.Status == OrderStatus.Shipped).OrderBy(e => e.BookingStartTime).ToList();

                if (bookingDataGrid.InvokeRequired)
                {
                    bookingDataGrid.Invoke(new MethodInvoker(delegate
                    {
                        bookingDataGrid.DataSource = data;
                        // ClearSelection stops the first row from looking chosen before the user
                        // clicks one. Only a cell click loads details.
                        bookingDataGrid.ClearSelection();
                    }));
                }
                else
                {
                    bookingDataGrid.DataSource = data;
                    bookingDataGrid.ClearSelection();
                }
                log.Debug("Successfully loaded list of all open service orders.");
            };
            central.AddTask(task);
        }

        /// <summary>
        /// Shows one booking's articles, customer, totals and times. The OnExecution callback
        /// blanks the panel first, so details from the previous booking are not shown while the
        /// request runs.
        /// </summary>
        private void LoadBookingData(string ordernum)
        {
            Central central = Cashier.Central;

            CentralTask<ServiceOrderEntry> task = new CentralTask<ServiceOrderEntry>();
            task.RequestURI = @"api/service/" + ordernum;
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OnExecution = delegate (CentralTask x)
            {
                log.Debug(string.Format("Retrieving details for booking order {2}. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI, ordernum));
                bookingArticleDataGrid.Invoke(new MethodInvoker(delegate
                {
                    bookingArticleDataGrid.DataSource = null;
                    bookingStartTimeText.Text = "";
                    bookingEndTimeText.Text = "";
                    bookingCustomerNameText.Text = "";
                    bookingCustomerNumberText.Text = "";
                    bookingTotalIncVatText.Text = "";
                    bookingTotalVatText.Text = "";
                }));
            };

            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                ServiceOrderEntry data = (ServiceOrderEntry)x.TaskResult.Result;

                if (serviceOrderArticleGrid.InvokeRequired)
                {
                    serviceOrderArticleGrid.Invoke(new MethodInvoker(delegate
                    {
                        bookingArticleDataGrid.DataSource = data.Articles;
                        bookingCustomerNameText.Text = data.AddressName;
                        bookingCustomerNumberText.Text = data.MemberNo;
                        bookingTotalIncVatText.Text = data.TotalInclVat.ToString("C");
                        bookingTotalVatText.Text = data.TotalVat.ToString("C");
                        bookingStartTimeText.Text = data.BookingStartTime.ToString("yyyy-MM-dd HH:mm");
                        bookingEndTimeText.Text = data.BookingEndTime.ToString("yyyy-MM-dd HH:mm");
                        // A receipt can only be started from a booking whose status is Shipped.
                        // Any other status disables the button.
                        if (data.Status == OrderStatus.Shipped)
                        {

                            bookingCreateReceipt.Enabled = true;
                        }
                        else
                        {
                            bookingCreateReceipt.Enabled = false;
                        }
                    }));
                }
                log.Debug("Successfully loaded order details.");
            };
            central.AddTask(task);
        }

        /// <summary>
        /// Sends a Delete to the booking's cancel path with an empty payload. On success it reloads
        /// the booking list and tells the user. On failure it only writes to the log and shows the
        /// user nothing.
        /// </summary>
        private void CancelBooking(string ordernum)
        {
            Central central = Cashier.Central;

            CentralTask<ServiceOrderInfoEntry> task = new CentralTask<ServiceOrderInfoEntry>();
            task.RequestURI = string.Format(@"api/service/{0}/cancel", ordernum);
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.Data = new CentralTaskData { Data = null };
            task.OperationType = CentralTaskOperationType.Delete;

            task.OnExecution = delegate (CentralTask x)
            {
                log.Info(string.Format("Cancel booking order {2}. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI, ordernum));
            };

            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                log.InfoFormat("Booking order canceld!");
                // The list is fetched again from central, so it reflects the booking's state after
                // the cancel.
                LoadBookingListData();
                orderArticleGrid.Invoke(new MethodInvoker(delegate
                {
                    MessageBox.Show("Bokingen order är nu makulerad.");
                }));
            };

            task.OnErrorAfterExecution = delegate (CentralTask x)
            {
                log.Error("Service order was not canceled!");
            };
            central.AddTask(task);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Picks the list loader from the selected tab's Name. A tab whose name matches no case
        /// loads nothing. The callers check SelectedTab for null before this runs.
        /// </summary>
        private void LoadTabData()
        {
            switch(orderTypesTabs.SelectedTab.Name)
            {
                case "orderTab":
                    LoadOrderListData();
                    break;
                case "serviceOrderTab":
                    LoadServiceOrderListData();
                    break;
                case "fortnoxOrderTab":
                    LoadFortnoxOrderListData(1);
                    break;
                case "bookingTab":
                    LoadBookingListData();
                    break;

            }
        }

        #region Order

        /// <summary>
        /// callback when user clicks on a cell in the grid view
        /// </summary>
        private void orderDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // A click on the header row has RowIndex -1 and has no bound item, so it is ignored.
            if (e.RowIndex >= 0)
            {
                OrderInfoEntry info = (OrderInfoEntry)orderDataGrid.Rows[e.RowIndex].DataBoundItem;
                log.Debug("Selected order is " + info.OrderNumber);
                LoadOrderData(info.OrderNumber.ToString());
            }
        }

        /// <summary>
        /// Updates selection
        /// </summary>
        private void orderArticleGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Clearing on every change keeps the article grid display-only. Any selection the user
            // makes is removed right away.
            orderArticleGrid.ClearSelection();
        }

        #endregion

        #region Button callbacks

        private void close_Click(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Only the first selected row is handled, because every path ends in break. Answering No
        /// stops without cancelling anything, and an empty selection does nothing.
        /// </summary>
        private void cancelOrder_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = orderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                OrderInfoEntry info = (OrderInfoEntry)row.DataBoundItem;

                DialogResult result = MessageBox.Show(
                    Manager.Tr(@"Vill du verkligen makulera order nr") + @" #" + info.OrderNumber.ToString() + @"?",
                    Manager.Tr(@"Bekräfta makulering"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result != System.Windows.Forms.DialogResult.Yes)
                {
                    break;
                }

                CancelOrder(info.OrderNumber.ToString());
                break;
            }
        }

        /// <summary>
        /// Looks up the order's customer by member number before touching the receipt. If no
        /// customer is found, a warning is shown and the receipt stays unchanged. Otherwise the
        /// customer is set, and then the order is loaded into that receipt.
        /// </summary>
        private void CreateReceiptFromOrder_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = orderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                OrderInfoEntry info = (OrderInfoEntry)row.DataBoundItem;
                CustomerEntry customer = GetCustomer(info.MemberNo);

                if (customer == null)
                {
                    MessageBox.Show(Manager.Tr(@"Den aktuella kunden finns inte i Kassan eller Central. Kontrollera ordern i Central."), Manager.Tr(@"Kund saknas"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    break;
                }

                ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                receipt.CustomerName = customer.Name;
                receipt.CustomerNumber = customer.CustomerNumber;

                LoadOrderAndCreateReceipt(info.OrderNumber.ToString());
                break;
            }
        }

        private void getOrderDoc_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = orderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                OrderInfoEntry info = (OrderInfoEntry)row.DataBoundItem;

                // Printing goes straight out without a print dialog, and only the first selected
                // row is used.
                DownloadOrderDocument(info.OrderNumber.ToString(), ClientPrintType.PRINT_WITHOUT_DIALOG);
                break;
            }
        }


        #endregion


        #region Text input callbacks

        /// <summary>
        /// Callback for order filter
        /// </summary>
        private void orderFilter_Click(object sender, EventArgs e)
        {
            // The dialog opens with the current filter text. Only OK stores the new text and
            // reloads the list, while Cancel keeps the old filter. Dispose is called because a
            // form shown with ShowDialog is not disposed when it closes.
            TextKeyboardDialog dlg = new TextKeyboardDialog();
            dlg.FilterText = OrderFilterText;
            dlg.MessageText = @"Sök efter service order";
            dlg.EnableNewLine = false;
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                OrderFilterText = dlg.FilterText;
                LoadOrderListData();
            }
            dlg.Dispose();
            dlg = null;
        }

        /// <summary>
        /// Callback for order type selector
        /// </summary>
        private void showOrderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A different order type resets the text filter, so the new list is not narrowed by a
            // search made for the previous type.
            OrderFilterText = "";
            LoadOrderListData();
        }
        #endregion



        #region Service Order

        /// <summary>
        /// callback when user clicks on a cell in the grid view
        /// </summary>
        private void serviceOrderDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)serviceOrderDataGrid.Rows[e.RowIndex].DataBoundItem;
                log.Debug("Selected service order is " + info.OrderNumber);
                LoadServiceOrderData(info.OrderNumber.ToString());
            }
        }

        /// <summary>
        /// Updates selection
        /// </summary>
        private void serviceOrderArticleGrid_SelectionChanged(object sender, EventArgs e)
        {
            serviceOrderArticleGrid.ClearSelection();
        }

        /// <summary>
        /// Callback for service order type selector
        /// </summary>
        private void showServiceOrderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            ServiceOrderFilterText = "";
            LoadServiceOrderListData();
        }

        private void getServiceOrderReceipt_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = serviceOrderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)row.DataBoundItem;

                DownloadServiceOrderReceipt(info.OrderNumber.ToString(), ClientPrintType.PRINT_WITHOUT_DIALOG);
                break;
            }
        }

        private void getServiceOrderWorkOrder_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = serviceOrderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)row.DataBoundItem;

                DownloadServiceOrderWorkorder(info.OrderNumber.ToString(), ClientPrintType.PRINT_WITHOUT_DIALOG);
                break;
            }
        }

        private void getServiceOrderDoc_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = serviceOrderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)row.DataBoundItem;

                DownloadServiceOrderServiceDocument(info.OrderNumber.ToString(), ClientPrintType.PRINT_WITHOUT_DIALOG);
                break;
            }
        }

        /// <summary>
        /// Unlike plain and Fortnox orders, a missing customer does not stop the receipt. The
        /// order's own customer name is used, and CustomerNumber is left unassigned.
        /// </summary>
        private void CreateReceiptFromServiceOrder_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = serviceOrderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)row.DataBoundItem;
                CustomerEntry customer = GetCustomer(info.MemberNo);

                if (customer != null)
                {
                    ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                    receipt.CustomerName = customer.Name;
                    receipt.CustomerNumber = customer.CustomerNumber;
                }
                else
                {
                    ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                    receipt.CustomerName = info.CustomerName;
                }

                LoadServiceOrderAndCreateReceipt(info.OrderNumber.ToString());
                break;
            }
        }
    
        /// <summary>
        /// A new connector is made on each lookup. The result can be null, and each caller checks
        /// for that before using it.
        /// </summary>
        private CustomerEntry GetCustomer(string memberNo)
        {
            CentralCustomerConnector cons = new CentralCustomerConnector();
            CustomerEntry customer = cons.GetCustomerFromCentral(memberNo);
            return customer;
        }

        /// <summary>
        /// Same confirm-then-act pattern as cancelOrder_Click: only the first selected row, and a
        /// No answer ends the handler with nothing cancelled.
        /// </summary>
        private void cancelServiceOrder_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = serviceOrderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)row.DataBoundItem;

                DialogResult result = MessageBox.Show(
                    Manager.Tr(@"Vill du verkligen makulera order nr") + @" #" + info.OrderNumber.ToString() + @"?",
                    Manager.Tr(@"Bekräfta makulering"),
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result != System.Windows.Forms.DialogResult.Yes)
                {
                    break;
                }

                CancelServiceOrder(info.OrderNumber.ToString());
                break;
            }
        }
        #endregion

        #region Text input callback
        /// <summary>
        /// Callback for service order filter
        /// </summary>
        private void serviceOrderFilter_Click(object sender, EventArgs e)
        {
            // The service order filter follows the same OK-only rule as the order filter, and the
            // keyboard dialog is disposed afterwards.
            TextKeyboardDialog dlg = new TextKeyboardDialog();
            dlg.FilterText = ServiceOrderFilterText;
            dlg.MessageText = @"Sök efter service order";
            dlg.EnableNewLine = false;
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                ServiceOrderFilterText = dlg.FilterText;
                LoadServiceOrderListData();
            }
            dlg.Dispose();
            dlg = null;
        }

        #endregion
       

        #endregion

        #region CentralOrderDialog Shown
        /// <summary>
        /// Removes the tabs this dialog is not allowed to show, titles the window from the
        /// remaining tabs and loads each allowed list once. The service order permission governs
        /// both the service order tab and the booking tab.
        /// </summary>
        private void CentralOrderDialog_Shown(object sender, EventArgs e)
        {
            List<string> areas = new List<string>();
            if (!AllowOrder)
            {
                orderTypesTabs.TabPages.Remove(orderTab);
            }
            if (!AllowServiceOrder)
            {
                orderTypesTabs.TabPages.Remove(serviceOrderTab);
                orderTypesTabs.TabPages.Remove(bookingTab);
            }
            if (!AllowFortnoxOrder)
            {
                orderTypesTabs.TabPages.Remove(fortnoxOrderTab);
            }

            foreach (TabPage tp in orderTypesTabs.TabPages)
            {
                areas.Add(tp.Text);
            }
            // The title is the remaining tab texts joined by a comma. With two tabs titled "A" and
            // "B" it reads "A, B".
            this.Text = string.Join(", ", areas);
            if (AllowOrder)
            {
                LoadOrderListData();
            }
            if (AllowServiceOrder)
            {
                // The central service name setting chooses the start view. With Booking, the
                // booking tab is selected and its list loaded. Otherwise the service order list is
                // loaded.
                if ((ServiceNameOptions)Cashier.GetSetting(@"CentralServiceNameSetting") == ServiceNameOptions.Booking)
                {
                    orderTypesTabs.SelectedTab = bookingTab;
                    LoadBookingListData();
                }
                else
                {
                    LoadServiceOrderListData();
                }
            }

            if(AllowFortnoxOrder)
                LoadFortnoxOrderListData(1);
        }

        #endregion

        #region Fortnox Order
        private void fortnoxOrderDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                FortnoxOrderInfoEntry info = (FortnoxOrderInfoEntry)fortnoxOrderDataGrid.Rows[e.RowIndex].DataBoundItem;
                log.Debug("Selected order is " + info.OrderNumber);
                LoadFortnoxOrderData(info.OrderNumber.ToString());
            }
        }

        /// <summary>
        /// Requires a customer found by the Fortnox customer number, the same way plain orders do.
        /// Once the task is queued the button is disabled and not re-enabled here, so the same
        /// order cannot be queued twice while the dialog waits for the result that closes it.
        /// </summary>
        private void CreateReceiptFromFortnoxOrder_Click(object sender, EventArgs e)
        {
            DataGridViewSelectedRowCollection rows = fortnoxOrderDataGrid.SelectedRows;

            foreach (DataGridViewRow row in rows)
            {
                FortnoxOrderInfoEntry info = (FortnoxOrderInfoEntry)row.DataBoundItem;
                CustomerEntry customer = GetCustomer(info.CustomerNumber);

                if (customer == null)
                {
                    MessageBox.Show(Manager.Tr(@"Den aktuella kunden finns inte i Kassan eller Central. Kontrollera ordern i Central."), Manager.Tr(@"Kund saknas"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    break;
                }

                ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                receipt.CustomerName = customer.Name;
                receipt.CustomerNumber = customer.CustomerNumber;

                LoadFortnoxOrderAndCreateReceipt(info.OrderNumber.ToString());
                CreateReceiptFromFortnoxOrder.Enabled = false;
                break;
            }
        }

        private void fortnoxSearch_Click(object sender, EventArgs e)
        {
            // Same OK-only filter rule as the other searches. A new search reloads the Fortnox
            // list with argument 1.
            TextKeyboardDialog dlg = new TextKeyboardDialog();
            dlg.FilterText = FortnoxOrderFilterText;
            dlg.MessageText = @"Sök efter order";
            dlg.EnableNewLine = false;
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                FortnoxOrderFilterText = dlg.FilterText;
                LoadFortnoxOrderListData(1);
            }
            dlg.Dispose();
            dlg = null;
        }
        #endregion

        #region Booking event handle

        /// <summary>
        /// The booking grid is bound to ServiceOrderInfoEntry items, so the clicked row yields the
        /// order number for the booking detail request.
        /// </summary>
        private void bookingDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                ServiceOrderInfoEntry info = (ServiceOrderInfoEntry)bookingDataGrid.Rows[e.RowIndex].DataBoundItem;
                log.Debug("Selected service order is " + info.OrderNumber);
                LoadBookingData(info.OrderNumber.ToString());
            }
        }

        #endregion

    }
}
