/*
 * One posting row of a voucher: an account number and a signed amount.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIETransEntry
	{
		public string AccountNumber { get; set; }
		public decimal Amount { get; set; }

		public string ToString()
		{
			throw new NotImplementedException("Please dont use this method...");
		}

		/// <summary>
		/// Braces wrap the mapped objects for this account, and the amount keeps two decimals with
		/// a dot, so 1234.5 prints as 1234.50.
		/// </summary>
		public string ToString(SIEObjectConfig ObjectConfig)
		{
			return String.Format("   #TRANS {0} {{{1}}} {2}", this.AccountNumber, ObjectConfig.AccountMapping.ToTransObjectString(this.AccountNumber), this.Amount.ToString("0.00", SIEExport.NumberFormat));
		}
	}
}
