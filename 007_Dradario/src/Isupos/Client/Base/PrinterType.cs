namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// How a receipt is printed: raw to a serial receipt printer, through a Windows driver, to a
    /// named receipt printer model, or as an A4 document. Stored in the settings
    /// "Receipt.Printer.Type" / "Bong.Printer.Type".
    /// </summary>
    public enum PrinterType
    {
        SerialPort,
        DocumentPrinter,
        TMT_88V,
        TMT_20,
        A4
    }
}
