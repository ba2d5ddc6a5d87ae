/*
 * Event data describing a finished transaction: receipt texts and signature flags, card data,
 * identifiers, amounts, status and optional currency-conversion details. It is a plain property
 * bag with no logic. The empty constructor leaves strings, arrays and lists null, booleans false
 * and numbers zero, so whatever raises the event must fill every field a handler reads.
 */
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class TransactionEndedEventArgs : EventArgs
    {
        public string AcquirerId { get; set; }
        public string MerchantReceiptString { get; set; }
        public string CustomerReceiptString { get; set; }
        public bool SignatureRequiredOnCustomerReceipt
        {
            get;
            set;
        }
        public bool SignatureRequiredOnMerchantReceipt
        {
            get;
            set;
        }
        public string VerificationMethodString { get; set; }
        public string Bank { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public string TransactionId { get; set; }
        public string TransactionType { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Each amount exists twice, as a decimal and as a preformatted string; nothing here keeps
        /// the two in step, so code that sets one must also set the other.
        /// </summary>
        public decimal BaseAmount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal ExtraAmount { get; set; }
        public string TotalAmountString { get; set; }
        public string ExtraAmountString { get; set; }
        public string BaseAmountString { get; set; }
        public string CardNumber { get; set; }
        public string Product { get; set; }
        public string AuthInfo { get; set; }
        public string ReferenceNo { get; set; }
        public string ReversalReference { get; set; }
        public string AID { get; set; }
        public string TVR { get; set; }
        public string TSI { get; set; }
        public string PSN { get; set; }
        public string ATC { get; set; }
        public string ARC { get; set; }
        public string CardAuthInfo { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// PWID is an array that stays null until assigned, so readers must check for null before
        /// indexing it.
        /// </summary>
        public string[] PWID { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// TransactionSuccessful and the numeric TransactionResult are set independently; neither
        /// is derived from the other here.
        /// </summary>
        public bool TransactionSuccessful { get; set; }
        public int TransactionResult { get; set; }
        public bool PrintSignReceipt { get; set; }
        public string EntryMode { get; set; }
        public string AccountType { get; set; }
        public string ReceiptData { get; set; }

        public string Status { get; set; }
        /// <summary>
        /// Defines if a payment was done online or offline.
        /// </summary>
        public bool OfflineTransaction { get; set; }

        /// <summary>
        /// Defines encrypted information passed back to the client, if any.
        /// </summary>
        public List<string> EncryptedInformation { get; set; }
        public string UnmaskedPan { get; set; }
        public string BankCardControlCode { get; set; }

        // DCC information
        public bool HasDcc { get; set; }
        /// <summary>
        /// Nothing here links HasDcc to these fields; when no conversion data is set, they keep
        /// zero or null defaults.
        /// </summary>
        public decimal DccAmount { get; set; }
        public int DccCurrencyExponent { get; set; }
        public string DccCurrencyCode { get; set; }
        public string DccCurrencySymbol { get; set; }
        public decimal DccExchangeRate { get; set; }
        public decimal DccMarginRate { get; set; }
        public string DccMerchantDisclaimer { get; set; }
        public string DccCardholderDisclaimer { get; set; }

        public TransactionEndedEventArgs()
        {
        }
    }
}
