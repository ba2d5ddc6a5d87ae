/*
 * Receipt as exchanged with the web API: header data, totals, and lists of articles, payments, VAT
 * lines, orders, discounts, recipients and text rows.
 */
using FenviFen;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Receipt
    {
        public int ReceiptNumber { get; set; }
        public string Origin { get; set; }
        public string Guid { get; set; }
        public ReceiptType ReceiptType { get; set; }
        public string InternalNote { get; set; }
        public DateTime Date { get; set; }
        public string CashierName { get; set; }
        public string CashierGuid { get; set; }
        /// <summary>
        /// Totals are stored as given; no property here derives them from Articles or Vat.
        /// </summary>
        public decimal TotalPriceIncVat { get; set; }
        public decimal TotalPriceExVat { get; set; }
        public decimal TotalVat { get; set; }
        public ControlUnit ControlUnit { get; set; }
        public Merchant Merchant { get; set; }
        public Rounding Rounding { get; set; }
        /// <summary>
        /// The lists have no initializer and are null until assigned.
        /// </summary>
        public List<Customer> Customers { get; set; }
        public List<Article> Articles { get; set; }
        public List<Payment> Payments { get; set; }
        public List<Vat> Vat { get; set; }
        public List<OrderReference> Orders { get; set; }
        public List<ReceiptDiscount> Discounts { get; set; }
        public List<Recipient> Recipients { get; set; }
        public List<ReceiptTextRow> TextRows { get; set; }
        public ClientDetails ClientDetails { get; set; }
        public string PublicId { get; set; }
        public string PublicUrlPart { get; set; }
        public decimal Gratuity { get; set; }
        public ReceiptResursBankInfo ResursBankInfo { get; set; }
    }
    /// <summary>
    /// Attribute of a receipt article. The property keeps the name AttrbuteType, which Newtonsoft
    /// also uses as the JSON key, so renaming it changes the wire format.
    /// </summary>
    public class ReceiptArticleAttribute
    {
        public ReceiptArticleAttributeType AttrbuteType { get; set; }
        public string Value { get; set; }
    }
}
