/*
 * One ticket order row with article, quantity, VAT and amount fields, a derived unit price without
 * VAT, and the tickets issued for the row.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FenviFen.TicketOrder;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class TicketOrderRowEntry
    {
        private decimal? _quantity;

        public string ArticleNumber { get; set; }

        public string ArticleName { get; set; }

        public decimal? Quantity
        {
            get
            {
                return _quantity;
            }
            set
            {
                // Division by a 28-decimal-place 1 normalizes the scale, so 3.00 is kept as 3. A
                // null assignment is skipped, leaving the earlier quantity in place.
                if(value != null)
                    _quantity = value / 1.0000000000000000000000000000M;
            }
        }

        public decimal? UnitAmountInclVatInclDiscount { get; set; }

        public decimal? UnitAmountInclVatExclDiscount { get; set; }

        public decimal? VatRate { get; set; }

        public decimal? TotalDiscountAmount { get; set; }

        public decimal? TotalAmountInclVatInclDiscount { get; set; }

        public string ReceiptNote { get; set; }

        public decimal UnitAmountExclVatExclDiscount
        {
            get
            {
                // Removes VAT from the unit price, for example 112 at 12% gives 112 / 1.12 = 100.
                // A null price is treated as 0 and a null rate as no VAT, and the result is
                // rounded to two decimals.
                var unitAmountExcVatExclDiscount = (UnitAmountInclVatExclDiscount ?? 0) / (1 + ((VatRate ?? 0) / 100));
                return Math.Round(unitAmountExcVatExclDiscount, 2);
            }
        }

        /// <summary>
        /// Not initialized here, so the list is null until assigned.
        /// </summary>
        public List<TicketEntry> Tickets { get; set; }
    }
}
