/*
 * Models a full service order: it extends V3OrderEntry and implements IServiceOrder over
 * ServiceOrderArticleEntry rows, adding service notes, customer address, dates, totals and payment
 * fields. Read-only properties build display text through Translation.Manager.Tr for the order
 * type, the status and the payment status. TotalPrice and TotalDiscount are computed from the
 * Articles list and the percentage Discount, not from the stored Total fields. When serialized
 * with Json.NET, the payment enums are written by name.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.WebAPI;
using FenviFen.ServiceOrder;
using FenviFen.OrderPayment;
using FenviFen.Order;
using Newtonsoft.Json;

namespace Dradario.Isupos.Client.Base.Data.ServiceOrder
{
    public class ServiceOrderEntry : V3OrderEntry, IServiceOrder<ServiceOrderArticleEntry>
    {
        /// <summary>
        /// Unique ServiceOrder ID
        /// </summary>
        public int Id { get; set; }
        public string ServiceNote { get; set; }
        public string IssueDescription { get; set; }
        public string ServiceObject { get; set; }
        public string ServiceObjectRef { get; set; }
        public int OriginalServiceId { get; set; }
        public string ColorTag { get; set; }

        public int OrderNumber { get; set; }
        public FenviFen.Order.OrderType Type { get; set; }
        /// <summary>
        /// Nullable, unlike ServiceOrderInfoEntry.Status; a null value makes StatusTranslated
        /// return an empty string.
        /// </summary>
        public FenviFen.Order.OrderStatus? Status { get; set; }
        public string MemberNo { get; set; }
        public string CustomerName { get; set; }
        public string DeliveryTerm { get; set; }
        public System.DateTime IncomingDate { get; set; }
        public System.DateTime StartDate { get; set; }
        public System.DateTime ReadyDate { get; set; }
        public System.DateTime ExpireDate { get; set; }
        public System.DateTime DeliveryDate { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }
        public string InternNote { get; set; }
        public string AddressName { get; set; }
        public string AddressAddress1 { get; set; }
        public string AddressAddress2 { get; set; }
        public string AddressPostCode { get; set; }
        public string AddressCity { get; set; }
        public string AddressCountry { get; set; }
        public string AddressEmail { get; set; }
        public string AddressTelephone1 { get; set; }
        public string AddressTelephone2 { get; set; }
        public string AddressMobile { get; set; }
        public string AddressFax { get; set; }

        /// <summary>
        /// TotalPrice treats this as a percentage, so 15 means 15 percent off the summed RowSum;
        /// zero or a negative value means no discount is applied.
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// These totals are stored as given; TotalPrice and TotalDiscount do not read them.
        /// </summary>
        public decimal TotalExclVat {get;set;}
        public decimal TotalNet { get; set; }
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Rounding { get; set; }
        public string PerformedBy { get; set; }

        public System.DateTime BookingStartTime { get; set; }
        public System.DateTime BookingEndTime { get; set; }

        /// <summary>
        /// May be null; TotalPrice and TotalDiscount then take the article sum as 0.
        /// </summary>
        public List<ServiceOrderArticleEntry> Articles { get; set; }
        public bool TakeawayEnabled { get; set; }
        public bool ServiceReparEnabled { get; set; }
        public string YourOrderNumber { get; set; }

        public string TypeTranslated
        {
            get
            {
                string str = "";
                // Only Express gets its own key; every other OrderType, WorkOrder included, maps
                // to the "Normal" key. ServiceOrderInfoEntry, by contrast, shows WorkOrder
                // separately.
                if (this.Type == OrderType.Express)
                {
                    str = Translation.Manager.Tr("Express");

                }
                else
                {
                    str = Translation.Manager.Tr("Normal");
                }
                return str;
            }
        }

        public string StatusTranslated
        {
            get
            {
                string str = "";
                OrderStatus? status = this.Status;
                // No status yields "", and so does any value the switch does not list, since str
                // keeps its initial empty value.
                if (status.HasValue)
                {
                    switch (status.GetValueOrDefault())
                    {
                        case OrderStatus.New:
                            str = Translation.Manager.Tr("Ny");
                            break;
                        case OrderStatus.Saved:
                            str = Translation.Manager.Tr("Sparad");
                            break;
                        case OrderStatus.Started:
                            str = Translation.Manager.Tr("Påbörjad");
                            break;
                        case OrderStatus.WaitingOnAnswer:
                            str = Translation.Manager.Tr("Väntar svar");
                            break;
                        case OrderStatus.ReadyForDelivery:
                            str = Translation.Manager.Tr("Klar för leverans");
                            break;
                        case OrderStatus.Closed:
                            str = Translation.Manager.Tr("Stängd");
                            break;
                        case OrderStatus.Dormant:
                            str = Translation.Manager.Tr("Vilande");
                            break;
                        case OrderStatus.Scrapped:
                            str = Translation.Manager.Tr("Makulerad");
                            break;
                    }
                }

                return str;
            }
        }


        public string PaymentReference { get; set; }


        /// <summary>
        /// StringEnumConverter makes Json.NET write and read this enum by member name instead of by
        /// number; null stays null.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PaymentOption? PaymentOption { get; set; }


        public string PaymentOrigin { get; set; }


        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public PaymentStatus? PaymentStatus { get; set; }


        // Returns a string representation of the PaymentStatus property
        public string PaymentStatusString
        {
            get
            {
                PaymentStatus? ps = this.PaymentStatus;
                // Undefined breaks out to the same fallback as a null status or any unlisted
                // value, so all three return the unknown-status key; only Unpaid and Paid get
                // their own keys.
                if (ps.HasValue)
                {
                    switch (ps.GetValueOrDefault())
                    {

                        case FenviFen.OrderPayment.PaymentStatus.Undefined:
                            {
                                break;
                            }
                        case FenviFen.OrderPayment.PaymentStatus.Unpaid:
                            {
                                return Translation.Manager.Tr("Obetald");
                            }
                        case FenviFen.OrderPayment.PaymentStatus.Paid:
                            {
                                return Translation.Manager.Tr("Betald");
                            }
                    }
                }
                return Translation.Manager.Tr("Betalstatus okänd");
            }
        }


        public decimal TotalPrice
        {
            get
            {
                // A null Articles list gives 0 through ?. and ??; an empty list also sums to 0.
                decimal val = this.Articles?.Sum(e => e.RowSum) ?? decimal.Zero;
                if (this.Discount > decimal.Zero)
                {
                    // Example: RowSums of 120.00 and 80.50 give 200.50. A Discount of 15 gives
                    // 30.075, which Math.Round rounds to the even digit at the midpoint, 30.08, so
                    // TotalPrice is 170.42.
                    decimal discountAmount = Math.Round((this.Discount / 100) * val, 2);
                    val -= discountAmount;
                }
                return val;
            }
        }

        /// <summary>
        /// Sums Articles again and subtracts TotalPrice, so the result equals the rounded discount
        /// amount (30.08 in the example above) and is 0 when Discount is not positive.
        /// </summary>
        public decimal TotalDiscount => (this.Articles?.Sum(e => e.RowSum) ?? decimal.Zero) - this.TotalPrice;

        public DateTime ModifiedDate { get; set; }
    }
}
