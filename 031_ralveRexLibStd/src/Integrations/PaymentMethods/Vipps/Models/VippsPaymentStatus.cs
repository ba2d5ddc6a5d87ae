namespace ralveRex.Lib.Std.Integrations.PaymentMethods.Vipps.Models
{
	/// <summary>
	/// Values follow declaration order from zero, so reordering changes any stored numbers.
	/// </summary>
	public enum VippsPaymentStatus
	{
		CREATED, INITIATE, RESERVE, CAPTURE, REFUND, CANCEL, SALE, VOID, ERROR,
		// Captureinitiated: a capture started but not yet confirmed, which the client's refund
		// accepts like a capture (Captured is its name for CAPTURE).
		Captureinitiated,
		Captured = CAPTURE
	}
}
