/*
 * Shows a message with an optional system icon and an OK button. OnShown reads MessageIcon and
 * NoAutoHide, so both must be set before the form is shown. OnShown also takes the focus and,
 * unless NoAutoHide is set, starts a one-shot 4000 ms timer that closes the form. The timer is
 * disposed together with the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// A message that takes the focus and closes itself after a few seconds, or stays until it is
    /// closed when NoAutoHide is set.
    /// </summary>
    public class FocusedAutoCloseMessageBox : Form
    {
        private const int AutoHideMilliseconds = 4000;
        /// <summary>
        /// This Windows Forms timer ticks on the UI thread, so its Tick handler can call Close
        /// directly.
        /// </summary>
        private readonly Timer hideTimer = new Timer { Interval = AutoHideMilliseconds };
        private readonly PictureBox iconBox = new PictureBox { Dock = DockStyle.Left, Width = 48, SizeMode = PictureBoxSizeMode.CenterImage };

        public Label Information { get; } = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        public bool NoAutoHide { get; set; }
        public MessageIcon MessageIcon { get; set; }

        public FocusedAutoCloseMessageBox()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MinimizeBox = false;
            MaximizeBox = false;
            ClientSize = new Size(420, 140);
            var ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            ok.Click += (s, e) => Close();
            Controls.Add(Information);
            Controls.Add(iconBox);
            Controls.Add(ok);
            AcceptButton = ok;
            // Stopping first makes the timer fire only once, even if the close is cancelled.
            hideTimer.Tick += (s, e) => { hideTimer.Stop(); Close(); };
        }

        /// <summary>
        /// The timer starts here, so the 4000 ms count from the moment the form is shown, not from
        /// when it was created.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // A value with no case in IconFor gives null, which leaves the icon area empty.
            iconBox.Image = IconFor(MessageIcon)?.ToBitmap();
            Activate();
            if (!NoAutoHide)
                hideTimer.Start();
        }

        private static Icon IconFor(MessageIcon icon)
        {
            switch (icon)
            {
                case MessageIcon.Asterisk: return SystemIcons.Asterisk;
                case MessageIcon.Error: return SystemIcons.Error;
                case MessageIcon.Exclamation: return SystemIcons.Exclamation;
                case MessageIcon.Information: return SystemIcons.Information;
                case MessageIcon.Question: return SystemIcons.Question;
                case MessageIcon.Warning: return SystemIcons.Warning;
                default: return null;
            }
        }

        /// <summary>
        /// The timer is not among the form's controls, so it has to be disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                hideTimer.Dispose();
            base.Dispose(disposing);
        }
    }
}
