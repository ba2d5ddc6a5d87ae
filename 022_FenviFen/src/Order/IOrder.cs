using System;
using System.Collections.Generic;

namespace FenviFen.Order
{
    /// <summary>
    /// An order with its article rows (service and Apps orders). The head mirrors IOrderInfo, but
    /// Status may be unset on a full order.
    /// </summary>
    public interface IOrder<T> where T : IOrderArticle
    {
        int OrderNumber { get; set; }
        OrderType Type { get; set; }
        OrderStatus? Status { get; set; }
        string MemberNo { get; set; }
        string CustomerName { get; set; }
        DateTime IncomingDate { get; set; }
        DateTime DeliveryDate { get; set; }
        string OurReference { get; set; }
        string YourReference { get; set; }
        decimal TotalInclVat { get; set; }
        decimal TotalVat { get; set; }
        List<T> Articles { get; set; }
    }
}
