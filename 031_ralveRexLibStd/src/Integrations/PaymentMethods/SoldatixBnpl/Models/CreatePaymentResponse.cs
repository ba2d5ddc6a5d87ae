/*
 * Result of a create-payment call: the base status plus the granted credit amount, QR code,
 * application URL and booked payment id. On the connector's failure paths, the amount is 0 and
 * every string is null, so read them only when Success is true.
 */
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class CreatePaymentResponse : BaseResponse
    {
        public CreatePaymentResponse(bool success, int errorCode, List<string> extraInformation, decimal creditAmount, string qrCode, string aggregatedOrderId, string applicationUrl, string bookedPaymentId) : base(success, errorCode, extraInformation)
        {
            CreditAmount = creditAmount;
            QrCode = qrCode;
            AggregatedOrderId = aggregatedOrderId;
            ApplicationUrl = applicationUrl;
            BookedPaymentId = bookedPaymentId;
        }

        public decimal CreditAmount { get; }
        public string QrCode { get; }
        public string AggregatedOrderId { get; }
        public string ApplicationUrl { get; }
        public string BookedPaymentId { get; }
    }
}
