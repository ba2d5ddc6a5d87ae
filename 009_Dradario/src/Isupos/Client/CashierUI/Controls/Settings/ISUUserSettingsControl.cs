/*
 * Binds the user list from the datastore to the grid on load and after each new user. The New key
 * checks the trimmed name against existing users, then creates, activates and stores a new entry.
 * The Save key commits the current cell edit and stores each row whose entry is not a central
 * account.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.User;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The users tab: the till's users. Names and the active mark are edited in the grid and
    /// stored with Save; New adds a user after asking for the user name. Users kept by the
    /// central service are shown but not edited here.
    /// </summary>
    public class ISUUserSettingsControl : ISUGridSettingsControl
    {
        public ISUUserSettingsControl()
        {
            Grid.AutoGenerateColumns = false;
            AddColumn("Användarnamn", "Username");
            AddColumn("Förnamn", "Firstname", false);
            AddColumn("Efternamn", "Lastname", false);
            AddCheckColumn("Aktiv", "IsActive", false);
            AddCheckColumn("Central", "CentralAccount");
            AddKey("Ny användare", "btnNew", btnNew_Click);
            AddKey("Spara", "btnSave", btnSave_Click);
            AddStatus();
        }

        public void UpdateTable()
        {
            // Clearing the source first makes the grid fully rebind to the newly read list.
            Grid.DataSource = null;
            Grid.DataSource = Cashier.DS.UserDatastore.GetUserEntryList();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!DesignMode && Cashier.DS != null)
                UpdateTable();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            using (TextKeyboardDialog dialog = new TextKeyboardDialog())
            {
                dialog.MessageText = Translation.Manager.Tr("Ange användarnamn");
                dialog.EnableNewLine = false;
                // Cancelling, or a name of only spaces, adds nothing.
                if (dialog.ShowDialog(this) != DialogResult.OK || dialog.FilterText.Trim() == "")
                    return;
                // A name that already exists is reported in the status label and nothing is
                // stored.
                if (Cashier.DS.UserDatastore.GetUserEntry(dialog.FilterText.Trim()) != null)
                {
                    lblStatus.Text = Translation.Manager.Tr("Användaren finns redan");
                    return;
                }
                // The entry comes from NewUserEntry; only the user name and the active mark are
                // set before Store.
                UserEntry user = Cashier.DS.UserDatastore.NewUserEntry();
                user.Username = dialog.FilterText.Trim();
                user.IsActive = true;
                Cashier.DS.UserDatastore.Store(user);
            }
            // Reloading makes the new user appear as a row.
            UpdateTable();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // EndEdit commits the cell being edited, so its value is in the bound entry before
            // storing.
            Grid.EndEdit();
            foreach (DataGridViewRow row in Grid.Rows)
            {
                UserEntry user = (UserEntry)row.DataBoundItem;
                // Central accounts are skipped, so changes made to their names or active mark in
                // the grid are not stored.
                if (!user.CentralAccount)
                    Cashier.DS.UserDatastore.Store(user);
            }
            lblStatus.Text = Translation.Manager.Tr("Användarna är sparade");
        }
    }
}
