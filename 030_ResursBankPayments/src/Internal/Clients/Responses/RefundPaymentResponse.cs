/*
 * Deserialization shape for a refund result: success follows the Success flag, and Payment nests
 * the order with its amounts, customer, action log and lines, plus metadata and task status. Many
 * fields are typed object, so they accept any JSON value without a fixed schema, and none of these
 * classes has logic.
 */
using Newtonsoft.Json;
using System;

namespace ResursBankPayments.Internal.Clients.Responses
{
    internal class RefundPaymentResponse : Response
    {
        public RefundPaymentResponsePayment Payment { get; set; }
        public bool Success { get; set; }
        /// <summary>
        /// Untyped, so each entry is whatever the deserializer produced for that JSON value.
        /// </summary>
        public object[] ExtraInformation { get; set; }
        public int ErrorCode { get; set; }
        internal override bool IsSuccess => Success;
    }

    internal class RefundPaymentResponsePayment
    {
        public object RejectedReason { get; set; }
        public string Id { get; set; }
        public DateTime Created { get; set; }
        public string CountryCode { get; set; }
        public RefundPaymentResponseOrder Order { get; set; }
        public object Application { get; set; }
        public string PaymentMethodName { get; set; }
        /// <summary>
        /// This is the Metadata type of this namespace, not the request-side MetaData; it holds the
        /// creator and untyped external references.
        /// </summary>
        public Metadata Metadata { get; set; }
        public string Status { get; set; }
        public Taskstatus TaskStatus { get; set; }
    }

    internal class RefundPaymentResponseOrder
    {
        public string OrderReference { get; set; }
        /// <summary>
        /// Amounts are float here, while the request-side OrderLine uses decimal.
        /// </summary>
        public float TotalOrderAmount { get; set; }
        public float CanceledAmount { get; set; }
        public float AuthorizedAmount { get; set; }
        public float CapturedAmount { get; set; }
        public float RefundedAmount { get; set; }
        public Customer Customer { get; set; }
        public object[] PossibleActions { get; set; }
        /// <summary>
        /// Each logged action records its type, creator, time, transaction ID and order lines.
        /// </summary>
        public Actionlog[] ActionLog { get; set; }
    }

    internal class Customer
    {
        public string CustomerType { get; set; }
        public object Email { get; set; }
        public string GovernmentId { get; set; }
        public string MobilePhone { get; set; }
        public object Phone { get; set; }
        public Deliveryaddress DeliveryAddress { get; set; }
    }

    /// <summary>
    /// A separate type from the Deliveryaddress in the Requests namespace; this one has PostCode
    /// rather than PostalCode, and its AddressRow2 and PostCode are untyped.
    /// </summary>
    internal class Deliveryaddress
    {
        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string AddressRow1 { get; set; }
        public object AddressRow2 { get; set; }
        public string PostalArea { get; set; }
        public object PostCode { get; set; }
        public string CountryCode { get; set; }
    }

    internal class Actionlog
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public DateTime Created { get; set; }
        public string Creator { get; set; }
        public Orderline[] OrderLines { get; set; }
        public string TransactionId { get; set; }
    }

    internal class Orderline
    {
        /// <summary>
        /// LineType is an int here, whereas the request-side OrderLine sends it as a string.
        /// </summary>
        public int LineType { get; set; }
        public float Quantity { get; set; }
        public string QuantityUnit { get; set; }
        public float VatRate { get; set; }
        public float TotalAmountIncludingVat { get; set; }
        public string Reference { get; set; }
        public string Description { get; set; }
        public float UnitAmountIncludingVat { get; set; }
        public float TotalVatAmount { get; set; }
    }

    internal class Metadata
    {
        public string Creator { get; set; }
        public object ExternalCustomerId { get; set; }
        public object ExternalInvoiceReference { get; set; }
    }

    /// <summary>
    /// Task state for the merchant, the customer and the co-applicant, plus a Completed flag.
    /// </summary>
    internal class Taskstatus
    {
        public Merchant Merchant { get; set; }
        /// <summary>
        /// Customer1 holds customer task fields and is a different type from the order's Customer.
        /// </summary>
        public Customer1 Customer { get; set; }
        public Coapplicant CoApplicant { get; set; }
        public bool Completed { get; set; }
    }

    internal class Merchant
    {
        public object MerchantUrl { get; set; }
    }

    internal class Customer1
    {
        public object CustomerUrl { get; set; }
        public bool HasActiveTask { get; set; }
        public object Description { get; set; }
    }

    internal class Coapplicant
    {
        public object CustomerUrl { get; set; }
        public bool HasActiveTask { get; set; }
        public object Description { get; set; }
    }
}
