using System.Collections.Generic;
using Newtonsoft.Json;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    /// <summary>
    /// Extends the terminal transaction result with TerminalId; every other field is set through
    /// the base constructor, so a new field there needs a parameter added here and passed in the
    /// same order.
    /// </summary>
    public class ResultResponse : TransactionResultResponse
    {
        /// <summary>
        /// All parameters are optional and passed positionally to the base, so their order must
        /// match the base constructor; omitted ones stay null, zero, false or default(DateTime),
        /// and transactionType falls back to SaleOnline (a purchase).
        /// </summary>
        public ResultResponse(
            string aid = null, 
            long amount = 0, 
            long tipAmount = 0, 
            string aosa = null, 
            string appLabel = null, 
            string authCode = null, 
            int availableBalance = 0, 
            bool callReversal = false, 
            CardInputType? cardInputType = null, 
            string conto = null, 
            int currency = 0, 
            List<CvmType> cvmTypeList = null, 
            System.DateTime dateTimeServer = default(System.DateTime), 
            System.DateTime dateTimeTerminal = default(System.DateTime), 
            EmvResponseData emvResponseData = null, 
            string expiration = null, 
            string invoiceNumber = null, 
            bool isReversed = false, 
            string merchantIdAcquirer = null, 
            string merchantIdIssuer = null, 
            string pan = null, 
            string panSequenceNumber = null, 
            string refundId = null, 
            string responseCode = null, 
            string responseMessage = null, 
            bool reversal = false, 
            int sequenceNumber = 0, 
            string terminalIdAcquirer = null, 
            string terminalIdIssuer = null, 
            string transactionId = null, 
            TransactionType transactionType = TransactionType.SaleOnline, 
            List<string> tokens = null,
            BatchTotals batchTotals = null
        ) : base(aid, amount, tipAmount, aosa, appLabel, authCode, availableBalance, callReversal, cardInputType, conto, currency, cvmTypeList, dateTimeServer, dateTimeTerminal, emvResponseData, expiration, invoiceNumber, isReversed, merchantIdAcquirer, merchantIdIssuer, pan, panSequenceNumber, refundId, responseCode, responseMessage, reversal, sequenceNumber, terminalIdAcquirer, terminalIdIssuer, transactionId, transactionType, tokens, batchTotals) { }

        

        /// <summary>
        /// Serial id for card reader terminal/pinpad<br />
        /// optional
        /// </summary>
        /// <value>Serial id for card reader terminal/pinpad<br />
        /// optional</value>
        [JsonProperty(PropertyName = "terminalId", Required = Required.AllowNull)]
        public string TerminalId { get; set; } = null;        
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultResponse" /> class.
        /// </summary>
        protected ResultResponse() { }    
    }    
}
