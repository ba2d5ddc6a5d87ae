/*
 * Holds what the terminal sends back as a Transaction subtype with one nullable property per
 * field. ECRMessage.ToResponse fills it by matching field names exactly to these property names.
 * Each decoded value must fit its property: Integer into int?, Char into char?, StringList into
 * List<string>, StringMapList into List<StringMap>. Properties absent from the message stay null.
 */
using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// A message from the terminal: the answer to a request (Type tells which) or a dialog the
    /// terminal shows. Amounts are in minor units.
    /// </summary>
    public class Response : Transaction
    {
        /// <summary>
        /// The public constructor gives the generic Response type; the internal one lets ToResponse
        /// keep the actual message type, e.g. SettleResponse.
        /// </summary>
        public Response() { _Type = Types.Response; }
        internal Response(Types type) { _Type = type; }

        public int? BaseAmount { get; set; }
        public int? ExtraAmount { get; set; }
        public int? TotalAmount { get; set; }
        public int? DccAmount { get; set; }
        public int? DccCurrencyExponent { get; set; }
        public string DccCurrencyCode { get; set; }
        public string DccCurrencySymbol { get; set; }
        public string DccExchangeRate { get; set; }
        public string DccMarginRate { get; set; }
        public string DccMerchantDisclaimer { get; set; }
        public string DccCardholderDisclaimer { get; set; }
        public string MaskedPAN { get; set; }
        public string UnmaskedPAN { get; set; }
        public string CurrencySymbol { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public string AcquirerId { get; set; }
        public string ProductName { get; set; }
        /// <summary>
        /// Filled from a StringList field, which decodes as List&lt;string&gt;.
        /// </summary>
        public List<string> EncryptedInformation { get; set; }
        public string TransactionReference { get; set; }
        public string ReversalReference { get; set; }
        public string InternalReference { get; set; }
        public string RetrievalReference { get; set; }
        public string BatchReference { get; set; }
        public string ApprovalCode { get; set; }
        public int? TransactionType { get; set; }
        public int? TransactionResult { get; set; }
        public int? Status { get; set; }
        /// <summary>
        /// Needs a Char field; the same text sent as String cannot be assigned and the message is
        /// lost.
        /// </summary>
        public char? VerificationMethod { get; set; }
        public int? AuthorizationMethod { get; set; }
        public string AuthorizationResponder { get; set; }
        public string SPDHResponseCode { get; set; }
        public string FinancialInstitution { get; set; }
        public char? EntryMode { get; set; }
        public char? AccountType { get; set; }
        /// <summary>
        /// Filled from a StringMapList field, which decodes as List&lt;StringMap&gt;.
        /// </summary>
        public List<StringMap> EMVData { get; set; }
        public string ReceiptData { get; set; }
        public string DialogTitle { get; set; }
        public string DialogText { get; set; }
        public int? DialogType { get; set; }
        public List<StringMap> DialogOptions { get; set; }
        public List<string> CardTotals { get; set; }
        public string BatchTimestamp { get; set; }
        public string Timestamp { get; set; }
        public string EchoData { get; set; }
    }

    /// <summary>
    /// Response.TransactionType codes.
    /// </summary>
    public enum ResponseTransactionType
    {
        /// <summary>
        /// Compare after casting, e.g. (ResponseTransactionType)r.TransactionType.Value.
        /// </summary>
        RTT_Purchase = 0,
        RTT_Refund = 1,
        RTT_Reversal = 2
    }

    /// <summary>
    /// Response.AuthorizationMethod codes.
    /// </summary>
    public enum AuthorizationMethodsEnum
    {
        MAM_Online = 0,
        MAM_Offline = 1,
        MAM_OfflineByReferral = 2
    }
}
