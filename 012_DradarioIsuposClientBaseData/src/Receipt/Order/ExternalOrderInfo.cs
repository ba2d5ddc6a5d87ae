/*
 * Serializable holder of an external order's number, id and type.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.Order
{
    [Serializable]
    public class ExternalOrderInfo
    {
        public string OrderNumber { get; set; }
        public string OrderId { get; set; }
        public ExternalOrderType OrderType { get; set; }
    }
}
