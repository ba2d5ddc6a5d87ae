/*
 * Holds settings for the PAX card payment integration; Enabled and UsePrinter default to false,
 * and every string setting stays null until set.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX
{
    public class PaxSettings
    {
        public bool Enabled { get; set; } = false;
        public string TransactionAddress { get; set; }
        public string AuthToken { get; set; }
        public bool UsePrinter { get; set; } = false;
        public string Language { get; set; }
        public string SerialNumber { get; set; }
    }
}
