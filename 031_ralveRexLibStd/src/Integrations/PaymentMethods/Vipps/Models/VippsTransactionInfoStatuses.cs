/*
 * Declares five outcome values that a Vipps transaction info record can carry.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
	public enum VippsTransactionInfoStatuses
	{
		Cancelled, Captured, Refund, Success, Failed
	}
}
