using Translation = Dradario.Bribera.Translation;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI.Dialogs
{
    /// <summary>
    /// Splits the current receipt: the ticked rows move to a new receipt, which becomes the
    /// current one, and the rest of the old receipt is parked (NewReceipt is then true). Without
    /// a split the receipt is left as it was.
    /// </summary>
    public class SplitReceiptDialog : DialogForm
    {
        private readonly CheckedListBox rows;

        /// <summary>True after the split made a new current receipt.</summary>
        public bool NewReceipt { get; private set; }

        public SplitReceiptDialog() : base(Translation.Manager.Tr("Dela kvitto"), 420)
        {
            AddLabel(Translation.Manager.Tr("Markera raderna som ska till ett nytt kvitto"));
            rows = Add(new CheckedListBox() { Name = "Rows", Height = 220, CheckOnClick = true });
            foreach (ReceiptArticleEntry row in Cashier.GetCurrentReceipt().Articles)
                rows.Items.Add(new Row(row));
            btnOk.Text = Translation.Manager.Tr("Dela");
            ClientSize = new System.Drawing.Size(420, 340);
        }

        private class Row
        {
            public readonly ReceiptArticleEntry Entry;
            public Row(ReceiptArticleEntry entry) { Entry = entry; }
            public override string ToString() { return string.Format("{0}  {1} x  {2:C}", Entry.Name, Entry.Quantity.ToString("0.###"), Entry.NetPriceSum); }
        }

        protected override bool Accept()
        {
            List<ReceiptArticleEntry> moved = rows.CheckedItems.Cast<Row>().Select(r => r.Entry).ToList();
            ReceiptEntry receipt = Cashier.GetCurrentReceipt();
            // Nothing, or everything, ticked is no split.
            if (moved.Count == 0 || moved.Count == receipt.Articles.Count)
                return true;

            foreach (ReceiptArticleEntry row in moved)
                receipt.Articles.Remove(row);
            receipt.Refresh();
            Cashier.DS.ReceiptDatastore.PauseReceiptEntry(receipt, Translation.Manager.Tr("Delat kvitto"), Cashier.CurrentLegal);
            Cashier.WriteReceiptPausedInJournal();

            Cashier.NewReceipt();
            foreach (ReceiptArticleEntry row in moved)
                Cashier.AddArticleToCurrentReceipt(row.ArticleNumber, row.Quantity, row.Quantity < 0, false);
            NewReceipt = true;
            return true;
        }
    }
}
