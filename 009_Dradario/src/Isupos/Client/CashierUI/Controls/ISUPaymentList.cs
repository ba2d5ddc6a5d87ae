using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The payments added to the current receipt, one row each in the receipt's order, so a row
    /// index is an index into ReceiptEntry.Payments.
    /// </summary>
    public class ISUPaymentList : UserControl
    {
        internal ListBox PaymentListBox;
        internal Button btnRemove;

        /// <summary>Raised after the cashier removed a payment with the remove key.</summary>
        public event EventHandler PaymentRemoved;

        public ISUPaymentList()
        {
            PaymentListBox = new ListBox() { Name = "PaymentListBox", Dock = DockStyle.Fill, IntegralHeight = false, Font = new Font(Font.FontFamily, 11F) };
            btnRemove = new Button() { Name = "btnRemove", Text = Translation.Manager.Tr("Ta bort betalning"), Dock = DockStyle.Right, Width = 90 };
            btnRemove.Click += (s, e) =>
            {
                if (GetSelectedPayment() < 0) return;
                RemoveSelectedPayment();
                PaymentRemoved?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(PaymentListBox);
            Controls.Add(btnRemove);
            Name = "ISUPaymentList";
        }

        /// <summary>The index of the selected payment, or -1.</summary>
        public int GetSelectedPayment()
        {
            return PaymentListBox.SelectedIndex;
        }

        public void RemoveSelectedPayment()
        {
            int index = GetSelectedPayment();
            var payments = Cashier.GetCurrentReceipt().Payments;
            if (index < 0 || index >= payments.Count) return;
            payments.RemoveAt(index);
            ReloadPaymentList();
        }

        public void ReloadPaymentList()
        {
            PaymentListBox.Items.Clear();
            foreach (ReceiptPayment payment in Cashier.GetCurrentReceipt().Payments)
            {
                string reference = string.IsNullOrEmpty(payment.Reference) ? "" : " (" + payment.Reference + ")";
                PaymentListBox.Items.Add(string.Format("{0}{1}  {2:C}", Translation.Manager.Tr(payment.PaymentType.ToString()), reference, payment.Amount));
            }
        }
    }
}
