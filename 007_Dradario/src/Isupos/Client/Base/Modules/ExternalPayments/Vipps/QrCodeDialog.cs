using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    /// <summary>
    /// Non-modal window with the Vipps QR code (an image URL from Vipps). The payment task closes it
    /// with OK when the payment is reserved; any other close counts as a cancel for the caller.
    /// ChangeToPhoneNumber lets the cashier switch to a payment by phone number.
    /// </summary>
    public class QrCodeDialog : Form
    {
        private readonly PictureBox picQr = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public Func<Task> ChangeToPhoneNumber { get; set; }

        public QrCodeDialog()
        {
            Text = "Vipps";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(420, 500);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
            var btnCancel = new Button { Text = "Avbryt", Width = 110, Height = 40 };
            var btnPhone = new Button { Text = "Telefonnr", Width = 110, Height = 40 };
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            btnPhone.Click += async (s, e) =>
            {
                if (ChangeToPhoneNumber != null)
                    await ChangeToPhoneNumber();
                DialogResult = DialogResult.Abort;
                Close();
            };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnPhone);
            Controls.Add(picQr);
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

        /// <summary>Loads the QR image from the URL Vipps gave.</summary>
        public void ShowQrCode(string qrCodeUrl) => Ui(() => picQr.LoadAsync(qrCodeUrl));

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
