/*
 * Shows a topmost "waiting" notice with no close box between the box's ShowWaitDialog and
 * HideWaitDialog events. BindEvents, run on the UI thread, creates the handle and subscribes both
 * handlers. Each handler marshals Show or Hide to the UI thread through OnUiThread.
 * UnbindEventsAndTerminate removes both handlers before it closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.ControlBox
{
    /// <summary>
    /// Shown while a command waits for the control unit (ShowWaitDialog) and hidden when the
    /// exchange ends (HideWaitDialog). It is not modal: the sender keeps pumping messages.
    /// </summary>
    public class WaitForControlBoxDialog : Form
    {
        private Label _messageLabel;

        public WaitForControlBoxDialog()
        {
            this.InitializeComponent();
            Manager.Initialize(this);
        }

        public void BindEvents(IControlBox box)
        {
            // The handle is made on the thread that binds, so events raised on other threads can
            // be marshalled to it.
            this.CreateHandle();
            box.ShowWaitDialog += new EventHandler<EventArgs>(this.OnShowWaitDialog);
            box.HideWaitDialog += new EventHandler<EventArgs>(this.OnHideWaitDialog);
        }

        public void UnbindEventsAndTerminate(IControlBox box)
        {
            box.ShowWaitDialog -= new EventHandler<EventArgs>(this.OnShowWaitDialog);
            box.HideWaitDialog -= new EventHandler<EventArgs>(this.OnHideWaitDialog);
            // Close runs on the thread that owns the handle, since a form must not be closed from
            // another thread.
            this.OnUiThread(this.Close);
        }

        private void OnShowWaitDialog(object sender, EventArgs e)
        {
            this.OnUiThread(() =>
            {
                this.Show();
                this.BringToFront();
            });
        }

        private void OnHideWaitDialog(object sender, EventArgs e)
        {
            this.OnUiThread(this.Hide);
        }

        /// <summary>
        /// Invoke waits until the UI thread has run the action, so the raising thread goes on only
        /// after the dialog has been shown or hidden.
        /// </summary>
        private void OnUiThread(MethodInvoker action)
        {
            if (this.InvokeRequired)
                this.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// The label fills the whole client area, so the text stays centred in the fixed 400 by 120
        /// window.
        /// </summary>
        private void InitializeComponent()
        {
            this._messageLabel = new Label();
            this.SuspendLayout();
            this._messageLabel.Dock = DockStyle.Fill;
            this._messageLabel.Font = new Font("Microsoft Sans Serif", 14F);
            this._messageLabel.Text = "Väntar på kontrollenheten...";
            this._messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.ClientSize = new Size(400, 120);
            this.ControlBox = false;
            this.Controls.Add(this._messageLabel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Kontrollenhet";
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
