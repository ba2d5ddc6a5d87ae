/*
 * Shows a topmost notice with no close box while heartbeats to the control unit fail, and reports
 * the cashier's choice through two events. BindEvents must run first, on the UI thread: it creates
 * the handle and subscribes to ShowHeartBeatErrorDialog, whose handler shows the form through
 * OnUiThread. Each button hides the form and then raises ContinuePressed or
 * CloseApplicationPressed. UnbindEventsAndTerminate unsubscribes and closes the form on its own
 * thread.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.ControlBox
{
    /// <summary>
    /// Shown when a heartbeat to the control unit fails (ShowHeartBeatErrorDialog, raised on the
    /// heartbeat thread). The user either continues, which hides it and lets the heartbeats resume,
    /// or asks to close the application.
    /// </summary>
    public class HeartBeatErrorDialog : Form
    {
        private Label _messageLabel;
        private Button _continueButton;
        private Button _closeApplicationButton;

        public event EventHandler<EventArgs> ContinuePressed;
        public event EventHandler<EventArgs> CloseApplicationPressed;

        public HeartBeatErrorDialog()
        {
            this.InitializeComponent();
            Manager.Initialize(this);
        }

        public void BindEvents(IControlBox box)
        {
            // The handle is made on the binding (UI) thread, so the heartbeat thread's event can
            // be marshalled to it.
            this.CreateHandle();
            box.ShowHeartBeatErrorDialog += new EventHandler<EventArgs>(this.OnShowHeartBeatErrorDialog);
        }

        public void UnbindEventsAndTerminate(IControlBox box)
        {
            box.ShowHeartBeatErrorDialog -= new EventHandler<EventArgs>(this.OnShowHeartBeatErrorDialog);
            // Removing a new delegate works because delegates compare equal by target and method.
            // Unsubscribing before the close stops new show requests from reaching the form.
            this.OnUiThread(this.Close);
        }

        private void OnShowHeartBeatErrorDialog(object sender, EventArgs e)
        {
            this.OnUiThread(() =>
            {
                this.Show();
                this.BringToFront();
            });
        }

        private void OnContinueClick(object sender, EventArgs e)
        {
            // The form is hidden before the event is raised, so a subscriber that blocks or ends
            // the application does so with the notice already gone.
            this.Hide();
            this.ContinuePressed?.Invoke(this, EventArgs.Empty);
        }

        private void OnCloseApplicationClick(object sender, EventArgs e)
        {
            this.Hide();
            this.CloseApplicationPressed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Invoke blocks the calling thread until the UI thread has run the action, so the
        /// heartbeat thread waits until the form is shown.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        private void InitializeComponent()
        {
            this._messageLabel = new Label();
            this._continueButton = new Button();
            this._closeApplicationButton = new Button();
            this.SuspendLayout();
            this._messageLabel.Font = new Font("Microsoft Sans Serif", 14F);
            this._messageLabel.Location = new Point(12, 12);
            this._messageLabel.Size = new Size(456, 90);
            this._messageLabel.Text = "Ingen kontakt med kontrollenheten!";
            this._messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this._continueButton.Location = new Point(12, 110);
            this._continueButton.Size = new Size(220, 50);
            this._continueButton.Text = "Fortsätt";
            this._continueButton.Click += new EventHandler(this.OnContinueClick);
            this._closeApplicationButton.Location = new Point(248, 110);
            this._closeApplicationButton.Size = new Size(220, 50);
            this._closeApplicationButton.Text = "Stäng programmet";
            this._closeApplicationButton.Click += new EventHandler(this.OnCloseApplicationClick);
            this.ClientSize = new Size(480, 172);
            this.ControlBox = false;
            this.Controls.Add(this._messageLabel);
            this.Controls.Add(this._continueButton);
            this.Controls.Add(this._closeApplicationButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Kontrollenhet";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
