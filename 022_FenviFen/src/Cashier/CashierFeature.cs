namespace FenviFen.Cashier
{
    /// <summary>
    /// A feature the till can offer, with the names it is shown under.
    /// </summary>
    public class CashierFeature
    {
        public bool IsEnabled { get; set; }
        public string ProductName { get; set; }
        public string ShortName { get; set; }
        public System.Collections.Generic.Dictionary<string, string> ExtraInformation { get; set; } = new System.Collections.Generic.Dictionary<string, string>();
    }
}
