namespace Dradario.Isupos.Client.ReceiptPrinting
{
    /// <summary>
    /// One line of a card terminal's slip or Z report as it is printed: a label (Field) and its
    /// value (Data). Terminals that give whole lines put the line in Data.
    /// </summary>
    public class CardZReportEntry
    {
        public string Field { get; set; }
        public string Data { get; set; }
    }
}
