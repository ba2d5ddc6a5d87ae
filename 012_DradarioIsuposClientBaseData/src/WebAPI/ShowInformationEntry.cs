/*
 * Name, arena, city and date-time of a show, referenced from TicketEntry.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class ShowInformationEntry
    {
        public string Name { get; set; }

        public string Arena { get; set; }

        public string City { get; set; }

        public DateTime DateTime { get; set; }
    }
}
