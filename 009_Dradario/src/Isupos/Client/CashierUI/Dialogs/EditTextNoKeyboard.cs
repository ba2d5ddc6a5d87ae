/*
 * A plain multi-line text dialog: the caller fills Title, Data and WindowTitle and reads Data back
 * after OK.
 */
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>Edits a multi-line text (without the on-screen keyboard): Title explains it, Data holds it.</summary>
    public class EditTextNoKeyboard : DialogForm
    {
        public readonly Label Title;
        public readonly TextBox Data;

        public EditTextNoKeyboard() : base("", 480)
        {
            Title = AddLabel("");
            Title.Height = 50;
            Title.Name = "Title";
            Data = Add(new TextBox() { Name = "Data", Multiline = true, AcceptsReturn = true, Height = 170, ScrollBars = ScrollBars.Vertical });
            // Enter adds a line in Data instead of pressing OK.
            AcceptButton = null;
        }

        public string WindowTitle
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
