/*
 * Extends the settings page with card terminal and other integration settings, plus a second row
 * of action keys. Each action key carries in its Tag the setting that switches its terminal on,
 * and LoadFields and Save set the key's visibility from that stored setting. The pairing key asks
 * for a code, then pairs asynchronously and reports the outcome in the status label from the
 * callback.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Drawing;
using System.Windows.Forms;
using Dradario.Isupos.Client.Base;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX;

namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>
    /// The integrations tab: card terminals, with a key to the control panel of each terminal
    /// that is on and one pairing the PAX terminal, the Visma connection and the Visma service that receipts go to as orders.
    /// </summary>
    public class ISUIntegrationControl : ISUSettingsPage
    {
        protected readonly FlowLayoutPanel Terminals;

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
            AddSetting("Baxi aktiv", "BaxiActive", true);
            AddSetting("Baxi inställningar från ini-fil", "BaxiUseIniFile", true);
            // This is a text row without a type. The caption lists the numbers it expects, and on
            // save the text is converted to the type of the value already stored.
            AddSetting("Baxi anslutning (0 COM, 1 TCP)", "BaxiConnectionType");
            AddSetting("Baxi COM-port", "BaxiComPort");
            AddSetting("Baxi land (4 Sverige)", "BaxiOperationalCountry");
            AddSetting("MonetPlus aktiv", "Integration.Card.MonetPlus.Enable", true);
            AddSetting("MonetPlus adress", "Integration.Card.MonetPlus.TerminalAddress");
            AddSetting("MonetPlus säkerhetssträng", "Integration.Card.MonetPlus.SecureString", false, true);
            // Giving the type means a first entry such as 752 is stored as an int rather than
            // text, even though the setting has no stored value yet. Non-numeric text is refused.
            AddSetting("MonetPlus valutakod (752 SEK)", "Integration.Card.MonetPlus.CurrencyCode", type: typeof(int));
            AddSetting("PAX aktiv", "Integration.Card.PAX.Enable", true);
            AddSetting("PAX adress", "Integration.Card.PAX.TransactionAddress");
            AddSetting("PAX serienummer", "Integration.Card.PAX.SerialNumber");
            AddSetting("PAX språk", "Integration.Card.PAX.Language");
            AddSetting("Visma aktiv", "VismaActive", true);
            AddSetting("Visma adress", "VismaUrl");
            AddSetting("Visma användare", "VismaUser");
            AddSetting("Visma lösenord", "VismaPass", false, true);
            AddSetting("Visma-tjänsten aktiv", "VismaServiceActive", true);
            AddSetting("Visma-tjänstens server", "VismaSericeHost");
            AddSetting("Visma-tjänstens port", "VismaServicePort");
            AddSetting("Visma standardkund", "VismaDefaultCustomer");
            Terminals = new FlowLayoutPanel() { Name = "Terminals", Dock = DockStyle.Bottom, Height = 50 };
            Controls.Add(Terminals);
            // Child index 1 puts the terminal row between Fields and Bottom, so docking stacks it
            // directly above the save row.
            Controls.SetChildIndex(Terminals, 1);
            AddPanelKey("West kontrollpanel", "btnWestPanel", "WestActive", () => Cashier.WestTerminal.ShowControlPanel());
            AddPanelKey("Paypoint kontrollpanel", "btnPaypointPanel", "PaypointActive", () => Cashier.PaypointTerminal.ShowControlPanel());
            AddPanelKey("Payworks kontrollpanel", "btnPayworksPanel", "PayworksActive", () => Cashier.PayworksTerminal.ShowControlPanel());
            AddPanelKey("Belrirex kontrollpanel", "btnBelrirexPanel", "BelrirexActive", () => Cashier.BelrirexTerminal.ShowControlPanel());
            AddPanelKey("Baxi kontrollpanel", "btnBaxiPanel", "BaxiActive", () => Cashier.BaxiTerminal.ShowControlPanel());
            // This key creates a new terminal object on each click instead of using a shared one.
            AddPanelKey("MonetPlus kontrollpanel", "btnMonetPlusPanel", "Integration.Card.MonetPlus.Enable",
                () => new Base.Modules.ExternalPayments.MonetPlus.Terminal().ShowControlPanel());
            // PairPax is passed directly as the Action, so it runs from the click on the UI
            // thread.
            AddPanelKey("PAX parkoppla", "btnPaxPair", "Integration.Card.PAX.Enable", PairPax);
        }

        /// <summary>
        /// Pairs the PAX terminal at the rows' address and serial number with the code it shows; the
        /// token it answers is what the till sends with each payment.
        /// </summary>
        private void PairPax()
        {
            using (TextKeyboardDialog dialog = new TextKeyboardDialog())
            {
                dialog.MessageText = Translation.Manager.Tr("Ange koden som PAX-terminalen visar");
                dialog.EnableNewLine = false;
                // Cancelling stops before any connector is created.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                PaxConnector pax = new PaxConnector(new PaxSettings());
                // The callback is marshalled with BeginInvoke onto the control's thread before it
                // touches the settings and the status label.
                pax.PairCompleted = (ok, response) => BeginInvoke((MethodInvoker)(() =>
                {
                    // Only a successful pairing replaces the stored token; a failed one keeps the
                    // previous token.
                    if (ok)
                        Base.Modules.CardPayments.PAX.Settings.AuthToken = response.AuthToken;
                    lblStatus.Text = Translation.Manager.Tr(ok ? "PAX-terminalen är parkopplad" : "Parkopplingen med PAX-terminalen misslyckades");
                }));
                // The address and serial number come from the current, possibly unsaved, text of
                // their rows, looked up by setting key. The entered code is trimmed.
                pax.Pair(Fields.Controls["Integration.Card.PAX.TransactionAddress"].Text, Fields.Controls["Integration.Card.PAX.SerialNumber"].Text, dialog.FilterText.Trim());
            }
        }

        /// <summary>A key opening a terminal's control panel, shown while the terminal's setting is on.</summary>
        private void AddPanelKey(string text, string name, string setting, Action show)
        {
            // The setting key goes into Tag for the visibility checks in LoadFields and Save.
            Button b = new Button() { Name = name, Text = Translation.Manager.Tr(text), Size = new Size(130, 40), Tag = setting };
            b.Click += (s, e) => show();
            Terminals.Controls.Add(b);
        }

        public override void LoadFields()
        {
            base.LoadFields();
            // Each key in the terminal row is shown or hidden by its own stored setting, read
            // after base.LoadFields has refreshed the rows.
            foreach (Control key in Terminals.Controls)
                key.Visible = Cashier.GetSetting<bool>((string)key.Tag);
        }

        /// <summary>
        /// Saves the rows; the keys of the terminals read at each payment (MonetPlus, PAX) then follow
        /// the saved settings, the others wait for the start that connects their terminal.
        /// </summary>
        public override bool Save()
        {
            // A refused value stops here and leaves the keys as they were.
            if (!base.Save())
                return false;
            // Only these two keys follow the newly saved settings here. The other keys keep their
            // visibility until the next LoadFields.
            foreach (Control key in new[] { Terminals.Controls["btnMonetPlusPanel"], Terminals.Controls["btnPaxPair"] })
                key.Visible = Cashier.GetSetting<bool>((string)key.Tag);
            return true;
        }
    }
}
