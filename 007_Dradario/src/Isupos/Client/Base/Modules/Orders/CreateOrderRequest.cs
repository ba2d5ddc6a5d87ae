/*
 * Order creation payload with a show identifier, its category names and the total sum including
 * VAT.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.Orders
{
    public class CreateOrderRequest
    {
        public string showId { get; set;}
        public List<string> showCategories { get; set;}
        public decimal totalSumIncVat { get; set;}
    }
}
