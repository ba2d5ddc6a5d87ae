namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Mobile number payment request.
    /// </summary>

    public class SwishMobileNoTransactionRequest : ISwishTransactionRequest
    {



        #region Properties

        /// <summary>
        /// The amount to transfer, up to two decimal places.
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// CashierTag is only used if you want to group MerchantSwishNumbers.
        /// <para>
        /// All payments done with the same CashierTag will be presented under the same group.
        /// </para>
        /// </summary>
        public string CashierTag { get; set; }

        /// <summary>
        /// The currency. Swish uses SEK.
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// A message that will be shown under Betalningsreferens if the payment goes through.        
        /// </summary>
        #region Examples

        /// <example>
        /// The following example sets Message to some text.
        /// <code>
        ///       request.Message = "Some message";
        /// </code>
        /// </example>        

        #endregion // Examples
        public string Message
        {
            // An auto-property with no length or content check, so whatever is set here is sent
            // unchanged.
            get; set;
        }

        /// <summary>
        /// The buyers mobilepohonenumber.
        /// <para>
        /// For the initial release the mobilepohonenumber must begin with 467 and contain 11 digits.
        /// </para>
        /// </summary>
        public string MobilePhoneNumber { get; set; }

        /// <summary>
        /// PaymentReference can be used to tie the response to the requets. The response will have the same PaymentReference as the request.        
        /// </summary>
        #region Examples

        /// <example>
        /// The following example sets PaymentReference to "My payment".
        /// <code>
        ///       request.PaymentReference = "My payment";
        /// </code>
        /// </example>        

        #endregion // Examples
        public string PaymentReference { get; set; }

        #endregion // Properties
    }
}
