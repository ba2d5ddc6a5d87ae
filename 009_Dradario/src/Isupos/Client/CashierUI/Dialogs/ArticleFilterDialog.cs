/*
 * Collects a filter text and the field to search in, for a caller that reads FilterText and
 * FilterOption after the dialog closes. The field list holds six fixed choices, plus an
 * article-group choice when the constructor is given true. Each choice pairs an ArticleFilterField
 * value with its translated label. The first choice, all fields, is selected from the start.
 */
using Translation = Dradario.Bribera.Translation;
using System.Windows.Forms;

namespace Dradario.Isupos.Client.CashierUI
{
    /// <summary>
    /// Asks for the text and the field an article list is filtered on. The article settings
    /// (withGroupName) may also filter on the article group.
    /// </summary>
    public class ArticleFilterDialog : DialogForm
    {
        private readonly TextBox filterText;
        private readonly ComboBox filterField;

        /// <summary>
        /// Without the flag the article-group choice is left out of the list.
        /// </summary>
        public ArticleFilterDialog() : this(false)
        {
        }

        public ArticleFilterDialog(bool withGroupName) : base(Translation.Manager.Tr("Filtrera artiklar"), 360)
        {
            AddLabel(Translation.Manager.Tr("Sök efter"));
            filterText = Add(new TextBox() { Name = "FilterText" });
            AddLabel(Translation.Manager.Tr("Sök i"));
            filterField = Add(new ComboBox() { Name = "FilterField", DropDownStyle = ComboBoxStyle.DropDownList });
            filterField.Items.Add(new Choice(ArticleFilterField.AllFields, Translation.Manager.Tr("Alla fält")));
            filterField.Items.Add(new Choice(ArticleFilterField.ArticleName, Translation.Manager.Tr("Benämning")));
            filterField.Items.Add(new Choice(ArticleFilterField.ArticleNumber, Translation.Manager.Tr("Artikelnummer")));
            filterField.Items.Add(new Choice(ArticleFilterField.Barcode, Translation.Manager.Tr("Streckkod")));
            filterField.Items.Add(new Choice(ArticleFilterField.ProductModel, Translation.Manager.Tr("Modell")));
            filterField.Items.Add(new Choice(ArticleFilterField.Attribute, Translation.Manager.Tr("Attribut")));
            if (withGroupName)
                filterField.Items.Add(new Choice(ArticleFilterField.GroupName, Translation.Manager.Tr("Artikelgrupp")));
            filterField.SelectedIndex = 0;
            ClientSize = new System.Drawing.Size(360, 220);
        }

        /// <summary>
        /// The combo box shows an item through its ToString, so the translated label is displayed
        /// while Field carries the value read back.
        /// </summary>
        private class Choice
        {
            public readonly ArticleFilterField Field;
            private readonly string text;
            public Choice(ArticleFilterField field, string text) { Field = field; this.text = text; }
            public override string ToString() { return text; }
        }

        public string FilterText
        {
            get { return filterText.Text; }
            // Null is stored as an empty string, so the getter never returns null.
            set { filterText.Text = value ?? ""; }
        }

        public ArticleFilterField FilterOption
        {
            // With nothing selected the getter falls back to all fields.
            get { return filterField.SelectedItem == null ? ArticleFilterField.AllFields : ((Choice)filterField.SelectedItem).Field; }
            set
            {
                // A value with no matching choice, such as GroupName on a dialog built without it,
                // leaves the current selection as it is.
                foreach (Choice c in filterField.Items)
                    if (c.Field == value) { filterField.SelectedItem = c; return; }
            }
        }
    }
}
