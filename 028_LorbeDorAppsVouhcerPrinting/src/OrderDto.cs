using System;
using System.Collections.Generic;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    [Serializable]
    public class OrderDto
    {
        public int Id { get; set; }
        /// <summary>
        /// Kept as a string, so nothing checks that it is a valid Guid.
        /// </summary>
        public string Guid { get; set; }

        // [IGNORE WHEN PRINTING] Service notes and information, specially used by repair service items.
        public string ServiceNote { get; set; }

        // [IGNORE WHEN PRINTING] Service issue description, used by repair service.
        public string IssueDescription { get; set; }

        // [IGNORE WHEN PRINTING] name of item/object on which we perform service; used by repair service
        public string ServiceObject { get; set; }

        // [IGNORE WHEN PRINTING] additonal information about object, specially used by repair service
        public string ServiceObjectRef { get; set; }

        // [IGNORE WHEN PRINTING] id of orignal service, if order is made from service, else zero
        public int OriginalServiceId { get; set; }

        // [IGNORE WHEN PRINTING] color tags returned collectively as a string
        public string ColorTag { get; set; }
        public int OrderNumber { get; set; }         // order id
        public string Type { get; set; }         // order type flag Name
        public string Status { get; set; }        // order status
        public string MemberNo { get; set; }        // order member
        public string CustomerName { get; set; }        // order customer name
        public string DeliveryTerm { get; set; }
        /// <summary>
        /// Non-nullable DateTime fields fall back to DateTime.MinValue when a source omits them.
        /// </summary>
        public DateTime IncomingDate { get; set; }   // order incoming date : DateTime is of type .Net 
        public DateTime StartDate { get; set; }   // order service start date :DateTime is of type .Net 
        public DateTime ReadyDate { get; set; }   // order service ready Date : DateTime is of type .Net 
        public DateTime ExpireDate { get; set; }   // order expire Date : DateTime is of type .Net 
        public DateTime DeliveryDate { get; set; }   // order delivery Date : DateTime is of type .Net 
        public string OurReference { get; set; }        // order our referrence
        public string YourReference { get; set; }        // order your referrence
        public string YourOrderNumber { get; set; }        // order number from your system (PartnerPos)  
        public string InternNote { get; set; }        // intern notes of order
        public string AddressName { get; set; }        // order  customer address (to , receiver) details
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
        public decimal Discount { get; set; }        // order summary total discount
        public decimal TotalExclVat { get; set; }        // order summary total vat excluded
        /// <summary>
        /// Net is the total after discount and before VAT, so TotalInclVat should be TotalNet plus
        /// TotalVat, with Rounding applied separately.
        /// </summary>
        public decimal TotalNet { get; set; }        // order summary total net(total after discuont, beofre vat)
        public decimal TotalInclVat { get; set; }        // order summary total vat included
        public decimal TotalVat { get; set; }        // order summary total vat
        public decimal Rounding { get; set; }        // order summary total cash rounding
        /// <summary>
        /// May be null when an order comes without articles; readers must check before iterating.
        /// </summary>
        public List<Article> Articles { get; set; }      // order articles
        public bool TakeawayEnabled { get; set; }
        public bool ServiceReparEnabled { get; set; }
        public string PaymentOption { get; set; }
        public string PaymentReference { get; set; }
        public string PaymentOrigin { get; set; }
        /// <summary>
        /// Free-form text rather than the PaymentStatus enum used by Order, so it needs converting.
        /// </summary>
        public string PaymentStatus { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string OrderReference { get; set; }
    }
}
