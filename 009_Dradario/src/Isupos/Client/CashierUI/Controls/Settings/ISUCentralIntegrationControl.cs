/*
 * Lists the central service settings as rows of the shared settings page and adds a label below
 * them for what the service reports about the account. The rows are saved by the base page's Save
 * key. LoadServiceInformation first reloads the rows. Then, only when the active setting is on and
 * Cashier.CentralWcf exists, it calls GetLicenseInfo once and writes the outcome into that label.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using Dradario.Lagerkoll.CentralServiceLibrary;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The central tab: the central service connection and what the till uses it for, and the
    /// account the service reports for this till (LoadServiceInformation).
    /// </summary>
    public class ISUCentralIntegrationControl : ISUSettingsPage
    {
        internal Label ServiceInformation;

        public ISUCentralIntegrationControl()
        {
            AddSetting("Central aktiv", "CentralServiceActive", true);
            AddSetting("Adress", "CentralServiceUrl");
            AddSetting("Användarnamn", "CentralServiceUsername");
            // The fourth argument masks the password while it is typed.
            AddSetting("Lösenord", "CentralServicePassword", false, true);
            AddSetting("Synkronisera vid inloggning", "CentralServiceSynkOnLogin", true);
            AddSetting("Synkronisera efter kvitto", "CentralServiceSyncAfterReceipt", true);
            AddSetting("Parkera kvitton i Central", "CentralParkedReceiptWarehousing", true);
            AddSetting("Kampanjer från Central", "CentralServiceUseCampaigns", true);
            AddSetting("Medlemskort", "EnableCentralMemberCard", true);
            AddSetting("Kunder", "EnableCentralCustomers", true);
            AddSetting("Ordrar", "EnableCentralOrder", true);
            AddSetting("Serviceordrar", "EnableCentralServiceOrder", true);
            ServiceInformation = new Label() { Name = "ServiceInformation", AutoSize = false, Width = 600, Height = 90 };
            // The caption and the label are added to Fields in turn, so they fill the two columns
            // of one row after the settings rows.
            Fields.Controls.Add(new Label() { Text = Translation.Manager.Tr("Konto"), Width = 250 });
            Fields.Controls.Add(ServiceInformation);
        }

        /// <summary>
        /// Reads the settings again and, with the service active, asks the service for the
        /// account's licence information.
        /// </summary>
        public void LoadServiceInformation()
        {
            LoadFields();
            // Cleared first, so an inactive service or a null result leaves the label empty
            // instead of showing an earlier answer.
            ServiceInformation.Text = "";
            // LoadFields has just reset the rows, so the check box and the stored setting read
            // here agree.
            if (!Cashier.GetSetting<bool>("CentralServiceActive", false) || Cashier.CentralWcf == null)
                return;
            GetLicenseInfoResult result;
            try
            {
                result = Cashier.CentralWcf.GetLicenseInfo();
            }
            catch (Exception ex)
            {
                // A failed call shows its message in the label instead of propagating the
                // exception.
                ServiceInformation.Text = ex.Message;
                return;
            }
            if (result == null)
                return;
            if (result.LicenseInfo != null && !string.IsNullOrEmpty(result.LicenseInfo.CompanyName))
            {
                // {4:d} prints the validity date in the current culture's short date form. The
                // service message goes on a third line.
                ServiceInformation.Text = string.Format("{0} ({1})\r\n{2}, {3} {4:d}\r\n{5}",
                    result.LicenseInfo.CompanyName, result.LicenseInfo.OrganizationNumber,
                    result.LicenseInfo.SubscriptionName, Translation.Manager.Tr("giltig till"), result.LicenseInfo.SubscriptionValidTo,
                    result.Message);
            }
            else
            {
                // Without company details, only the service message is shown.
                ServiceInformation.Text = result.Message;
            }
        }
    }
}
