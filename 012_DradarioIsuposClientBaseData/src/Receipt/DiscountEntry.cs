/*
 * Holds the data shapes for discounts on a receipt: the abstract DiscountEntry and its subclasses,
 * the older single-reference DiscountEntryV1, and small transfer records. Each concrete entry
 * supplies its EntryType and works out TotalDiscount from its own amounts, as ReceiptDiscountEntry
 * does against the receipt total. An entry deserialized from older data can carry only ArticleRef,
 * so ConvertFromOldData should run after loading to move it into ArticleRefs.
 */
using FenviFen.Order;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    [Serializable]
    public class DiscountInformation
    {
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Pairs one article of any type with the receipt id and transaction time it belongs to.
    /// </summary>
    [Serializable()]
    public class ArticleExportEntry<T>
    {
        public int ReceiptId { get; set; }
        public DateTime TransactionTime { get; set; }
        public T Article { get; set; }
    }

    [Serializable()]
    public abstract class DiscountEntry
    {
        public abstract DiscountEntryType EntryType { get; }

        public abstract decimal TotalDiscount { get; }

        /// <summary>
        /// An empty string marks an id that has not been assigned yet; the Id getter fills it in on
        /// first read.
        /// </summary>
        private string _id = "";
        /// <summary>
        /// Starts ArticleRefs as an empty list, but deserialization can still leave it null, which
        /// ConvertFromOldData repairs.
        /// </summary>
        protected DiscountEntry()
        {
            ArticleRefs = new List<string>();
        }

        public string Name { get; set; }

        public DiscountType DiscountType { get; set; }

        public decimal Value { get; set; }

        public string Note { get; set; }

        public List<string> ArticleRefs { get; set; }

        [Obsolete("Används för bakåtkompabilitet")]
        public string ArticleRef { get; set; }

        public bool Hidden { get; set; }

        public string RefereTo { get; set; }

        public bool AllowAutoRemove { get; set; }

        public string V3OrderOrigin { get; set; }
        public V3OrderOriginTypeEnum V3OrderOriginType { get; set; }
        public string V3OrderDiscountInfo { get; set; }

        /// <summary>
        /// The first read creates a new GUID string and keeps it, so later reads return the same
        /// value. Setting an empty string makes the next read create a new GUID, while setting null
        /// is returned as null.
        /// </summary>
        public string Id
        {
            get
            {

                if (_id == "")
                {
                    _id = System.Guid.NewGuid().ToString();
                }

                return _id;
            }

            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// A non-null ArticleRef is copied into ArticleRefs only when the list is null or empty; a
        /// list that already has entries is kept and ArticleRef is ignored. With no ArticleRef, a
        /// null list becomes an empty one.
        /// </summary>
        public void ConvertFromOldData()
        {
            if (ArticleRef != null)
            {
                if (ArticleRefs == null || (ArticleRefs?.Count) == 0)
                {
                    ArticleRefs = new List<string> {ArticleRef};
                }
            }
            else
            {
                if (ArticleRefs == null)
                {
                    ArticleRefs = new List<string>();
                }
            }
        }
    }

    [Serializable()]
    [Obsolete("Skall bara användas för bakåtkompabilitet vid deserialisering",false)]
    public abstract class DiscountEntryV1
    {
        public abstract DiscountEntryType EntryType { get; }

        public abstract decimal TotalDiscount { get; }

        private string _id = "";
        protected DiscountEntryV1()
        {
        }

        public string Name { get; set; }

        public DiscountType DiscountType { get; set; }

        public decimal Value { get; set; }

        public string Note { get; set; }

        public string ArticleRef { get; set; }

        public bool Hidden { get; set; }

        public string RefereTo { get; set; }

        public bool AllowAutoRemove { get; set; }

        public string V3OrderOrigin { get; set; }
        public V3OrderOriginTypeEnum V3OrderOriginType { get; set; }
        public string V3OrderDiscountInfo { get; set; }

        public string Id
        {
            get
            {

                if (_id == "")
                {
                    _id = System.Guid.NewGuid().ToString();
                }

                return _id;
            }

            set
            {
                _id = value;
            }
        }

    }

    [Serializable()]
    public class ArticleRefInfo
    {
        public string Ref { get; set; }

        public decimal Amount { get; set; }
    }

    [Serializable()]
    public class ReceiptDiscountEntry : DiscountEntry
    {
        public override DiscountEntryType EntryType => Receipt.DiscountEntryType.Receipt;

        public decimal ReceiptTotalAmount { get; set; }

        /// <summary>
        /// Any DiscountType other than Amount or Percent gives a discount of 0.
        /// </summary>
        public override decimal TotalDiscount
        {
            get
            {
                decimal result = new decimal(0);

                switch (DiscountType)
                {
                    case DiscountType.Amount:

                        // An amount discount is capped at the receipt total: with a total of 50
                        // and a Value of 80, the discount is 50.
                        if (ReceiptTotalAmount >= Value)
                        {
                            result = Value;
                        }
                        else
                        {
                            result = ReceiptTotalAmount;
                        }

                        break;
                    case DiscountType.Percent:
                        // Percent discounts are not capped, and Math.Round uses its default
                        // round-half-to-even rule: a total of 10.10 at 5 percent is 0.505, which
                        // gives 0.50.
                        result = Math.Round(ReceiptTotalAmount * (Value / 100), 2);
                        break;
                }

                return result;
            }

        }
    }

}
