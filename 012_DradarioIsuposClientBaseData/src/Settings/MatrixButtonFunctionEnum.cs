/*
 * Button functions with explicit values 0 to 11, then two codes set far apart: NorticTravelGroup
 * at 8000 and AutogenTicketBooking at 9000.
 */
namespace Dradario.Isupos.Client.Base.Data.Settings
{
    public enum MatrixButtonFunctionEnum
    {
        Group = 0,
        Article = 1,
        ArticleText = 2,
        ReceiptText = 3,
        Spacer = 4,
        DiscountAll = 5,
        DiscountLastAndAlike = 6,
        DiscountLast = 7,
        CentralCheckin = 8,
        CentralCheckout = 9,
        TableMarker = 10,
        AutogenPlaceholder = 11,
        NorticTravelGroup = 8000,
        AutogenTicketBooking = 9000
    }
}
