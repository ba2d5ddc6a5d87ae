/*
 * Represents one order row and derives display strings and VAT-inclusive and VAT-exclusive totals
 * from TotalPrice, Vat, VatIncluded and the discount. A blank ArticleNumber marks a row with no
 * article; for such a row the quantity and price strings are empty, and TotalPriceIncVat and
 * TotalPriceExVat are zero. Prices flow from TotalPrice through those two totals into the discount
 * and the final discounted total.
 */
using FenviFen.Discount;
using FenviFen.Fortnox;

namespace Dradario.Isupos.Client.Base.Data.Fortnox
{
    public class FortnoxOrderArticleEntry : IFortnoxOrderArticle
    {
        public bool VatIncluded { get; set; }
        public string ArticleNumber { get; set; }
        public string ArticleName { get; set; }
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public decimal DeliveredQuantity { get; set; }
        public decimal Vat { get; set; }
        public decimal TotalPrice { get; set; }
        public decimal Discount { get; set; }
        public DiscountType DiscountType { get; set; }
        public string Unit { get; set; }
        public bool AddedInCashRegister { get; set; }
        public decimal AdminFee { get; set; }
        public decimal Freight { get; set; }

        public string QuantityString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ArticleNumber)) { return ""; }
                // Shows up to four decimals without trailing zeros, so 2.50 gives "2.5" and 3
                // gives "3".
                return Quantity.ToString("0.####");
            }
        }

        public string TotalPriceString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ArticleNumber)) { return ""; }
                // Formats the discounted VAT-inclusive total as currency in the current culture.
                return TotalPriceIncVatIncDiscount.ToString("C");
            }
        }

        public decimal TotalPriceIncVat
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ArticleNumber)) { return decimal.Zero; }
                if (VatIncluded) { return TotalPrice; }
                // Adds VAT to a net total, so 100 with Vat 25 gives 125.
                return TotalPrice * (decimal.One + (Vat / 100m));
            }
        }

        public decimal TotalPriceExVat
        {
            get
            {
                if (string.IsNullOrWhiteSpace(ArticleNumber)) { return decimal.Zero; }
                // Removes VAT from a gross total, so 125 with Vat 25 gives 100.
                if (VatIncluded) { return TotalPrice / (decimal.One + (Vat / 100m)); }
                return TotalPrice;
            }
        }

        public string Description { get; set; }

        public bool IsTextRow { get; set; }

        /// <summary>
        /// A percent discount is taken from the ex-VAT total, while a value discount is taken as
        /// given. VAT is added, except to a value discount when VatIncluded is set. Example: net 100, Vat 25, 10 percent
        /// gives 10, then 12.5.
        /// </summary>
        public decimal TotalDiscountIncVat
        {
            get
            {
                decimal discount = 0.0m;
                switch (DiscountType)
                {
                    case DiscountType.Percent:
                        {
                            // Uses the ex-VAT total so the percent applies to the net amount
                            // whether or not prices include VAT.
                            discount = TotalPriceExVat * (Discount / 100.0m);
                            break;
                        }
                    case DiscountType.Value:
                        {
                            discount = Discount;
                            break;
                        }
                    // Any other discount type gives no discount.
                    default:
                        {
                            return 0.00m;
                        }
                }

                if (discount == decimal.Zero) { return decimal.Zero; }
                // A value discount entered on VAT-inclusive prices is already gross.
                if (VatIncluded && DiscountType == DiscountType.Value) { return discount; }
                return discount * (decimal.One + (Vat / 100.0m));
            }
        }

        /// <summary>
        /// For example, 125 gross less a 12.5 discount gives 112.5.
        /// </summary>
        public decimal TotalPriceIncVatIncDiscount => TotalPriceIncVat - TotalDiscountIncVat;
    }
}
