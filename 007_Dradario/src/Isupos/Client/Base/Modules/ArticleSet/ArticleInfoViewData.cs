/*
 * Display-ready article row in which all four fields, including quantity and total price, are held
 * as strings.
 */
namespace Dradario.Isupos.Client.Base.Modules.ArticleSet
{
    public class ArticleInfoViewData
    {
        public string ArticleNumber { get; set; }
        public string Name { get; set; }
        public string Quantity { get; set; }
        public string TotalPrice { get; set; }

        public ArticleInfoViewData() { }
    }
}
