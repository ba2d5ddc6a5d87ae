/*
 * Shows the card reader's progress in one top-most window that the till reuses. Callers move their
 * work onto the window's thread with OnUiThread, then switch the window between the waiting text,
 * the refund PIN entry and the reader's display lines. VisibleChanged turns showing and hiding
 * into the Shown and Hidden events. Every close request is cancelled, so the instance stays alive
 * and only its visibility changes, and the buttons report back only through RefundPinEntered and
 * CancelPressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.PayworksLib.DataModel;

namespace Dradario.Isupos.PayworksLib
{
    /// <summary>
    /// The waiting window shown while the card reader works: the reader's display lines, a cancel
    /// button and, before a refund, a field for the refund PIN. One instance, shown and hidden on
    /// the till's UI thread; closing only hides it.
    /// </summary>
    public class TransactionForm : Form
    {
        private Label _displayText;
        private TextBox _refundPin;
        private Button _pinOk;
        private Button _cancelButton;

        public new event EventHandler<EventArgs> Shown;
        public event EventHandler<EventArgs> Hidden;
        public event EventHandler<EventArgs> CancelPressed;
        public event EventHandler<string> RefundPinEntered;

        public TransactionForm()
        {
            this.InitializeComponent();
        }

        /// <summary>Runs work on the window's thread; the PayClient reports on its own thread.</summary>
        public void OnUiThread(Action work)
        {
            // Without a handle there is no window thread to post to, so the work runs at once on
            // the caller's thread; with one, BeginInvoke queues it and returns without waiting for
            // it.
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(work));
                return;
            }
            work();
        }

        public void AskRefundPin()
        {
            // Cleared first so a PIN typed for an earlier refund is not sent again.
            this._refundPin.Text = "";
            this._refundPin.Visible = true;
            this._pinOk.Visible = true;
            this._displayText.Text = "Ange PIN för återbetalning";
            this.ShowOnTop();
            // Focus comes after ShowOnTop, since a hidden control cannot take focus; Enter then
            // presses _pinOk, the AcceptButton.
            this._refundPin.Focus();
        }

        public void ShowWaiting()
        {
            this._refundPin.Visible = false;
            this._pinOk.Visible = false;
            this._displayText.Text = "Vänta";
            this.ShowOnTop();
        }

        public void ShowStatus(DisplayEventArgs e)
        {
            // Each display line goes on its own text line and replaces whatever the label showed
            // before.
            this._displayText.Text = string.Join(Environment.NewLine, e.Lines);
        }

        private void ShowOnTop()
        {
            // Show is called only when hidden, so VisibleChanged and Shown fire once per
            // appearance rather than on every status change.
            if (!this.Visible)
            {
                this.Show();
            }
            this.BringToFront();
        }

        void TransactionForm_VisibleChanged(object sender, EventArgs e)
        {
            // The new value of Visible picks which of the two events is raised.
            var handler = this.Visible ? Shown : Hidden;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        void TransactionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The title-bar close is cancelled like any other close, so the instance is never
            // disposed; the window leaves the screen only by being hidden.
            e.Cancel = true;
        }

        void _pinOk_Click(object sender, EventArgs e)
        {
            // Hiding does not clear the text, so the PIN is still read after the field is hidden.
            this._refundPin.Visible = false;
            this._pinOk.Visible = false;
            RefundPinEntered?.Invoke(this, this._refundPin.Text);
        }

        void _cancelButton_Click(object sender, EventArgs e)
        {
            CancelPressed?.Invoke(this, new EventArgs());
        }

        private void InitializeComponent()
        {
            this._displayText = new Label();
            this._refundPin = new TextBox();
            this._pinOk = new Button();
            this._cancelButton = new Button();
            this.SuspendLayout();
            this._displayText.BackColor = SystemColors.Info;
            this._displayText.Font = new Font("Arial", 24F, FontStyle.Bold);
            this._displayText.Location = new Point(3, 9);
            this._displayText.Name = "_displayText";
            this._displayText.Size = new Size(688, 250);
            this._displayText.TextAlign = ContentAlignment.MiddleCenter;
            this._refundPin.Font = new Font("Arial", 20F);
            this._refundPin.Location = new Point(180, 270);
            this._refundPin.Name = "_refundPin";
            this._refundPin.PasswordChar = '*';
            this._refundPin.Size = new Size(200, 38);
            this._pinOk.Font = new Font("Arial", 14.25F, FontStyle.Bold);
            this._pinOk.Location = new Point(390, 266);
            this._pinOk.Name = "_pinOk";
            this._pinOk.Size = new Size(120, 45);
            this._pinOk.Text = "OK";
            this._pinOk.Click += new EventHandler(this._pinOk_Click);
            this._cancelButton.Font = new Font("Arial", 14.25F, FontStyle.Bold);
            this._cancelButton.Location = new Point(493, 328);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new Size(187, 55);
            this._cancelButton.Text = "Avbryt";
            this._cancelButton.Click += new EventHandler(this._cancelButton_Click);
            this.AcceptButton = this._pinOk;
            this.ClientSize = new Size(692, 394);
            this.Controls.Add(this._displayText);
            this.Controls.Add(this._refundPin);
            this.Controls.Add(this._pinOk);
            this.Controls.Add(this._cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "PayworksTransactionForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Kortterminal";
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.TransactionForm_FormClosing);
            this.VisibleChanged += new EventHandler(this.TransactionForm_VisibleChanged);
            this.ResumeLayout(false);
        }
    }
}
