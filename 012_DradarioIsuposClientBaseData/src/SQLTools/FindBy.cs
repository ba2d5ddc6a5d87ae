/*
 * Search key choice for articles: article number or barcode.
 */
namespace Dradario.Isupos.Client.Base.Data.SQLTools
{
    public enum FindBy
    {
        ArticleNumber,
        Barcode
    }
}
