/*
 * Serializable invoice row. Its total is price times quantity rounded to two decimals, and the
 * text properties format prices as currency in the current culture.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt.ThirdPartyInvoices
{
    [Serializable]
    public class ThirdPartyInvoiceArticleEntry
    {
        public string ArticleNumber { get; set; }
        public string ArticleText { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }

        public bool IsTextRow { get; set; }

        /// <summary>
        /// Midpoints round to even, so 3 × 19.995 = 59.985 becomes 59.98. Text rows still count if
        /// UnitPrice is not zero.
        /// </summary>
        public decimal TotalPrice => Math.Round(UnitPrice * Quantity, 2);

        public string UnitPriceText => string.Format("{0:C}", UnitPrice);

        public string TotalPriceText => string.Format("{0:C}", TotalPrice);
    }
}
