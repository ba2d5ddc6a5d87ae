using System;

namespace LorbeDor.Apps.Vouhcer.Printing
{
    [Serializable]
    public class Article
    {
        public int Id { get; set; }
        public DateTime ModifiedTime { get; set; }
        public string Brand { get; set; }            // articles brand/brand logo
        public string SupplierArticleNumber { get; set; }           // article supplier number
        public string ArticleNumber { get; set; }           // artilce number
        public string ArticleName { get; set; }           // artilce name
        public string ArticleDescription { get; set; }           // article description
        public decimal InputPrice { get; set; }           // input price/last input price
        public decimal RecommendedPrice { get; set; }           // recommended price
        public decimal RetailPrice { get; set; }           // retail price on which we sale product (price to sale)
        public decimal InPrice { get; set; }           // article incoming price (price to purchase)
        public decimal Discount { get; set; }           // article discount on specific order
        public decimal Vat { get; set; }           // article vat
        public decimal Quantity { get; set; }           // article quantity
        public string Unit { get; set; }           // article unit (short string which contain an unit e.g pcs/pair)
        public string BarCode { get; set; }           // article barcode
        public string SerialNumber { get; set; }           // article serial number (e.g. phone imei number)
        public decimal RowSum { get; set; }           // article total sum 
        public string SupplierName { get; set; }           // article supplier
        /// <summary>
        /// A text row carries only descriptive text, so its price and quantity fields are not meant
        /// to be summed.
        /// </summary>
        public bool IsTextRow { get; set; }           // checks if article/item is text line/row
        public bool IsTakeAway { get; set; }         // checks if article/item is takeaway product
        public bool IsServiceRepair { get; set; }         // checks if article/item is service
        public int AccountCodeId { get; set; }         // reserved for future usage
        /// <summary>
        /// Null when the article had no \t parameter; FromTicketDestination then returns null as
        /// well.
        /// </summary>
        public Ticketdestination TicketDestination { get; set; } // only when we have parameter \t in order article (will be pased to new return of web service as Ticketdestination)
    }

    [Serializable]
    public class Ticketdestination
    {
        public int DestinationId { get; set; }
        public int NumberOfCopies { get; set; }
        /// <summary>
        /// Raw string, validated only when converted by
        /// OrderTicketDestination.FromTicketDestination.
        /// </summary>
        public string ViewType { get; set; }
        public bool ShowDialog { get; set; }            // info reported from \t parameter
        public string DialogText { get; set; }
    }

    /// <summary>
    /// Typed counterpart of Ticketdestination, with ViewType parsed into an enum.
    /// </summary>
    public class OrderTicketDestination
    {
        public int DestinationId { get; set; }
        public int NumberOfCopies { get; set; }
        public OrderTicketArticleViewType ViewType { get; set; }

        public bool ShowDialog { get; set; }            // info reported from \t parameter

        public string DialogText { get; set; }
        /// <summary>
        /// Copies every field across and turns the string ViewType into OrderTicketArticleViewType.
        /// </summary>
        internal static OrderTicketDestination FromTicketDestination(Ticketdestination ticketDestination)
        {
            // A missing source stays missing instead of turning into a default destination.
            if (ticketDestination == null)
                return null;

            OrderTicketArticleViewType viewType;

            return new OrderTicketDestination()
            {
                DestinationId = ticketDestination.DestinationId,
                NumberOfCopies = ticketDestination.NumberOfCopies,
                ViewType = Enum.TryParse<OrderTicketArticleViewType>(ticketDestination.ViewType, out viewType) ? viewType : OrderTicketArticleViewType.Normal,
                ShowDialog = ticketDestination.ShowDialog,
                DialogText = ticketDestination.DialogText
            };
        }
    }
}
