/*
 * Receipt kinds; CashierReceipt is zero, Online three.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum ReceiptType
    {
        CashierReceipt,
        Invoice,
        External,
        Online
    }
}
