using Translation = Dradario.Bribera.Translation;
using System;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.CashierUI.Controls;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Return of an earlier receipt: the receipt is looked up by its number, the cashier ticks the
    /// rows that come back, and those rows are put on the current receipt in return mode. The
    /// dialog then answers Yes, so the day's-receipts screen closes onto the sale view.
    /// </summary>
    public class RepurchaseDialog : DialogForm
    {
        private readonly TextBox receiptNumber;
        private readonly CheckedListBox rows;
        private readonly Label status;
        private ReceiptEntry original;

        public RepurchaseDialog() : base(Translation.Manager.Tr("Retur av kvitto"), 460)
        {
            AddLabel(Translation.Manager.Tr("Kvittonummer"));
            receiptNumber = Add(new TextBox() { Name = "ReceiptNumber" }, 300);
            Button find = Add(new Button() { Name = "btnFind", Text = Translation.Manager.Tr("Hämta"), Height = 34 }, 120);
            find.Click += (s, e) => Find();
            rows = Add(new CheckedListBox() { Name = "Rows", Height = 170, CheckOnClick = true });
            status = AddLabel("");
            status.Name = "Status";
            btnOk.Text = Translation.Manager.Tr("Returnera");
            AcceptButton = null;
            ClientSize = new System.Drawing.Size(460, 420);
        }

        public RepurchaseDialog(string receiptNumber) : this()
        {
            this.receiptNumber.Text = receiptNumber;
            Load += (s, e) => Find();
        }

        private void Find()
        {
            rows.Items.Clear();
            original = null;
            int number;
            if (!int.TryParse(receiptNumber.Text.Trim(), out number))
            {
                status.Text = Translation.Manager.Tr("Ange ett kvittonummer");
                return;
            }
            original = Cashier.DS.ReceiptDatastore.GetReceiptEntry(number, Cashier.CurrentLegal);
            if (original == null)
            {
                status.Text = Translation.Manager.Tr("Kvittot finns inte");
                return;
            }
            foreach (ReceiptArticleEntry row in original.Articles)
                rows.Items.Add(new Row(row), true);
            status.Text = "";
        }

        private class Row
        {
            public readonly ReceiptArticleEntry Entry;
            public Row(ReceiptArticleEntry entry) { Entry = entry; }
            public override string ToString() { return string.Format("{0}  {1} x  {2:C}", Entry.Name, Entry.Quantity.ToString("0.###"), Entry.NetPriceSum); }
        }

        protected override bool Accept()
        {
            if (original == null || rows.CheckedItems.Count == 0)
            {
                status.Text = Translation.Manager.Tr("Välj kvitto och rader att returnera");
                return false;
            }
            ISUNumericKeyboardControl.IsReturn = true;
            foreach (Row row in rows.CheckedItems)
                Cashier.AddArticleToCurrentReceipt(row.Entry.ArticleNumber, Math.Abs(row.Entry.Quantity), true, false);
            ReceiptEntry current = Cashier.GetCurrentReceipt();
            current.OrginalReceiptNumber = original.ReceiptNumber.ToString();
            // A Swish or Vipps payment of the original is paid back through it as the return closes.
            current.RepurchaseSwishPayment = original.Payments.FirstOrDefault(p => p.SwishPayment != null)?.SwishPayment;
            current.RepurchaseVippsPayment = original.Payments.FirstOrDefault(p => p.VippsPayment != null)?.VippsPayment;
            DialogResult = DialogResult.Yes;
            Close();
            return false;
        }
    }
}
