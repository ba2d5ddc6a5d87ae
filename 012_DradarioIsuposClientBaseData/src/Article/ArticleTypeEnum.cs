namespace Dradario.Isupos.Client.Base.Data.Article
{
    /// <summary>
    /// Undefined is 99, leaving a gap for new types below it. Do not reuse existing numbers.
    /// </summary>
    public enum ArticleTypeEnum
    {
        Goods = 0,
        Service = 1,
        GiftCard = 2,
        Debit = 3,
        Prepay = 4,
        Coupon = 5,
        ValueCard = 6,
        GoodsMarginProfit = 7,
        BuyGoodsMarginProfit = 8,
        CommissionSale = 9,
        ArticleSet = 10,
        CashRefundSlip = 11,
        GoodsWithAccumulation = 12,
        // Names the report generator also switches on (Modules/ReportGenerator.cs).
        Article = 13,
        MarginProfitArticle = 14,
        NegativeMarginProfitArticle = 15,
        NoArticle = 16,
        Disabled = 98,
        Undefined = 99,
        // The central server's type 100 (Fentelor.DbManager reads the same number): removed there, kept here.
        DeprecatedButSaved = 100
    }
}
