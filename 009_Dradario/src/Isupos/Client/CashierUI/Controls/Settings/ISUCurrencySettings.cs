/*
 * Shows the stored currencies in an editable grid where rows can be added and deleted, and writes
 * the list back with the save key. The list is read once, when the control loads, into a binding
 * list that the grid edits in place. Save therefore works on the grid's current rows.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base.Data.Currency;
using Dradario.Isupos.Client.Base.Modules;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The currency tab: the foreign currencies and their exchange rates; the one marked "on
    /// receipt" gets the receipt total converted on the receipt.
    /// </summary>
    public class ISUCurrencySettings : ISUGridSettingsControl
    {
        private BindingList<CurrencyEntry> currencies;

        public ISUCurrencySettings()
        {
            Grid.AutoGenerateColumns = false;
            Grid.AllowUserToAddRows = true;
            Grid.AllowUserToDeleteRows = true;
            AddColumn("Valuta", "Name", false);
            AddColumn("Beskrivning", "Description", false);
            AddColumn("Kurs", "ExchangeRate", false);
            AddCheckColumn("Visa på kvitto", "ShowOnReceipt", false);
            AddKey("Spara", "btnSave", btnSave_Click);
            AddStatus();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (DesignMode) return;
            try
            {
                // AllowNew lets the grid's new row create CurrencyEntry objects inside the list
                // itself.
                currencies = new BindingList<CurrencyEntry>(CurrencyDatastore.GetList()) { AllowNew = true };
                Grid.DataSource = currencies;
            }
            catch (Exception) { /* no datastore (designer) */ }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Grid.EndEdit();
            // Rows without a name, such as a new row left untouched, are not passed to Store.
            CurrencyDatastore.Store(currencies.Where(c => !string.IsNullOrWhiteSpace(c.Name)).ToList());
            lblStatus.Text = Translation.Manager.Tr("Valutorna är sparade");
        }
    }
}
