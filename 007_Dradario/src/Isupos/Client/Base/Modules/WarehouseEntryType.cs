/*
 * Two entry kinds valued 100 and 101. No member is 0, so a default value matches neither.
 */
namespace Dradario.Isupos.Client.Base.Modules
{
    public enum WarehouseEntryType
    {
        ParkedReceipt = 100,
        ParkedReceiptLastUpdateTime = 101
    }
}
