namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
	/// <summary>
	/// Values follow declaration order from zero, so reordering changes any stored numbers.
	/// </summary>
	public enum VippsPaymentStatus
	{
		CREATED, INITIATE, RESERVE, CAPTURE, REFUND, CANCEL, SALE, VOID, ERROR
	}
}
