/*
 * Holds a full order: customer, dates kept as strings, stored totals, references, fees and its
 * rows. The totals are plain properties and are not computed from Articles. VATIncluded here is
 * not read by the rows, which carry their own VatIncluded. Articles is not created here;
 * FortnoxCloseOrderEntry does that.
 */
using FenviFen.Fortnox;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Fortnox
{
    public class FortnoxOrderEntry : IFortnoxOrder<FortnoxOrderArticleEntry>
    {
        public int OrderNumber { get; set; }
        public bool Canceled { get; set; }
        public string CustomerNumber { get; set; }
        public string CustomerName { get; set; }
        public string OrderDate { get; set; }
        public string DeliveryDate { get; set; }
        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal TotalToPay { get; set; }
        public string OurReference { get; set; }
        public string YourReference { get; set; }
        public string YourOrderNumber { get; set; }
        public string OrganisationNumber { get; set; }
        public decimal RoundOff { get; set; }
        public string Remarks { get; set; }
        public bool VATIncluded { get; set; }
        public decimal AdminFee { get; set; }
        public decimal Freight { get; set; }
        public bool Deliverable { get; set; }
        public List<FortnoxOrderArticleEntry> Articles { get; set; }
    }
}
