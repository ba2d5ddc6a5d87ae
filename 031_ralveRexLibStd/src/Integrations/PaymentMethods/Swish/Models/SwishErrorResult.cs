using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// An internal result type used to map a error-payment.
    /// </summary>
    public class SwishErrorResult : ISwishStatusResult
    {

        #region Properties

        /// <summary>
        /// Not used by Swish.
        /// </summary>
        public string OrderId { get; set; }

        /// <summary>
        /// CashierTag set in the payment request.
        /// </summary>
        public string CashierTag { get; set; }

        /// <summary>
        /// PaymentReference set in the payment request. 
        /// </summary>
        #region Examples

        /// <example>
        /// The following example extracts the PaymentReference in response to a payment request.
        /// <code>
        ///     string swishPaymentReference = result.PaymentReference;
        /// </code>
        /// </example>        

        #endregion // Examples 
        public string PaymentReference { get; set; }
        /// <summary>
        /// These fields are left at their defaults (zero or null) unless a caller sets them after
        /// construction.
        /// </summary>
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Contains settlement status. See <see cref="ResultStatus"/>
        /// </summary>
        public ResultStatus ResultStatus => ResultStatus.Error;
        /// <summary>
        /// Stays null unless assigned.
        /// </summary>
        public System.DateTime? DatePaid { get; set; }

        /// <summary>
        /// Never used by Swish. For future use. Check SwishErrorCode instead.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Swish error code incicating the error.
        /// </summary>
        public string SwishErrorCode { get; set; }

        /// <summary>
        /// A messagetext
        /// </summary>
        public string SwishErrorMessage { get; set; }

        /// <summary>
        /// Identifies the Merchant swishnumber. See the swish spec for details.
        /// </summary>
        public string SwishPayeeAlias { get; set; }

        /// <summary>
        /// Buyer swishnumber to the Merchant. See the swish spec for details.
        /// </summary>
        public string SwishPayerAlias { get; set; }

        /// <summary>
        /// The swishgenerated unique id to the QRCode/mobile payment.
        /// </summary>
        public string SwishPaymentId { get; set; }

        /// <summary>
        /// Use this and not PaymentReference. For future use. See the specification for details.
        /// </summary>
        public string SwishPaymentReference { get; set; }
        #endregion // Properties

        #region Constructors
        /// <summary>
        /// Same construction as SwishCommunicationErrorResult: entries are joined with "\n\r" and a
        /// null or empty list gives "Okänt fel". The only difference is that ResultStatus is fixed
        /// at Error instead of CommunicationError.
        /// </summary>
        public SwishErrorResult(List<string> ExtraInformation)
        {
            // The order of these checks matters, since Count on a null list would throw.
            if (ExtraInformation!=null && ExtraInformation.Count > 0)
            {
                this.SwishErrorMessage = string.Join("\n\r", ExtraInformation);
            }
            else
            {
                this.SwishErrorMessage = "Okänt fel";
            }
        }
        #endregion // Constructors
    }
}
