/*
 * A debt account that SIEConfig picks when its Vat equals the requested rate; IsDefaultDebtAccount
 * marks the fallback.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEDebtAccount : SIEAccount
	{
		public decimal Vat { get; set; }
		public bool IsDefaultDebtAccount { get; set; }

		public override string ToString()
		{
			return String.Format("DebtAccount: {0} [{1}, {2}]", this.Name, this.Account, this.Vat);
		}
	}
}
