/*
 * Public input for starting a payment. VippsConnector.StartPayment uses QrCode to pick one of two
 * internal request shapes built here. The constructor's useQrCode argument becomes QrCode; the
 * phone number defaults to null and is carried over only on the mobile-number path.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
    public class StartPaymentRequest
    {
        public StartPaymentRequest(decimal amount, string cashierTag, string currency, string paymentReference, string message, bool useQrCode,
            string mobilePhoneNumber = null)
        {
            Amount = amount;
            CashierTag = cashierTag;
            Currency = currency;
            PaymentReference = paymentReference;
            Message = message;
            MobilePhoneNumber = mobilePhoneNumber;
            QrCode = useQrCode;
        }

        public bool QrCode { get; }
        public string MobilePhoneNumber { get; }
        public string CashierTag { get; }
        public decimal Amount { get; }
        public string Currency { get; }
        public string PaymentReference { get; }
        public string Message { get; }

        /// <summary>
        /// Copies the five shared fields but not MobilePhoneNumber, because the QR-code request has
        /// no such field.
        /// </summary>
        internal StartQrCodePaymentRequest ToQrCodePaymentRequest()
        {
            return new StartQrCodePaymentRequest()
            {
                Amount = Amount,
                Currency = Currency,
                Message = Message,
                CashierTag = CashierTag,
                PaymentReference = PaymentReference,

            };
        }
        
        /// <summary>
        /// Copies all six values, so a MobilePhoneNumber left at its null default is posted as
        /// null.
        /// </summary>
        internal StartMobileNumberPaymentRequest ToMobileNumberPaymentRequest()
        {
            return new StartMobileNumberPaymentRequest()
            {
                Amount = Amount,
                Currency = Currency,
                Message = Message,
                CashierTag = CashierTag,
                PaymentReference = PaymentReference,
                MobilePhoneNumber = MobilePhoneNumber
            };
        }
    }
}
