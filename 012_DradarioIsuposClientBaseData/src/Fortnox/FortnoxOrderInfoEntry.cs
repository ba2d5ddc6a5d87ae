/*
 * A summary of one order, holding the header fields without rows, fees or references, as held by
 * the order list page.
 */
using FenviFen.Fortnox;

namespace Dradario.Isupos.Client.Base.Data.Fortnox
{
    public class FortnoxOrderInfoEntry : IFortnoxOrderInfo
    {
        public int OrderNumber { get; set; }
        public bool Canceled { get; set; }
        public string CustomerNumber { get; set; }
        public string CustomerName { get; set; }
        public string OrderDate { get; set; }
        public string DeliveryDate { get; set; }
        public decimal TotalInclVat { get; set; }
    }
}
