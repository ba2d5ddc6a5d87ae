using Dradario.Isupos.Client.Base.Data.WebAPI;
using log4net;
using Newtonsoft.Json;
using System;

namespace Dradario.Isupos.Client.Base.Data.Order.v2
{
    public class OrderRow
    {
        [JsonProperty("orderRowId")]
        public String OrderRowId { get; set; }

        [JsonProperty("orderId")]
        public String OrderId { get; set; }

        [JsonProperty("articleId")]
        public String ArticleId { get; set; }

        [JsonProperty("memberArticleId")]
        public String MemberArticleId { get; set; }

        [JsonProperty("articleNumber")]
        public String ArticleNumber { get; set; }

        [JsonProperty("articleName")]
        public String ArticleName { get; set; }

        [JsonProperty("quantity")]
        public int Quantity { get; set; }

        //Styckpriset
        [JsonProperty("unitAmountInclVatInclDiscount")]
        public decimal UnitAmountInclVatInclDiscount { get; set; }

        [JsonProperty("unitAmountInclVatExclDiscount")]
        public decimal UnitAmountInclVatExclDiscount { get; set; }

        [JsonProperty("vatId")]
        public int VatId { get; set; }

        [JsonProperty("vatRate")]
        public decimal VatRate { get; set; }

        [JsonProperty("totalDiscountAmount")]
        public decimal TotalDiscountAmount { get; set; }

        //Belopp att betala med kontant
        [JsonProperty("totalCashAmountInclVatInclDiscount")]
        public decimal TotalCashAmountInclVatInclDiscount { get; set; }

        //Belopp som ska faktureras incl moms
        [JsonProperty("totalInvoicedAmountInclVatInclDiscount")]
        public decimal TotalInvoicedAmountInclVatInclDiscount { get; set; }

        [JsonProperty("receiptNote")]
        public String ReceiptNote { get; set; }

        [JsonProperty("createdUtc")]
        public DateTime CreatedUtc { get; set; }

        [JsonProperty("modifiedUtc")]
        public DateTime? ModifiedUtc { get; set; }

        //Belopp som ska faktureras incl moms
        [JsonProperty("invoiceDiscountAmountInclVat")]
        public decimal InvoiceDiscountAmountInclVat { get; set; }

        //Belopp som ska betalas kontant incl moms
        [JsonProperty("cashDiscountAmountInclVat")]
        public decimal CashDiscountAmountInclVat { get; set; }

        /// <summary>
        /// A row counts as cash only when it has an article number and the order is not
        /// invoice-only: no parent, a positive cash total, or both order totals zero. The row
        /// itself needs a positive cash amount, or a zero cash amount with a zero discounted unit
        /// price but a positive undiscounted one, as in a 100% discount.
        /// </summary>
        [JsonIgnore]
        public Boolean IsCashArticles => (Parent == null || Parent.TotalCashAmountInclVat > 0 || Parent.TotalCashAmountInclVat == 0 && Parent.TotalInvoiceAmountInclVat == 0) && ! String.IsNullOrWhiteSpace(ArticleNumber) && (TotalCashAmountInclVatInclDiscount > 0 || TotalCashAmountInclVatInclDiscount == 0 && UnitAmountInclVatInclDiscount == 0 && UnitAmountInclVatExclDiscount > 0);

        [JsonIgnore]
        public Boolean IsInvoiceArticles
        {
            get
            {
                // With no parent or a positive order cash total, any row with an article number is
                // invoiced too, so a row can be both cash and invoice. Without an article number,
                // the fallback reads Parent, and is false if Parent is null.
                if (Parent == null || Parent.TotalCashAmountInclVat > 0)
                    return !String.IsNullOrWhiteSpace(ArticleNumber) || (TotalCashAmountInclVatInclDiscount == 0 && TotalInvoicedAmountInclVatInclDiscount == 0 && Parent?.TotalCashAmountInclVat == 0);
                // Here the order has no positive cash total, so every row is invoiced unless both
                // order totals are zero.
                return !(Parent.TotalCashAmountInclVat == 0 && Parent.TotalInvoiceAmountInclVat == 0);
            }
        }

        /// <summary>
        /// Set by OrderData.Data so the cash and invoice checks can see the order totals. It is not
        /// serialized, so rows built any other way keep it null.
        /// </summary>
        [JsonIgnore]
        public Order Parent { get; set; }
    }

    public class Feature
    {
        [JsonProperty("zeroPricedArticles")]
        public Boolean ShowZeroPricedArticles { get; set; }

        [JsonProperty("closeWithoutPrice")]
        public Boolean CanCloseOrderWithoutPricedArticles { get; set; }

        [JsonProperty("automaticPrepayment")]
        public Boolean UseAutomaticPrepayment { get; set; }

        [JsonProperty("prepayOrder")]
        public Boolean CanPrepayOrder { get; set; }

        [JsonProperty("showTextRows")]
        public Boolean ShowTextOnlyRows { get; set; }
    }

    public class OrderData
    {
        [JsonProperty("features")]
        public Feature Feature { get; set; }

        private Order _data;

        [JsonProperty("data")]
        public Order Data
        {
            get => _data;
            set
            {
                _data = value;
                // Back-links every row to its order after deserialization or assignment. A null
                // Rows list is skipped.
                _data?.Rows?.ForEach(e => e.Parent = _data);
            }
        }
    }
}
