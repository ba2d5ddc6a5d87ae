namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus
{
    /// <summary>
    /// Terminal connection for one Connector: TerminalAddress is host or host:port of the
    /// terminal's HTTP service, SecureString is sent in every request body, and CurrencyCode is the
    /// ISO 4217 numeric code (752 for SEK).
    /// </summary>
    public class Settings
    {
        public bool Enabled { get; set; }
        public string TerminalAddress { get; set; }
        public string SecureString { get; set; }
        public int CurrencyCode { get; set; }
    }
}
