/*
 * Picks one of five numbered voucher printers, with None as zero.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum VoucherPrinterEnum
    {
        None = 0,
        Printer1 = 1,
        Printer2 = 2,
        Printer3 = 3,
        Printer4 = 4,
        Printer5 = 5
    }
}
