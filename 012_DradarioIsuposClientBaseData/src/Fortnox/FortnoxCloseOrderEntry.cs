/*
 * Bundles an order with the payments made when closing it. The constructor creates the order, its
 * article list and the payment list, so none of them start null.
 */
using FenviFen.Fortnox;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Fortnox
{
    public class FortnoxCloseOrderEntry
    {
        public FortnoxOrderEntry Order { get; set; }
        public List<FortnoxPayment> Payments { get; set; }
        public FortnoxCloseOrderEntry()
        {
            Payments = new List<FortnoxPayment>();
            Order = new FortnoxOrderEntry();
            Order.Articles = new List<FortnoxOrderArticleEntry>();
        }
    }
}
