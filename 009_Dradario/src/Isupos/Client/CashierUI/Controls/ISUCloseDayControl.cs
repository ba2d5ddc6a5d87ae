/*
 * Shows the selected day's receipts and invoice bases for the logged-in cashier, previews the
 * chosen one, and offers copy printing, repurchase and the day-close dialog. Choosing a date fills
 * both grids, and each binding pass fills the unbound company column. Entering a row records which
 * list it came from and which receipt it is, and sets the cashier's legal override; the print and
 * repurchase buttons act on that recorded choice. The close event is raised by the close button
 * and after a confirmed repurchase, so the host can remove the control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.CashierUI.Controls;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    public partial class ISUCloseDayControl : UserControl
    {
        public delegate void CardButtonHandler();
        public delegate void CashButtonHandler();
        public delegate void CloseButtonHandler();

        /// <summary>
        /// Raised with no arguments when this view should be dismissed; OnCloseButtonClicked is the
        /// null-checked way to raise it.
        /// </summary>
        public event CloseButtonHandler CloseButtonClicked;
        protected virtual void OnCloseButtonClicked()
        {
            if (CloseButtonClicked != null)
            {
                CloseButtonClicked();
            }
        }

        bool onlyOnce = false;
        /// <summary>
        /// Receipt number of the last receipt row entered; 0 means none, which makes repurchase
        /// open an empty dialog.
        /// </summary>
        int selectedReceiptNumber= 0;
        /// <summary>
        /// "receipt", "invoice" or empty; anything but "invoice" makes the print button print a
        /// receipt copy.
        /// </summary>
        string selectedType = "";
        /// <summary>
        /// Sub-company list, read once at construction and used only to turn org numbers into
        /// company names in the grids.
        /// </summary>
        List<SubLegalEntity> legals = SubLegal.Manager.GetList();
        /// <summary>
        /// Shown as the company for entries whose Legal is empty.
        /// </summary>
        string mainCompanyName = Cashier.GetSettingString("CompanyName");

        public ISUCloseDayControl()
        {
            InitializeComponent();
            try
            {
                // If today differs from the designer's initial value, this raises ValueChanged,
                // which loads both grids for today.
                receiptDate.Value = DateTime.Today;
            }
            catch { }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {            
                CloseButtonClicked();            
        }

        private void btnCloseDay_Click(object sender, EventArgs e)
        {
            CloseDayForm closeDayCashierManView = new CloseDayForm();
            closeDayCashierManView.ShowDialog();
        }

        /// <summary>
        /// Reloads both grids for the chosen day. Entries of the user's own legal are taken whole;
        /// entries of every other legal, including the empty one for the main company, are kept
        /// only if this user completed them.
        /// </summary>
        private void receiptDate_ValueChanged(object sender, EventArgs e)
        {
            bool showReceiptLegal = true;
            bool showInvoiceLegal = true;
            ReceiptList.AutoGenerateColumns = false;
            // Clearing the source first makes the later assignment a fresh bind, so
            // DataBindingComplete runs again and refills the company column.
            ReceiptList.DataSource = null;

            
            InvoiceList.AutoGenerateColumns = false;
            InvoiceList.DataSource = null;
            
            DateTime dtt1 = this.receiptDate.Value;
            // Range runs from the picker's value to one day later.
            DateTime dtt2 = dtt1.AddDays(1);
            List<ReceiptEntry> receipts = Dradario.Isupos.Client.Base.Cashier.DS.ReceiptDatastore.GetReceiptEntryList(dtt1, dtt2, Cashier.DS.CurrentUser.Legal);

            List<ReceiptEntry> invoices = Dradario.Isupos.Client.Base.Cashier.DS.ReceiptDatastore.GetInvoiceEntryList(dtt1, dtt2, Cashier.DS.CurrentUser.Legal);

            // This local string list hides the field of the same name for the rest of the method.
            List<string> legals = new List<string>();
            legals.Add("");
            SubLegal.Manager.GetList().ForEach(x => legals.Add(x.CompanyOrgNr));
            // Example: user legal "A", sub-company org numbers "B" and "C"; "", "B" and "C" are
            // queried and "A" is skipped, since it was loaded above.
            foreach (string leg in legals)
            {
                if(leg!=Dradario.Isupos.Client.Base.Cashier.DS.CurrentUser.Legal)
                {
                    var _receipts = Dradario.Isupos.Client.Base.Cashier.DS.ReceiptDatastore.GetReceiptEntryList(dtt1, dtt2, leg);
                    _receipts = _receipts.Where(x => x.TransactionCompletedBy==Dradario.Isupos.Client.Base.Cashier.DS.CurrentUser.Username).ToList();
                    
                    // These flags only switch off; any matching entry from another company turns
                    // the company column on for that grid.
                    if(_receipts.Count>0)
                        showReceiptLegal = false;

                    receipts.AddRange(_receipts);
                    var _invoices = Dradario.Isupos.Client.Base.Cashier.DS.ReceiptDatastore.GetInvoiceEntryList(dtt1, dtt2, leg);
                    _invoices = _invoices.Where(x => x.TransactionCompletedBy == Dradario.Isupos.Client.Base.Cashier.DS.CurrentUser.Username).ToList();

                    if (_invoices.Count>0)
                        showInvoiceLegal = false;

                    invoices.AddRange(_invoices);
                }
            }

            // Merging lists from several companies breaks time order, so both lists are re-sorted
            // by completion time.
            receipts = receipts.OrderBy(x => x.TransactionCompletedTime).ToList();            
            invoices = invoices.OrderBy(x => x.TransactionCompletedTime).ToList();

            ReceiptList.DataSource = receipts;
            InvoiceList.DataSource = invoices;

            // Column 1 is the company column; it is shown only when some other company added
            // entries.
            ReceiptList.Columns[1].Visible = !showReceiptLegal;            
            InvoiceList.Columns[1].Visible = !showInvoiceLegal;
        }

        private void ReceiptList_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Reset first so a row without many printed copies re-enables printing after one that
            // disabled it.
            copyLabel.Visible = false;
            printCopy.Enabled = true;
            
            try
            {
                selectedType = "receipt";
                // With no selected row the indexer throws, and the catch clears the heading and
                // the stored receipt number.
                ReceiptEntry rec = (ReceiptEntry)ReceiptList.SelectedRows[0].DataBoundItem;
                // Shared cashier setting, so later printing and previewing work under this
                // receipt's company.
                Dradario.Isupos.Client.Base.Cashier.OverrideLegalWith = rec.Legal;

                selectedReceiptNumber = rec.ReceiptNumber;
                articlesLabel.Text = Dradario.Bribera.Translation.Manager.Tr("Innehåll på kvitto #") + rec.ReceiptNumber.ToString();
                // More than one printed copy blocks further copies and shows the warning label.
                if (rec.PrintedCopies > 1)
                {
                    copyLabel.Visible = true;
                    printCopy.Enabled = false;
                }
                ReceiptPreviewImageControl prev = new ReceiptPreviewImageControl(rec.ReceiptNumber);
                // The panel holds one preview at a time.
                previewPanel.Controls.Clear();
                previewPanel.Controls.Add(prev);
            }
            catch (Exception)
            {
                articlesLabel.Text = Dradario.Bribera.Translation.Manager.Tr("Innehåll på kvitto #");
                selectedReceiptNumber = 0;
            }
        }

        private void printCopy_Click(object sender, EventArgs e)
        {
            if (selectedType == "invoice")
            {
                PrintInvoiceCopy();
            }
            else
            {
                PrintReceiptCopy();
            }
        }

        /// <summary>
        /// Prints the invoice and then the store copy; with no selected row nothing happens, and
        /// print errors are shown to the user.
        /// </summary>
        private void PrintInvoiceCopy()
        {
            ReceiptEntry rec = null;
            try
            {
                rec = (ReceiptEntry)InvoiceList.SelectedRows[0].DataBoundItem;
            }            
            catch
            {
                return;
            }
                       
            try
            {
                Cashier.PrintInvoice(rec.ReceiptNumber);
                Cashier.PrintInvoiceStoreCopy(rec.ReceiptNumber);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }            
        }

        private void PrintReceiptCopy()
        {
            ReceiptEntry rec = null;
            try
            {
                rec = (ReceiptEntry)ReceiptList.SelectedRows[0].DataBoundItem;
            }
            catch
            {
                return;
            }

            try
            {
                // Print errors are shown in a message box rather than raised.
                Cashier.PrintReceipt(rec.ReceiptNumber, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }             
        }

        private void InvoiceList_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            copyLabel.Visible = false;
            printCopy.Enabled = true;

            try
            {
                selectedType = "invoice";
                ReceiptEntry rec = (ReceiptEntry)InvoiceList.SelectedRows[0].DataBoundItem;
                // selectedReceiptNumber is left unchanged here, so repurchase still refers to the
                // last receipt row entered.
                Dradario.Isupos.Client.Base.Cashier.OverrideLegalWith = rec.Legal;
                articlesLabel.Text = Dradario.Bribera.Translation.Manager.Tr("Innehåll på fakturaunderlag") + " #" + rec.ReceiptNumber.ToString();
                if (rec.PrintedCopies > 1)
                {
                    copyLabel.Visible = true;
                    printCopy.Enabled = false;
                }
                InvoicePreviewImageControl prev = new InvoicePreviewImageControl(rec.ReceiptNumber);
                previewPanel.Controls.Clear();
                previewPanel.Controls.Add(prev);
            }
            catch
            {
                articlesLabel.Text = Dradario.Bribera.Translation.Manager.Tr("Innehåll på fakturaunderlag") + " #";
            }
        }

        private void btnRepurchase_Click(object sender, EventArgs e)
        {
            // A receipt in progress with articles blocks repurchase.
            if (Cashier.GetCurrentReceipt().ArticleCount != 0)
            {
                MessageBox.Show(Dradario.Bribera.Translation.Manager.Tr("Du kan inte skapa ett returkvitto för att du redan har ett pågående kvitto."));
                return;
            }
            
            RepurchaseDialog rep=null;
            RepurchaseDialog repTmp = new RepurchaseDialog();
            // A selected receipt number is passed to the dialog as text; otherwise the dialog
            // opens blank.
            if (selectedReceiptNumber > 0)
            {
                rep = new RepurchaseDialog(selectedReceiptNumber.ToString());
            }
            else
            {
                rep = new RepurchaseDialog();
            }
            DialogResult result = rep.ShowDialog();
            // Only a Yes result closes this view; other results leave it open.
            if (result == System.Windows.Forms.DialogResult.Yes)
            {                
               CloseButtonClicked();
            }
        }

        /// <summary>
        /// The company column has no data property, so after each bind every row's cell is filled
        /// here: an empty Legal gives the main company name, a known org number gives its
        /// sub-company name, an unknown one leaves the cell blank.
        /// </summary>
        private void ReceiptList_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {            
            foreach (DataGridViewRow dgvr in ReceiptList.Rows)
            {
                var entry = (ReceiptEntry)dgvr.DataBoundItem;
                if (!String.IsNullOrEmpty(entry.Legal))
                {
                    var showLegal = legals.FirstOrDefault(x => x.CompanyOrgNr == entry.Legal);
                    if (showLegal != null)
                    {
                        dgvr.Cells[1].Value = showLegal.CompanyName;
                    }
                }
                else
                {
                    dgvr.Cells[1].Value = mainCompanyName;
                }
            }
        }

        /// <summary>
        /// Same company lookup as for receipts, applied to the invoice grid.
        /// </summary>
        private void InvoiceList_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewRow dgvr in InvoiceList.Rows)
            {
                var entry = (ReceiptEntry)dgvr.DataBoundItem;
                if (!String.IsNullOrEmpty(entry.Legal))
                {
                    var showLegal = legals.FirstOrDefault(x => x.CompanyOrgNr == entry.Legal);
                    if (showLegal != null)
                    {
                        dgvr.Cells[1].Value = showLegal.CompanyName;
                    }
                }
                else
                {
                    dgvr.Cells[1].Value = mainCompanyName;
                }
            }
        }
    }
}
