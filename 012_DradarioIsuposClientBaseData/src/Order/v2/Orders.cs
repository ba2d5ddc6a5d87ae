/*
 * JSON models for a paged order-list response and its error details, mapped by Newtonsoft.Json
 * through JsonProperty names. Orders wraps one page of OrderInfo summaries with paging counters, a
 * success flag, an HTTP status code and an error list. Each Error nests Links, Meta and Source
 * objects. OrdersPagingInfo holds just a page number and page size.
 */
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Order.v2
{
    public class Orders
    {

        /// <summary>
        /// Every paging value comes straight from the JSON; none is computed or cross-checked here,
        /// so PageCount is not derived from TotalCount and PageSize.
        /// </summary>
        [JsonProperty("count")]
        public int Count { get; set; }

        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        [JsonProperty("totalCount")]
        public int TotalCount { get; set; }

        [JsonProperty("page")]
        public int Page { get; set; }

        [JsonProperty("pageCount")]
        public int PageCount { get; set; }

        /// <summary>
        /// Stays null, not empty, when the JSON omits "data" or sends null, since no constructor
        /// sets a default; the same holds for Errors.
        /// </summary>
        [JsonProperty("data")]
        public List<OrderInfo> Data { get; set; }

        [JsonProperty("errors")]
        public List<Error> Errors { get; set; }

        /// <summary>
        /// Success, HttpStatusCode and Errors are read independently, and nothing here keeps them
        /// consistent with each other.
        /// </summary>
        [JsonProperty("success")]
        public bool Success { get; set; }

        [JsonProperty("httpStatusCode")]
        public int HttpStatusCode { get; set; }

    }

    public class OrderInfo
    {
        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        /// <summary>
        /// Two wire names differ from the property names: "number" maps to OrderNumber, and
        /// "customerFullName" below maps to CustomerName.
        /// </summary>
        [JsonProperty("number")]
        public int OrderNumber { get; set; }

        [JsonProperty("signature")]
        public OrdersSignature Signature {get;set; }

        [JsonProperty("memberPersonId")]
        public string MemberPersonId { get; set; }

        [JsonProperty("customerFirstName")]
        public string CustomerFirstName { get; set; }

        [JsonProperty("customerLastName")]
        public string CustomerLastName { get; set; }

        [JsonProperty("customerNumber")]
        public string CustomerNumber { get; set; }

        [JsonProperty("customerFullName")]
        public string CustomerName { get; set; }

        [JsonProperty("memberCompanyId")]
        public string MemberCompanyId { get; set; }

        [JsonProperty("companyNumber")]
        public string CompanyNumber { get; set; }

        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// OrderType and OrderStatus arrive as raw ints; no enum mapping or range check is applied
        /// here.
        /// </summary>
        [JsonProperty("orderType")]
        public int OrderType { get; set; }

        [JsonProperty("orderStatus")]
        public int OrderStatus { get; set; }

        [JsonProperty("totalAmountInclVat")]
        public decimal TotalAmountInclVat { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }
    }

    public class OrdersSignature
    {
        [JsonProperty("signatureId")]
        public string SignatureId { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// CreatedUtc is non-nullable, so a missing value reads as DateTime.MinValue, while
        /// ModifiedUtc stays null when absent.
        /// </summary>
        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }

        [JsonProperty("modifiedUtc")]
        public DateTime? ModifiedUtc { get; set; }
    }

    public class Error
    {

        [JsonProperty("links")]
        public Links Links { get; set; }

        [JsonProperty("meta")]
        public Meta Meta { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        [JsonProperty("source")]
        public Source Source { get; set; }

    }
    /// <summary>
    /// Only the fixed keys additionalProp1 to additionalProp3 are mapped; other keys in these JSON
    /// objects are ignored under Newtonsoft's default settings. Meta below follows the same rule.
    /// </summary>
    public class Links
    {
        [JsonProperty("additionalProp1")]
        public string AdditionalProp1 { get; set; }

        [JsonProperty("additionalProp2")]
        public string AdditionalProp2 { get; set; }

        [JsonProperty("additionalProp3")]
        public string AdditionalProp3 { get; set; }
    }

    public class Meta
    {
        [JsonProperty("additionalProp1")]
        public Dictionary<string, string> AdditionalProp1 { get; set; }

        [JsonProperty("additionalProp2")]
        public Dictionary<string, string> AdditionalProp2 { get; set; }

        [JsonProperty("additionalProp3")]
        public Dictionary<string, string> AdditionalProp3 { get; set; }
    }

    public class Source
    {
        [JsonProperty("pointer")]
        public string Pointer { get; set; }

        [JsonProperty("parameter")]
        public string Parameter { get; set; }
    }

    /// <summary>
    /// Carries only page and page size, without the totals that Orders returns.
    /// </summary>
    public class OrdersPagingInfo
    {
        [JsonProperty("pageSize")]
        public int PageSize { get; set; }

        [JsonProperty("page")]
        public int Page { get; set; }
    }

}
