/*
 * Builds the shared frame for the cashier dialogs: a content panel that stacks controls top-down
 * and a bottom strip with OK and Cancel. Derived dialogs add their controls through Add or
 * AddLabel in their constructors. They override Accept to check input on OK. Cancel closes at once
 * through its DialogResult, while OK closes only when Accept returns true.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.UiManager.Gui;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Common frame of the cashier's small dialogs: a themed fixed dialog with OK and Cancel keys
    /// at the bottom and a content area laid out top-down.
    /// </summary>
    public class DialogForm : ISUGuiForm
    {
        protected readonly FlowLayoutPanel Content;
        protected readonly Button btnOk;
        protected readonly Button btnCancel;

        public DialogForm(string title, int width = 420)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            Content = new FlowLayoutPanel() { Name = "Content", Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(8) };
            // RightToLeft with Cancel added first puts Cancel at the right edge and OK to its
            // left.
            FlowLayoutPanel buttons = new FlowLayoutPanel() { Name = "Buttons", Dock = DockStyle.Bottom, Height = 52, FlowDirection = FlowDirection.RightToLeft, Padding = new Padding(4) };
            btnCancel = new Button() { Name = "btnCancel", Text = Translation.Manager.Tr("Avbryt"), Size = new Size(110, 40), DialogResult = DialogResult.Cancel };
            btnOk = new Button() { Name = "btnOk", Text = Translation.Manager.Tr("OK"), Size = new Size(110, 40) };
            // OK has no DialogResult of its own, so the form stays open unless Accept returns
            // true.
            btnOk.Click += (s, e) => { if (Accept()) { DialogResult = DialogResult.OK; Close(); } };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);
            Controls.Add(Content);
            Controls.Add(buttons);
            // Enter presses OK; dialogs with multi-line input clear AcceptButton so that Enter
            // adds a line instead.
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(width, 300);
        }

        /// <summary>Called on OK; returning false keeps the dialog open.</summary>
        protected virtual bool Accept()
        {
            return true;
        }

        protected T Add<T>(T control, int width = 0) where T : Control
        {
            // Other controls fill the row, at the client width minus 30. With the base width 420 a
            // control gets 390, since derived constructors call Add after ClientSize is first set
            // here. Check boxes keep their own size.
            if (width > 0) control.Width = width;
            else if (!(control is CheckBox)) control.Width = ClientSize.Width - 30;
            Content.Controls.Add(control);
            return control;
        }

        protected Label AddLabel(string text)
        {
            // The label has a fixed height of 22, so callers raise Height for longer text.
            return Add(new Label() { Text = text, AutoSize = false, Height = 22 });
        }
    }
}
