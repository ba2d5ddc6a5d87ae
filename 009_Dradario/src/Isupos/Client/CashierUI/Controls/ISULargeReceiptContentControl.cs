/*
 * Lists the current receipt's articles in a three-column details view (name, quantity, net price
 * sum), with a text label docked under it. ReloadReceiptContent rebuilds every row from
 * Cashier.GetCurrentReceipt() on each call, so the list follows the receipt only when the owner
 * calls it after a change.
 */
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The current receipt's rows in the large layout: article, quantity and sum per row, with a
    /// footer text under them.
    /// </summary>
    public class ISULargeReceiptContentControl : UserControl
    {
        internal ListView ReceiptRows;
        internal Label Footer;

        public ISULargeReceiptContentControl()
        {
            ReceiptRows = new ListView() { Name = "ReceiptRows", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            ReceiptRows.Columns.Add("", 260);
            ReceiptRows.Columns.Add("", 60, HorizontalAlignment.Right);
            ReceiptRows.Columns.Add("", 100, HorizontalAlignment.Right);
            Footer = new Label() { Name = "Footer", Dock = DockStyle.Bottom, Height = 24 };
            // The Fill list is added before the Bottom footer, which keeps the list at the front
            // of the z-order; the footer docks first and the list takes the space above it.
            Controls.Add(ReceiptRows);
            Controls.Add(Footer);
            Name = "ISULargeReceiptContentControl";
        }

        public string FooterText
        {
            get { return Footer.Text; }
            set { Footer.Text = value; }
        }

        public void ReloadReceiptContent()
        {
            // Repainting is held off while the list is cleared and refilled.
            ReceiptRows.BeginUpdate();
            ReceiptRows.Items.Clear();
            foreach (ReceiptArticleEntry row in Cashier.GetCurrentReceipt().Articles)
            {
                ListViewItem item = new ListViewItem(row.Name);
                // The "0.###" format drops trailing zeros: 2 shows as "2", 1.5 as "1.5" and 0.3333
                // as "0.333".
                item.SubItems.Add(row.Quantity.ToString("0.###"));
                item.SubItems.Add(row.NetPriceSum.ToString("C"));
                ReceiptRows.Items.Add(item);
            }
            ReceiptRows.EndUpdate();
        }
    }
}
