/*
 * Exposes the MonetPlus card-terminal configuration as static properties that read and write the
 * cashier's setting store under "Integration.Card.MonetPlus.*" keys, and copies those values into
 * the library's settings object on request.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.MonetPlus
{
    public static class Settings
    {
        public static bool Enabled
        {
            // Defaults to false when nothing is stored, so the integration stays off until it is
            // explicitly enabled.
            get { return Cashier.GetSetting<bool>("Integration.Card.MonetPlus.Enable", false); }
            set { Cashier.SetSetting("Integration.Card.MonetPlus.Enable", value); }
        }

        public static string TerminalAddress
        {
            get { return Cashier.GetSetting<string>("Integration.Card.MonetPlus.TerminalAddress",""); }
            set { Cashier.SetSetting("Integration.Card.MonetPlus.TerminalAddress", value); }
        }
        
        public static string SecureString
        {
            get { return Cashier.GetSetting<string>("Integration.Card.MonetPlus.SecureString",""); }
            set { Cashier.SetSetting("Integration.Card.MonetPlus.SecureString", value); }
        }

        public static int CurrencyCode
        {
            // Falls back to 752 when no currency code has been stored.
            get { return Cashier.GetSetting<int>("Integration.Card.MonetPlus.CurrencyCode",752); }
            set { Cashier.SetSetting("Integration.Card.MonetPlus.CurrencyCode", value); }
        }

        /// <summary>
        /// Reads each property at call time, so the returned object holds the values current at
        /// this call; callers need a fresh call to pick up later changes.
        /// </summary>
        public static ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Settings GetMonetPlusSettings()
        {
            return new ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Settings()
            {
                CurrencyCode = CurrencyCode,
                TerminalAddress = TerminalAddress,
                SecureString = SecureString,
                Enabled = Enabled
            };
        }
    }
}
