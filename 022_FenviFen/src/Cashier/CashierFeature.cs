namespace FenviFen.Cashier
{
    /// <summary>
    /// A feature the till can offer, with the names it is shown under.
    /// </summary>
    [System.Serializable]
    public class CashierFeature
    {
        public bool IsEnabled { get; set; }
        public string ProductName { get; set; }
        public string ShortName { get; set; }
    }
}
