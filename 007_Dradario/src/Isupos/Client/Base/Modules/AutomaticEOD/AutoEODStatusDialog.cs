using System;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules.AutomaticEOD
{
    /// <summary>
    /// A simple dialog that shows the progress of the EOD procedure and gives the user the chance to cancel the whole thing
    /// The dialog will be shown by the EOD <see cref="AutoEODWorker"/> when an EOD procedure is triggered
    /// </summary>
    public partial class AutoEODStatusDialog : Form
    {
        /// <summary>
        /// The time in seconds before the procedure is triggered
        /// </summary>
        public int StartTimeOutSec { get; set; }
        /// <summary>
        /// A callback to trigger when the EOD procedure is because the StartTimeOutSec reaches zero
        /// </summary>
        public Action StartEOD { get; set; }
        /// <summary>
        /// A callback to trigger when the user cancel the procedure during the grace/pause period before the actual procedure starts
        /// </summary>
        public Action CancelEOD { get; set; }
        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread, so Timer_Tick can set the label
        /// without Invoke.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        public AutoEODStatusDialog()
        {
            InitializeComponent();
            infoLabel.Text = "";
        }
        private void AutoEODStatusDialog_Shown(object sender, EventArgs e)
        {
            // With zero or a negative timeout the countdown never starts, so this dialog never
            // invokes StartEOD and the label stays empty.
            if (StartTimeOutSec > 0)
            {
                UpdateCountDownText();
                timer.Tick += Timer_Tick;
                timer.Interval = 1000;
                timer.Start();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Counts down from StartTimeOutSec. For example, 30 shows "30" when the dialog
            // appears, then 29 down to 1, and StartEOD fires on the 30th tick, about 30 seconds
            // later.
            StartTimeOutSec -= 1;
            if (StartTimeOutSec == 0)
            {
                // Stopped before the callback so StartEOD runs only once and the countdown text is
                // not written again.
                timer.Stop();
                infoLabel.Text = "Automatiskt dagsavslut påbörjas";
                StartEOD?.Invoke();
                return;
            }
            UpdateCountDownText();
        }

        private void UpdateCountDownText()
        {
            infoLabel.Text = string.Format("Automatiskt dagsavslut påbörjas om {0} sekunder", StartTimeOutSec);
        }

        /// <summary>
        /// Removes the cancel button. Called once the EOD procedure starts, since it can not be canceled
        /// </summary>
        public void HideCancel()
        {
            // May be called from the worker thread. Invoke blocks the caller until the UI thread
            // has hidden the controls.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate () {   // Simple Control Action to show progress on gui
                    this._hideCancel();
                }));
            }
            else
            {
                this._hideCancel();
            }
        }

        /// <summary>
        /// The (non-invoking) version of the hide cancel method
        /// </summary>
        private void _hideCancel()
        {
            cancelButton.Visible = false;
            // Also removes the title-bar close button, so the user cannot dismiss the dialog once
            // the procedure has started.
            this.ControlBox = false;
        }

        /// <summary>
        /// Binds a <see cref="AutoEODWorker"/> so its process status callback updates the dialog
        /// </summary>
        /// <param name="eodWorker"></param>
        public void Bind(AutoEODWorker eodWorker)
        {
            // Replaces any callback already set, so only the last bound dialog gets the worker's
            // text.
            eodWorker.UpdateDialogText = (s) =>
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(delegate () {   // Simple Control Action to show progress on gui
                        this.infoLabel.Text=s;
                    }));
                }
                else
                {
                    this.infoLabel.Text = s;
                }
            };
        }

        /// <summary>
        /// Unbinds and closes a <see cref="AutoEODWorker"/>. Called when the EOD procedure finished
        /// </summary>
        /// <param name="eodWorker"></param>
        public void UnbindAndClose(AutoEODWorker eodWorker)
        {
            // Cleared before closing so later worker updates no longer reach this form.
            eodWorker.UpdateDialogText = null;

            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate () {   // Simple Control Action to show progress on gui
                    this.Close();
                }));
            }
            else
            {
                this.Close();
            }
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Stops the countdown so StartEOD cannot fire after a cancel. The button's
            // DialogResult of Cancel also closes the dialog when it is shown modally.
            timer.Stop();
            CancelEOD?.Invoke();
        }
    }
}
