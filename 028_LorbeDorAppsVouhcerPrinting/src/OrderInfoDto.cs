/*
 * Serializable summary of an order, covering its type, status, customer, dates, references, totals
 * and payment fields. It has no behaviour of its own.
 */
using System;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    [Serializable]
    public class OrderInfoDto
    {
        public string ColorTag { get; set; }
        public int OrderNumber { get; set; }
        /// <summary>
        /// Typed as System.Guid here, while OrderDto carries its Guid as a string.
        /// </summary>
        public Guid Guid { get; set; }
        public string Type { get; set; }
        public string Status { get; set; }
        public string MemberNo { get; set; }
        public string CustomerName { get; set; }
        public DateTime IncomingDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ReadyDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string OrderReference { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string PaymentOption { get; set; }
        public string PaymentReference { get; set; }
        public string PaymentOrigin { get; set; }
        /// <summary>
        /// A nullable int here, unlike OrderDto's string PaymentStatus and Order's nullable
        /// PaymentStatus enum, so conversions between them must handle null.
        /// </summary>
        public int? PaymentStatus { get; set; }
    }
}
