/*
 * ConfirmCloseOrder adds a hidden check box to ConfirmCancelOrder's message and Ja/Nej dialog. Ja
 * returns OK and Nej returns Cancel. Setting PrintSettingsKey shows the box and loads its stored
 * answer. Closing with OK writes the box's state back under that key; any other close leaves the
 * setting unchanged.
 */
using Dradario.Bribera.Translation;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
    /// <summary>
    /// Asks whether an order is to be closed; with PrintSettingsKey set it also asks whether an
    /// acknowledgement is printed, and keeps that answer in the setting (default yes).
    /// </summary>
    public class ConfirmCloseOrder : ConfirmCancelOrder
    {
        private readonly CheckBox askForPrint = new CheckBox { Dock = DockStyle.Bottom, Height = 30, Visible = false };

        public ConfirmCloseOrder()
        {
            Controls.Add(askForPrint);
            // The check box is added after the base's controls, then moved to the front of the
            // z-order, which changes where docking places it relative to the message label and
            // buttons.
            askForPrint.BringToFront();
            FormClosing += (s, e) =>
            {
                // OK comes from Ja or from Enter through AcceptButton. Without a key the box is
                // hidden, so nothing is stored.
                if (DialogResult == DialogResult.OK && !string.IsNullOrEmpty(PrintSettingsKey))
                    Cashier.SetSetting(PrintSettingsKey, askForPrint.Checked);
            };
        }

        public string PrintSettingsKey
        {
            get => printSettingsKey;
            set
            {
                // Visible is set before Checked because Checked depends on it. A null or empty key
                // unchecks the box without reading any setting. A key that was never saved gives
                // true, so the box starts checked.
                printSettingsKey = value;
                askForPrint.Visible = !string.IsNullOrEmpty(value);
                askForPrint.Checked = askForPrint.Visible && Cashier.GetSetting(value, true);
            }
        }
        private string printSettingsKey;

        public string AskforPrintText
        {
            get => askForPrint.Text;
            set => askForPrint.Text = value;
        }
    }

    /// <summary>Yes/no question about an order (OK closes it, Cancel keeps it).</summary>
    public class ConfirmCancelOrder : Form
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };

        public ConfirmCancelOrder()
        {
            Text = Manager.Tr("Order");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // The chained assignment sets both boxes to false.
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(420, 200);
            // With RightToLeft flow, Nej is added first and sits rightmost, with Ja to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            var no = new Button { Text = Manager.Tr("Nej"), DialogResult = DialogResult.Cancel };
            var yes = new Button { Text = Manager.Tr("Ja"), DialogResult = DialogResult.OK };
            buttons.Controls.Add(no);
            buttons.Controls.Add(yes);
            Controls.Add(message);
            Controls.Add(buttons);
            // Enter answers Ja (OK), and Escape answers Nej (Cancel).
            AcceptButton = yes;
            CancelButton = no;
        }

        public string MessageText
        {
            get => message.Text;
            set => message.Text = value;
        }
    }
}
