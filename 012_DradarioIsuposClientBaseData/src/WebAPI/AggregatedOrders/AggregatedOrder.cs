/*
 * Holds an aggregated order as exchanged in JSON: header fields, article rows, text rows and a
 * private list of booked payments. Several string setters pass the value through Truncate with a
 * fixed limit before storing it. Reading AggregatedOrderArticles first gives each article whose
 * Order is null a reference back to this instance. The VAT totals are recomputed from those
 * articles on every read and are left out of the JSON. Booked payments are replaced as a whole
 * through SetBookedPayments, read back as an array copy, and compared with another set by
 * HasSameBookedPayments.
 */
using Dradario.Isupos.Client.Base.Data.Extensions;
using Dradario.Bribera.Translation;
using FenviFen;
using FenviFen.AggregatedOrders;
using FenviFen.Order;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders
{
    public class AggregatedOrder
    {
        /// <summary>
        /// Serialized and read under the JSON name "Id", while code uses the name Guid.
        /// </summary>
        [JsonProperty("Id")]
        public string Guid { get; set; }
        private string _LastUpdatedBy;

        public string LastUpdatedBy
        {
            get { return _LastUpdatedBy; }
            set
            {
                // The incoming value goes through Truncate(128) before it is stored; the other
                // string properties below follow the same pattern with their own limits.
                _LastUpdatedBy = value.Truncate(128);
            }
        }

        public string UpdateToken { get; set; }
        
        private string _LockedBy;
        public string LockedBy
        {
            get
            {
                return _LockedBy;
            }

            set
            {
                _LockedBy = value.Truncate(256);
            }
        }

        /// <summary>
        /// Written as the enum member name rather than its number, so renaming a member changes the
        /// JSON this class writes and accepts.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public AggregatedOrderState AggregatedOrderState { get; set; }


        private string _CustomerNumber;

        public string CustomerNumber
        {
            get
            {
                return _CustomerNumber;
            }

            set
            {
                _CustomerNumber = value.Truncate(256);
            }
        }
        
        private string _ContractCustomerNumber;

        public string ContractCustomerNumber
        {
            get
            {
                return _ContractCustomerNumber;
            }

            set
            {
                _ContractCustomerNumber = value.Truncate(256);
            }
        }
        
        public DateTime CreatedTime { get; set; }
        public DateTime LastUpdatedTime { get; set; }
        private string _Note;

        public string Note
        {
            get
            {
                return _Note;
            }

            set
            {
                _Note = value.Truncate(512);
            }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public DeliveryOption DeliveryOption { get; set; }

        /// <summary>
        /// Starts as an empty list, but the public setter can replace it with null; RebindRefs and
        /// the totals handle that case.
        /// </summary>
        private List<AggregatedOrderArticle> _articles = new List<AggregatedOrderArticle>();

        /// <summary>
        /// Private, so Newtonsoft does not serialize it by default; its contents change only
        /// through SetBookedPayments.
        /// </summary>
        private readonly List<BookedPaymentData> _bookedPayments = new List<BookedPaymentData>();

        /// <summary>
        /// The getter links articles to this order and then returns the list itself, not a copy, so
        /// callers that add articles change this order directly. The setter does no linking; that
        /// happens on the next read.
        /// </summary>
        public virtual List<AggregatedOrderArticle> AggregatedOrderArticles
        {
            get
            {
                RebindRefs();
                return _articles;
            }

            set
            {
                _articles = value;
            }
        }

        /// <summary>
        /// Has no initializer, so it is null until set.
        /// </summary>
        public virtual List<AggregatedOrderTextRow> AggregatedOrderTextRows { get; set; }

        private string _TableMarker;

        public string TableMarker
        {
            get
            {
                return _TableMarker;
            }

            set
            {
                _TableMarker = value.Truncate(50);
            }
        }

        public decimal? PercentDiscount { get; set; }

        /// <summary>
        /// Sum of each article's TotalInclVat, recomputed on every read; 0 when the article list is
        /// null or empty.
        /// </summary>
        [JsonIgnore]
        public decimal TotalInclVat => CalculateOrder();

        /// <summary>
        /// Derived rather than summed: TotalInclVat minus TotalVat. Example: articles of 125.00
        /// with 25.00 VAT and 50.00 with 10.00 VAT give 175.00 - 35.00 = 140.00.
        /// </summary>
        [JsonIgnore]
        public decimal TotalExclVat => CalculateOrderExclVat();

        [JsonIgnore]
        public decimal TotalVat => CalculateVat();

        /// <summary>
        /// Serialized list of ids kept apart from the private booked-payment list; nothing in this
        /// class keeps the two in step.
        /// </summary>
        public List<string> BookedPaymentIds { get; set; }

        public void SetBookedPayments(IEnumerable<BookedPaymentData> payments)
        {
            // Clear runs first, so a null argument makes AddRange throw after the old payments are
            // already gone.
            _bookedPayments.Clear();
            _bookedPayments.AddRange(payments);
        }

        public IEnumerable<BookedPaymentData> GetBookedPayments()
        {
            // ToArray hands out a snapshot, so callers cannot add to or remove from the internal
            // list through the result.
            return _bookedPayments.ToArray();
        }

        /// <summary>
        /// True only while the state is InProgress; LockedBy plays no part in it.
        /// </summary>
        [JsonIgnore]
        public bool IsLocked { get { return this.AggregatedOrderState == AggregatedOrderState.InProgress; } }

        private decimal CalculateOrderExclVat()
        {
            return TotalInclVat - TotalVat;
        }
        
        private decimal CalculateOrder()
        {
            // The null-conditional Sum with ?? 0.00M gives zero when the list is null, and Sum
            // over an empty list is already zero.
            return AggregatedOrderArticles?.Sum(a => a.TotalInclVat) ?? 0.00M;
        }
        
        private decimal CalculateVat()
        {
            return AggregatedOrderArticles?.Sum(a => a.VatAmount) ?? 0.00M;
        }

        /// <summary>
        /// Fills only missing back-references; an article whose Order already points elsewhere
        /// keeps it.
        /// </summary>
        private void RebindRefs()
        {
            if (_articles != null)
            {
                foreach (var article in _articles)
                {
                    if (article.Order == null)
                    {
                        article.Order = this;
                    }
                }
            }
        }

        public string ToString()
        {
            // Example: "Guid:a1 | UpdateToken:t1 | State:InProgress | LockedBy:[n/a] | " when
            // LockedBy is null; the text ends with a trailing separator.
            return $"Guid:{Guid} | UpdateToken:{UpdateToken} | State:{AggregatedOrderState} | LockedBy:{LockedBy ?? "[n/a]"} | ";
        }

        public string TableMarkerDisplay
        {
            get
            {
                // Whitespace-only markers count as absent and give an empty string. Otherwise the
                // text translated for the key "Bord" is followed by " #" and the marker, so marker
                // 12 gives "<translation> #12".
                if (!string.IsNullOrWhiteSpace(TableMarker))
                {
                    return $"{Manager.Tr("Bord")} #{TableMarker}";
                }

                return string.Empty;
            }
        }

        public bool HasSameBookedPayments(IEnumerable<BookedPaymentData> bookedPayments)
        {
            // A null argument is treated as an empty set, so it matches only when no payments are
            // booked here.
            var bpl = bookedPayments?.ToList() ?? new List<BookedPaymentData>();

            // Differing counts end the check early. With equal counts, every incoming payment must
            // find an entry here with the same Id.
            if (_bookedPayments.Count != bpl.Count)
            {
                return false;
            }

            foreach (var bookedPayment in bpl)
            {
                var thisBookedPayment = _bookedPayments.FirstOrDefault(i => i.Id == bookedPayment.Id);

                if (thisBookedPayment == null)
                {
                    return false;
                }

                // A matching Id is not enough: the found entry must also not differ from the
                // incoming one under !=.
                if (thisBookedPayment != bookedPayment)
                {
                    return false;
                }
            }

            return true;
        }

        public void SetBookedPaymentsChanged()
        {
            // Only sets the flag; nothing in this class clears it, and it is not serialized.
            BookedPaymentChanged = true;
        }

        [JsonIgnore]
        public bool BookedPaymentChanged { get; private set; }
    }

    /// <summary>
    /// Immutable record of a payment booked against the order: every value comes from the
    /// constructor and all setters are private.
    /// </summary>
    public class BookedPaymentData : ValueObject
    {
        /// <summary>
        /// None of these enums has explicit values, so their numbers follow declaration order and
        /// inserting a member shifts the ones after it.
        /// </summary>
        public enum PaymentTypes
        {
            NamedPayment,
            CashPayment,
            BankCardPayment,
            AppsCardPayment,
            AppsDebitCardPayment,
            Invoice,
            ExternalPayment,
            Change,
            Swish,
            ResursBank,
            SoldatixBNPL
        }

        public enum OrderReferenceTypes
        {
            NBPLInvoice,
            Vipps
        }

        public enum States
        {
            Pending,
            Cancelled,
            Done,
            Started,
            Expired
        }

        public BookedPaymentData(
            string id, 
            PaymentTypes paymentType, 
            string orderReference, 
            OrderReferenceTypes orderReferenceType, 
            States state, 
            decimal amount,
            string currencyCode,
            DateTime createdTime,
            DateTime modifiedTime)
        {
            Id = id;
            PaymentType = paymentType;
            OrderReference = orderReference;
            OrderReferenceType = orderReferenceType;
            State = state;
            Amount = amount;
            CurrencyCode = currencyCode;
            CreatedTime = createdTime;
            ModifiedTime = modifiedTime;
        }

        public string Id { get; private set; }
        public PaymentTypes PaymentType { get; private set; }
        public string OrderReference { get; private set; }
        public OrderReferenceTypes OrderReferenceType { get; private set; }
        public States State { get; private set; }
        public decimal Amount { get; private set; }
        public string CurrencyCode { get; private set; }
        public DateTime CreatedTime { get; private set; }
        public DateTime ModifiedTime { get; private set; }

        /// <summary>
        /// Yields every stored value except ModifiedTime, so two records that differ only in
        /// ModifiedTime produce the same components.
        /// </summary>
        protected override IEnumerable<object> GetEqualityComponents()
        {
            yield return Id;
            yield return PaymentType;
            yield return OrderReference;
            yield return OrderReferenceType;
            yield return State;
            yield return Amount;
            yield return CurrencyCode;
            yield return CreatedTime;
        }
    }
}
