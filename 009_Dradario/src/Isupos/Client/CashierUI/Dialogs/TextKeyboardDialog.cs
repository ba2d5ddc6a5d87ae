using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Asks for a text (a search text, a note, a personal number): MessageText is the question,
    /// FilterText the answer, prefilled with its value. With EnableNewLine the text may span
    /// lines.
    /// </summary>
    public class TextKeyboardDialog : DialogForm
    {
        private readonly Label message;
        private readonly TextBox text;

        public TextKeyboardDialog() : base("")
        {
            message = AddLabel("");
            message.Height = 80;
            message.Name = "MessageLabel";
            text = Add(new TextBox() { Name = "FilterTextBox", Multiline = true, Height = 100, AcceptsReturn = true, ScrollBars = ScrollBars.Vertical });
            EnableNewLine = true;
        }

        public string MessageText
        {
            get { return message.Text; }
            set { message.Text = value; }
        }

        public string FilterText
        {
            get { return text.Text; }
            set { text.Text = value ?? ""; }
        }

        /// <summary>Without new lines the text is one line and Enter confirms.</summary>
        public bool EnableNewLine
        {
            get { return text.Multiline; }
            set
            {
                text.Multiline = value;
                text.AcceptsReturn = value;
                text.Height = value ? 100 : 26;
            }
        }
    }
}
