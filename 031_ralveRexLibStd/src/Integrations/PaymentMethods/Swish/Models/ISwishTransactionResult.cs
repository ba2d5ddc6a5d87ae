/*
 * Reply to a Swish transaction request, with the same Success, ErrorCode and ExtraInformation
 * members as Result plus the cashier tag.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    public interface ISwishTransactionResult
    {
        string CashierTag { get; set; }
        bool Success { get; set; }
        int ErrorCode { get; set; }
        List<string> ExtraInformation { get; set; }
    }
}
