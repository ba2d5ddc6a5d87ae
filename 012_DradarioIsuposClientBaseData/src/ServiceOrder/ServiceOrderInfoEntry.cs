/*
 * Lighter order summary implementing IOrderInfo: header fields, dates, two totals and payment
 * fields, with no article list. Type and status text are fixed literal strings returned without
 * translation. Payment status text goes through Translation.Manager.Tr, the same way
 * ServiceOrderEntry does it. The payment enums use Json.NET's StringEnumConverter, so they are
 * written by name.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using FenviFen.OrderPayment;
using FenviFen.Order;
using Newtonsoft.Json;

namespace Dradario.Isupos.Client.Base.Data.ServiceOrder
{
    public class ServiceOrderInfoEntry: IOrderInfo
    {
        public string ColorTag { get; set; }
        public int OrderNumber { get; set; }
        public FenviFen.Order.OrderType Type { get; set; }
        /// <summary>
        /// Not nullable, unlike ServiceOrderEntry.Status, so StatusTranslated always switches on an
        /// actual value.
        /// </summary>
        public FenviFen.Order.OrderStatus Status { get; set; }
        public string MemberNo { get; set; }
        public string CustomerName { get; set; }
        public DateTime IncomingDate { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime ReadyDate { get; set; }
        public DateTime ExpireDate { get; set; }
        public DateTime DeliveryDate { get; set; }
        public DateTime BookingStartTime { get; set; }

        /// <summary>
        /// End of the time span a booking covers.
        /// </summary>
        public DateTime BookingEndTime { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }

        /// <summary>
        /// Stored as given; this class has no article list to derive them from.
        /// </summary>
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }


        public string TypeTranslated
        {
            get
            {
                string str = "";
                // Unlike ServiceOrderEntry, WorkOrder gets its own text here. These strings are
                // returned as written, not passed to Translation.Manager.Tr, and any type not
                // listed falls to "Normal".
                switch(this.Type)
                {
                    case FenviFen.Order.OrderType.Express:
                        str = "Express";
                        break;
                    case FenviFen.Order.OrderType.WorkOrder:
                        str = "Bokning";
                        break;
                    default:
                        str = "Normal";
                        break;
                }
                return str;
            }
        }

        public string StatusTranslated
        {
            get
            {
                string str = "";
                // An OrderStatus value the switch does not list leaves str empty, so callers may
                // receive "".
                switch (this.Status)
                {
          
                    case FenviFen.Order.OrderStatus.New:
                        str = "Ny";
                        break;
                    case FenviFen.Order.OrderStatus.Saved:
                        str = "Sparad";
                        break;
                    case FenviFen.Order.OrderStatus.Started:
                        str = "Påbörjad";
                        break;
                    case FenviFen.Order.OrderStatus.WaitingOnAnswer:
                        str = "Väntar svar";

                        break;
                    case FenviFen.Order.OrderStatus.ReadyForDelivery:
                        str = "Klar för leverans";

                        break;
                    case FenviFen.Order.OrderStatus.Closed:
                        str = "Stängd";

                        break;
                    case FenviFen.Order.OrderStatus.Dormant:
                        str = "Vilande";
                        break;
                    case FenviFen.Order.OrderStatus.Scrapped:
                        str = "Makulerad";
                        break;
                }

                return str;
            }
        }


        public string PaymentReference { get; set; }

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
                // Null, Undefined and unlisted values all fall through to the unknown-status key
                // at the end; only Unpaid and Paid have keys of their own.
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
    }
}
