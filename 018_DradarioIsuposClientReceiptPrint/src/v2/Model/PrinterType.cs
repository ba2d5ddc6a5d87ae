/*
 * Kinds of target printer, each pinned to an explicit integer value.
 */
namespace Dradario.Isupos.Client.ReceiptPrinting.v2.Model
{
    public enum PrinterType
    {
        ReceiptPrinter_57mm = 0,
        ReceiptPrinter_80mm = 1,
        DocumentPrinter = 2,
        Companion = 3
    }
}
