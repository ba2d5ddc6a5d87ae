/*
 * Reads an order in a JSON shape that has a single prepay object, and converts it to the Order
 * type. ServeItV1OrderData mirrors OrderData for that shape. ToOrderData builds an OrderData,
 * whose Data setter then links each row back to the new Order. The conversion copies fields one by
 * one, marks the result FromV1Order, and turns the single prepay object into a list of zero or one
 * entries.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Order.v2
{
    public class ServeItV1Order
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

        /// <summary>
        /// After conversion, these two totals are copied to Order and read through each row's
        /// Parent by IsCashArticles and IsInvoiceArticles.
        /// </summary>
        [JsonProperty("totalCashAmountInclVat")]
        public decimal TotalCashAmountInclVat { get; set; }

        [JsonProperty("requisitionNumber")]
        public string RequisitionNumber { get; set; }

        [JsonProperty("signature")]
        public Signature Signature { get; set; }

        /// <summary>
        /// Rows come out of deserialization with Parent unset. Parent is assigned only when the
        /// converted Order passes through the OrderData.Data setter.
        /// </summary>
        [JsonProperty("rows")]
        public List<OrderRow> Rows { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }

        [JsonProperty("modifiedUtc")]
        public DateTime? ModifiedUtc { get; set; }

        [JsonProperty("deletedUtc")]
        public DateTime? DeletedUtc { get; set; }

        //Prepayment info
        [JsonProperty("prepayInfo")]
        public PrepayInformation PrepayInformation { get; set; }

        /// <summary>
        /// v1 must not be null, since its members are read directly. Rows, InvoiceCustomer and
        /// Signature are assigned by reference, so the Order shares the same row list and nested
        /// instances with v1.
        /// </summary>
        public static Order ToOrder(ServeItV1Order v1) {
            Order order = new Order() {
                TotalAmountInclVat = v1.TotalAmountInclVat,
                TotalCashAmountInclVat = v1.TotalCashAmountInclVat,
                TotalInvoiceAmountInclVat = v1.TotalInvoiceAmountInclVat,
                CreatedUtc = v1.CreatedUtc,
                CustomerFirstName = v1.CustomerFirstName,
                CustomerFullName = v1.CustomerFullName,
                CustomerLastName = v1.CustomerLastName,
                CustomerNumber = v1.CustomerNumber,
                DeletedUtc = v1.DeletedUtc,
                InvoiceCustomer = v1.InvoiceCustomer,
                MemberCompanyId = v1.MemberCompanyId,
                MemberCompanyName = v1.MemberCompanyName,
                MemberId = v1.MemberId,
                MemberPersonId = v1.MemberPersonId,
                ModifiedUtc = v1.ModifiedUtc,
                Note = v1.Note,
                Number = v1.Number,
                OrderId = v1.OrderId,
                OrderStatus = v1.OrderStatus,
                OrderType = v1.OrderType,
                RequisitionNumber = v1.RequisitionNumber,
                Rows = v1.Rows,
                Signature = v1.Signature,
                FromV1Order = true,
                PrepayInformation = new List<PrepayInformation>()
            };
            // A null prepay object leaves an empty list rather than a list holding null; one
            // prepay object gives a list with Count 1.
            if (v1.PrepayInformation != null) {
                order.PrepayInformation.Add(v1.PrepayInformation);
            }
            return order;
        }

    }

    public class ServeItV1OrderData
    {
        [JsonProperty("features")]
        public Feature Feature { get; set; }

        [JsonProperty("data")]
        public ServeItV1Order Data { get; set; }

        /// <summary>
        /// Assigning through the Data setter runs the Parent back-link, so each row ends up
        /// pointing at the converted Order. A null v1, or a null v1.Data passed into ToOrder,
        /// throws NullReferenceException.
        /// </summary>
        public static OrderData ToOrderData(ServeItV1OrderData v1) {
            return new OrderData() {
                Feature = v1.Feature,
                Data = ServeItV1Order.ToOrder(v1.Data)
            };
        }
    }
}
