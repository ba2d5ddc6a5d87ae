/*
 * The values are set explicitly and none of them is 0, so a default value matches no named code.
 */
namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol
{
    public enum CommandTypeEnum
    {
        PurchaseManualCardData = 4000,
        Purchase = 4352,
        Refund = 4353,
        Closebatch = 4358,
        Revesal = 4354
    }
}
