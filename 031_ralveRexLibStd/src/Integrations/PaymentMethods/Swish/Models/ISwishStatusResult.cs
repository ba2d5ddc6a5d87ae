/*
 * Shape of a Swish payment status reply: order and cashier data, amount and currency, messages,
 * payment date, error codes, and Swish's own ids, aliases and references. ResultStatus has no
 * setter in this contract, so callers can read it but not set it through this interface, and
 * DatePaid is nullable so a reply can carry no payment date.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    public interface ISwishStatusResult
    {
        string OrderId { get; set; }
        string CashierTag { get; set; }
        decimal Amount { get; set; }
        string Currency { get; set; }
        string Message { get; set; }
        string PaymentReference { get; set; }
        ResultStatus ResultStatus { get; }
        DateTime? DatePaid { get; set; }
        int ErrorCode { get; set; }
        string SwishErrorCode { get; set; }
        string SwishErrorMessage { get; set; }
        string SwishPayeeAlias { get; set; }
        string SwishPayerAlias { get; set; }
        string SwishPaymentId { get; set; }
        string SwishPaymentReference { get; set; }
    }
}
