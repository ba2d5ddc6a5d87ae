/*
 * A numbered free-text row attached to a receipt article.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class ArticleTextRow
    {
        public int RowNum { get; set; }
        public string Text { get; set; }
    }
}
