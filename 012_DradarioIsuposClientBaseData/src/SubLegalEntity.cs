/*
 * Serializable settings for a sub legal entity: company contact details, five receipt header and
 * five receipt footer lines, the PaypointBAX, Payworks and CleanCash strings, and an Active flag.
 * Only ToString and the constructor contain any logic.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data
{
    [Serializable]
    public class SubLegalEntity
    {
        public string CompanyAddressLine1 { get; set; }
        public string CompanyAddressLine2 { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyEmail { get; set; }
        public string CompanyFax { get; set; }
        public string CompanyHomePage { get; set; }
        public string CompanyName { get; set; }
        public string CompanyOrgNr { get; set; }
        public string CompanyPhone { get; set; }
        public string CompanyPostalCode { get; set; }

        public string ReceiptFooterLine1 { get; set; }
        public string ReceiptFooterLine2 { get; set; }
        public string ReceiptFooterLine3 { get; set; }
        public string ReceiptFooterLine4 { get; set; }
        public string ReceiptFooterLine5 { get; set; }
        public string ReceiptHeaderLine1 { get; set; }
        public string ReceiptHeaderLine2 { get; set; }
        public string ReceiptHeaderLine3 { get; set; }
        public string ReceiptHeaderLine4 { get; set; }
        public string ReceiptHeaderLine5 { get; set; }

        public string PaypointBAX { get; set; }
        public string PayworksMerchantID { get; set; }
        public string PayworksMerchantKey { get; set; }

        public string CleanCashConnectionString { get; set; }

        public bool Active { get; set; }

        /// <summary>
        /// Returns CompanyName unchanged, so the result is null while CompanyName is unset.
        /// </summary>
        public override string ToString()
        {
            return CompanyName;
        }

        /// <summary>
        /// New instances start active. A false Active has to be set after construction or written
        /// by the deserializer.
        /// </summary>
        public SubLegalEntity()
        {
            Active = true;
        }
    }
}
