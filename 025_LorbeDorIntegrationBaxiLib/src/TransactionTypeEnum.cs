/*
 * Lists the kinds of transaction, from purchases and refunds to reports and downloads, numbered 0
 * to 8 in order.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// TransactionTypeEnum
    /// </summary>
    public enum TransactionTypeEnum
    {
        Purchase,
        Refund,
        Reversal,
        Annul,
        Reconciliation,
        XReport,
        ZReport,
        StartSoftwareDownload,
        StartDatasetDownload
    }
}
