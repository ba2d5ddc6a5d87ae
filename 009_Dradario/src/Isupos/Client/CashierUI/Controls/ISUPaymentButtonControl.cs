using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The sale view's payment keys: cash, card, check (under its alias, the tender Swish or Vipps
    /// is usually mapped to) and the own payment kinds that have a label (AccountPaymentOwnN_Label).
    /// The sale view adds the typed amount, or the rest to pay, as the chosen payment and closes.
    /// </summary>
    public class ISUPaymentButtonControl : UserControl
    {
        public event Action CheckButtonClicked;
        public event Action<ReceiptPaymentEnum> PaymentButtonClicked;

        private FlowLayoutPanel buttonPanel;

        public ISUPaymentButtonControl()
        {
            buttonPanel = new FlowLayoutPanel() { Name = "buttonPanel", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            Key(Translation.Manager.Tr("Kontant"), "btnCash", (s, e) => PaymentButtonClicked?.Invoke(ReceiptPaymentEnum.Cash));
            Key(Translation.Manager.Tr("Kort"), "btnCreditCard", (s, e) => PaymentButtonClicked?.Invoke(ReceiptPaymentEnum.CreditCard));
            Key(Label("AccountPaymentCheckAlias", Translation.Manager.Tr("Check")), "btnCheck", (s, e) => CheckButtonClicked?.Invoke());
            foreach (ReceiptPaymentEnum own in new[] { ReceiptPaymentEnum.Own0, ReceiptPaymentEnum.Own1, ReceiptPaymentEnum.Own2, ReceiptPaymentEnum.Own3 })
                Key(Label("AccountPayment" + own + "_Label", ""), "btn" + own, (s, e) => PaymentButtonClicked?.Invoke(own));
            Controls.Add(buttonPanel);
            Name = "ISUPaymentButtonControl";
            Size = new Size(130, 340);
        }

        /// <summary>The setting's text, or the given one without a datastore (the forms designer).</summary>
        private static string Label(string setting, string text)
        {
            try { return Cashier.GetSetting<string>(setting, text); }
            catch (Exception) { return text; }
        }

        /// <summary>A key; one with no text (an own payment kind without a label) is not shown.</summary>
        private void Key(string text, string name, EventHandler click)
        {
            Button b = new Button() { Text = text, Name = name, Size = new Size(120, 44), Margin = new Padding(2), Visible = text != "" };
            b.Click += click;
            buttonPanel.Controls.Add(b);
        }
    }
}
