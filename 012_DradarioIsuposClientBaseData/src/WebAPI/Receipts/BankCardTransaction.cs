/*
 * Describes one bank card transaction as plain properties with no logic. Amount fields are
 * decimals, and the optional ones are nullable. Results, types and methods are free-form strings
 * rather than enums.
 */
using FenviFen;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class BankCardTransaction
    {
        //import required data from BankCard printout data..
        public string AcquirerId { get; set; }
        public string ApprovalCode { get; set; }
        public string AuthorizationMethod { get; set; }
        public string AuthorizationResponder { get; set; }
        /// <summary>
        /// BaseAmount and TotalAmount are non-nullable and read 0 when never set, unlike the
        /// nullable optional amounts.
        /// </summary>
        public decimal BaseAmount { get; set; }
        public string BatchReference { get; set; }
        public string CurrencySymbol { get; set; }
        /// <summary>
        /// The Dcc values are nullable, so an unset value stays null instead of 0.
        /// </summary>
        public decimal? DccAmount { get; set; }
        public string DccCardholderDisclaimer { get; set; }
        public string DccCurrencyCode { get; set; }
        public string DccCurrencyExponent { get; set; }
        public string DccCurrencySymbol { get; set; }
        public decimal? DccExchangeRate { get; set; }
        public decimal? DccMarginRate { get; set; }
        public string DccMerchantDisclaimer { get; set; }
        public string EmvAID { get; set; }
        public string EmvARC { get; set; }
        public string EmvATC { get; set; }
        public string EmvPSN { get; set; }
        public string EmvTSI { get; set; }
        public string EmvTVR { get; set; }
        public string EncryptedInformation { get; set; }
        public string EntryMode { get; set; }
        public decimal? ExtraAmount { get; set; }
        public string FinancialInstitution { get; set; }

        /// <summary>
        /// InternalReference, TransactionReference and the other reference fields are separate
        /// strings; this class does not relate them.
        /// </summary>
        public string InternalReference { get; set; }

        public string MaskedPAN { get; set; }
        public string MerchantId { get; set; }
        public string ProductName { get; set; }
        public string RetrievalReference { get; set; }
        public string ReversalReference { get; set; }
        public string SPDHResponseCode { get; set; }
        public string TerminalId { get; set; }
        public decimal TotalAmount { get; set; }

        public string TransactionReference { get; set; }
        // result
        // Approved, Declined, TechnicalError, PartiallyApproved, FullPANRequired, PINErrorAdvice,
        // PreAuthorizationCompleted
        public string TransactionResult { get; set; }

        // sale, refund, preauth, reversal, etc..
        public string TransactionType { get; set; }

        /// <summary>
        /// Like TransactionResult and TransactionType, this is a plain string, so comparisons
        /// depend on exact text and case.
        /// </summary>
        public string VerificationMethod { get; set; }

        //BAXI
        public string PwId { get; set; }

        public string TransactionId { get; set; }

        // Ingenico
        public string ReferenceNo { get; set; }

        public string RefundId { get; set; }

        /// <summary>
        /// Free-text string, not an enum.
        /// </summary>
        public string CardVendor { get; set; }

        // The registered card authentication info returned from printout of Registered cards
        public string CardAuthInfo { get; set; }
    }
}
