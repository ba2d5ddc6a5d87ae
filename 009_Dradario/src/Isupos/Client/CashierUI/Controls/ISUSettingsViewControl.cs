/*
 * Builds the settings screen as one tab per settings panel. It removes tabs according to the
 * user's role and the license, and reloads a panel's data each time its tab is chosen. The tab
 * pages only exist after InitializeComponent, so the removals must follow it.
 */
using System;
using System.Windows.Forms;

using Dradario.Isupos.Client.Base;
using static Dradario.Isupos.Client.Base.Cashier;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
	public partial class ISUSettingsViewControl : UserControl
	{
		public ISUSettingsViewControl()
		{
			InitializeComponent();
			// Non-admins keep only the receipt, printer and about tabs; every other page is taken
			// out of the tab control.
			if (!DS.CurrentUser.IsAdmin)
			{
				tabPane.TabPages.Remove(tabIntegrations);
				tabPane.TabPages.Remove(tabCentral);
                tabPane.TabPages.Remove(tabArticle);
                tabPane.TabPages.Remove(tabButtonMatrix);
                tabPane.TabPages.Remove(tabUser);
                tabPane.TabPages.Remove(tabMixedSettings);
                tabPane.TabPages.Remove(tabCurrencySettings);
                tabPane.TabPages.Remove(tabCustomer);
			}

			// Checked separately from the role, so an admin on a demo license also loses these two
			// tabs.
			if (LIC.IsDemoLicense)
			{
				tabPane.TabPages.Remove(tabIntegrations);
				tabPane.TabPages.Remove(tabCentral);
			}
		}

		/// <summary>
		/// Refreshes five panels each time they are opened, so changes made elsewhere since their
		/// last load show up. The other tabs are not reloaded here.
		/// </summary>
		private void tabPane_SelectedIndexChanged(object sender, EventArgs e)
		{

            if (tabPane.SelectedTab == tabButtonMatrix)
            {
                // The flag is set before the list is rebuilt, in this order.
                isuButtonMatrixSettingsControl1.SetShowButtonsFlag();
                isuButtonMatrixSettingsControl1.UpdateButtonList();
            }
            else if (tabPane.SelectedTab == tabArticle)
            {
                isuArticleSettingsControl1.LoadDataAndSetupFields();
            }
            else if (tabPane.SelectedTab == tabCustomer)
            {
                customerControl1.UpdateTable();
            }
            else if (tabPane.SelectedTab == tabPrinter)
			{
				isuPrinterSettingsControl1.UpdateFields();
			}
            else if(tabPane.SelectedTab == tabCentral)
            {
                isuCentralIntegrationControl1.LoadServiceInformation();
            }
        }
    }
}
