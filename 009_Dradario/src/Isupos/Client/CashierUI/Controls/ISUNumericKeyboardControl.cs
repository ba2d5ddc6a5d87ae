/*
 * Keypad for the sale view: a text line fed by typing or by the digit keys, plus function keys
 * that raise events carrying no data, so handlers read the line through DataString or DataValue.
 * Return mode is kept in the static IsReturn, which every instance shares; the refund key toggles
 * it and ResetRefundButton clears it. Two function panels share one spot, and AlternativeButtons
 * shows one of them.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The sale view's keypad: an input line (typed or by the digit keys) and the function keys.
    /// Enter adds the typed article number; the other keys raise the event the sale view handles
    /// with the typed amount (DataValue) or text (DataString). The return key puts the till in
    /// return mode (IsReturn) until the receipt is done.
    /// </summary>
    public class ISUNumericKeyboardControl : UserControl
    {
        /// <summary>Return mode: articles and payments are booked as returns.</summary>
        public static bool IsReturn { get; set; }

        public event Action AddArtNr;
        public event Action CashIn;
        public event Action CashOut;
        public event Action Coupon;
        public event Action OtherGiftCard;
        public event Action OwnGiftCard;
        public event Action Klarna;
        public event Action DiscountClicked;
        public event Action ClearReceiptClicked;
        public event Action OpenDrawer;

        internal TextBox DataLine;
        internal Button btnRefund;
        private FlowLayoutPanel digitPanel;
        private FlowLayoutPanel functionPanel;
        private FlowLayoutPanel alternativePanel;

        public ISUNumericKeyboardControl()
        {
            InitializeComponent();
        }

        /// <summary>The typed line as it stands.</summary>
        public string DataString
        {
            get { return DataLine.Text; }
            set { DataLine.Text = value ?? ""; }
        }

        /// <summary>
        /// The typed line as an amount, or null when it is not a number. Both "," and "." are
        /// taken as the decimal separator.
        /// </summary>
        public decimal? DataValue
        {
            get
            {
                decimal value;
                // Commas become dots before an invariant-culture parse, so "12,5" and "12.5" both
                // give 12.5, while "1,234.5" turns into "1.234.5" and yields null.
                string text = (DataLine.Text ?? "").Trim().Replace(',', '.');
                if (text != "" && decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value))
                    return value;
                // Empty, whitespace-only or non-numeric text gives null.
                return null;
            }
        }

        public void ClearLine()
        {
            DataLine.Text = "";
        }

        /// <summary>Shows the alternative function keys instead of the payment keys, or back.</summary>
        public void AlternativeButtons(bool alternative)
        {
            functionPanel.Visible = !alternative;
            alternativePanel.Visible = alternative;
        }

        /// <summary>Leaves return mode.</summary>
        public void ResetRefundButton()
        {
            IsReturn = false;
            btnRefund.BackColor = SystemColors.Control;
        }

        private void Raise(Action handler)
        {
            handler?.Invoke();
            // Focus goes back to the line so the next typed or scanned code lands there.
            DataLine.Focus();
        }

        private void btnRefund_Click(object sender, EventArgs e)
        {
            // Each press flips the mode, and OrangeRed on the key shows that it is on.
            IsReturn = !IsReturn;
            btnRefund.BackColor = IsReturn ? Color.OrangeRed : SystemColors.Control;
        }

        private Button Key(string text, string name, EventHandler click, int width = 58)
        {
            Button b = new Button() { Text = text, Name = name, Size = new Size(width, 48), Margin = new Padding(2) };
            b.Click += click;
            return b;
        }

        /// <summary>
        /// Enter in the line is suppressed and raises AddArtNr, as the Enter key does. Each digit
        /// key captures its own copy of the character and appends it, except C, which clears the
        /// line.
        /// </summary>
        private void InitializeComponent()
        {
            DataLine = new TextBox() { Name = "DataLine", Location = new Point(3, 3), Size = new Size(250, 30), Font = new Font(Font.FontFamily, 16F) };
            DataLine.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) { e.SuppressKeyPress = true; Raise(AddArtNr); }
            };
            digitPanel = new FlowLayoutPanel() { Name = "digitPanel", Location = new Point(3, 40), Size = new Size(250, 262) };
            foreach (string d in new[] { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", ",", "C" })
            {
                string key = d;
                digitPanel.Controls.Add(Key(d, "btn" + (d == "," ? "Comma" : d), (s, e) =>
                {
                    if (key == "C") ClearLine(); else DataLine.AppendText(key);
                    DataLine.Focus();
                }, 78));
            }
            digitPanel.Controls.Add(Key("Enter", "btnEnter", (s, e) => Raise(AddArtNr), 240));

            functionPanel = new FlowLayoutPanel() { Name = "functionPanel", Location = new Point(3, 307), Size = new Size(250, 250) };
            functionPanel.Controls.Add(Key(Translation.Manager.Tr("Kupong"), "btnCoupon", (s, e) => Raise(Coupon), 118));
            functionPanel.Controls.Add(Key(Translation.Manager.Tr("Presentkort"), "btnOtherGiftCard", (s, e) => Raise(OtherGiftCard), 118));
            functionPanel.Controls.Add(Key(Translation.Manager.Tr("Eget presentkort"), "btnOwnGiftCard", (s, e) => Raise(OwnGiftCard), 118));
            functionPanel.Controls.Add(Key("Klarna", "btnKlarna", (s, e) => Raise(Klarna), 118));
            functionPanel.Controls.Add(Key(Translation.Manager.Tr("Rabatt"), "btnDiscount", (s, e) => Raise(DiscountClicked), 118));
            functionPanel.Controls.Add(Key(Translation.Manager.Tr("Avbryt kvitto"), "btnClearReceipt", (s, e) => Raise(ClearReceiptClicked), 118));
            btnRefund = Key(Translation.Manager.Tr("Retur"), "btnRefund", btnRefund_Click, 118);
            functionPanel.Controls.Add(btnRefund);
            functionPanel.Controls.Add(Key(Translation.Manager.Tr("Mer"), "btnMore", (s, e) => AlternativeButtons(true), 118));

            alternativePanel = new FlowLayoutPanel() { Name = "alternativePanel", Location = new Point(3, 307), Size = new Size(250, 250), Visible = false };
            alternativePanel.Controls.Add(Key(Translation.Manager.Tr("Insättning"), "btnCashIn", (s, e) => Raise(CashIn), 118));
            alternativePanel.Controls.Add(Key(Translation.Manager.Tr("Uttag"), "btnCashOut", (s, e) => Raise(CashOut), 118));
            alternativePanel.Controls.Add(Key(Translation.Manager.Tr("Öppna låda"), "btnOpenDrawer", (s, e) => Raise(OpenDrawer), 118));
            alternativePanel.Controls.Add(Key(Translation.Manager.Tr("Tillbaka"), "btnBack", (s, e) => AlternativeButtons(false), 118));

            Controls.Add(DataLine);
            Controls.Add(digitPanel);
            Controls.Add(functionPanel);
            Controls.Add(alternativePanel);
            Name = "ISUNumericKeyboardControl";
            Size = new Size(260, 510);
        }
    }
}
