/*
 * Holds an order summary and filters order lists against ApplicationSettings. GetFilteredOrders
 * keeps an order only when both its status and its type are among the configured ones. When
 * ManageOnlyPaidOrders is set, the order's payment status must also be Paid. Because Where is
 * deferred, the settings are read while the result is enumerated.
 */
using FenviFen;
using FenviFen.Order;
using FenviFen.OrderPayment;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    public class Order
    {
        public int OrderNumber { get; set; }
        public OrderType OrderType { get; set; }
        public OrderStatus OrderStatus { get; set; }
        public string CustomerName { get; set; }
        public DateTime IncomingDate { get; set; }
        public bool Printed { get; set; }
        public DateTime? PrintedDate { get; set; }
        public string MemberNumber { get; set; }
        public decimal TotalIncVat { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool Notified { get; set; }
        public PaymentStatus? PaymentStatus { get; set; }
    }

    public static class OrderEnumerableExtensionsa
    {
        public static IEnumerable<Order> GetFilteredOrders(this IEnumerable<Order> orders)
        {
            return orders.Where(Filter);
        }

        private static bool Filter(Order e)
        {
            if (ApplicationSettings.Instance.OrderStatuses.Contains(e.OrderStatus) && ApplicationSettings.Instance.OrderTypes.Contains(e.OrderType))
            {
                // A null PaymentStatus is unequal to Paid, so orders without a payment status are
                // dropped in this mode.
                if (ApplicationSettings.Instance.ManageOnlyPaidOrders)
                    return e.PaymentStatus == PaymentStatus.Paid;

                return true;
            }

            return false;
        }
    }
}
