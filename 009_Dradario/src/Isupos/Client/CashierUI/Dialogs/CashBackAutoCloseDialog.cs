using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Tells the cashier how much change to give. The message closes by itself after a few
    /// seconds (setting CashBackDialogSeconds, default 5), or at once with OK.
    /// </summary>
    public class CashBackAutoCloseDialog : DialogForm
    {
        private readonly Label message;
        private readonly Timer closeTimer;

        public CashBackAutoCloseDialog() : base(Translation.Manager.Tr("Växel"), 380)
        {
            message = AddLabel("");
            message.Name = "Message";
            message.Height = 90;
            message.Font = new Font(Font.FontFamily, 16F, FontStyle.Bold);
            btnCancel.Visible = false;
            ClientSize = new Size(380, 170);
            closeTimer = new Timer();
            closeTimer.Tick += (s, e) => { closeTimer.Stop(); DialogResult = DialogResult.OK; Close(); };
        }

        public DialogResult ShowDialogWithAutoClose(string text)
        {
            message.Text = text;
            int seconds = 5;
            try { seconds = Base.Cashier.GetSetting<int>("CashBackDialogSeconds", 5); } catch { }
            closeTimer.Interval = System.Math.Max(1, seconds) * 1000;
            closeTimer.Start();
            DialogResult result = ShowDialog();
            closeTimer.Stop();
            return result;
        }
    }
}
