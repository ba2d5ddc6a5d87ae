/*
 * Collects a table number in one large-font text box. TableMarker fills the box and reads the
 * entry back.
 */
using Translation = Dradario.Bribera.Translation;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>Asks for the table number (table marker) of the current receipt.</summary>
    public class TableMarkerDialog : DialogForm
    {
        private readonly TextBox marker;

        public TableMarkerDialog() : base(Translation.Manager.Tr("Bordsnummer"), 300)
        {
            AddLabel(Translation.Manager.Tr("Ange bordsnummer"));
            marker = Add(new TextBox() { Name = "TableMarkerTextBox", Font = new System.Drawing.Font(Font.FontFamily, 18F) });
            ClientSize = new System.Drawing.Size(300, 160);
        }

        public string TableMarker
        {
            // Spaces around the entry are dropped, so an entry of only spaces reads as an empty
            // string.
            get { return marker.Text.Trim(); }
            // A null value empties the box, so the getter then gives an empty string rather than
            // null.
            set { marker.Text = value ?? ""; }
        }
    }
}
