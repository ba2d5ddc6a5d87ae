/*
 * Fields of a Swish transaction request: cashier tag, amount, currency, payment reference and
 * message.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    public interface ISwishTransactionRequest
    {
        string CashierTag { get; set; }
        decimal Amount { get; set; }
        string Currency { get; set; }
        string PaymentReference { get; set; }
        string Message { get; set; }
    }
}
