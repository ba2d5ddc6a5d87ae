/*
 * Exception type for a refund that did not succeed.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	public class RefundNotSuccessfulException : Exception
	{
		public RefundNotSuccessfulException()
		{
		}
	}
}
