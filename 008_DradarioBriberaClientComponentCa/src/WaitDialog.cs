using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Dradario.Bribera.Client.Component.CashGuard
{
    /// <summary>
    /// Shown while a CashGuard login runs on its own thread; closes itself when that thread ends.
    /// </summary>
    public class WaitDialog : Form
    {
        private readonly System.Windows.Forms.Timer poll = new System.Windows.Forms.Timer { Interval = 200 };

        public WaitDialog() : this("Loggar in på CashGuard, vänta...")
        {
        }

        protected WaitDialog(string message)
        {
            Text = "CashGuard";
            ClientSize = new Size(320, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            poll.Tick += (s, e) =>
            {
                if (LoginThread == null || !LoginThread.IsAlive)
                {
                    poll.Stop();
                    Close();
                }
            };
            Shown += (s, e) => poll.Start();
            FormClosed += (s, e) => poll.Dispose();
        }

        /// <summary>
        /// The thread the dialog waits for.
        /// </summary>
        public Thread LoginThread { get; set; }
    }

    /// <summary>
    /// Shown while a CashGuard logout runs on its own thread.
    /// </summary>
    public class WaitLogoutDialog : WaitDialog
    {
        public WaitLogoutDialog() : base("Loggar ut från CashGuard, vänta...")
        {
        }
    }
}
