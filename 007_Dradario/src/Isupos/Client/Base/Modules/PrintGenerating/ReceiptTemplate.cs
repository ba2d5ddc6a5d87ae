/*
 * Explicit values 0 to 7 keep each template's number fixed even if members are reordered. Normal
 * is 0 and is the default.
 */
namespace Dradario.Isupos.Client.Base.Modules.PrintGenerating
{
    public enum ReceiptTemplate
    {
        Normal = 0,
        StoreCopy = 1,
        StoreSignCopy = 2,
        Note = 3,
        DebitNote = 4,
        Invoice = 5,
        InvoiceStore = 6,
        Acknowledgement = 7
    } ;
}
