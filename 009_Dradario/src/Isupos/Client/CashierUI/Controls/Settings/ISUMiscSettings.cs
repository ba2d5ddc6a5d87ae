/*
 * Adds the company rows and then five receipt header rows and five footer rows built in loops,
 * with keys ReceiptHeaderLine1 to ReceiptHeaderLine5 and ReceiptFooterLine1 to ReceiptFooterLine5.
 * The base page loads and saves all of them as text rows.
 */
namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>The "receipt details" tab: the company and the header and footer lines the receipt prints.</summary>
    public class ISUMiscSettings : ISUSettingsPage
    {
        public ISUMiscSettings()
        {
            AddSetting("Företagsnamn", "CompanyName");
            AddSetting("Organisationsnummer", "CompanyOrgNr");
            AddSetting("Adress 1", "CompanyAddressLine1");
            AddSetting("Adress 2", "CompanyAddressLine2");
            AddSetting("Postnummer", "CompanyPostalCode");
            AddSetting("Ort", "CompanyCity");
            AddSetting("Telefon", "CompanyPhone");
            AddSetting("Hemsida", "CompanyHomePage");
            // The numbered caption is built before Tr, so each caption such as "Kvittohuvud rad 3"
            // is looked up as a whole.
            for (int i = 1; i <= 5; i++)
                AddSetting("Kvittohuvud rad " + i, "ReceiptHeaderLine" + i);
            for (int i = 1; i <= 5; i++)
                AddSetting("Kvittofot rad " + i, "ReceiptFooterLine" + i);
        }
    }
}
