/*
 * Declares an exception type that adds no state of its own, offering the three usual constructors
 * that forward to Exception.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	using System;

	public class VippsOngoingTransactionException : Exception
	{
		public VippsOngoingTransactionException()
		{
		}

		public VippsOngoingTransactionException(string message) : base(message)
		{
		}

		public VippsOngoingTransactionException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
