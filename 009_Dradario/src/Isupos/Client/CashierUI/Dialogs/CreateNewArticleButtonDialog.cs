/*
 * Lets the cashier pick a quick-button group and a colour, which are read back through
 * SelectedGroupId and SelectedColor. The group list starts with the empty first-page entry. It is
 * followed by each distinct non-empty group found among the stored matrix buttons, in sorted
 * order. The colour is held as the back colour of a button that opens a colour picker.
 */
using Translation = Dradario.Bribera.Translation;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Chooses where a new quick button for an article goes: the button group ("" is the first
    /// page) and the button colour.
    /// </summary>
    public class CreateNewArticleButtonDialog : DialogForm
    {
        private readonly ComboBox groups;
        private readonly Button colorButton;

        public CreateNewArticleButtonDialog() : base(Translation.Manager.Tr("Skapa snabbknapp"), 340)
        {
            AddLabel(Translation.Manager.Tr("Grupp"));
            groups = Add(new ComboBox() { Name = "Groups", DropDownStyle = ComboBoxStyle.DropDownList });
            groups.Items.Add("");
            try
            {
                // A null group counts as empty and is dropped, so "" appears only once, as the
                // first item.
                foreach (string g in Cashier.DS.MatrixButtonDatastore.GetMatrixButtonEntryList()
                    .Select(b => b.Group ?? "").Where(g => g != "").Distinct().OrderBy(g => g))
                    groups.Items.Add(g);
            }
            catch
            {
                // Without a datastore only the first page can be chosen.
            }
            groups.SelectedIndex = 0;
            AddLabel(Translation.Manager.Tr("Färg"));
            colorButton = Add(new Button() { Name = "ColorButton", Height = 36, BackColor = Color.White });
            colorButton.Click += (s, e) =>
            {
                // The picker starts on the current colour, and only a confirmed choice replaces
                // it.
                using (ColorDialog cd = new ColorDialog() { Color = colorButton.BackColor })
                    if (cd.ShowDialog(this) == DialogResult.OK) colorButton.BackColor = cd.Color;
            };
            ClientSize = new Size(340, 220);
        }

        public string SelectedGroupId
        {
            get { return (string)groups.SelectedItem ?? ""; }
            set
            {
                value = value ?? "";
                // A group not found among the stored buttons is added, so any value the caller
                // sets can be selected and read back; null becomes "".
                if (!groups.Items.Contains(value)) groups.Items.Add(value);
                groups.SelectedItem = value;
            }
        }

        public Color SelectedColor
        {
            get { return colorButton.BackColor; }
            // An empty colour shows as white.
            set { colorButton.BackColor = value.IsEmpty ? Color.White : value; }
        }
    }
}
