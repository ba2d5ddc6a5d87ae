using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dradario.Bribera.Client.Component.CashGuard;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules;
using log4net;
using ReceiptEntry = Dradario.Isupos.Client.Base.Data.Receipt.ReceiptEntry;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The sale view: the receipt being rung up (rows, customer, payments, total), the article
    /// list, the keypad and the quick-button matrix. The payment and discount flows are in the
    /// other parts of this class; this part holds its state, its child controls and the helpers
    /// those flows call.
    /// </summary>
    public partial class ISUSalesViewControl : UserControl
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(ISUSalesViewControl));

        // Set while a close runs, so a second close request is ignored.
        private bool forceBreak;
        private bool DiscountWholeReceipt;
        private decimal WholeReceiptDiscountPercent;
        private string DiscountWholeReceiptNote;
        private bool DiscountWholeReceiptIsInsuranceRefund;
        private ArticleFilterField lastSelectedField = ArticleFilterField.AllFields;

        /// <summary>
        /// The last status the CashGuard reported; CloseReceipt refuses to close while it is an
        /// error.
        /// </summary>
        public CashGuardStatus LastCashGuardStatus { get; set; }

        public event EventHandler ReceiptClosed;
        public event EventHandler ReceiptCanceled;

        internal ISUNumericKeyboardControl numericKeyboardControl1;
        internal ISUPaymentButtonControl isuPaymentButtonControl1;
        internal ISUPaymentList isuPaymentList1;
        internal ISUSmallReceiptContent isuSmallReceiptContent1;
        internal ISULargeReceiptContentControl isuLargeReceiptContentControl1;
        internal ISUArticleListControl isuArticleList1;
        internal ISUButtonMatrixControl isuButtonMatrixControl1;
        internal TabControl receiptTabs;
        internal TabPage TabReceipt;
        internal TabPage TabCustomer;
        internal Label lblCustomer;
        internal Label lblTotal;
        internal Label lblStillToPay;
        internal Button btnSearch;
        internal Button btnClearFilter;

        public ISUSalesViewControl()
        {
            InitializeComponent();
            try
            {
                // The view opens on the receipt the cashier already has.
                isuButtonMatrixControl1.BuildButtomMatrix("");
                UpdateReceiptList();
                UpdateCustomerTab();
                UpdateTotalSum();
            }
            catch (Exception ex)
            {
                // Without a datastore (the forms designer) the view is shown empty.
                log.Warn("Sale view opened without a receipt", ex);
            }
        }

        protected virtual void OnReceiptClosed(EventArgs e)
        {
            ReceiptClosed?.Invoke(this, e ?? EventArgs.Empty);
        }

        protected virtual void OnReceiptCanceled(EventArgs e)
        {
            ReceiptCanceled?.Invoke(this, e ?? EventArgs.Empty);
        }

        /// <summary>
        /// What is left to pay on the current receipt: its total less the payments added so far.
        /// Paying more than the total leaves change, not a negative rest, so the rest is then 0;
        /// on a return (negative total) the rest is what is still to be paid back. With
        /// <paramref name="show"/> the rest is also shown under the total. For a cash
        /// <paramref name="payment"/> about to be added it is the rest of the total as it stands
        /// once paid in cash (rounded by ReceiptEntry.RoundingType).
        /// </summary>
        private decimal StillToPay(bool show, ReceiptPaymentEnum? payment = null)
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            decimal paid = receipt.Payments
                .Where(p => p.PaymentType != ReceiptPaymentEnum.Exchange && p.PaymentType != ReceiptPaymentEnum.Rounding)
                .Sum(p => p.Amount);
            decimal rest = (payment == ReceiptPaymentEnum.Cash ? receipt.TotalNetPriceDisplay : receipt.TotalNetPrice) - paid;
            if (receipt.TotalNetPrice >= 0 && rest < 0) rest = 0;
            if (receipt.TotalNetPrice < 0 && rest > 0) rest = 0;

            if (show)
            {
                lblStillToPay.Text = rest != 0
                    ? string.Format(Translation.Manager.Tr("Kvar att betala: {0:C}"), rest)
                    : (receipt.Exchange > 0 ? string.Format(Translation.Manager.Tr("Växel: {0:C}"), receipt.Exchange) : "");
            }
            return rest;
        }

        /// <summary>
        /// Shows the receipt total and what is still to pay.
        /// </summary>
        private void UpdateTotalSum()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            lblTotal.Text = string.Format(Translation.Manager.Tr("Totalt: {0:C}"), receipt.TotalNetPriceDisplay);
            StillToPay(true);
        }

        /// <summary>
        /// Closes the receipt through the hub's Cashier.CloseReceipt (amount limits, age check, cash
        /// machine, the card and mobile terminals), which leaves it open while anything is left to
        /// pay or a step refuses. A completed receipt's change is shown (unless the cash machine
        /// pays it out) and the view starts on the new receipt.
        /// </summary>
        private async void CloseWithCashier()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            if (forceBreak) return;
            forceBreak = true;
            try { await Cashier.CloseReceipt(ISUNumericKeyboardControl.IsReturn); }
            finally { forceBreak = false; }
            if (receipt != Cashier.GetCurrentReceipt())
            {
                if (receipt.Exchange > 0 && Cashier.CashGuard == null)
                    new CashBackAutoCloseDialog().ShowDialogWithAutoClose(string.Format(Translation.Manager.Tr("Ge kunden {0:C2} tillbaka i växel."), receipt.Exchange));
                NewReceipt();
                isuButtonMatrixControl1.BuildButtomMatrix("");
                numericKeyboardControl1.AlternativeButtons(false);
                OnReceiptClosed(null);
            }
            isuPaymentList1.ReloadPaymentList();
            UpdateTotalSum();
        }

        /// <summary>
        /// With setting RequireCustomer on, a receipt cannot be paid before a customer is chosen.
        /// Tells the cashier and returns true when the customer is missing.
        /// </summary>
        private bool RequiredCustomerMissing()
        {
            if (!Cashier.GetSetting<bool>("RequireCustomer", false))
                return false;
            if (!string.IsNullOrWhiteSpace(Cashier.GetCurrentReceipt().CustomerNumber))
                return false;
            MessageBox.Show(Translation.Manager.Tr("Kvittot kräver en kund. Välj kund innan betalning."),
                Translation.Manager.Tr("Kund saknas"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            return true;
        }

        /// <summary>
        /// A typed or scanned code that belongs to a quick button presses that button instead.
        /// </summary>
        private bool ButtonScanned(string code)
        {
            return isuButtonMatrixControl1.PressBarcodeButton(code);
        }

        /// <summary>
        /// An article can be added only if it exists and the quantity is not zero.
        /// </summary>
        private bool VerifyArticleAmount(decimal amount, string articleNumber)
        {
            if (amount == 0)
                return false;
            ArticleEntry article = Cashier.DS.ArticleDatastore.GetArticleEntry(articleNumber);
            if (article == null)
            {
                MessageBox.Show(string.Format(Translation.Manager.Tr("Artikeln {0} finns inte."), articleNumber),
                    Translation.Manager.Tr("Artikel saknas"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        /// <summary>
        /// After an article was added (keypad, article list or quick button): the rows, the
        /// displays and the total follow the receipt.
        /// </summary>
        private void isuArticleList1_AddArticleToReceipt()
        {
            UpdateReceiptList();
            if (VGADisplay.ExternalMonitor != null)
                VGADisplay.ExternalMonitor.UpdateReceiptContent();
            isuArticleList1.DataValue = null;
            numericKeyboardControl1.ClearLine();
            UpdateTotalSum();
        }

        private void isuButtonMatrixControl1_AddArticle(string articleNumber)
        {
            decimal amount = numericKeyboardControl1.DataValue != null && numericKeyboardControl1.DataValue > 0
                ? numericKeyboardControl1.DataValue.Value : 1;
            if (VerifyArticleAmount(amount, articleNumber))
            {
                Cashier.AddArticleToCurrentReceipt(articleNumber, amount, ISUNumericKeyboardControl.IsReturn, false);
                isuArticleList1_AddArticleToReceipt();
            }
        }

        private void UpdateReceiptList()
        {
            isuSmallReceiptContent1.ReloadReceiptContent();
            isuLargeReceiptContentControl1.ReloadReceiptContent();
            isuPaymentList1.ReloadPaymentList();
        }

        private void UpdateCustomerTab()
        {
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            bool hasCustomer = !string.IsNullOrWhiteSpace(receipt.CustomerName) || !string.IsNullOrWhiteSpace(receipt.CustomerNumber);
            TabCustomer.Text = Translation.Manager.Tr("Kund") + ": " +
                (hasCustomer ? receipt.CustomerName : Translation.Manager.Tr("Butikskund (ej vald)"));
            lblCustomer.Text = hasCustomer ? (receipt.CustomerNumber + " " + receipt.CustomerName).Trim() : "";
        }

        private void discountSummary_DiscountsChanged(object sender, EventArgs e)
        {
            UpdateReceiptList();
            UpdateTotalSum();
        }

        private void isuPaymentList1_PaymentRemoved(object sender, EventArgs e)
        {
            UpdateTotalSum();
        }

        private void InitializeComponent()
        {
            numericKeyboardControl1 = new ISUNumericKeyboardControl();
            isuPaymentButtonControl1 = new ISUPaymentButtonControl();
            isuPaymentList1 = new ISUPaymentList();
            isuSmallReceiptContent1 = new ISUSmallReceiptContent();
            isuLargeReceiptContentControl1 = new ISULargeReceiptContentControl();
            isuArticleList1 = new ISUArticleListControl();
            isuButtonMatrixControl1 = new ISUButtonMatrixControl();
            receiptTabs = new TabControl();
            TabReceipt = new TabPage();
            TabCustomer = new TabPage();
            lblCustomer = new Label();
            lblTotal = new Label();
            lblStillToPay = new Label();
            btnSearch = new Button();
            btnClearFilter = new Button();
            SuspendLayout();

            receiptTabs.Name = "receiptTabs";
            receiptTabs.Location = new Point(3, 3);
            receiptTabs.Size = new Size(400, 380);
            TabReceipt.Name = "TabReceipt";
            TabReceipt.Text = Translation.Manager.Tr("Kvitto");
            TabCustomer.Name = "TabCustomer";
            isuSmallReceiptContent1.Name = "isuSmallReceiptContent1";
            isuSmallReceiptContent1.Dock = DockStyle.Fill;
            TabReceipt.Controls.Add(isuSmallReceiptContent1);
            lblCustomer.Name = "lblCustomer";
            lblCustomer.Dock = DockStyle.Fill;
            TabCustomer.Controls.Add(lblCustomer);
            receiptTabs.TabPages.Add(TabReceipt);
            receiptTabs.TabPages.Add(TabCustomer);

            // The large receipt view is the full-width layout of the same rows; it is kept up to
            // date but not shown in this layout.
            isuLargeReceiptContentControl1.Name = "isuLargeReceiptContentControl1";
            isuLargeReceiptContentControl1.Visible = false;

            isuPaymentList1.Name = "isuPaymentList1";
            isuPaymentList1.Location = new Point(3, 388);
            isuPaymentList1.Size = new Size(400, 110);
            isuPaymentList1.PaymentRemoved += isuPaymentList1_PaymentRemoved;

            lblTotal.Name = "lblTotal";
            lblTotal.Location = new Point(3, 502);
            lblTotal.Size = new Size(400, 32);
            lblTotal.Font = new Font(Font.FontFamily, 18F, FontStyle.Bold);
            lblTotal.TextAlign = ContentAlignment.MiddleRight;
            lblStillToPay.Name = "lblStillToPay";
            lblStillToPay.Location = new Point(3, 536);
            lblStillToPay.Size = new Size(400, 24);
            lblStillToPay.Font = new Font(Font.FontFamily, 12F);
            lblStillToPay.TextAlign = ContentAlignment.MiddleRight;

            isuArticleList1.Name = "isuArticleList1";
            isuArticleList1.Location = new Point(409, 3);
            isuArticleList1.Size = new Size(200, 300);
            isuArticleList1.AddArticleToReceipt += isuArticleList1_AddArticleToReceipt;
            btnSearch.Name = "btnSearch";
            btnSearch.Text = Translation.Manager.Tr("Filter");
            btnSearch.Location = new Point(409, 306);
            btnSearch.Size = new Size(100, 36);
            btnSearch.Click += btnSearch_Click;
            btnClearFilter.Name = "btnClearFilter";
            btnClearFilter.Text = Translation.Manager.Tr("Rensa filter");
            btnClearFilter.Location = new Point(515, 306);
            btnClearFilter.Size = new Size(100, 36);
            btnClearFilter.Visible = false;
            btnClearFilter.Click += btnClearFilter_Click;

            isuButtonMatrixControl1.Name = "isuButtonMatrixControl1";
            isuButtonMatrixControl1.Location = new Point(409, 346);
            isuButtonMatrixControl1.Size = new Size(330, 214);
            isuButtonMatrixControl1.AddArticle += isuButtonMatrixControl1_AddArticle;

            numericKeyboardControl1.Name = "numericKeyboardControl1";
            numericKeyboardControl1.Location = new Point(745, 3);
            numericKeyboardControl1.Size = new Size(260, 557);
            numericKeyboardControl1.AddArtNr += numericKeyboardControl1_AddArtNr;
            numericKeyboardControl1.CashIn += numericKeyboardControl1_CashIn;
            numericKeyboardControl1.CashOut += numericKeyboardControl1_CashOut;
            numericKeyboardControl1.Coupon += numericKeyboardControl1_Coupon;
            numericKeyboardControl1.OtherGiftCard += numericKeyboardControl1_OtherGiftCard;
            numericKeyboardControl1.OwnGiftCard += numericKeyboardControl1_OwnGiftCard;
            numericKeyboardControl1.Klarna += numericKeyboardControl1_Klarna;
            numericKeyboardControl1.DiscountClicked += numericKeyboardControl1_DiscountClicked;
            numericKeyboardControl1.ClearReceiptClicked += numericKeyboardControl1_ClearReceiptClicked;
            numericKeyboardControl1.OpenDrawer += numericKeyboardControl1_OpenDrawer;

            isuPaymentButtonControl1.Name = "isuPaymentButtonControl1";
            isuPaymentButtonControl1.Location = new Point(613, 3);
            isuPaymentButtonControl1.CheckButtonClicked += isuPaymentButtonControl1_CheckButtonClicked;
            isuPaymentButtonControl1.PaymentButtonClicked += AddOwnPayment;

            Controls.Add(receiptTabs);
            Controls.Add(isuLargeReceiptContentControl1);
            Controls.Add(isuPaymentList1);
            Controls.Add(lblTotal);
            Controls.Add(lblStillToPay);
            Controls.Add(isuArticleList1);
            Controls.Add(btnSearch);
            Controls.Add(btnClearFilter);
            Controls.Add(isuButtonMatrixControl1);
            Controls.Add(numericKeyboardControl1);
            Controls.Add(isuPaymentButtonControl1);
            Name = "ISUSalesViewControl";
            Size = new Size(1010, 565);
            ResumeLayout(false);
        }
    }
}
