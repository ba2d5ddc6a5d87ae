namespace FenviFen.Order
{
    /// <summary>
    /// One article row of an order; RowSum is the row total as stored.
    /// </summary>
    public interface IOrderArticle
    {
        string ArticleNumber { get; set; }
        string ArticleName { get; set; }
        decimal Quantity { get; set; }
        decimal Vat { get; set; }
        decimal Discount { get; set; }
        decimal RowSum { get; set; }
    }
}
