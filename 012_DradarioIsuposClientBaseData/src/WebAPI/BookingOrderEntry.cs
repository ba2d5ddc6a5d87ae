/*
 * Holds one booking order and derives display values from its fields. StateString and
 * PaymentStatusString turn nullable enums into labels through Manager.Tr. TotalPrice sums the row
 * totals and applies the order-level percent discount, and TotalDiscount reads that discount back
 * as a difference. Id, Guid and origin type are inherited from V3OrderEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FenviFen.OrderPayment;
using FenviFen.BookingOrder;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class BookingOrderEntry : V3OrderEntry
    {
        public string BookableResoureName { get; set; }

        public string ReferenceTag { get; set; }

        public virtual string ExternalReference { get; set; }

        public Customer Customer { get; set; }

        public int? OrderNumber { get; set; }

        public DateTime? CreatedTime { get; }

        public DateTime? UpdatedTime { get; }

        public DateTime? ReadyDate { get; set; }

        public DateTime? CancellationLatestTime { get; set; }

        public DateTime? ConfirmationExpireTime { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? StopTime { get; set; }

        public string CustomerNote { get; set; }

        public string OurReference { get; set; }

        public string YourReference { get; set; }

        public string Note { get; set; }

        public decimal? OrderDiscountPercent { get; set; }

        /// <summary>
        /// StringEnumConverter makes JSON carry the enum member name rather than its number, for
        /// reading and writing.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BookingOrderState? State { get; set; }

        public List<BookingOrderRowEntry> Rows { get; set; }

        public Address BillingAddress { get; set; }

        public Address ShippingAddress { get; set; }

        public string PaymentReference { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentOption? PaymentOption { get; set; }

        public string PaymentOrigin { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentStatus? PaymentStatus { get; set; }

        /// <summary>
        /// Five states have their own translated label. Any other value falls back to the enum
        /// member name, and a null State yields an empty string, because Nullable.ToString returns
        /// empty when there is no value.
        /// </summary>
        public string StateString
        {
            get
            {
                if (State.HasValue)
                {
                    switch (State.Value)
                    {
                        case BookingOrderState.CANCELLED: return Manager.Tr("Avbokad");
                        case BookingOrderState.COMPLETED: return Manager.Tr("Klar");
                        case BookingOrderState.CONFIRMED: return Manager.Tr("Bekräftad");
                        case BookingOrderState.NEW: return Manager.Tr("Ny");
                        case BookingOrderState.PENDING_CONFIRMATION: return Manager.Tr("Väntar bekräftelse");
                    }
                }
                return State.ToString();
            }
        }

        /// <summary>
        /// Only completed and undone have labels of their own. PAYMENT_PARTIALLY breaks out of the
        /// switch, so it, null and any unlisted value all get the unknown-status label.
        /// </summary>
        public string PaymentStatusString
        {
            get
            {
                if (PaymentStatus.HasValue)
                {
                    switch (PaymentStatus.Value)
                    {
                        case global::FenviFen.OrderPayment.PaymentStatus.PAYMENT_PARTIALLY: break;
                        case global::FenviFen.OrderPayment.PaymentStatus.PAYMENT_COMPLETED: return Manager.Tr("Betald");
                        case global::FenviFen.OrderPayment.PaymentStatus.PAYMENT_UNDONE: return Manager.Tr("Obetald");
                    }
                }
                return Manager.Tr("Betalstatus okänd");
            }
        }

        public string CustomerName
        {
            get
            {
                return Customer?.Name;
            }
        }

        public string CustomerEmail
        {
            get
            {
                return Customer?.Email;
            }
        }

        public string OrderDiscountPercentString
        {
            get
            {
                // The 0.## format keeps at most two decimals and drops trailing zeros, so 12.50
                // gives 12.5% and 10 gives 10%. A null percent formats as a bare %.
                return string.Format("{0:0.##}%", OrderDiscountPercent);
            }
        }

        public decimal TotalPrice
        {
            get
            {
                // Sum skips null row totals and gives 0 for an empty list. Only a null Rows list
                // makes value null, and the next line turns that into 0.
                decimal? value = Rows?.Sum(e => e.TotalAmountInclVatInclDiscount);
                decimal totalPrice = value ?? 0;
                if (OrderDiscountPercent != null)
                {
                    // The discount is rounded to two decimals with the default banker's rounding
                    // before it is subtracted. For example, 123.45 at 10% gives 12.345, which
                    // rounds to 12.34, so TotalPrice is 111.11.
                    var discountAmunt = Math.Round(totalPrice * (OrderDiscountPercent.Value / 100), 2);
                    totalPrice -= discountAmunt;
                }
                return totalPrice;
            }
        }

        public decimal TotalDiscount
        {
            get
            {
                var value = Rows?.Sum(e => e.TotalAmountInclVatInclDiscount);

                // This is only the rounded order-level discount: in the example above, 123.45
                // minus 111.11 gives 12.34. Discounts already inside the row totals are not
                // counted, and with no percent set the result is 0.
                return (value ?? 0) - TotalPrice;
            }
        }

        public override string ToString()
        {
            // Produces the order number followed by the Guid in parentheses. A null OrderNumber
            // leaves an empty slot before the parenthesis.
            return string.Format("{0} ({1})", OrderNumber, Guid);
        }
    }
}
