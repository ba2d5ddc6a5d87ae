/*
 * Builds a fixed-size window whose label shows a fetching-status text until StatusCompleted
 * replaces it, and StatusCompleted may be called from the connector's thread. The three buttons
 * hand straight to the terminal object passed in, so the dialog keeps no state beyond that
 * reference and the label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus
{
    /// <summary>
    /// The MonetPlus terminal's control panel: shows the answer of the status query the terminal
    /// starts before opening it, and offers the end-of-day closing and the malfunction reversal.
    /// </summary>
    public class ControlPanelDialog : Form
    {
        private readonly Terminal terminal;
        /// <summary>
        /// Docked to fill the form, so it takes the space the bottom button strip leaves.
        /// </summary>
        private readonly Label lblStatus = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Hämtar status..." };

        public ControlPanelDialog(Terminal terminal)
        {
            this.terminal = terminal;
            Text = "MonetPlus";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 220);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
            var btnClose = new Button { Text = "Stäng", Width = 110, Height = 40 };
            var btnEod = new Button { Text = "Dagsavslut", Width = 110, Height = 40 };
            var btnReversal = new Button { Text = "Makulera", Width = 110, Height = 40 };
            btnClose.Click += (s, e) => Close();
            btnEod.Click += (s, e) => terminal.CloseBatch(true);
            btnReversal.Click += (s, e) => terminal.MalfunctionReversal();
            // With right-to-left flow the first control, Stäng, sits at the right edge and
            // Makulera ends up leftmost.
            buttons.Controls.AddRange(new Control[] { btnClose, btnEod, btnReversal });
            Controls.Add(lblStatus);
            Controls.Add(buttons);
            Manager.Initialize(this);
        }

        /// <summary>The status query ended (from the connector's thread).</summary>
        public void StatusCompleted(bool result, TerminalResponse response)
        {
            // On success the terminal id follows a colon; a null response leaves only the text and
            // the colon, since the ?. yields null and string concatenation treats null as empty.
            string text = result ? Manager.Tr("Terminal ansluten") + ": " + response?.TerminalId : Manager.Tr("Terminalen svarar inte");
            // Marshals only when a window exists and the call comes from another thread; before
            // the handle exists the label is set directly.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke((MethodInvoker)(() => lblStatus.Text = text));
            else
                lblStatus.Text = text;
        }
    }
}
