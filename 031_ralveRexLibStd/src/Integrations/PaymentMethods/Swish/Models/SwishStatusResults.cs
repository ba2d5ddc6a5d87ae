using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Fields shared by the payment and refund status answers.
    /// </summary>
    public abstract class SwishStatusResultBase
    {
        public string OrderId { get; set; }
        public string CashierTag { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Message { get; set; }
        public string PaymentReference { get; set; }
        public DateTime? DatePaid { get; set; }
        public int ErrorCode { get; set; }
        public string SwishErrorCode { get; set; }
        public string SwishErrorMessage { get; set; }
        public string SwishPayeeAlias { get; set; }
        public string SwishPayerAlias { get; set; }
        public string SwishPaymentId { get; set; }
        public string SwishPaymentReference { get; set; }
    }

    /// <summary>
    /// Status of a QR-code or mobile-number payment; SwishPaymentStatus values 0 to 4 equal the
    /// ResultStatus values.
    /// </summary>
    public class SwishPaymentResult : SwishStatusResultBase, ISwishStatusResult
    {
        public SwishPaymentStatus Status { get; set; }

        public ResultStatus ResultStatus => (ResultStatus)(int)Status;
    }

    /// <summary>
    /// Status of a refund; its numbers differ from ResultStatus, so it is mapped by name.
    /// </summary>
    public class SwishRefundResult : SwishStatusResultBase, ISwishStatusResult
    {
        public SwishRefundStatus Status { get; set; }

        public ResultStatus ResultStatus => (ResultStatus)Enum.Parse(typeof(ResultStatus), Status.ToString());
    }
}
