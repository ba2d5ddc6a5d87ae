/*
 * Data contract carrying one article's full record between client and service, used as the payload
 * of GetArticle and as the input to AddArticle and UpdateArticle. Every property except PriceExVat
 * is a DataMember, so each one travels on the wire under its property name, and renaming a
 * property changes the contract. PriceExVat is worked out locally from PriceIncVat and Vat and is
 * never sent.
 */
using System;
using System.Runtime.Serialization;

namespace Dradario.Lagerkoll.CentralServiceLibrary
{
    [DataContract]
    public class ArticleEntry
    {
        [DataMember]
        public string ArticleNumber { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Unit { get; set; }
        [DataMember]
        public int Vat { get; set; }
        [DataMember]
        public decimal PriceIncVat { get; set; }
        [DataMember]
        public decimal CostPrice { get; set; }
        [DataMember]
        public string Barcode { get; set; }
        [DataMember]
        public bool Active { get; set; }
        [DataMember]
        public DateTime LastModified { get; set; }
        [DataMember]
        public string GroupName { get; set; }
        [DataMember]
        public string SubGroupName { get; set; }
        [DataMember]
        public int SalesAccount { get; set; }
        [DataMember]
        public decimal Quantity { get; set; }
        [DataMember]
        public string SerialNumber { get; set; }
        [DataMember]
        public string Location { get; set; }
        [DataMember]
        public string Brand { get; set; }
        [DataMember]
        public int ProtocolVersion { get; set; }
        /// <summary>
        /// Derives the price without VAT from the gross price and the whole-percent Vat: with
        /// PriceIncVat 125 and Vat 25 it returns 125 / (1 + 0.25) = 100. The cast to decimal keeps
        /// Vat / 100 from being integer division, which would give 0 for any Vat below 100 and
        /// return the gross price unchanged. VatRateDec is not used here, and a Vat of -100 makes
        /// the divisor zero and throws DivideByZeroException.
        /// </summary>
        public decimal PriceExVat
        {
            get
            {
                return this.PriceIncVat / (1 + ((decimal)this.Vat / 100));
            }
        }
        [DataMember]
        public string Supplier { get; set; }
        [DataMember]
        public string AttributeCombo { get; set; }
        [DataMember]
        public string ProductModel { get; set; }
        [DataMember]
        public decimal VatRateDec { get; set; }
        [DataMember]
        public int ArticleType { get; set; }
        [DataMember]
        public string SubArticles { get; set; }

        [DataMember]
        public bool IsActive { get; set; }
        [DataMember]
        public int UseScaleFlag { get; set; }
        [DataMember]
        public bool UseScale { get; set; }
        [DataMember]
        public bool AskForSerial { get; set; }
        [DataMember]
        public bool Ackumulative { get; set; }
        [DataMember]
        public bool IsStockItem { get; set; }
        [DataMember]
        public string ConnectedCompany { get; set; }
        [DataMember]
        public int BongPrinter { get; set; }
        /// <summary>
        /// This is the only nullable member, so null is a distinct value from zero copies, and null
        /// is what a freshly created entry holds.
        /// </summary>
        [DataMember]
        public int? BongNumberOfCopies { get; set; }
        [DataMember]
        public string BongText { get; set; }
        [DataMember]
        public int BongType { get; set; }
        [DataMember]
        public bool BongShowDialouge { get; set; }
        [DataMember]
        public decimal CommissionValue { get; set; }
        [DataMember]
        public bool IsOpenArticle { get; set; }
        [DataMember]
        public string CostCenter { get; set; }
        [DataMember]
        public string Project { get; set; }
        [DataMember]
        public int AccountCodeId { get; set; }
    }
}
