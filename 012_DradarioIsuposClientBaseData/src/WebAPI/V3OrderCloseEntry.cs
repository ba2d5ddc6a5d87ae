/*
 * Order number plus payment origin, reference, option and status, and an order status. Every field
 * is nullable, so each can be left unset independently.
 */
using FenviFen.Order;
using FenviFen.OrderPayment;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class V3OrderCloseEntry
    {
        public int? OrderNumber { get; set; }

        public string PaymentOrigin { get; set; }

        public string PaymentReference { get; set; }

        public PaymentOption? PaymentOption { get; set; }

        public PaymentStatus? PaymentStatus { get; set; }

        public OrderStatus? OrderStatus { get; set; }
    }
}
