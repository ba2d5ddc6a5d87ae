/*
 * VAT rate slots 0 to 6 plus margin-profit VAT at 7; Undefined sits apart at 99.
 */
namespace Dradario.Isupos.Client.Base.Data.Article
{
    public enum ArticleVatType
    {
        Vat0 = 0,
        Vat1 = 1,
        Vat2 = 2,
        Vat3 = 3,
        Vat4 = 4,
        Vat5 = 5,
        Vat6 = 6,
        VatMarginProfit = 7,
        Undefined = 99
    }
}
