/*
 * Payment lookup result: success follows the Success flag, and Payment gives the ID, the status
 * and a merchant URL nested under task status.
 */
namespace ResursBankPayments.Internal.Clients.Responses
{
    /// <summary>
    /// With no modifier, this top-level class is internal.
    /// </summary>
    class GetPaymentResponse : Response
    {
        public PaymentPayment Payment { get; set; }
        public bool Success { get; set; }
        internal override bool IsSuccess => Success;
    }

    internal class PaymentPayment
    {
        public string Id { get; set; }
        public GetPaymentResponseStatus Status { get; set; }
        public PaymentTaskStatus TaskStatus { get; set; }
    }

    internal class PaymentTaskStatus
    {
        public PaymentMerchant Merchant { get; set; }
    }

    internal class PaymentMerchant
    {
        public string MerchantUrl { get; set; }
    }
}
