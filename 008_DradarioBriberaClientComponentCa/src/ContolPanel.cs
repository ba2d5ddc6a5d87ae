using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Bribera.Client.Component.CashGuard
{
    /// <summary>
    /// The CashGuard control panel: shows the messages the integration collects from the cash
    /// machine (errors replace them, warnings are added). Messages may arrive on the library's
    /// own thread, so they are passed to the panel's thread once its window exists.
    /// </summary>
    public class ContolPanel : Form
    {
        private readonly TextBox messageField;

        public ContolPanel()
        {
            Text = "CashGuard";
            ClientSize = new Size(420, 260);
            StartPosition = FormStartPosition.CenterScreen;
            messageField = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            Controls.Add(messageField);
        }

        /// <summary>
        /// The integration this panel belongs to.
        /// </summary>
        public Integration CashGuardIntegration { get; set; }

        public void AddMessage(string message)
        {
            OnPanelThread(() => messageField.AppendText(message + Environment.NewLine));
        }

        public void ClearMessageField()
        {
            OnPanelThread(() => messageField.Clear());
        }

        private void OnPanelThread(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
