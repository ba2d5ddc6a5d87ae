/*
 * Maps an order's JSON shape to typed properties through explicit camelCase JsonProperty names.
 * The order holds customer fields, a nested InvoiceCustomer, a Signature, a list of OrderRow and a
 * collection of PrepayInformation. OrderStatus and OrderType arrive as plain integers.
 * HasCashArticles is worked out from the rows and the cash total and is left out of JSON.
 * FromV1Order has no JsonProperty, so with default settings it is written under its C# name.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Data.Order.v2
{
    public class Order
    {
        [JsonProperty("customerFirstName")]
        public string CustomerFirstName { get; set; }

        [JsonProperty("customerLastName")]
        public string CustomerLastName { get; set; }

        [JsonProperty("customerNumber")]
        public string CustomerNumber { get; set; }

        [JsonProperty("invoiceCustomer")]
        public InvoiceCustomer InvoiceCustomer { get; set; }

        [JsonProperty("customerFullName")]
        public string CustomerFullName { get; set; }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("memberId")]
        public int MemberId { get; set; }

        [JsonProperty("number")]
        public int Number { get; set; }

        /// <summary>
        /// A raw integer; no enum mapping happens in this file. The same holds for OrderType below.
        /// </summary>
        [JsonProperty("orderStatus")]
        public int OrderStatus { get; set; }

        [JsonProperty("orderType")]
        public int OrderType { get; set; }

        [JsonProperty("memberPersonId")]
        public string MemberPersonId { get; set; }

        [JsonProperty("memberCompanyId")]
        public string MemberCompanyId { get; set; }

        [JsonProperty("memberCompanyName")]
        public string MemberCompanyName { get; set; }

        [JsonProperty("note")]
        public string Note { get; set; }

        [JsonProperty("totalAmountInclVat")]
        public decimal TotalAmountInclVat { get; set; }

        [JsonProperty("totalInvoiceAmountInclVat")]
        public decimal TotalInvoiceAmountInclVat { get; set; }

        [JsonProperty("totalCashAmountInclVat")]
        public decimal TotalCashAmountInclVat { get; set; }

        [JsonProperty("requisitionNumber")]
        public string RequisitionNumber { get; set; }

        [JsonProperty("signature")]
        public Signature Signature { get; set; }

        /// <summary>
        /// Can be null when the JSON has no rows; HasCashArticles checks for that first.
        /// </summary>
        [JsonProperty("rows")]
        public List<OrderRow> Rows { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }

        /// <summary>
        /// Nullable, so a missing or null JSON value stays null instead of becoming
        /// DateTime.MinValue, and the same applies to DeletedUtc.
        /// </summary>
        [JsonProperty("modifiedUtc")]
        public DateTime? ModifiedUtc { get; set; }

        [JsonProperty("deletedUtc")]
        public DateTime? DeletedUtc { get; set; }

        [JsonProperty("customerSsn")]
        public string CustomerSsn { get; set; }
        [JsonProperty("customerEmail")]
        public string CustomerEmail { get; set; }
        [JsonProperty("customerMobilePhone")]
        public string CustomerMobilePhone { get; set; }

        [JsonProperty("prepayInfo")]
        public ICollection<PrepayInformation> PrepayInformation { get; set; }

        /// <summary>
        /// Has no JsonProperty attribute, so its JSON name is the property name itself unless the
        /// serializer settings say otherwise.
        /// </summary>
        public bool FromV1Order { get; set; }
        /// <summary>
        /// Returns false for a null or empty row list even when the cash total is negative.
        /// Otherwise a negative TotalCashAmountInclVat alone gives true, for example -50.00.
        /// Failing that, it gives true when any row has IsCashArticles set. A positive cash total
        /// with no flagged rows gives false.
        /// </summary>
        [JsonIgnore]
        public bool HasCashArticles
        {
            get
            {
                if (Rows == null || Rows.Count == 0)
                    return false;

                if (TotalCashAmountInclVat < 0.00M)
                    return true;

                return Rows.Count(e => e.IsCashArticles) > 0;
            }
        }
    }

    /// <summary>
    /// Nested object read from the order's "invoiceCustomer" field.
    /// </summary>
    public class InvoiceCustomer
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("invoiceAddress1")]
        public string InvoiceAddress1 { get; set; }

        [JsonProperty("invoiceAddress2")]
        public string InvoiceAddress2 { get; set; }

        [JsonProperty("postalCode")]
        public string PostalCode { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("isPrivatePerson")]
        public bool IsPrivatePerson { get; set; }

        [JsonProperty("customerNumber")]
        public string CustomerNumber { get; set; }

        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }

        [JsonProperty("telephone")]
        public string Telephone { get; set; }

        [JsonProperty("countryCode")]
        public string CountryCode { get; set; }

        [JsonProperty("contactPersonName")]
        public string ContactPersonName { get; set; }
    }

    /// <summary>
    /// Nested object read from the order's "signature" field; ModifiedUtc may be null.
    /// </summary>
    public class Signature
    {
        [JsonProperty("signatureId")]
        public string SignatureId { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }

        [JsonProperty("modifiedUtc")]
        public DateTime? ModifiedUtc { get; set; }
    }

    /// <summary>
    /// One entry of the order's "prepayInfo" collection.
    /// </summary>
    public class PrepayInformation
    {
        [JsonProperty("number")]
        public string Number { get; set; }

        [JsonProperty("salesReceiptNumber")]
        public string SalesReceiptNumber { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }
    }
}
