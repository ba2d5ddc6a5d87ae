/*
 * Declares ten request classes; each sets its message type and exposes only EchoData.
 * ECRMessage.FromTransaction reads only the properties the concrete class declares. So each of
 * these requests goes out with at most the EchoData field, and with no field at all when EchoData
 * is null.
 */
namespace Belrirex.Connect2T
{
    // Request types the ECR names (BelrirexExtensions) that carry only their echo reference.

    public class BonusRequest : Transaction
    {
        /// <summary>
        /// Set in the constructor because Transaction.Type has no setter; the name becomes the type
        /// in the message header.
        /// </summary>
        public BonusRequest() { _Type = Types.BonusRequest; }
        /// <summary>
        /// The property name, EchoData, is the field name on the wire; the value is stored in the
        /// base field.
        /// </summary>
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class CompletionRequest : Transaction
    {
        public CompletionRequest() { _Type = Types.CompletionRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class DecrementRequest : Transaction
    {
        public DecrementRequest() { _Type = Types.DecrementRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class IncrementRequest : Transaction
    {
        public IncrementRequest() { _Type = Types.IncrementRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class PreauthorizationRequest : Transaction
    {
        public PreauthorizationRequest() { _Type = Types.PreauthorizationRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class ReleasePreauthorizationRequest : Transaction
    {
        public ReleasePreauthorizationRequest() { _Type = Types.ReleasePreauthorizationRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class SaleRequest : Transaction
    {
        public SaleRequest() { _Type = Types.SaleRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    /// <summary>
    /// Closes the terminal's batch (end of day); the terminal answers with its card totals.
    /// </summary>
    public class SettleRequest : Transaction
    {
        public SettleRequest() { _Type = Types.SettleRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class SoftwareUpdateRequest : Transaction
    {
        public SoftwareUpdateRequest() { _Type = Types.SoftwareUpdateRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }

    public class TransactionListRequest : Transaction
    {
        public TransactionListRequest() { _Type = Types.TransactionListRequest; }
        public string EchoData { get { return _EchoData; } set { _EchoData = value; } }
    }
}
