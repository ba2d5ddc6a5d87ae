/*
 * One ticket within a ticket order row: event and seat details, barcode, serial number, price,
 * entrance time, print and ticket status, and the linked show.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FenviFen.TicketOrder;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class TicketEntry
    {
        public string EventName { get; set; }

        public string TicketName { get; set; }

        public string Barcode { get; set; }

        public string SerialNumber { get; set; }

        public string Section { get; set; }

        public string Row { get; set; }

        public string Seat { get; set; }

        public string Information { get; set; }

        public decimal Price { get; set; }

        public DateTime EntranceTime { get; set; }

        /// <summary>
        /// Both status enums travel in JSON as member names, not numbers, through
        /// StringEnumConverter.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public TicketPrintStatus PrintStatus { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public TicketStatus Status { get; set; }

        public ShowInformationEntry ShowInformation { get; set; }
    }
}
