using System.Collections.Generic;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Swish.Models
{
    /// <summary>
    /// The central server's answer to a started payment, refund or cancel.
    /// </summary>
    public class SwishTransactionResult : ISwishTransactionResult
    {
        public string CashierTag { get; set; }
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public List<string> ExtraInformation { get; set; }
    }

    /// <summary>
    /// A started QR-code payment: QRCode is the Base64 image the customer scans.
    /// </summary>
    public class SwishQRCodeTransactionResult : SwishTransactionResult
    {
        public string QRCode { get; set; }

        public SwishQRCodeTransactionResult Clone()
        {
            var clone = (SwishQRCodeTransactionResult)MemberwiseClone();
            clone.ExtraInformation = ExtraInformation == null ? null : new List<string>(ExtraInformation);
            return clone;
        }
    }
}
