/*
 * Builds a fixed, top-most window with a status label, a hidden QR picture and five buttons, of
 * which only Avbryt is visible at first. The worker reveals or swaps buttons through the Show and
 * Enable methods and ends the window with NiceClose. Every UI change goes through Ui, which uses a
 * blocking Invoke, so the worker thread waits until each change has been applied. The switch
 * buttons run their callback and then close the dialog.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish;
using ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models;
using Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish.Extensions;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish
{
    /// <summary>
    /// Modal status window of one Swish transaction. The payment worker drives it from its own
    /// thread, so every public method marshals to the dialog's thread. Cancel asks Swish to cancel
    /// the started transaction (TransResult); the switch buttons report the cashier's choice
    /// through ChangeToPhoneNumber / ChangeToQrCode.
    /// </summary>
    public class ProgressDialog : Form
    {
        private readonly Label lblStatus = new Label { Dock = DockStyle.Top, Height = 60, TextAlign = ContentAlignment.MiddleCenter };
        private readonly PictureBox picQr = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, Visible = false };
        private readonly Button btnCancel = new Button { Text = "Avbryt", Width = 110, Height = 40 };
        private readonly Button btnClose = new Button { Text = "Stäng", Width = 110, Height = 40, Visible = false };
        private readonly Button btnRetry = new Button { Text = "Försök igen", Width = 110, Height = 40, Visible = false };
        private readonly Button btnChangeToQr = new Button { Text = "QR-kod", Width = 110, Height = 40, Visible = false };
        private readonly Button btnChangeToCellphone = new Button { Text = "Telefonnr", Width = 110, Height = 40, Visible = false };

        /// <summary>The started transaction; Cancel is sent for it.</summary>
        public ISwishTransactionResult TransResult { get; set; }

        public Action ChangeToPhoneNumber { get; set; }

        public Action ChangeToQrCode { get; set; }

        public Action CancelRetry { get; set; }

        public ProgressDialog()
        {
            Text = "Swish";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;
            ClientSize = new Size(480, 360);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 50, FlowDirection = FlowDirection.RightToLeft };
            // Right-to-left flow puts Avbryt at the right edge, and hidden buttons take no place
            // in the flow, so the visible ones close up.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnClose, btnRetry, btnChangeToQr, btnChangeToCellphone });
            Controls.Add(picQr);
            Controls.Add(buttons);
            Controls.Add(lblStatus);
            Manager.Initialize(this);

            btnClose.Click += (s, e) => Close();
            // The button is disabled first so a second click cannot start another cancel.
            // TransResult is read once so the check and the cancel use the same transaction, and
            // when none has started yet the window just closes.
            btnCancel.Click += (s, e) =>
            {
                SetText("Avbryter...");
                btnCancel.Enabled = false;
                var started = TransResult;
                if (started == null)
                {
                    Close();
                    return;
                }
                // The cancel runs on a background thread with a freshly configured connector, so
                // the UI thread is not blocked and the thread does not keep the process alive; its
                // outcome is not awaited here.
                new System.Threading.Thread(() => new Connector { Settings = new SwishSettings().Configure() }.StartCancel(started)) { IsBackground = true }.Start();
            };
            btnRetry.Click += (s, e) =>
            {
                btnRetry.Visible = false;
                // Hides the retry button before invoking CancelRetry so it cannot be pressed again
                // while the retry runs.
                CancelRetry?.Invoke();
            };
            btnChangeToQr.Click += (s, e) => { ChangeToQrCode?.Invoke(); Close(); };
            btnChangeToCellphone.Click += (s, e) => { ChangeToPhoneNumber?.Invoke(); Close(); };
        }

        private void Ui(Action action)
        {
            if (IsDisposed)
                return;
            // Invoke blocks the calling thread until the action has run on the dialog's thread,
            // and it passes any exception back to the caller.
            if (InvokeRequired)
                Invoke((MethodInvoker)(() => action()));
            else
                action();
        }

        /// <summary>
        /// Texts are translated here, so callers pass the Swedish source text.
        /// </summary>
        public void SetText(string text) => Ui(() => lblStatus.Text = Manager.Tr(text));

        public void ShowClose() => Ui(() => { btnCancel.Visible = false; btnClose.Visible = true; });

        public void DisableCancel() => Ui(() => btnCancel.Enabled = false);

        public void ShowCancelRetry() => Ui(() => btnRetry.Visible = true);

        /// <summary>
        /// The two switch buttons are shown one at a time: enabling one hides the other.
        /// </summary>
        public void EnableChangeToCellphone() => Ui(() => { btnChangeToCellphone.Visible = true; btnChangeToQr.Visible = false; });

        public void EnableChangeToQr() => Ui(() => { btnChangeToCellphone.Visible = false; btnChangeToQr.Visible = true; });

        /// <summary>Shows the Base64 PNG QR code inside the dialog.</summary>
        public void ShowQrCode(string base64QrCode) => Ui(() =>
        {
            // Decodes the Base64 text into PNG bytes. The stream is left open because
            // Image.FromStream needs it for the image's lifetime. A string that is not Base64
            // throws FormatException, which Invoke passes back to the worker.
            picQr.Image = Image.FromStream(new MemoryStream(Convert.FromBase64String(base64QrCode)));
            picQr.Visible = true;
        });

        /// <summary>Closes from any thread once the transaction has ended.</summary>
        public void NiceClose() => Ui(() =>
        {
            btnCancel.Visible = false;
            btnClose.Visible = true;
            Close();
        });
    }
}
