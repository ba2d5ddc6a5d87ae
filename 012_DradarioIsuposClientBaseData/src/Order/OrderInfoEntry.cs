/*
 * Holds a lighter summary of an order behind IOrderInfo: references, dates, stored totals and
 * payment data, with no article rows and no computed price. TypeTranslated, StatusTranslated and
 * PaymentStatusString map enum values to source texts and pass them through Manager.Tr each time
 * they are read. The status texts differ from OrderEntry for Completed and Offer.
 */
using System;
using System.Xml.Serialization;
using FenviFen.Order;
using FenviFen;
using FenviFen.OrderPayment;
using Newtonsoft.Json.Converters;
using Dradario.Bribera.Translation;
using Newtonsoft.Json;
using Formatting = Newtonsoft.Json.Formatting;

namespace Dradario.Isupos.Client.Base.Data.Order
{
    public class OrderInfoEntry : IOrderInfo
    {
        public string ColorTag { get; set; }
        public int OrderNumber { get; set; }
        public OrderType Type { get; set; }
        /// <summary>
        /// Not nullable here, unlike OrderEntry.Status, so an unset value is the enum's default
        /// rather than null.
        /// </summary>
        public OrderStatus Status { get; set; }
        public string MemberNo { get; set; }
        public string CustomerName { get; set; }
        public DateTime IncomingDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ReadyDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public string OrderReference { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }
        /// <summary>
        /// Stored as received; nothing in this class derives them.
        /// </summary>
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        /// <summary>
        /// Only Express gets its own text; every other value reads as Normal.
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

        public string StatusTranslated
        {
            get
            {
                var ret = "";
                // Values without a case leave the result as an empty string.
                switch (Status)
                {
                    case OrderStatus.Closed:
                        ret = Manager.Tr("Stängd");
                        break;
                    case OrderStatus.Completed:
                        // Uses a different text for Completed than OrderEntry does.
                        ret = Manager.Tr("Utlämnad");
                        break;
                    case OrderStatus.Deleted:
                        ret = Manager.Tr("Makulerad");
                        break;
                    case OrderStatus.New:
                        ret = Manager.Tr("Ny");
                        break;
                    // Offer shares its text with New, so the two statuses look the same in this
                    // display.
                    case OrderStatus.Offer:
                        ret = Manager.Tr("Ny");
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
        /// Serialised by enum member name rather than by number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentOption? PaymentOption { get; set; }
        public string PaymentOrigin { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PaymentStatus? PaymentStatus { get; set; }

        /// <summary>
        /// NotApplicable, null and unlisted values share the default branch.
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
    }
}
