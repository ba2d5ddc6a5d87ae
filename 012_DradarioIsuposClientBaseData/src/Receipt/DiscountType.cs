namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    /// <summary>
    /// The order is the reverse of DiscountTypeEnum, where Percent is 1, so do not cast between
    /// them.
    /// </summary>
    public enum DiscountType
    {
        Percent,
        Amount,
        // Labels of the campaign and article-set discounts, whose amount is their own.
        ReceiptArticle,
        ARTICLESET
    }

    public enum DiscountTypeEnum
    {
        Currency,
        Percent
    }
}
