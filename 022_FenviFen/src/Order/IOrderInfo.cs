/*
 * Describes an order header: its number, type, status, customer, the dates of each stage from
 * incoming to delivery, references and VAT totals, all settable.
 */
using System;

namespace FenviFen.Order {
    public interface IOrderInfo {
        string ColorTag { get; set; }
        int OrderNumber { get; set; }
        OrderType Type { get; set; }
        OrderStatus Status { get; set; }
        string MemberNo { get; set; }
        string CustomerName { get; set; }
        /// <summary>
        /// These dates are DateTime values, unlike the text dates of the Fortnox order interfaces.
        /// </summary>
        DateTime IncomingDate { get; set; }
        DateTime StartDate { get; set; }
        DateTime ReadyDate { get; set; }
        DateTime ExpireDate { get; set; }
        DateTime DeliveryDate { get; set; }
        string OurReference { get; set; }
        string YourReference { get; set; }
        decimal TotalInclVat { get; set; }
        decimal TotalVat { get; set; }
    }
}
