/*
 * Payment line on a receipt, with optional transaction details for each kind of payment;
 * ValuecardPayment adds a credit balance.
 */
using Newtonsoft.Json;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Payment
    {
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public int? BookkeepingAccount { get; set; }
        public PaymentType PaymentType { get; set; }
        public string TransactionId { get; set; }
        public string TransactionOrigin { get; set; }

        public AppsTransaction AppsTransaction { get; set; }
        public BankCardTransaction BankCardTransaction { get; set; }

        /// <summary>
        /// JsonIgnore drops the Vipps and Swish details from JSON in both directions, while the
        /// Apps and bank card details are kept.
        /// </summary>
        [JsonIgnore] public VippsTransaction VippsTransaction { get; set; }
        [JsonIgnore] public SwishTransaction SwishTransaction { get; set; }

        public string BookedPaymentId { get; set; }
    }

    public class ValuecardPayment : Payment
    {
        /// <summary>
        /// Also ignored in JSON.
        /// </summary>
        [JsonIgnore] public decimal CreditLeft { get; set; }
    }
}
