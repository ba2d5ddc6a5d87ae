using Translation = Dradario.Bribera.Translation;
using System;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.Settings;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The quick-button tab: the buttons of the button matrix by group and order. Text, group,
    /// data and order are edited in the grid; Delete removes the selected button. The list is
    /// read only once the tab has been opened (SetShowButtonsFlag).
    /// </summary>
    public class ISUButtonMatrixSettingsControl2 : ISUGridSettingsControl
    {
        private bool showButtons;

        public ISUButtonMatrixSettingsControl2()
        {
            Grid.AutoGenerateColumns = false;
            AddColumn("Grupp", "Group", false);
            AddColumn("Ordning", "SortOrder", false);
            AddColumn("Funktion", "FunctionName");
            AddColumn("Text", "Name", false);
            AddColumn("Data", "ButtonData", false);
            AddKey("Spara", "btnSave", btnSave_Click);
            AddKey("Ta bort", "btnDelete", btnDelete_Click);
            AddStatus();
        }

        /// <summary>Marks that the tab is shown, so UpdateButtonList reads the buttons.</summary>
        public void SetShowButtonsFlag()
        {
            showButtons = true;
        }

        public void UpdateButtonList()
        {
            if (!showButtons)
                return;
            Grid.DataSource = null;
            Grid.DataSource = Cashier.DS.MatrixButtonDatastore.GetMatrixButtonEntryList()
                .OrderBy(b => b.Group ?? "").ThenBy(b => b.SortOrder).ToList();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Grid.EndEdit();
            foreach (DataGridViewRow row in Grid.Rows)
                Cashier.DS.MatrixButtonDatastore.Store((MatrixButtonEntry)row.DataBoundItem);
            lblStatus.Text = Translation.Manager.Tr("Knapparna är sparade");
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (Grid.SelectedRows.Count == 0)
                return;
            Cashier.DS.MatrixButtonDatastore.Delete((MatrixButtonEntry)Grid.SelectedRows[0].DataBoundItem);
            UpdateButtonList();
        }
    }
}
