/*
 * Data holders for receipt content: payment records, discount entries, card receipt fields and
 * helpers for the last added article. The discount types derive from DiscountEntry, and each
 * overrides EntryType and TotalDiscount, so callers can total discounts without knowing the
 * concrete kind. ArticleDiscountEntry computes its total from price, quantity and earlier
 * discounts. The set entry sums the discounts of its referenced articles, and the campaign entry
 * returns its Value as is. PreviewReceiptEntry is a ReceiptEntry whose constructor starts its base
 * members as empty strings, empty collections and fresh identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.SQLTools;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    /// <summary>
    /// Plain serializable record with no logic; its strings stay null and PaidTime stays
    /// DateTime.MinValue until assigned.
    /// </summary>
    [Serializable]
    public class SoldatixBnplPaymentEntry
    {
        public string BookedPaymentId { get; set; }
        public decimal Amount { get; set; }
        public string AggregatedOrderId { get; set; }
        public string OrderReference { get; set; }
        public string CurrencyCode { get; set; }
        public DateTime PaidTime { get; set; }
        public TransactionType TransType { get; set; }
        public string ReceiptId { get; set; }

        

    }


    [Serializable]
    public class ResursBankPaymentInfo
    {
        /// <summary>
        /// Payment reference number
        /// </summary>
        public Guid PaymentId { get; set; }

        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// DatePaid is nullable, unlike PaidTime above, so it can stay null when no payment time is
    /// set.
    /// </summary>
    [Serializable]
    public class VippsPaymentEntry
    {
        public string OrderId { get; set; }
        public string CashierTag { get; set; }
        public string PaymentReference { get; set; }
        public decimal Amount { get; set; }
        public String Currency { get; set; }
        public String Message { get; set; }
        public DateTime? DatePaid { get; set; }
        public TransactionType TransType { get; set; }
    }

    /// <summary>
    /// Discount on a single article line; DiscountType and Value come from the DiscountEntry base,
    /// and TotalDiscount turns them into a money amount using OrginalAmount, Quantity and
    /// CumulativeDiscount.
    /// </summary>
    [Serializable]
    public class ArticleDiscountEntry : DiscountEntry
    {
        public string ArticleNumber { get; set; }
        public decimal OrginalAmount { get; set; }

        /// <summary>
        /// Subtracted from the base before the discount is applied; whenever Quantity is nonzero
        /// and the amount is not zero, it is divided by Quantity first.
        /// </summary>
        public decimal CumulativeDiscount { get; set; }

        public bool NonAccumulativeArticle { get; set; }
        public bool InsuranceDiscount { get; set; }
        public decimal Quantity { get; set; }

        public override DiscountEntryType EntryType
        {
            get { return DiscountEntryType.Article; }
        }
        public override decimal TotalDiscount
        {
            get
            {
                switch (DiscountType)
                {
                    case DiscountType.Percent:
                        // With Quantity 0, OrginalAmount is the whole base: OrginalAmount 200,
                        // CumulativeDiscount 20 and Value 10 give (200 - 20) * 0.10 = 18.00. This
                        // branch has no clamp at zero.
                        if (Quantity == 0)
                        {
                            return Math.Round((OrginalAmount - CumulativeDiscount) * (Value / 100), 2);
                        }
                        else
                        {
                            // With a quantity, the base is OrginalAmount * Quantity less
                            // CumulativeDiscount / Quantity. OrginalAmount 50, Quantity 2,
                            // CumulativeDiscount 0 and Value 10 give 100 * 0.10 = 10.00; a
                            // negative result is raised to 0.
                            var d = Math.Round((((OrginalAmount * Quantity) - (CumulativeDiscount / Quantity)) * (Value / 100)), 2);
                            if (d < 0)
                                d = 0;
                            return d;
                        }


                    // An amount discount never exceeds the line base d1: if d1 is at least Value,
                    // Value rounded to two places is returned, otherwise d1 itself, unrounded.
                    case DiscountType.Amount:

                        decimal d1 = 0;
                        if (Quantity == 0)
                        {
                            d1 = OrginalAmount;
                        }
                        else if (CumulativeDiscount == 0)
                        {
                            // Example: OrginalAmount 50 and Quantity 2 with no earlier discount
                            // give d1 = 100; Value 30 returns 30.00 and Value 150 returns 100.
                            d1 = OrginalAmount * Quantity;
                        }
                        else
                        {
                            d1 = (OrginalAmount * Quantity) - (CumulativeDiscount / Quantity);
                        }
                        if (d1 >= Value)
                            return Math.Round(Value, 2);

                        return d1;
                }
                // Any other DiscountType yields no discount.
                return 0;
            }
        }
    }

    /// <summary>
    /// Discount spread over several referenced articles; the total is the sum of their per-article
    /// Discount values.
    /// </summary>
    [Serializable]
    public class ArticleSetDiscountEntry : DiscountEntry
    {
        override public DiscountEntryType EntryType
        {
            get { return DiscountEntryType.ArticleSet; }
        }

        private List<ArticleSetDiscountReferenceEntry> _refArts;
        /// <summary>
        /// Creates the list lazily, so the getter never returns null, even after null is assigned
        /// through the setter.
        /// </summary>
        public List<ArticleSetDiscountReferenceEntry> ReferencedArticles
        {
            get
            {
                if (_refArts == null)
                    _refArts = new List<ArticleSetDiscountReferenceEntry>();
                return _refArts;
            }
            set { _refArts = value; }
        }

        public override decimal TotalDiscount
        {
            get
            {
                // An empty reference list gives 0.
                return ReferencedArticles.Sum(e => e.Discount);
            }
        }
        public string ArticleNumber { get; set; }
        public decimal PriceIncVat { get; set; }
    }

    [Serializable]
    public class ArticleSetDiscountReferenceEntry
    {
        public string articleNumber { get; set; }
        public string ReferenceId { get; set; }
        /// <summary>
        /// That much is discounted from reference article.
        /// </summary>
        public decimal Discount { get; set; }
    }

    /// <summary>
    /// Its TotalDiscount is Value itself, with no rounding and no dependence on RefsInfo.
    /// </summary>
    [Serializable]
    public class CampaignDiscountEntry : DiscountEntry
    {
        public CampaignDiscountEntry()
        {
            // Starts empty so items can be appended at once; the public setter can still replace
            // the list with null.
            RefsInfo = new List<ArticleRefInfo>();
        }

        override public DiscountEntryType EntryType
        {
            get { return DiscountEntryType.Campaign; }
        }

        public List<ArticleRefInfo> RefsInfo { get; set; }

        public override decimal TotalDiscount
        {
            get { return Value; }

        }

    }

    /// <summary>
    /// One named field of card receipt data, numbered by FieldNum.
    /// </summary>
    [Serializable]
    public class CardReceiptDataEntry
    {
        public int FieldNum { get; set; }
        public string Name { get; set; }
        public string Data { get; set; }

    }

    /// <summary>
    /// Not marked Serializable, unlike the entries above, so binary serialization cannot include
    /// it.
    /// </summary>
    public class LastArticleInfo
    {
        public ReceiptArticleEntry LastEntry { get; set; }
        public string ArticleName { get; set; }
        public string ArticleNumber { get; set; }
        public decimal Quantity { get; set; }
        public decimal UnitPrice { get; set; }
    }

    public class PostAddProcessingFlag
    {
        public bool NeedProcessing { get; set; }
        public decimal QuantityChange { get; set; }
    }

    /// <summary>
    /// Receipt used for preview; the constructor assigns the members it sets to non-null starting
    /// values.
    /// </summary>
    public class PreviewReceiptEntry : ReceiptEntry
    {
        public PreviewReceiptEntry(string username)
            : base(username)
        {
            _articles = new List<ReceiptArticleEntry>();
            _createdTime = DateTime.Now;
            _createdByUsername = username;
            _totalVat = new SortedDictionary<decimal, decimal>();
            _receiptFooter = "";
            _customerName = "";
            _customerNumber = "";
            this.Payments = new List<ReceiptPayment>();
            this.CentalEntryId = 0;
            // ReceiptGuid gets the same new GUID string as CentralArticleGuid.
            CentralArticleGuid = Guid.NewGuid().ToString();
            ReceiptGuid = CentralArticleGuid;
            PauseNote = "";
            _discounts = new List<DiscountEntry>(); 
            CentralOrderOurReference = "";
            CentralServicePerformedBy = "";
            this.SetParts = new List<ReceiptSetPartEntry>();
            // Uses a fixed timestamp instead of DateTime.Now, which _createdTime gets above.
            _transactionCompletedTime = new DateTime(2000, 1, 1, 12, 13, 14);
        }
    }

}
