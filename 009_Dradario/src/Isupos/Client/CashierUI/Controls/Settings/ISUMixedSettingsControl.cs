/*
 * Declares a mix of yes/no rows and text rows on the shared settings page. Loading and saving are
 * left entirely to the base class.
 */
namespace Dradario.Isupos.Client.CashierUI.Controls
{
    /// <summary>The "other" tab: settings of the till's behaviour that belong to no other tab.</summary>
    public class ISUMixedSettingsControl : ISUSettingsPage
    {
        public ISUMixedSettingsControl()
        {
            AddSetting("Kassanummer", "CashierNumber");
            AddSetting("Starta i helskärm", "StartInFullScreen", true);
            AddSetting("Fråga om kvitto ska skrivas ut", "AskToPrintReceipt", true);
            AddSetting("Bordsnummer aktivt", "TableMarkerActive", true);
            AddSetting("Bordsnummer krävs", "TableMarkerRequired", true);
            AddSetting("Sortering av parkerade kvitton", "ParkedReceiptSortOrder");
            AddSetting("Utskrift av bongar", "PrintVoucher");
            AddSetting("Automatisk rabatt för värdekort", "AutomaticDiscountForValueCard", true);
            // This text row has no type, so the entered percent is stored in the type of the value
            // already stored, or as text if none is stored. A non-numeric entry over a stored
            // number is refused.
            AddSetting("Rabatt för värdekort (%)", "AutomaticDiscountForValueCardPercent");
            AddSetting("Använd kundskärm", "UseSecondaryMonitor", true);
            AddSetting("Kundskärmens nummer", "SecondaryMonitorNumber");
            // This is plain text, not a choice list. Any text is accepted if the setting is unset
            // or is stored as text.
            AddSetting("Kontrollenhet", "ControlBoxType");
        }
    }
}
