namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// Posted as the body to CancelURL.
    /// </summary>
    public class SwishCancelTransactionRequest 
    {

        /// <summary>
        /// CashierTag is only used if you want to group MerchantSwishNumbers.
        /// <para>
        /// All payments done with the same CashierTag will be presented under the same group.
        /// </para>
        /// </summary>
        public string CashierTag { get; set; }

        /// <summary>
        /// Always an empty message.
        /// </summary>
        public string Message => "";
    }
}
