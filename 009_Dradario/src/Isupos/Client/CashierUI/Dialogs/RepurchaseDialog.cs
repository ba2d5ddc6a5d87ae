using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.WebAPI.Receipts;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.CashierUI.Controls;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Return of an earlier receipt: the receipt is looked up by its number or its barcode (with the
    /// central service on, also at the central), the cashier ticks the rows that come back, and those
    /// rows are put on the current receipt in return mode with the original's payment links. The
    /// dialog then answers Yes, so the day's-receipts screen closes onto the sale view.
    /// </summary>
    public class RepurchaseDialog : DialogForm
    {
        private readonly TextBox receiptNumber;
        private readonly CheckedListBox rows;
        private readonly Label status;
        private ReceiptEntry original;
        private ReceiptWithRepurchaseInfoResult central;

        public RepurchaseDialog() : base(Translation.Manager.Tr("Retur av kvitto"), 460)
        {
            AddLabel(Translation.Manager.Tr("Kvittonummer eller streckkod"));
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
            central = null;
            int number;
            string text = receiptNumber.Text.Trim();
            if (text == "")
            {
                status.Text = Translation.Manager.Tr("Ange ett kvittonummer");
                return;
            }
            // A barcode of this till first: one without a licence is all digits, like a number.
            original = Cashier.DS.ReceiptDatastore.GetReceiptEntry(text);
            if (original == null && int.TryParse(text, out number))
                original = Cashier.DS.ReceiptDatastore.GetReceiptEntry(number, Cashier.CurrentLegal);
            // The central knows the receipt by its barcode, with the returns already made from it.
            // A central that can't be reached finds nothing; a receipt of this till is returned as it is stored.
            if (Cashier.IsCentralServiceActive)
                try { central = Task.Run(() => AppsApi.GetReceiptByBarcodeAsync(original != null ? original.PublicId : text)).Result; }
                catch (AggregateException) { }
            if (central != null && !central.Success)
                central = null;
            if (original == null && central == null)
            {
                status.Text = Translation.Manager.Tr("Kvittot finns inte");
                return;
            }
            if (central != null)
                foreach (Article row in central.Receipt.Articles.Where(a => !(central.RepurchaseReceipts ?? new List<Receipt>()).Any(r => r.Articles.Any(b => b.RepurchaseArticleGuid == a.Guid))))
                    rows.Items.Add(new Row(row.ArticleNumber, row.Name, row.Quantity, row.TotalPriceIncVat, row.Guid), true);
            else
                foreach (ReceiptArticleEntry row in original.Articles)
                    rows.Items.Add(new Row(row.ArticleNumber, row.Name, row.Quantity, row.NetPriceSum, null), true);
            status.Text = "";
        }

        private class Row
        {
            public readonly string ArticleNumber, Name, Guid;
            public readonly decimal Quantity, Sum;
            public Row(string articleNumber, string name, decimal quantity, decimal sum, string guid) { ArticleNumber = articleNumber; Name = name; Quantity = quantity; Sum = sum; Guid = guid; }
            public override string ToString() { return string.Format("{0}  {1} x  {2:C}", Name, Quantity.ToString("0.###"), Sum); }
        }

        protected override bool Accept()
        {
            if ((original == null && central == null) || rows.CheckedItems.Count == 0)
            {
                status.Text = Translation.Manager.Tr("Välj kvitto och rader att returnera");
                return false;
            }
            ISUNumericKeyboardControl.IsReturn = true;
            foreach (Row row in rows.CheckedItems)
            {
                ReceiptArticleEntry added = Cashier.AddArticleToCurrentReceipt(row.ArticleNumber, Math.Abs(row.Quantity), true, false);
                if (added != null)
                    added.RepurchaseArticleGuid = row.Guid;
            }
            ReceiptEntry current = Cashier.GetCurrentReceipt();
            current.OrginalReceiptNumber = (original != null ? original.ReceiptNumber : central.Receipt.ReceiptNumber).ToString();
            // A Swish or Vipps payment of the original is paid back through it as the return closes.
            current.RepurchaseSwishPayment = original?.Payments.FirstOrDefault(p => p.SwishPayment != null)?.SwishPayment;
            current.RepurchaseVippsPayment = original?.Payments.FirstOrDefault(p => p.VippsPayment != null)?.VippsPayment;
            // A card payment is refunded with the original's card links (MonetPlus refers the refund
            // to its refund id), a Soldatix payment through Soldatix with the central receipt's id.
            BankCardTransaction card = central?.Receipt.Payments?.FirstOrDefault(p => p.BankCardTransaction != null)?.BankCardTransaction;
            current.RepurchaseRefundId = card?.RefundId ?? original?.CardRefundId;
            current.RepurchaseCardAID = card?.EmvAID ?? original?.CardAID;
            current.RepurchaseCardCardNumber = card?.MaskedPAN ?? original?.CardCardNumber;
            current.RepurchaseCardProduct = card?.ProductName ?? original?.CardProduct;
            Payment bnpl = central?.Receipt.Payments?.FirstOrDefault(p => p.PaymentType == PaymentType.SoldatixBNPL);
            current.RepurchaseSoldatixBnpl = bnpl == null ? null : new SoldatixBnplPaymentEntry { BookedPaymentId = bnpl.BookedPaymentId, Amount = bnpl.Amount, OrderReference = bnpl.TransactionId };
            current.OriginalReceiptId = central?.Receipt.Guid;
            DialogResult = DialogResult.Yes;
            Close();
            return false;
        }
    }
}
