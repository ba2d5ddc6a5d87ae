using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// A wait shown while something must settle (a printer that was just used): it closes itself
    /// after the longest wait, and its button lets the user go on once the shortest wait is over.
    /// </summary>
    public class AutoCloseDialog : Form
    {
        private readonly Label message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button proceed = new Button { Dock = DockStyle.Bottom, Enabled = false };
        private readonly Timer tick = new Timer { Interval = 1000 };
        private int secondsLeft;
        private int secondsToButton;

        public AutoCloseDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ControlBox = false;
            ClientSize = new Size(360, 120);
            Controls.Add(message);
            Controls.Add(proceed);
            proceed.Click += (s, e) => Close();
            tick.Tick += (s, e) => Step();
        }

        /// <summary>Shows the wait; returns after maxSeconds, or earlier when the button is pressed after minSeconds.</summary>
        public void ShowDialogWithAutoClose(string text, int maxSeconds, int minSeconds, string buttonText)
        {
            if (maxSeconds <= 0)
                return;
            Text = text;
            message.Text = text;
            proceed.Text = buttonText;
            secondsLeft = maxSeconds;
            secondsToButton = minSeconds;
            proceed.Enabled = secondsToButton <= 0;
            tick.Start();
            ShowDialog();
        }

        private void Step()
        {
            secondsLeft--;
            secondsToButton--;
            proceed.Enabled = secondsToButton <= 0;
            if (secondsLeft <= 0)
            {
                tick.Stop();
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tick.Dispose();
            base.Dispose(disposing);
        }
    }
}
