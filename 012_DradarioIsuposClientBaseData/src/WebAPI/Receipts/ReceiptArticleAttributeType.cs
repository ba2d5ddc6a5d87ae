/*
 * Attribute kinds a receipt article row may carry: prepay numbers or a serial number.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum ReceiptArticleAttributeType
    {
        PrepayNumber,
        PrepayedOrderNumber,
        SerialNumber
    }
}
