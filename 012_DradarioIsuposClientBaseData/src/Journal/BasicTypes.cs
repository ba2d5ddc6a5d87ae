/*
 * Journal code categories with explicit values 1 to 16. No member is zero, so default(BasicTypes)
 * matches no name.
 */
namespace Dradario.Isupos.Client.Base.Data.Journal
{
    public enum BasicTypes: int
    {
        CostCodes = 1,
        ProductCodes = 2,
        ProjectCodes = 3,
        ArticleGroupCodes = 4,
        TicketlineCodes = 5,
        LoggingCodes = 6,
        SavingsCodes = 7,
        DiscountCodes = 8,
        QuantityCodes = 9,
        RaiseCodes = 10,
        TransactionCodes = 11,
        PaymentCodes = 12,
        EventCodes = 13,
        ServiceCode = 14,
        UserCodes = 15,
        Other = 16
    }
}
