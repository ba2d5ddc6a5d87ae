/*
 * Describes an invoice and its rows as plain data for the web API. The StringLength attributes set
 * maximum lengths that DataAnnotations validation reports; they do not shorten values on
 * assignment. Enum properties are written to JSON by member name. All money totals, including
 * RowSum on each row, are stored as supplied and are never computed here. The only logic is the
 * InvoiceArticle.Quantity setter, which normalizes the decimal's scale.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Invoices
{
    public class Invoice
    {
        /// <summary>
        /// These limits are checked only when something runs DataAnnotations validation over the
        /// object; an over-long value can still be assigned.
        /// </summary>
        [StringLength(128)]
        public string Id { get; set; }

        [StringLength(64)]
        public string OrderId { get; set; }

        /// <summary>
        /// Nullable, so an invoice can be left without a number, which is distinct from 0.
        /// </summary>
        public int? InvoiceNumber { get; set; }

        /// <summary>
        /// Written as names, so renaming members of these enums changes the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public InvoiceType Type { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public InvoiceState State { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PrintState PrintState { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ReminderState ReminderState { get; set; }

        public bool ServiceRepairEnabled { get; set; }
        public bool TakeawayEnabled { get; set; }

        [StringLength(32)]
        public string MemberNo { get; set; }

        [StringLength(128)]
        public string CustomerName { get; set; }

        [StringLength(64)]
        public string PaymentTerm { get; set; }

        [StringLength(64)]
        public string DeliveryTerm { get; set; }

        [StringLength(64)]
        public string DeliveryType { get; set; }

        /// <summary>
        /// Plain flag; the delivery address fields below are separate values, and this class does
        /// not copy the invoice address into them.
        /// </summary>
        public bool DeliverySameAsInvoice { get; set; }

        [StringLength(64)]
        public string YouOrderNo { get; set; }

        /// <summary>
        /// All four dates are nullable and stay null when not supplied.
        /// </summary>
        public DateTime? InvoiceDate { get; set; }
        public DateTime? ExpireDate { get; set; }
        public DateTime? DeliveryDate { get; set; }
        public DateTime? ReminderDate { get; set; }

        [StringLength(64)]
        public string OurReference { get; set; }

        [StringLength(64)]
        public string YourReference { get; set; }

        public string Description { get; set; }

        [StringLength(64)]
        public string InvoiceAddressName { get; set; }

        [StringLength(128)]
        public string InvoiceAddressAddress1 { get; set; }

        [StringLength(128)]
        public string InvoiceAddressAddress2 { get; set; }

        [StringLength(12)]
        public string InvoiceAddressPostCode { get; set; }

        [StringLength(64)]
        public string InvoiceAddressCity { get; set; }

        [StringLength(64)]
        public string InvoiceAddressCountry { get; set; }

        [StringLength(128)]
        public string InvoiceAddressEmail { get; set; }

        [StringLength(128)]
        public string InvoiceAddressTelephone1 { get; set; }

        [StringLength(128)]
        public string InvoiceAddressTelephone2 { get; set; }

        [StringLength(128)]
        public string InvoiceAddressMobile { get; set; }

        [StringLength(128)]
        public string InvoiceAddressFax { get; set; }

        [StringLength(64)]
        public string DeliveryAddressName { get; set; }

        [StringLength(128)]
        public string DeliveryAddressAddress1 { get; set; }

        [StringLength(128)]
        public string DeliveryAddressAddress2 { get; set; }

        [StringLength(12)]
        public string DeliveryAddressPostCode { get; set; }

        [StringLength(64)]
        public string DeliveryAddressCity { get; set; }

        [StringLength(64)]
        public string DeliveryAddressCountry { get; set; }

        [StringLength(128)]
        public string DeliveryAddressEmail { get; set; }

        [StringLength(128)]
        public string DeliveryAddressTelephone1 { get; set; }

        [StringLength(128)]
        public string DeliveryAddressTelephone2 { get; set; }

        [StringLength(128)]
        public string DeliveryAddressMobile { get; set; }

        [StringLength(128)]
        public string DeliveryAddressFax { get; set; }

        /// <summary>
        /// These amounts are stored as given; nothing here checks that they add up.
        /// </summary>
        public decimal FreightCost { get; set; }
        public decimal InvoiceCost { get; set; }
        public decimal InvoiceDiscount { get; set; }
        public decimal TotalExclVat { get; set; }
        public decimal TotalNet { get; set; }

        public decimal TotalInclVat { get; set; }
        public decimal TotalVat { get; set; }
        public decimal Rounding { get; set; }

        public decimal DelayInterest { get; set; }

        /// <summary>
        /// Note allows up to 2046 characters, the longest limit in this class.
        /// </summary>
        [StringLength(2046)]
        public string Note { get; set; }

        [StringLength(128)]
        public string CustomerVat { get; set; }

        public bool IsExport { get; set; }

        [StringLength(50)]
        public string ExtraAccountingInfo { get; set; }

        [StringLength(255)]
        public string AttestantShortCode { get; set; }

        [StringLength(255)]
        public string AttestantTemplate { get; set; }

        /// <summary>
        /// Nullable, so it has three states: true, false or not set.
        /// </summary>
        public bool? IsBookKept { get; set; }

        /// <summary>
        /// No initializer, so Articles is null until assigned.
        /// </summary>
        public IList<InvoiceArticle> Articles { get; set; }
    }

    /// <summary>
    /// One invoice row; text rows are marked by IsTextRow rather than by a separate type.
    /// </summary>
    public class InvoiceArticle
    {
        /// <summary>
        /// Backing field for Quantity, which holds only the normalized form.
        /// </summary>
        private decimal _quantity;

        public DateTime ModifiedTime { get; set; }

        [StringLength(100)]
        public string ArticleNumber { get; set; }

        [StringLength(160)]
        public string ArticleName { get; set; }

        public decimal RetailPrice { get; set; }
        public decimal Discount { get; set; }
        public decimal Vat { get; set; }

        public decimal Quantity
        {
            get { return _quantity; }
            // Dividing by one with 28 decimal places keeps the value but strips trailing zeros
            // from its scale, so 2.500 is stored as 2.5 and 3.0 as 3.
            set { _quantity = value / 1.0000000000000000000000000000M; }
        }

        [StringLength(30)]
        public string Unit { get; set; }

        /// <summary>
        /// RowSum is set independently of RetailPrice, Discount and Quantity; no calculation links
        /// them here.
        /// </summary>
        public decimal RowSum { get; set; }
        public bool Sold { get; set; }
        public bool IsStockArticle { get; set; }
        public string OrderId { get; set; }
        public bool IsTextRow { get; set; }
        public bool IsTakeAway { get; set; }
        public bool IsServiceRepair { get; set; }
    }
}
