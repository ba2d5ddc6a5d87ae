/*
 * One page of order summaries with the current page number and the total page count.
 */
using FenviFen.Fortnox;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Fortnox
{
    public class FortnoxOrderListEntry : IFortnoxOrderList<FortnoxOrderInfoEntry>
    {
        public List<FortnoxOrderInfoEntry> Orders { get; set; }
        public int CurrentPage { get; set; }
        public int TotalPages { get; set; }
    }
}
