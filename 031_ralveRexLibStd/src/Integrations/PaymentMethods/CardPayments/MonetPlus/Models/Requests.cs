/*
 * Builds the request bodies as immutable objects: every value is passed to a constructor and
 * exposed through a get-only property whose JsonProperty attribute fixes its camelCase JSON name.
 * SecureRequest gives each body its secureString, and TransactionIdRequest adds the id for bodies
 * that refer to a transaction already started. Starting operations (payment, refund, referral
 * refund, reversal, closing) put their fields in a details object nested under one key. A payment
 * body is therefore shaped as payment: {amount, currency, invoiceNumber, conto, transactionId}
 * beside a top-level secureString.
 */
using Newtonsoft.Json;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    // Request bodies posted to the terminal service. Every request carries the secure string;
    // amounts are in minor units (öre) and currency is the ISO 4217 numeric code.

    public abstract class SecureRequest
    {
        /// <summary>
        /// Protected, so only a concrete body is ever built. The value is stored as given, and a
        /// null secure string is written as a JSON null under default Newtonsoft settings.
        /// </summary>
        protected SecureRequest(string secureString)
        {
            SecureString = secureString;
        }

        [JsonProperty("secureString")]
        public string SecureString { get; }
    }

    /// <summary>
    /// A request about one running transaction (status, result, cancel).
    /// </summary>
    public abstract class TransactionIdRequest : SecureRequest
    {
        /// <summary>
        /// StatusRequest, ResultRequest and CancelRequest add no member to this class, so their
        /// JSON is identical (secureString and transactionId) and only the C# type tells them
        /// apart.
        /// </summary>
        protected TransactionIdRequest(string secureString, string transactionId) : base(secureString)
        {
            TransactionId = transactionId;
        }

        [JsonProperty("transactionId")]
        public string TransactionId { get; }
    }

    public class StatusRequest : TransactionIdRequest
    {
        public StatusRequest(string secureString, string transactionId) : base(secureString, transactionId) { }
    }

    public class ResultRequest : TransactionIdRequest
    {
        public ResultRequest(string secureString, string transactionId) : base(secureString, transactionId) { }
    }

    public class CancelRequest : TransactionIdRequest
    {
        public CancelRequest(string secureString, string transactionId) : base(secureString, transactionId) { }
    }

    /// <summary>
    /// Tells the terminal whether the cashier accepted the transaction (e.g. the signature).
    /// </summary>
    public class ConfirmRequest : TransactionIdRequest
    {
        /// <summary>
        /// The flag comes first and the two base values after it; the JSON carries isConfirmed
        /// alongside secureString and transactionId.
        /// </summary>
        public ConfirmRequest(bool isConfirmed, string secureString, string transactionId) : base(secureString, transactionId)
        {
            IsConfirmed = isConfirmed;
        }

        [JsonProperty("isConfirmed")]
        public bool IsConfirmed { get; }
    }

    /// <summary>
    /// Asks for the terminal's state; connect asks the service to connect to the terminal first.
    /// </summary>
    public class TerminalRequest : SecureRequest
    {
        public TerminalRequest(bool connect, string secureString) : base(secureString)
        {
            Connect = connect;
        }

        [JsonProperty("connect")]
        public bool Connect { get; }
    }

    public class PaymentRequestDetails
    {
        /// <summary>
        /// Amount is in minor units beside the numeric currency code, so 125.50 SEK is amount 12550
        /// with currency 752. RefundRequestDetails takes the same values but with transactionId
        /// first, so positional arguments cannot be copied between the two constructors.
        /// </summary>
        public PaymentRequestDetails(int amount, int currency, string invoiceNumber, string conto, string transactionId)
        {
            Amount = amount;
            Currency = currency;
            InvoiceNumber = invoiceNumber;
            Conto = conto;
            TransactionId = transactionId;
        }

        /// <summary>
        /// An int holds at most 2,147,483,647 minor units, that is 21,474,836.47 in the major unit,
        /// and the same int limit applies to every amount in these request bodies.
        /// </summary>
        [JsonProperty("amount")] public int Amount { get; }
        [JsonProperty("currency")] public int Currency { get; }
        [JsonProperty("invoiceNumber")] public string InvoiceNumber { get; }
        [JsonProperty("conto")] public string Conto { get; }
        [JsonProperty("transactionId")] public string TransactionId { get; }
    }

    public class PaymentRequest : SecureRequest
    {
        public PaymentRequest(PaymentRequestDetails payment, string secureString) : base(secureString)
        {
            Payment = payment;
        }

        [JsonProperty("payment")] public PaymentRequestDetails Payment { get; }
    }

    public class RefundRequestDetails
    {
        public RefundRequestDetails(string transactionId, int amount, int currency, string invoiceNumber, string conto)
        {
            TransactionId = transactionId;
            Amount = amount;
            Currency = currency;
            InvoiceNumber = invoiceNumber;
            Conto = conto;
        }

        [JsonProperty("transactionId")] public string TransactionId { get; }
        [JsonProperty("amount")] public int Amount { get; }
        [JsonProperty("currency")] public int Currency { get; }
        [JsonProperty("invoiceNumber")] public string InvoiceNumber { get; }
        [JsonProperty("conto")] public string Conto { get; }
    }

    public class RefundRequest : SecureRequest
    {
        public RefundRequest(RefundRequestDetails refund, string secureString) : base(secureString)
        {
            Refund = refund;
        }

        [JsonProperty("refund")] public RefundRequestDetails Refund { get; }
    }

    /// <summary>
    /// A refund tied to an earlier card transaction of a receipt by refundId.
    /// </summary>
    public class ReferralRefundRequestDetails
    {
        /// <summary>
        /// Unlike the payment and refund details it has no conto, and refundId is the value that
        /// links this refund to the earlier card transaction.
        /// </summary>
        public ReferralRefundRequestDetails(int amount, int currency, string invoiceNumber, string transactionId, string refundId)
        {
            Amount = amount;
            Currency = currency;
            InvoiceNumber = invoiceNumber;
            TransactionId = transactionId;
            RefundId = refundId;
        }

        [JsonProperty("amount")] public int Amount { get; }
        [JsonProperty("currency")] public int Currency { get; }
        [JsonProperty("invoiceNumber")] public string InvoiceNumber { get; }
        [JsonProperty("transactionId")] public string TransactionId { get; }
        [JsonProperty("refundId")] public string RefundId { get; }
    }

    public class ReferralRefundRequest : SecureRequest
    {
        public ReferralRefundRequest(ReferralRefundRequestDetails referralRefund, string secureString) : base(secureString)
        {
            ReferralRefund = referralRefund;
        }

        [JsonProperty("referralRefund")] public ReferralRefundRequestDetails ReferralRefund { get; }
    }

    /// <summary>
    /// Reverses the transaction originalTransactionId under the new id transactionId.
    /// </summary>
    public class ReversalRequestDetails
    {
        /// <summary>
        /// No amount or currency is sent: the body names only the new id, the id of the transaction
        /// to reverse and the invoice number.
        /// </summary>
        public ReversalRequestDetails(string transactionId, string originalTransactionId, string invoiceNumber)
        {
            TransactionId = transactionId;
            OriginalTransactionId = originalTransactionId;
            InvoiceNumber = invoiceNumber;
        }

        [JsonProperty("transactionId")] public string TransactionId { get; }
        [JsonProperty("originalTransactionId")] public string OriginalTransactionId { get; }
        [JsonProperty("invoiceNumber")] public string InvoiceNumber { get; }
    }

    public class ReversalRequest : SecureRequest
    {
        public ReversalRequest(ReversalRequestDetails reversal, string secureString) : base(secureString)
        {
            Reversal = reversal;
        }

        [JsonProperty("reversal")] public ReversalRequestDetails Reversal { get; }
    }

    /// <summary>
    /// End-of-day closing of the terminal's batch.
    /// </summary>
    public class ClosingRequestDetails
    {
        /// <summary>
        /// The closing body holds no amounts; the totals come back in the BatchTotals of the
        /// transaction result.
        /// </summary>
        public ClosingRequestDetails(string transactionId, string invoiceNumber)
        {
            TransactionId = transactionId;
            InvoiceNumber = invoiceNumber;
        }

        [JsonProperty("transactionId")] public string TransactionId { get; }
        [JsonProperty("invoiceNumber")] public string InvoiceNumber { get; }
    }

    public class ClosingRequest : SecureRequest
    {
        public ClosingRequest(ClosingRequestDetails closing, string secureString) : base(secureString)
        {
            Closing = closing;
        }

        /// <summary>
        /// Each starting request nests its details under its own key (payment, refund,
        /// referralRefund, reversal, closing), and that key is what tells these bodies apart in
        /// JSON.
        /// </summary>
        [JsonProperty("closing")] public ClosingRequestDetails Closing { get; }
    }
}
