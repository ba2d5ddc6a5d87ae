/*
 * Four receipt kinds. Customer is 0, the value an unset field holds.
 */
namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol
{
    public enum ReceiptType
    {
        Customer,
        Merchant,
        Batch,
        Other
    }
}
