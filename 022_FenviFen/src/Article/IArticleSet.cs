/*
 * Read-only view of an article set: how its price prints on receipts, a calculation flag,
 * membership restriction and its article number.
 */
namespace FenviFen.Article {
    public interface IArticleSet {
        ArticleSetReceiptPrintOption PricePrintOption { get; }

        bool CalculateEnabled { get; }
        bool MemberOnly { get; }
        int MemberGroupId { get; }
        string MemberGroupName { get; }
        string ArticleNumber { get; }
    }
}
