/*
 * Lists nine operations a Vipps transaction can go through, from initiation to reverting a
 * capture.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
	public enum VippsTransactionOperations
	{
		Initiate, Reserve, Sale, Capture, Refund, Cancel, Void, RevertCapture, VoidStandAlone
	}
}
