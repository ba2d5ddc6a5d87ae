/*
 * Lists and handles the central service's open orders and service orders in a tabbed dialog. Each
 * request is a one-shot CentralTask queued on Cashier.Central, and its callbacks reach the grids
 * through OnGrid. A list request clears the tab's two grids, then shows the orders that pass the
 * tab's type selector and filter text, sorted by order number; LoadOrderData and
 * LoadServiceOrderData fill the lower grid with one order's rows. Making a receipt, cancelling and
 * fetching a document each act on one order number and refresh or close the dialog once the
 * central server answers OK. A chunked document is gathered in fileChunks across several tasks
 * before it is saved and opened.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FenviFen.Order;
using Dradario.Isupos.UiManager.Gui;
using log4net;
using Dradario.Isupos.CentralAPI;
using Dradario.Isupos.CentralAPI.Model;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Order;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.ServiceOrder;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The orders of the central service: orders, service orders, bookings and Fortnox orders,
    /// one tab each (only those the till may use: AllowOrder, AllowServiceOrder,
    /// AllowFortnoxOrder). An order is shown with its rows, and can be made the current receipt,
    /// cancelled, or have its documents fetched. This part holds the dialog's state, its controls
    /// and the order and service-order requests; the others are in the other parts.
    /// </summary>
    public partial class CentralOrderDialog : ISUGuiForm
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CentralOrderDialog));

        // The chunks of a document being fetched, until all are in.
        private List<CentralAttachment> fileChunks;

        /// <summary>Set when a document was opened outside the till, so the till should step aside.</summary>
        public bool PleaseMinimize { get; set; }

        /// <summary>
        /// Read once from the till settings in the constructor. The list loads return at once when
        /// their flag is false, so that grid stays empty.
        /// </summary>
        public bool AllowOrder { get; set; }
        public bool AllowServiceOrder { get; set; }
        public bool AllowFortnoxOrder { get; set; }

        /// <summary>
        /// Filter texts read by Matches when a list is loaded. An empty or blank text lets every
        /// order through, and a changed text only shows after the list is loaded again.
        /// </summary>
        private string OrderFilterText = "";
        private string ServiceOrderFilterText = "";
        private string FortnoxOrderFilterText = "";

        /// <summary>
        /// Built in InitializeComponent below; the grids and text boxes stay null until it has run.
        /// </summary>
        internal TabControl orderTypesTabs;
        internal TabPage orderTab, serviceOrderTab, bookingTab, fortnoxOrderTab;
        internal DataGridView orderDataGrid, orderArticleGrid;
        internal DataGridView serviceOrderDataGrid, serviceOrderArticleGrid;
        internal DataGridView bookingDataGrid, bookingArticleDataGrid;
        internal DataGridView fortnoxOrderDataGrid, fortnoxOrderArticleGrid;
        internal ComboBox showOrderType, showServiceOrderType;
        internal TextBox bookingStartTimeText, bookingEndTimeText, bookingCustomerNameText, bookingCustomerNumberText, bookingTotalIncVatText, bookingTotalVatText;
        internal TextBox fortnoxOrderNumberText, fortnoxOrderIncomingDateText, fortnoxOrderCustomerNumberText, fortnoxOrderCustomerNameText, fortnoxOrderTotalIncVatText, fortnoxOrderTotalVatText, fortnoxOrderAdminFee, fortnoxOrderFreight;
        internal Button bookingCreateReceipt, CreateReceiptFromFortnoxOrder;

        public CentralOrderDialog()
        {
            // Each setting defaults to false, so a kind of order stays off unless the till enables
            // it. The flags are set before the controls are built.
            AllowOrder = Cashier.GetSetting<bool>("EnableCentralOrder", false);
            AllowServiceOrder = Cashier.GetSetting<bool>("EnableCentralServiceOrder", false);
            AllowFortnoxOrder = Cashier.GetSetting<bool>("EnableFortnoxOrder", false);
            InitializeComponent();
            InitializeISUGui();
        }

        /// <summary>The type chosen in a type selector, or null for all.</summary>
        private static OrderType? SelectedType(ComboBox box)
        {
            // Item 0 of a selector is the translated "all" text, not an OrderType, so choosing it
            // yields null and the list keeps every type.
            return box.SelectedItem is OrderType ? (OrderType?)(OrderType)box.SelectedItem : null;
        }

        private static bool Matches(string filter, int orderNumber, string memberNo, string customerName)
        {
            // The filter is trimmed and lowercased, and the order number must equal it exactly,
            // while member number and customer name need only contain it. Example: " 12 " becomes
            // "12", which matches order 12 but not order 120, and does match member "A120".
            if (string.IsNullOrWhiteSpace(filter)) return true;
            filter = filter.Trim().ToLower();
            return orderNumber.ToString() == filter
                || (memberNo ?? "").ToLower().Contains(filter)
                || (customerName ?? "").ToLower().Contains(filter);
        }

        /// <summary>
        /// Task callbacks use this for every change to a control. Invoke blocks the calling thread
        /// until the action has run on the thread that owns the grid; on that thread the action
        /// runs directly.
        /// </summary>
        private void OnGrid(Control grid, Action action)
        {
            if (grid.InvokeRequired)
                grid.Invoke((MethodInvoker)delegate { action(); });
            else
                action();
        }

        #region Orders
        private void LoadOrderListData()
        {
            if (!AllowOrder)
                return;
            CentralTask<List<OrderInfoEntry>> task = new CentralTask<List<OrderInfoEntry>>();
            task.RequestURI = @"api/order/open";
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            // Runs when the task starts, so old orders and rows vanish while the new list is on
            // its way.
            task.OnExecution = delegate (CentralTask x)
            {
                OnGrid(orderDataGrid, () => { orderDataGrid.DataSource = null; orderArticleGrid.DataSource = null; });
                log.Debug(string.Format("Retrieving list of all open orders. After:{0} Url:{1}", x.ExecuteAfter, x.RequestURI));
            };
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                List<OrderInfoEntry> data = (List<OrderInfoEntry>)x.TaskResult.Result;
                OnGrid(orderDataGrid, () =>
                {
                    OrderType? type = SelectedType(showOrderType);
                    // The selector and filter are read now, when the answer arrives, not when the
                    // request was queued.
                    orderDataGrid.DataSource = data
                        .Where(o => (type == null || o.Type == type) && Matches(OrderFilterText, o.OrderNumber, o.MemberNo, o.CustomerName))
                        .OrderBy(o => o.OrderNumber).ToList();
                    // Leaves no order selected, so no row detail is tied to a list that has just
                    // changed.
                    orderDataGrid.ClearSelection();
                });
            };
            Cashier.Central.AddTask(task);
        }

        private void LoadOrderData(string ordernum)
        {
            CentralTask<OrderEntry> task = new CentralTask<OrderEntry>();
            task.RequestURI = @"api/order/" + ordernum;
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OnExecution = delegate (CentralTask x)
            {
                OnGrid(orderArticleGrid, () => orderArticleGrid.DataSource = null);
            };
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                OrderEntry data = (OrderEntry)x.TaskResult.Result;
                OnGrid(orderArticleGrid, () => orderArticleGrid.DataSource = data.Articles);
            };
            Cashier.Central.AddTask(task);
        }

        /// <summary>
        /// Puts the order's rows on the current receipt (each article fetched from the central
        /// service first), marks the receipt with the order number and leaves the order to be closed
        /// at the central server as the receipt completes, then closes the dialog.
        /// </summary>
        private void LoadOrderAndCreateReceipt(string ordernum)
        {
            CentralTask<OrderEntry> task = new CentralTask<OrderEntry>();
            task.RequestURI = @"api/order/" + ordernum;
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            // Only the OK path is handled here; with no OK answer the receipt is left as it was.
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                try
                {
                    OrderEntry data = (OrderEntry)x.TaskResult.Result;
                    ReceiptEntry receipt = Cashier.GetCurrentReceipt();
                    receipt.CentralOrderNumber = data.OrderNumber;
                    receipt.CentralOrderOurReference = data.OurReference;
                    // Rows with a blank article number, such as text lines, are skipped.
                    foreach (OrderArticleEntry row in data.Articles.Where(a => !string.IsNullOrWhiteSpace(a.ArticleNumber)))
                    {
                        // Refreshes the article from the central service before it is added, so
                        // the receipt uses the central data for that article.
                        Cashier.UpdateOneArticleFromCentral(row.ArticleNumber);
                        // The quantity goes through a string with at most four decimals, so
                        // 1.23456 becomes "1.2346" and then 1.2346m.
                        Cashier.AddArticleToCurrentReceipt(row.ArticleNumber, Convert.ToDecimal(row.Quantity.ToString("0.####")));
                    }
                    // Wait blocks this callback until the close request has finished; an error
                    // from it lands in the catch below.
                    Dradario.Isupos.Client.Base.Modules.Orders.AppsOrderManager.CloseOrderSilent(ordernum).Wait();
                    // The dialog closes only after every row was added and the order was closed.
                    OnGrid(orderArticleGrid, () => { DialogResult = DialogResult.OK; Close(); });
                }
                catch (Exception ex)
                {
                    log.Error("Unable to create receipt from order", ex);
                    // Every exception in the block leads to this one message about unknown
                    // articles; rows added before the failure stay on the receipt.
                    OnGrid(orderArticleGrid, () => MessageBox.Show(Translation.Manager.Tr("Ordern innehåller artiklar som varken finns i kassan eller Central."), Translation.Manager.Tr("Kontrollera ordern i Central."), MessageBoxButtons.OK, MessageBoxIcon.Error));
                }
            };
            Cashier.Central.AddTask(task);
        }

        private void CancelOrder(string ordernum)
        {
            CentralTask<OrderInfoEntry> task = new CentralTask<OrderInfoEntry>();
            task.RequestURI = string.Format(@"api/order/{0}/cancel", ordernum);
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            // The cancel is sent as a Delete with an empty body; the order number travels in the
            // URI.
            task.Data = new CentralTaskData { Data = null };
            task.OperationType = CentralTaskOperationType.Delete;
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                log.InfoFormat("Order {0} cancelled", ordernum);
                // Reloads the list, so the cancelled order drops out of the grid.
                LoadOrderListData();
                OnGrid(orderArticleGrid, () => MessageBox.Show(Translation.Manager.Tr("Ordern är nu makulerad.")));
            };
            Cashier.Central.AddTask(task);
        }

        /// <summary>Fetches the order document (from chunk <paramref name="chunk"/> on) and opens it.</summary>
        private void DownloadOrderDocument(string ordernum, int chunk = 0)
        {
            CentralTask<CentralAttachment> task = new CentralTask<CentralAttachment>();
            // The chunk number is the last part of the URI; the first call asks for chunk 0.
            task.RequestURI = "api/order/" + ordernum + "/attachment/document/" + chunk.ToString();
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                CentralAttachment attachment = (CentralAttachment)x.TaskResult.Result;
                string path = null;
                // A document that is not chunked is saved straight away from this one answer.
                if (!attachment.IsChunked)
                {
                    path = attachment.SaveFile();
                }
                else
                {
                    // Chunk 0 starts a new collection and queues a task for each other chunk,
                    // highest first. Example with ChunksTotal 3: chunk 0 queues 2 and then 1, and
                    // is added as the first entry.
                    if (attachment.CurrentChunk == 0)
                    {
                        fileChunks = new List<CentralAttachment>();
                        for (int i = attachment.ChunksTotal - 1; i > 0; i--)
                            DownloadOrderDocument(ordernum, i);
                    }
                    fileChunks.Add(attachment);
                    // The file is saved only when the count reaches ChunksTotal;
                    // CentralAttachment.SaveFile sorts by CurrentChunk, so chunks may arrive in
                    // any order.
                    if (fileChunks.Count == attachment.ChunksTotal)
                        path = CentralAttachment.SaveFile(fileChunks);
                }
                // A chunk that is not the last one to arrive ends here without opening anything.
                if (path == null)
                    return;
                log.InfoFormat("Saving attachment to: {0}", path);
                // Opens the saved file with the program Windows has for its type.
                Process.Start(path);
                // Cleared only once the file is saved, so the next download starts with a fresh
                // list.
                fileChunks = null;
                PleaseMinimize = true;
                OnGrid(orderArticleGrid, () => { DialogResult = DialogResult.OK; Close(); });
            };
            Cashier.Central.AddTask(task);
        }
        #endregion

        #region Service orders
        private void LoadServiceOrderListData()
        {
            if (!AllowServiceOrder)
                return;
            CentralTask<List<ServiceOrderInfoEntry>> task = new CentralTask<List<ServiceOrderInfoEntry>>();
            task.RequestURI = @"api/service/open";
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OnExecution = delegate (CentralTask x)
            {
                OnGrid(serviceOrderDataGrid, () => { serviceOrderDataGrid.DataSource = null; serviceOrderArticleGrid.DataSource = null; });
            };
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                List<ServiceOrderInfoEntry> data = (List<ServiceOrderInfoEntry>)x.TaskResult.Result;
                OnGrid(serviceOrderDataGrid, () =>
                {
                    OrderType? type = SelectedType(showServiceOrderType);
                    serviceOrderDataGrid.DataSource = data
                        .Where(o => (type == null || o.Type == type) && Matches(ServiceOrderFilterText, o.OrderNumber, o.MemberNo, o.CustomerName))
                        .OrderBy(o => o.OrderNumber).ToList();
                    serviceOrderDataGrid.ClearSelection();
                });
            };
            Cashier.Central.AddTask(task);
        }

        private void LoadServiceOrderData(string ordernum)
        {
            CentralTask<ServiceOrderEntry> task = new CentralTask<ServiceOrderEntry>();
            task.RequestURI = @"api/service/" + ordernum;
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.OnExecution = delegate (CentralTask x)
            {
                OnGrid(serviceOrderArticleGrid, () => serviceOrderArticleGrid.DataSource = null);
            };
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                ServiceOrderEntry data = (ServiceOrderEntry)x.TaskResult.Result;
                OnGrid(serviceOrderArticleGrid, () => serviceOrderArticleGrid.DataSource = data.Articles);
            };
            Cashier.Central.AddTask(task);
        }

        private void CancelServiceOrder(string ordernum)
        {
            CentralTask<ServiceOrderInfoEntry> task = new CentralTask<ServiceOrderInfoEntry>();
            task.RequestURI = string.Format(@"api/service/{0}/cancel", ordernum);
            task.ExecuteAfter = DateTime.Now;
            task.IsRecurring = false;
            task.Data = new CentralTaskData { Data = null };
            task.OperationType = CentralTaskOperationType.Delete;
            task.OnOKAfterExecution = delegate (CentralTask x)
            {
                log.InfoFormat("Service order {0} cancelled", ordernum);
                LoadServiceOrderListData();
                OnGrid(serviceOrderArticleGrid, () => MessageBox.Show(Translation.Manager.Tr("Serviceordern är nu makulerad.")));
            };
            Cashier.Central.AddTask(task);
        }
        #endregion

        #region Bookings
        private ServiceOrderInfoEntry SelectedBooking()
        {
            // The grids allow one selected row at most, so the first selected row is the chosen
            // booking.
            return bookingDataGrid.SelectedRows.Count == 0 ? null : (ServiceOrderInfoEntry)bookingDataGrid.SelectedRows[0].DataBoundItem;
        }

        /// <summary>A booking is a service order: its receipt is made the same way.</summary>
        private void bookingCreateReceipt_Click(object sender, EventArgs e)
        {
            ServiceOrderInfoEntry info = SelectedBooking();
            if (info == null) return;
            // The booking's customer name is put on the receipt before the order's rows are
            // fetched.
            Cashier.GetCurrentReceipt().CustomerName = info.CustomerName;
            LoadServiceOrderAndCreateReceipt(info.OrderNumber.ToString());
        }

        private void bookingCancel_Click(object sender, EventArgs e)
        {
            ServiceOrderInfoEntry info = SelectedBooking();
            if (info == null) return;
            // The booking is cancelled only when the user answers Yes.
            if (MessageBox.Show(Translation.Manager.Tr("Vill du verkligen makulera order nr") + " #" + info.OrderNumber, Translation.Manager.Tr("Bekräfta makulering"), MessageBoxButtons.YesNo) == DialogResult.Yes)
                CancelBooking(info.OrderNumber.ToString());
        }
        #endregion

        #region Designer
        /// <summary>
        /// Builds a read-only list grid with whole-row selection of a single row and columns
        /// filling the width.
        /// </summary>
        private static DataGridView Grid(string name, EventHandler<DataGridViewCellEventArgs> cellClick = null, EventHandler selectionChanged = null)
        {
            DataGridView g = new DataGridView()
            {
                Name = name, Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            // CellClick takes a DataGridViewCellEventHandler, not EventHandler<T>, so the given
            // handler is wrapped in a lambda.
            if (cellClick != null) g.CellClick += (s, e) => cellClick(s, e);
            if (selectionChanged != null) g.SelectionChanged += selectionChanged;
            return g;
        }

        private static Button Key(string text, string name, EventHandler click)
        {
            // Key captions go through the translation manager; every key has the same 140 by 40
            // size.
            Button b = new Button() { Name = name, Text = Translation.Manager.Tr(text), Size = new Size(140, 40) };
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Adds a caption label and a read-only box to the panel and returns the box for the caller
        /// to fill.
        /// </summary>
        private static TextBox Field(FlowLayoutPanel panel, string caption, string name)
        {
            panel.Controls.Add(new Label() { Text = Translation.Manager.Tr(caption), Width = 110, Height = 24, TextAlign = ContentAlignment.MiddleLeft });
            TextBox t = new TextBox() { Name = name, ReadOnly = true, Width = 150 };
            panel.Controls.Add(t);
            return t;
        }

        private static ComboBox TypeSelector(string name, EventHandler changed)
        {
            // DropDownList lets the user pick only the listed items, never free text.
            ComboBox box = new ComboBox() { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
            box.Items.Add(Translation.Manager.Tr("Alla"));
            foreach (OrderType t in Enum.GetValues(typeof(OrderType)))
                box.Items.Add(t);
            // The "all" item is selected before the handler is attached, so setting it does not
            // fire a reload.
            box.SelectedIndex = 0;
            box.SelectedIndexChanged += changed;
            return box;
        }

        /// <summary>A tab: the order list above, the chosen order's rows and details below, keys at the bottom.</summary>
        private static TabPage Tab(string name, string text, DataGridView list, DataGridView rows, Control details, params Control[] keys)
        {
            // The list is in the upper panel and the rows in the lower one, with an optional
            // details panel beside the rows.
            TabPage page = new TabPage() { Name = name, Text = Translation.Manager.Tr(text) };
            SplitContainer split = new SplitContainer() { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal, SplitterDistance = 200 };
            split.Panel1.Controls.Add(list);
            split.Panel2.Controls.Add(rows);
            if (details != null) split.Panel2.Controls.Add(details);
            FlowLayoutPanel bottom = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 48 };
            bottom.Controls.AddRange(keys);
            // The split is added before the bottom strip: WinForms docks later-added controls
            // first, so the strip keeps its 48 pixels and the split fills the rest.
            page.Controls.Add(split);
            page.Controls.Add(bottom);
            return page;
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            orderDataGrid = Grid("orderDataGrid", orderDataGrid_CellClick);
            orderArticleGrid = Grid("orderArticleGrid", null, orderArticleGrid_SelectionChanged);
            showOrderType = TypeSelector("showOrderType", showOrderType_SelectedIndexChanged);
            orderTab = Tab("orderTab", "Ordrar", orderDataGrid, orderArticleGrid, null,
                showOrderType,
                Key("Sök", "orderFilter", orderFilter_Click),
                Key("Skapa kvitto", "CreateReceiptFromOrder", CreateReceiptFromOrder_Click),
                Key("Hämta dokument", "getOrderDoc", getOrderDoc_Click),
                Key("Makulera", "cancelOrder", cancelOrder_Click));

            serviceOrderDataGrid = Grid("serviceOrderDataGrid", serviceOrderDataGrid_CellClick);
            serviceOrderArticleGrid = Grid("serviceOrderArticleGrid", null, serviceOrderArticleGrid_SelectionChanged);
            showServiceOrderType = TypeSelector("showServiceOrderType", showServiceOrderType_SelectedIndexChanged);
            serviceOrderTab = Tab("serviceOrderTab", "Serviceordrar", serviceOrderDataGrid, serviceOrderArticleGrid, null,
                showServiceOrderType,
                Key("Sök", "serviceOrderFilter", serviceOrderFilter_Click),
                Key("Skapa kvitto", "CreateReceiptFromServiceOrder", CreateReceiptFromServiceOrder_Click),
                Key("Kvitto", "getServiceOrderReceipt", getServiceOrderReceipt_Click),
                Key("Arbetsorder", "getServiceOrderWorkOrder", getServiceOrderWorkOrder_Click),
                Key("Servicedokument", "getServiceOrderDoc", getServiceOrderDoc_Click),
                Key("Makulera", "cancelServiceOrder", cancelServiceOrder_Click));

            bookingDataGrid = Grid("bookingDataGrid", bookingDataGrid_CellClick);
            bookingArticleDataGrid = Grid("bookingArticleDataGrid");
            FlowLayoutPanel bookingDetails = new FlowLayoutPanel() { Name = "bookingDetails", Dock = DockStyle.Right, Width = 280 };
            bookingStartTimeText = Field(bookingDetails, "Start", "bookingStartTimeText");
            bookingEndTimeText = Field(bookingDetails, "Slut", "bookingEndTimeText");
            bookingCustomerNumberText = Field(bookingDetails, "Kundnummer", "bookingCustomerNumberText");
            bookingCustomerNameText = Field(bookingDetails, "Kund", "bookingCustomerNameText");
            bookingTotalIncVatText = Field(bookingDetails, "Totalt", "bookingTotalIncVatText");
            bookingTotalVatText = Field(bookingDetails, "Moms", "bookingTotalVatText");
            bookingCreateReceipt = Key("Skapa kvitto", "bookingCreateReceipt", bookingCreateReceipt_Click);
            bookingCreateReceipt.Enabled = false;
            bookingTab = Tab("bookingTab", "Bokningar", bookingDataGrid, bookingArticleDataGrid, bookingDetails, bookingCreateReceipt,
                Key("Makulera", "bookingCancel", bookingCancel_Click));

            fortnoxOrderDataGrid = Grid("fortnoxOrderDataGrid", fortnoxOrderDataGrid_CellClick);
            fortnoxOrderArticleGrid = Grid("fortnoxOrderArticleGrid");
            FlowLayoutPanel fortnoxDetails = new FlowLayoutPanel() { Name = "fortnoxDetails", Dock = DockStyle.Right, Width = 280 };
            fortnoxOrderNumberText = Field(fortnoxDetails, "Ordernummer", "fortnoxOrderNumberText");
            fortnoxOrderIncomingDateText = Field(fortnoxDetails, "Orderdatum", "fortnoxOrderIncomingDateText");
            fortnoxOrderCustomerNumberText = Field(fortnoxDetails, "Kundnummer", "fortnoxOrderCustomerNumberText");
            fortnoxOrderCustomerNameText = Field(fortnoxDetails, "Kund", "fortnoxOrderCustomerNameText");
            fortnoxOrderTotalIncVatText = Field(fortnoxDetails, "Totalt", "fortnoxOrderTotalIncVatText");
            fortnoxOrderTotalVatText = Field(fortnoxDetails, "Moms", "fortnoxOrderTotalVatText");
            fortnoxOrderAdminFee = Field(fortnoxDetails, "Administrationsavgift", "fortnoxOrderAdminFee");
            fortnoxOrderFreight = Field(fortnoxDetails, "Frakt", "fortnoxOrderFreight");
            CreateReceiptFromFortnoxOrder = Key("Skapa kvitto", "CreateReceiptFromFortnoxOrder", CreateReceiptFromFortnoxOrder_Click);
            fortnoxOrderTab = Tab("fortnoxOrderTab", "Ordrar", fortnoxOrderDataGrid, fortnoxOrderArticleGrid, fortnoxDetails,
                Key("Sök", "fortnoxSearch", fortnoxSearch_Click), CreateReceiptFromFortnoxOrder);

            orderTypesTabs = new TabControl() { Name = "orderTypesTabs", Dock = DockStyle.Fill };
            orderTypesTabs.TabPages.AddRange(new[] { orderTab, serviceOrderTab, bookingTab, fortnoxOrderTab });
            orderTypesTabs.SelectedIndexChanged += orderTypesTabs_SelectedIndexChanged;

            Button close = Key("Stäng", "close", close_Click);
            FlowLayoutPanel bottom = new FlowLayoutPanel() { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
            bottom.Controls.Add(close);

            Controls.Add(orderTypesTabs);
            Controls.Add(bottom);
            ClientSize = new Size(1000, 640);
            StartPosition = FormStartPosition.CenterParent;
            Name = "CentralOrderDialog";
            Shown += CentralOrderDialog_Shown;
            ResumeLayout(false);
        }
        #endregion
    }
}
