/*
 * Holds one transaction result read from the terminal service's JSON reply with Newtonsoft. By
 * default Newtonsoft does not call the protected parameterless constructor. It calls the public
 * constructor instead, and each property is filled once from the matching parameter. The
 * properties keep public setters, so any code holding the object can change a field after reading.
 * CvmTypeList, Tokens, EmvResponseData and BatchTotals are reference values that stay null when
 * their key is missing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    /// <summary>
    /// The terminal's result of one transaction (payment, refund, reversal or closing). It is read
    /// through the constructor, whose parameters carry the JSON names; amounts are in minor units.
    /// The two times are JSON dates read into the constructor's DateTime parameters, so a null
    /// time cannot be read (which is why the referral refund strips a null dateTimeTerminal).
    /// </summary>
    public class TransactionResultResponse
    {
        /// <summary>
        /// Each parameter is matched to the JSON key of the same name. A missing key gives the
        /// parameter its type's default: a reply without tipAmount yields TipAmount 0, one without
        /// isReversed yields false, and one without dateTimeServer yields DateTime.MinValue. A key
        /// present with null is read only for reference and nullable parameters such as
        /// cardInputType. For a non-nullable value such as amount, callReversal or the two times,
        /// Newtonsoft throws.
        /// </summary>
        public TransactionResultResponse(string aid, long amount, long tipAmount, string aosa, string appLabel, string authCode, int availableBalance, bool callReversal, CardInputType? cardInputType, string conto, int currency, List<CvmType> cvmTypeList, System.DateTime dateTimeServer, System.DateTime dateTimeTerminal, EmvResponseData emvResponseData, string expiration, string invoiceNumber, bool isReversed, string merchantIdAcquirer, string merchantIdIssuer, string pan, string panSequenceNumber, string refundId, string responseCode, string responseMessage, bool reversal, int sequenceNumber, string terminalIdAcquirer, string terminalIdIssuer, string transactionId, TransactionType transactionType, List<string> tokens, BatchTotals batchTotals)
        {
            Aid = aid;
            Amount = amount;
            TipAmount = tipAmount;
            Aosa = aosa;
            AppLabel = appLabel;
            AuthCode = authCode;
            AvailableBalance = availableBalance;
            CallReversal = callReversal;
            CardInputType = cardInputType;
            Conto = conto;
            Currency = currency;
            CvmTypeList = cvmTypeList;
            // The DateTime parameters are stored in nullable properties, so after reading,
            // DateTimeServer and DateTimeTerminal are never null: an absent time shows up as
            // 0001-01-01 00:00 rather than null.
            DateTimeServer = dateTimeServer;
            DateTimeTerminal = dateTimeTerminal;
            EmvResponseData = emvResponseData;
            Expiration = expiration;
            InvoiceNumber = invoiceNumber;
            IsReversed = isReversed;
            MerchantIdAcquirer = merchantIdAcquirer;
            MerchantIdIssuer = merchantIdIssuer;
            Pan = pan;
            PanSequenceNumber = panSequenceNumber;
            RefundId = refundId;
            ResponseCode = responseCode;
            ResponseMessage = responseMessage;
            Reversal = reversal;
            SequenceNumber = sequenceNumber;
            TerminalIdAcquirer = terminalIdAcquirer;
            TerminalIdIssuer = terminalIdIssuer;
            TransactionId = transactionId;
            TransactionType = transactionType;
            Tokens = tokens;
            BatchTotals = batchTotals;
        }

        /// <summary>
        /// Lets a derived class create an instance without passing every value and fill the setters
        /// itself; reading JSON still goes through the public constructor.
        /// </summary>
        protected TransactionResultResponse() { }

        [JsonProperty("aid")]
        public string Aid { get; set; }

        [JsonProperty("amount")]
        public long Amount { get; set; }

        [JsonProperty("tipAmount")]
        public long TipAmount { get; set; }

        [JsonProperty("aosa")]
        public string Aosa { get; set; }

        [JsonProperty("appLabel")]
        public string AppLabel { get; set; }

        [JsonProperty("authCode")]
        public string AuthCode { get; set; }

        /// <summary>
        /// AvailableBalance is an int while Amount and TipAmount are long, so it is limited to
        /// 2,147,483,647 minor units.
        /// </summary>
        [JsonProperty("availableBalance")]
        public int AvailableBalance { get; set; }

        [JsonProperty("callReversal")]
        public bool CallReversal { get; set; }

        [JsonProperty("cardInputType")]
        public CardInputType? CardInputType { get; set; }

        [JsonProperty("conto")]
        public string Conto { get; set; }

        [JsonProperty("currency")]
        public int Currency { get; set; }

        [JsonProperty("cvmTypeList")]
        public List<CvmType> CvmTypeList { get; set; }

        [JsonProperty("dateTimeServer")]
        public System.DateTime? DateTimeServer { get; set; }

        [JsonProperty("dateTimeTerminal")]
        public System.DateTime? DateTimeTerminal { get; set; }

        [JsonProperty("emvResponseData")]
        public EmvResponseData EmvResponseData { get; set; }

        [JsonProperty("expiration")]
        public string Expiration { get; set; }

        [JsonProperty("invoiceNumber")]
        public string InvoiceNumber { get; set; }

        [JsonProperty("isReversed")]
        public bool IsReversed { get; set; }

        [JsonProperty("merchantIdAcquirer")]
        public string MerchantIdAcquirer { get; set; }

        [JsonProperty("merchantIdIssuer")]
        public string MerchantIdIssuer { get; set; }

        [JsonProperty("pan")]
        public string Pan { get; set; }

        [JsonProperty("panSequenceNumber")]
        public string PanSequenceNumber { get; set; }

        [JsonProperty("refundId")]
        public string RefundId { get; set; }

        [JsonProperty("responseCode")]
        public string ResponseCode { get; set; }

        [JsonProperty("responseMessage")]
        public string ResponseMessage { get; set; }

        [JsonProperty("reversal")]
        public bool Reversal { get; set; }

        [JsonProperty("sequenceNumber")]
        public int SequenceNumber { get; set; }

        [JsonProperty("terminalIdAcquirer")]
        public string TerminalIdAcquirer { get; set; }

        [JsonProperty("terminalIdIssuer")]
        public string TerminalIdIssuer { get; set; }

        [JsonProperty("transactionId")]
        public string TransactionId { get; set; }

        /// <summary>
        /// Not nullable: a reply without transactionType gets the enum's zero value, and a null
        /// transactionType makes reading throw.
        /// </summary>
        [JsonProperty("transactionType")]
        public TransactionType TransactionType { get; set; }

        [JsonProperty("tokens")]
        public List<string> Tokens { get; set; }

        /// <summary>
        /// Null when the reply has no batchTotals key, so check for null before reading its counts
        /// and amounts.
        /// </summary>
        [JsonProperty("batchTotals")]
        public BatchTotals BatchTotals { get; set; }
    }
}
