/*
 * Keeps the PAX card terminal's settings in the cashier setting store and gathers them for the
 * integration library. Every getter reads its key again on each access and falls back to a default
 * when the key is unset, so callers see the store's current values.
 */
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX;

namespace Dradario.Isupos.Client.Base.Modules.CardPayments.PAX
{
    /// <summary>
    /// Static facade over the cashier setting store for the PAX card terminal; each property reads
    /// or writes one "Integration.Card.PAX.*" key.
    /// </summary>
    public static class Settings
    {
        public static bool Enabled
        {
            // An unset key reads as false, so the terminal stays off until it is enabled.
            get { return Cashier.GetSetting<bool>("Integration.Card.PAX.Enable", false); }
            set { Cashier.SetSetting("Integration.Card.PAX.Enable", value); }
        }

        /// <summary>host:port of the terminal's REST service.</summary>
        public static string TransactionAddress
        {
            // Empty when unset; nothing here checks that the value has the host:port form.
            get { return Cashier.GetSetting<string>("Integration.Card.PAX.TransactionAddress", ""); }
            set { Cashier.SetSetting("Integration.Card.PAX.TransactionAddress", value); }
        }

        public static string AuthToken
        {
            get { return Cashier.GetSetting<string>("Integration.Card.PAX.AuthToken", ""); }
            set { Cashier.SetSetting("Integration.Card.PAX.AuthToken", value); }
        }

        public static string SerialNumber
        {
            get { return Cashier.GetSetting<string>("Integration.Card.PAX.SerialNumber", ""); }
            set { Cashier.SetSetting("Integration.Card.PAX.SerialNumber", value); }
        }

        public static string Language
        {
            // Falls back to "sv" when no language has been stored.
            get { return Cashier.GetSetting<string>("Integration.Card.PAX.Language", "sv"); }
            set { Cashier.SetSetting("Integration.Card.PAX.Language", value); }
        }

        /// <summary>A fresh library settings object from the stored values.</summary>
        public static PaxSettings GetPaxSettings()
        {
            // The returned object holds the values as read at this call; settings changed
            // afterwards need a new call.
            return new PaxSettings
            {
                Enabled = Enabled,
                TransactionAddress = TransactionAddress,
                AuthToken = AuthToken,
                SerialNumber = SerialNumber,
                Language = Language
            };
        }
    }
}
