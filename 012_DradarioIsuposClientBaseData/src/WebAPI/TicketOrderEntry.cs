/*
 * Holds one ticket order and derives display values from its fields. Nullable state and payment
 * enums are mapped to labels through Manager.Tr, and they travel in JSON as names. TotalPrice adds
 * up the row totals and then takes off a rounded order-level percent discount. TotalDiscount
 * reports that deduction as the row sum minus TotalPrice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FenviFen.OrderPayment;
using FenviFen.TicketOrder;
using Dradario.Bribera.Translation;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class TicketOrderEntry : V3OrderEntry
    {
        public string ReferenceTag { get; set; }

        public string ExternalReference { get; set; }

        public Customer Customer { get; set; }

        public int? OrderNumber { get; set; }

        public DateTime? IncomingDate { get; set; }

        public DateTime? CreatedTime { get; }

        public DateTime? UpdatedTime { get; }

        public DateTime? ReadyDate { get; set; }

        public DateTime? DeliveryTime { get; set; }

        public DateTime? ExpireTime { get; set; }

        public string OurReference { get; set; }

        public string YourReference { get; set; }

        public string Note { get; set; }

        public decimal? OrderDiscountPercent { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public TicketOrderState? State { get; set; }

        public List<TicketOrderRowEntry> Rows { get; set; }

        public Address BillingAddress { get; set; }

        public Address ShippingAddress { get; set; }

        public string PaymentReference { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentOption? PaymentOption { get; set; }

        public string PaymentOrigin { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentStatus? PaymentStatus { get; set; }

        /// <summary>
        /// Six states map to translated labels. Unlisted values fall back to the enum name, and a
        /// null State gives an empty string from Nullable.ToString.
        /// </summary>
        public string StateString
        {
            get
            {
                if (State.HasValue)
                {
                    switch (State.Value)
                    {
                        case TicketOrderState.CANCELLED: return Manager.Tr("Avbokad");
                        case TicketOrderState.COMPLETED: return Manager.Tr("Klar");
                        case TicketOrderState.EXPIRED: return Manager.Tr("Utgången");
                        case TicketOrderState.NEW: return Manager.Tr("Ny");
                        case TicketOrderState.READY_FOR_PICKUP: return Manager.Tr("Klar för utlämning");
                        case TicketOrderState.STARTED: return Manager.Tr("Påbörjad");
                    }
                }
                return State.ToString();
            }
        }

        /// <summary>
        /// PAYMENT_PARTIALLY has no label of its own: it breaks out of the switch and shares the
        /// unknown-status text with null and unlisted values.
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
                // At most two decimals are shown and trailing zeros are dropped, so 7.25 gives
                // 7.25% and 15.00 gives 15%. A null percent leaves just %.
                return string.Format("{0:0.##}%", OrderDiscountPercent);
            }
        }

        public decimal TotalPrice
        {
            get
            {
                // Null row totals are skipped and an empty list sums to 0. A null Rows list gives
                // null, which becomes 0 on the next line.
                decimal? value = Rows?.Sum(e => e.TotalAmountInclVatInclDiscount);
                decimal totalPrice = value ?? 0;
                if (OrderDiscountPercent != null)
                {
                    // The deduction is rounded to cents with banker's rounding. For example, 80.25
                    // at 10% is 8.025, which rounds to 8.02, leaving a TotalPrice of 72.23.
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

                // The unrounded row sum minus the discounted TotalPrice, which is 8.02 in the
                // example above. With no percent set the result is 0, and discounts inside the row
                // totals are not included.
                return (value ?? 0) - TotalPrice;
            }
        }

        public override string ToString()
        {
            // Produces OrderNumber followed by Guid in parentheses. A null number leaves only the
            // parenthesized Guid after a leading space.
            return string.Format("{0} ({1})", OrderNumber, Guid);
        }
    }
}
