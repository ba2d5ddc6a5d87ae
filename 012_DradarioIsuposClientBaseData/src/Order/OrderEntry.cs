/*
 * Models one order: stored header, address, payment and total fields, plus the list of
 * OrderArticleEntry rows, built on V3OrderEntry. The read-only properties work out their values on
 * each read. TypeTranslated, StatusTranslated, PaymentStatusString and PaymentOptionString map
 * enum values to source texts and pass them through Manager.Tr. TotalPrice sums the article RowSum
 * values and takes off a percentage discount, and TotalDiscount works backwards from that result.
 * The payment enums are written to JSON by name.
 */
using Dradario.Isupos.Client.Base.Data.WebAPI;
using Dradario.Bribera.Translation;
using FenviFen;
using FenviFen.Order;
using FenviFen.OrderPayment;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Data.Order
{
    public class OrderEntry : V3OrderEntry, IOrder<OrderArticleEntry>
    {
        public int Id { get; set; }
        public string ServiceNote { get; set; }
        public string IssueDescription { get; set; }
        public string ServiceObject { get; set; }
        public string ServiceObjectRef { get; set; }
        public int OriginalServiceId { get; set; }

        public string ColorTag { get; set; }
        public int OrderNumber { get; set; }
        public OrderType Type { get; set; }
        /// <summary>
        /// Nullable, so StatusTranslated has to handle null; a null status gives an empty string.
        /// </summary>
        public OrderStatus? Status { get; set; }
        public string MemberNo { get; set; }
        public string CustomerName { get; set; }
        public string DeliveryTerm { get; set; }
        public DateTime IncomingDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ReadyDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string OrderReference { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }
        public string YourOrderNumber { get; set; }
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
        /// Read by TotalPrice as a percentage of the summed row sums, and used only when it is
        /// greater than zero. Zero or negative values leave the price undiscounted.
        /// </summary>
        public decimal Discount { get; set; }
        /// <summary>
        /// These stored totals, like TotalNet, TotalInclVat, TotalVat and Rounding below, are not
        /// recalculated in this class. They can differ from TotalPrice, which comes only from
        /// Articles and Discount.
        /// </summary>
        public decimal TotalExclVat { get; set; }
        public decimal TotalNet { get; set; }
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Rounding { get; set; }
        /// <summary>
        /// May be null; TotalPrice and TotalDiscount treat a null list as a sum of 0.00.
        /// </summary>
        public List<OrderArticleEntry> Articles { get; set; }


        public bool TakeawayEnabled { get; set; }

        public bool ServiceReparEnabled { get; set; }

        /// <summary>
        /// Every type other than Express, including any value without a name, is shown as Normal.
        /// </summary>
        public string TypeTranslated
        {
            get
            {
                var ret = "";
                if (Type == OrderType.Express)
                {
                    ret = Manager.Tr("Express");

                }
                else
                {
                    ret = Manager.Tr("Normal");
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns an empty string when Status is null or has no case below. Completed and Offer
        /// map to different texts here than in OrderInfoEntry.
        /// </summary>
        public string StatusTranslated
        {
            get
            {
                var ret = "";

                switch (Status)
                {
                    case OrderStatus.Closed:
                        ret = Manager.Tr("Stängd");
                        break;
                    case OrderStatus.Completed:
                        ret = Manager.Tr("Levererad");
                        break;
                    case OrderStatus.Deleted:
                        ret = Manager.Tr("Makulerad");
                        break;
                    case OrderStatus.New:
                        ret = Manager.Tr("Ny");
                        break;
                    case OrderStatus.Offer:
                        ret = Manager.Tr("Sparad");
                        break;
                    case OrderStatus.ReadyForDelivery:
                        ret = Manager.Tr("Klar för leverans");
                        break;
                    case OrderStatus.StartedWaitingForAnswer:
                        ret = Manager.Tr("Väntar svar");
                        break;
                    case OrderStatus.StartedWork:
                        ret = Manager.Tr("Påbörjad");
                        break;
                    case OrderStatus.Timeout:
                        ret = Manager.Tr("Vilande");
                        break;
                }
                return ret;
            }
        }

        public string PaymentReference { get; set; }

        /// <summary>
        /// StringEnumConverter writes the enum member name instead of its number, and reads names
        /// back the same way.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentOption? PaymentOption { get; set; }
        public string PaymentOrigin { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentStatus? PaymentStatus { get; set; }

        /// <summary>
        /// NotApplicable, null and any unlisted value all give the same unknown-status text.
        /// </summary>
        public string PaymentStatusString
        {
            get
            {
                switch (PaymentStatus)
                {
                    case global::FenviFen.OrderPayment.PaymentStatus.NotApplicable:
                    default:
                        return Manager.Tr("Betalstatus okänd");
                    case global::FenviFen.OrderPayment.PaymentStatus.Unpaid:
                        return Manager.Tr("Obetald");
                    case global::FenviFen.OrderPayment.PaymentStatus.Paid:
                        return Manager.Tr("Betald");
                }
            }
        }

        /// <summary>
        /// NotSet has its own text, while null and any unlisted value fall to the default text.
        /// </summary>
        public string PaymentOptionString
        {
            get
            {
                switch (PaymentOption)
                {
                    case global::FenviFen.OrderPayment.PaymentOption.NotSet:
                        return Manager.Tr("Ej satt");
                    case global::FenviFen.OrderPayment.PaymentOption.Online:
                        return Manager.Tr("Web/Online");
                    case global::FenviFen.OrderPayment.PaymentOption.Invoice:
                        return Manager.Tr("Faktura");
                    case global::FenviFen.OrderPayment.PaymentOption.CheckOut:
                        return Manager.Tr("Kassa");
                    default:
                        return Manager.Tr("Okänt");
                }
            }
        }

        /// <summary>
        /// Example: rows of 100.00 and 50.00 with Discount 10 sum to 150.00, the discount is 15.00,
        /// and the result is 135.00.
        /// </summary>
        public decimal TotalPrice
        {
            get
            {
                decimal ret = Articles?.Sum(e => e.RowSum) ?? 0.00M;
                if(Discount > 0.00M)
                {
                    // Math.Round with no mode rounds midpoints to even. For a sum of 12.25 at 10
                    // percent, 1.225 becomes 1.22, so the price is 11.03.
                    var discountFromTotalSum = Math.Round( ret * (Discount / 100.00M) ,2);
                    ret = ret - discountFromTotalSum;
                }

                return ret;
            }
        }

        /// <summary>
        /// Equals the rounded discount amount taken off in TotalPrice, for example 150.00 - 135.00
        /// = 15.00. It is 0 when Discount is not positive or Articles is null.
        /// </summary>
        public decimal TotalDiscount
        {
            get
            {
                var noDiscount = Articles?.Sum(e => e.RowSum) ?? 0.00M;

                return (noDiscount - TotalPrice) ;
            }
        }

        public DateTime ModifiedDate { get; set; }
    }
}
