/*
 * Full state of one payment as returned by the details lookup: identifiers, status, currency,
 * shipping, a log of past operations, totals and user data, on top of the shared result fields.
 * VippsConnector.GetPaymentDetails builds it either from the API reply or, on failure, with Status
 * ERROR, Currency "NOK" and every object field null.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class PaymentDetailsResponse : BaseResponse
    {
        public string CashierTag { get; }
        public string PaymentReference { get; }
        public VippsPaymentStatus Status { get; }
        public string Currency { get; }
        public string VippsOrderId { get; }
        public VippsShippingDetails ShippingDetails { get; }
        /// <summary>
        /// Null in both error responses built by VippsConnector, so check Success before iterating
        /// it.
        /// </summary>
        public List<VippsTransactionLogHistory> TransactionLogHistory { get; }
        public VippsTransactionSummary TransactionSummary { get; }
        public VippsUserDetails UserDetails { get; }
        public string VippsSub { get; }

        public PaymentDetailsResponse(bool success, int errorCode, List<string> extraInformation, string cashierTag, string paymentReference, VippsPaymentStatus status, string currency, string vippsOrderId,
            VippsShippingDetails shippingDetails, List<VippsTransactionLogHistory> transactionLogHistory, VippsTransactionSummary transactionSummary, VippsUserDetails userDetails, string vippsSub)
            : base(success, errorCode, extraInformation)
        {
            CashierTag = cashierTag;
            PaymentReference = paymentReference;
            Status = status;
            Currency = currency;
            VippsOrderId = vippsOrderId;
            ShippingDetails = shippingDetails;
            TransactionLogHistory = transactionLogHistory;
            TransactionSummary = transactionSummary;
            UserDetails = userDetails;
            VippsSub = vippsSub;
        }
    }
}
