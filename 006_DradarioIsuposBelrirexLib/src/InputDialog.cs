/*
 * Builds in code a fixed-size input form that stays on top. It has a large label for the
 * terminal's prompt, a text box under it, and OK and Avbryt buttons. Each button carries a
 * DialogResult and is also the form's AcceptButton or CancelButton. When the form is shown with
 * ShowDialog, Enter or Escape therefore closes it with OK or Cancel. The caller fills
 * TerminalDisplay.Text beforehand and reads TextInput.Text afterwards.
 */
using System.Windows.Forms;

namespace Dradario.Isupos.Belrirex.Lib
{
    /// <summary>
    /// Asks the cashier for the value a terminal dialog wants (number, text or password); the
    /// terminal's prompt is shown above the input box.
    /// </summary>
    public class InputDialog : Form
    {
        public Label TerminalDisplay { get; private set; }
        public TextBox TextInput { get; private set; }

        public InputDialog()
        {
            TerminalDisplay = new Label { Location = new System.Drawing.Point(12, 9), Size = new System.Drawing.Size(400, 120), Font = new System.Drawing.Font("Arial", 14F) };
            TextInput = new TextBox { Location = new System.Drawing.Point(12, 140), Size = new System.Drawing.Size(400, 30), Font = new System.Drawing.Font("Arial", 14F) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new System.Drawing.Point(212, 185), Size = new System.Drawing.Size(95, 40) };
            var cancel = new Button { Text = "Avbryt", DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(317, 185), Size = new System.Drawing.Size(95, 40) };
            Controls.AddRange(new Control[] { TerminalDisplay, TextInput, ok, cancel });
            // Enter clicks OK and Escape clicks Avbryt, and each button's DialogResult closes a
            // modal form.
            AcceptButton = ok;
            CancelButton = cancel;
            ClientSize = new System.Drawing.Size(424, 237);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            // CenterParent only takes effect when the form is shown with an owner.
            StartPosition = FormStartPosition.CenterParent;
            TopMost = true;
            Text = "Terminal";
        }
    }
}
