/*
 * A pair of ex-VAT and inc-VAT prices for one price list, ordered by price list id.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Common
{
    [Serializable]
    public class PriceListEntry : IComparable<PriceListEntry>
    {
        public PriceListEntry()
        {
        }
        public string PriceListId { get; set; }
        public decimal PriceExVat { get; set; }
        public decimal PriceIncVat { get; set; }

        public override string ToString()
        {
            return String.Format("Id: [{0}], ExVat: [{1}], IncVat: [{2}]", PriceListId, PriceExVat, PriceIncVat);
        }

        /// <summary>
        /// Uses string.CompareTo, which is a culture-aware comparison; both this id and e with its
        /// id must be non-null.
        /// </summary>
        public int CompareTo(PriceListEntry e)
        {
            return this.PriceListId.CompareTo(e.PriceListId);
        }

  }
}
