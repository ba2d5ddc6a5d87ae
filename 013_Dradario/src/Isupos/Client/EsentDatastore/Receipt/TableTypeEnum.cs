namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
    /// <summary>
    /// Tables of the receipt database, named as their keys in ReceiptDatabaseDefinition.Tables.
    /// </summary>
    public enum TableTypeEnum
    {
        Article,
        PausedArticle,
        Invoice,
        InvoiceArticle,
    }
}
