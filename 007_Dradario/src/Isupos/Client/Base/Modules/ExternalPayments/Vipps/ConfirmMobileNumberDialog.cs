using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    /// <summary>
    /// Non-modal window asking the customer to confirm the payment in the Vipps app on the phone
    /// number given. The payment task closes it with OK when the payment is reserved; any other
    /// close counts as a cancel. Park hands the payment over to the background (DetachtPayment).
    /// </summary>
    public class ConfirmMobileNumberDialog : Form
    {
        private readonly Label lblInfo = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Bekräfta betalningen i Vipps-appen" };
        private readonly LinkLabel lnkUrl = new LinkLabel { Dock = DockStyle.Top, Height = 30, TextAlign = ContentAlignment.MiddleCenter };

        public Action DetachtPayment { get; set; }

        public ConfirmMobileNumberDialog()
        {
            Text = "Vipps";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(420, 220);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
            var btnCancel = new Button { Text = "Avbryt", Width = 110, Height = 40 };
            var btnPark = new Button { Text = "Parkera", Width = 110, Height = 40 };
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            btnPark.Click += (s, e) => DetachtPayment?.Invoke();
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnPark);
            Controls.Add(lblInfo);
            Controls.Add(lnkUrl);
            Controls.Add(buttons);
            Manager.Initialize(this);
        }

        private void Ui(Action action)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                Invoke((MethodInvoker)(() => action()));
            else
                action();
        }

        /// <summary>Shows the address of the Vipps page for this payment.</summary>
        public void ShowUrl(string url) => Ui(() => lnkUrl.Text = url ?? "");

        /// <summary>Closes with OK from any thread (the payment went through).</summary>
        public void CloseOk() => Ui(() =>
        {
            if (!Visible)
                return;
            DialogResult = DialogResult.OK;
            Close();
        });
    }
}
