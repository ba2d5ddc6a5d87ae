using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish
{
    /// <summary>
    /// The Swish QR code in its own window, on the screen the settings choose (the customer's
    /// display). The terminal closes it with OK when the payment ends; the cashier's Cancel closes it
    /// with Cancel and leaves the reason in CancelationReason.
    /// </summary>
    public class QRCodeDialog : Form
    {
        private readonly PictureBox picQr = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        /// <summary>The QR code as a Base64 PNG, as Swish returns it.</summary>
        public string Base64QRCode { get; set; }

        /// <summary>The screen the code is shown on; null shows it on the primary screen.</summary>
        public new Screen Screen { get; set; }

        public CancelationReason CancelationReason { get; private set; } = CancelationReason.None;

        public QRCodeDialog()
        {
            Text = "Swish";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            ClientSize = new Size(420, 470);
            var btnCancel = new Button { Text = "Avbryt", Dock = DockStyle.Bottom, Height = 44 };
            btnCancel.Click += (s, e) =>
            {
                CancelationReason = CancelationReason.Canceled;
                DialogResult = DialogResult.Cancel;
            };
            Controls.Add(picQr);
            Controls.Add(btnCancel);
            Manager.Initialize(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            var area = (Screen ?? System.Windows.Forms.Screen.PrimaryScreen).WorkingArea;
            Location = new Point(area.Left + (area.Width - Width) / 2, area.Top + (area.Height - Height) / 2);
            if (!string.IsNullOrEmpty(Base64QRCode))
                picQr.Image = Image.FromStream(new MemoryStream(Convert.FromBase64String(Base64QRCode)));
        }
    }
}
