/*
 * Shows the customer register in a grid that has no keys; the rows appear only when UpdateTable is
 * called.
 */
using System;
using Dradario.Isupos.Client.Base;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>The customer register tab: the customers of the article datastore.</summary>
    public class ISUCustomerSettingsControl : ISUGridSettingsControl
    {
        public ISUCustomerSettingsControl()
        {
            Grid.AutoGenerateColumns = false;
            AddColumn("Kundnummer", "CustomerNumber");
            AddColumn("Namn", "Name");
            AddColumn("Organisationsnummer", "CorporateIdentity");
            AddColumn("Beskrivning", "Description");
            AddColumn("Prislista", "PriceList");
            AddCheckColumn("Spärrad", "Blocked");
        }

        public void UpdateTable()
        {
            // Clearing the source first makes the grid rebind even if the datastore returns the
            // same list object.
            Grid.DataSource = null;
            Grid.DataSource = Cashier.DS.ArticleDatastore.GetCustomerEntryList();
        }
    }
}
