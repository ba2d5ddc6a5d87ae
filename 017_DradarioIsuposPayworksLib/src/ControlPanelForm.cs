/*
 * Shows a small fixed tool window with three stacked buttons, used by Terminal as the card
 * reader's control panel. The window reports its own showing and hiding, and presses of the two
 * action buttons, through its own events, so the owner never touches the buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dradario.Isupos.PayworksLib
{
    /// <summary>
    /// The card reader's control panel: connect again, pay back the last payment, close. Closing
    /// only hides it, and an action button hides it before its event.
    /// </summary>
    public class ControlPanelForm : Form
    {
        /// <summary>
        /// The new keyword hides Form.Shown. Form.Shown fires only the first time a form is
        /// displayed; this event fires on every show, through VisibleChanged.
        /// </summary>
        public new event EventHandler<EventArgs> Shown;
        public event EventHandler<EventArgs> Hidden;
        public event EventHandler<EventArgs> ReconnectPressed;
        public event EventHandler<EventArgs> ReversalPressed;

        public ControlPanelForm()
        {
            this.SuspendLayout();
            this.Controls.Add(NewButton("_reconnect", "Anslut igen", 12, (s, e) => Press(ReconnectPressed)));
            this.Controls.Add(NewButton("_reversal", "Makulera senaste köp", 68, (s, e) => Press(ReversalPressed)));
            this.Controls.Add(NewButton("_close", "Stäng", 124, (s, e) => this.Hide()));
            this.ClientSize = new Size(244, 186);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "PayworksControlPanel";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Kortterminal";
            this.TopMost = true;
            // Cancelling the close keeps the form and its handlers alive for the next
            // ShowControlPanel; a closed modeless form is disposed and could not be shown again.
            this.FormClosing += (s, e) => { e.Cancel = true; this.Hide(); };
            this.VisibleChanged += (s, e) => (this.Visible ? Shown : Hidden)?.Invoke(this, new EventArgs());
            this.ResumeLayout(false);
        }

        private void Press(EventHandler<EventArgs> pressed)
        {
            this.Hide();
            pressed?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Buttons are 50 pixels tall with y at 12, 68 and 124, which leaves 6 pixels between them
        /// and ends at 174 of the 186-pixel client height.
        /// </summary>
        private static Button NewButton(string name, string text, int y, EventHandler click)
        {
            var button = new Button();
            button.Font = new Font("Arial", 12F, FontStyle.Bold);
            button.Location = new Point(12, y);
            button.Name = name;
            button.Size = new Size(220, 50);
            button.Text = text;
            button.Click += click;
            return button;
        }
    }
}
