namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>The integrations tab: card terminals and the Visma connection.</summary>
    public class ISUIntegrationControl : ISUSettingsPage
    {
        public ISUIntegrationControl()
        {
            AddSetting("Babs aktiv", "BabsActive", true);
            AddSetting("Babs via nätverk", "BabsUseLan", true);
            AddSetting("Babs adress", "BabsLanAddress");
            AddSetting("Babs port", "BabsLanPort");
            AddSetting("Babs COM-port", "BabsComPort");
            AddSetting("West aktiv", "WestActive", true);
            AddSetting("West transaktionsadress", "WestTxnAddress");
            AddSetting("West konfigurationsadress", "WestConfigAddress");
            AddSetting("West port", "WestTerminalPort");
            AddSetting("Paypoint aktiv", "PaypointActive", true);
            AddSetting("Paypoint port", "PaypointPort");
            AddSetting("Payworks aktiv", "PayworksActive", true);
            AddSetting("Payworks server", "PayworksServerHost");
            AddSetting("Payworks port", "PayworksServerPort");
            AddSetting("Belrirex aktiv", "BelrirexActive", true);
            AddSetting("Belrirex IP", "BelrirexIP");
            AddSetting("Belrirex port", "BelrirexPort");
            AddSetting("Visma aktiv", "VismaActive", true);
            AddSetting("Visma adress", "VismaUrl");
            AddSetting("Visma användare", "VismaUser");
            AddSetting("Visma lösenord", "VismaPass", false, true);
        }
    }
}
