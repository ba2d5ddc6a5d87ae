using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Bribera.Translation;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus
{
    /// <summary>
    /// Modal window of one MonetPlus terminal operation. The connector reports from its own thread:
    /// status texts, the signature question and the end of the operation, which closes the window
    /// with OK (approved) or Cancel and keeps the response in TransactionResponse. The cashier's
    /// Cancel runs the connector's cancel action, which the connector put in Cancel.
    /// </summary>
    public class TransactionDialog : Form
    {
        private readonly Label lblStatus = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button btnCancel = new Button { Text = "Avbryt", Dock = DockStyle.Bottom, Height = 44 };
        private readonly object endLock = new object();
        private bool? endedApproved;

        /// <summary>The connector's cancel action (set by reference when the operation starts).</summary>
        public Action Cancel;

        /// <summary>Receives the cashier's answer to the terminal's signature question.</summary>
        public Action<bool> SignatureVerified { get; set; }

        public ResultResponse TransactionResponse { get; private set; }

        public TransactionDialog()
        {
            Text = "MonetPlus";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            TopMost = true;
            ClientSize = new Size(420, 200);
            btnCancel.Click += (s, e) =>
            {
                btnCancel.Enabled = false;
                Cancel?.Invoke();
            };
            Controls.Add(lblStatus);
            Controls.Add(btnCancel);
            Manager.Initialize(this);
        }

        private void Ui(Action action)
        {
            if (IsDisposed)
                return;
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke((MethodInvoker)(() => action()));
            else
                action();
        }

        public void SetStatusText(int code, string text) => Ui(() => lblStatus.Text = Manager.Tr(text ?? ""));

        /// <summary>Asks the cashier whether the customer's signature matches the card.</summary>
        public void VerifySignature() => Ui(() =>
        {
            bool ok = MessageBox.Show(this, Manager.Tr("Stämmer kundens signatur?"), Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            SignatureVerified?.Invoke(ok);
        });

        /// <summary>
        /// The operation ended. The window closes with OK when approved, otherwise Cancel; an end
        /// reported before the window is shown closes it as soon as it is shown.
        /// </summary>
        public void SetTransactionStatus(bool approved, ResultResponse response)
        {
            TransactionResponse = response;
            lock (endLock)
            {
                endedApproved = approved;
                if (!IsHandleCreated)
                    return;
            }
            Ui(CloseEnded);
        }

        private void CloseEnded()
        {
            DialogResult = endedApproved == true ? DialogResult.OK : DialogResult.Cancel;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            lock (endLock)
            {
                if (endedApproved.HasValue)
                    BeginInvoke((MethodInvoker)CloseEnded);
            }
        }
    }
}
