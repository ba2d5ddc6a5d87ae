using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Small borderless window shown while the till waits on a long call; the caller sets and
    /// changes its text through Information.
    /// </summary>
    public class PleaseWaitDialog : Form
    {
        public Label Information { get; } = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 12f) };

        public PleaseWaitDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            ClientSize = new Size(360, 120);
            Controls.Add(Information);
        }
    }
}
