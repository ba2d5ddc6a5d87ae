/*
 * Serializable record of a part with article number and name, quantity, VAT rate, VAT-inclusive
 * price, member group name and a string article reference.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    [Serializable]
    public class ReceiptSetPartEntry
    {
        public string ArticleGuidReference { get; set; }
        public string ArticleNumber { get; set; }
        public string ArticleName { get; set; }
        public decimal Quantity { get; set; }
        public decimal VatRate { get; set; }
        public decimal PriceIncVat { get; set; }
        public string MemberGroupName { get; set; }
    }
}
