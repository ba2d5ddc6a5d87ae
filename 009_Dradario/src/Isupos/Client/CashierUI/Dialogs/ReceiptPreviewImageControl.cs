/*
 * Loads one stored receipt by number for the current legal entity and renders it as fixed-width
 * text in a read-only box. The constructor calls Load and then Format. The invoice variant
 * overrides only Load, to read an invoice entry instead. A number with no stored entry shows a
 * not-found message.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// A stored receipt shown as its printed text (rows, payments, total), for the day's receipt
    /// list.
    /// </summary>
    public class ReceiptPreviewImageControl : UserControl
    {
        protected readonly TextBox Preview;

        public ReceiptPreviewImageControl(int receiptNumber)
        {
            Dock = DockStyle.Fill;
            // A monospace font keeps the padded columns aligned.
            Preview = new TextBox() { Name = "Preview", Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Font = new Font(FontFamily.GenericMonospace, 9F) };
            Controls.Add(Preview);
            // Load is virtual and called from the base constructor, so an override runs before the
            // derived constructor body and must not rely on fields that body sets.
            ReceiptEntry receipt = Load(receiptNumber);
            Preview.Text = receipt == null ? Translation.Manager.Tr("Kvittot finns inte") : Format(receipt);
        }

        protected virtual ReceiptEntry Load(int receiptNumber)
        {
            return Cashier.DS.ReceiptDatastore.GetReceiptEntry(receiptNumber, Cashier.CurrentLegal);
        }

        private static string Format(ReceiptEntry receipt)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(Translation.Manager.Tr("Kvitto") + " #" + receipt.ReceiptNumber);
            sb.AppendLine();
            foreach (ReceiptArticleEntry row in receipt.Articles)
                sb.AppendLine(string.Format("{0,-24} {1,6} {2,10:N2}", row.Name, row.Quantity.ToString("0.###"), row.NetPriceSum));
            sb.AppendLine();
            foreach (ReceiptPayment payment in receipt.Payments)
                sb.AppendLine(string.Format("{0,-31} {1,10:N2}", Translation.Manager.Tr(payment.PaymentType.ToString()), payment.Amount));
            sb.AppendLine(string.Format("{0,-31} {1,10:N2}", Translation.Manager.Tr("Totalt"), receipt.TotalNetPrice));
            return sb.ToString();
        }
    }

    /// <summary>The same for a stored invoice basis.</summary>
    public class InvoicePreviewImageControl : ReceiptPreviewImageControl
    {
        public InvoicePreviewImageControl(int receiptNumber) : base(receiptNumber)
        {
        }

        protected override ReceiptEntry Load(int receiptNumber)
        {
            return Cashier.DS.ReceiptDatastore.GetInvoiceEntry(receiptNumber, Cashier.CurrentLegal);
        }
    }
}
