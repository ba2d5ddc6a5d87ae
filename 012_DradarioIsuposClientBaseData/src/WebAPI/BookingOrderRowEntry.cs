/*
 * One booking row with article, quantity, VAT and amount fields, plus one derived unit price
 * without VAT.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class BookingOrderRowEntry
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
                // Dividing by 1 written with 28 decimal places strips trailing zeros without
                // changing the value, so 2.500 is stored as 2.5. Assigning null is ignored and
                // keeps the previous quantity.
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
                // Backs VAT out of the unit price, for example 125 at 25% gives 125 / 1.25 = 100.
                // A null price counts as 0, and a null rate returns the price unchanged.
                var unitAmountExcVatExclDiscount = (UnitAmountInclVatExclDiscount ?? 0) / (1 + ((VatRate ?? 0) / 100));
                return Math.Round(unitAmountExcVatExclDiscount, 2);
            }
        }
    }
}
