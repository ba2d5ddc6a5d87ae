/*
 * Selected by Type in SIEConfig.GetVoucherBalanceAccount; an unmatched type yields null, with no
 * default fallback.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEVoucherBalanceAccount : SIEAccount
	{
		public SIEVoucherBalanceAccountType Type { get; set; }

		public override string ToString()
		{
			return String.Format("VoucherBalanceAccountType: {0} [{1}, {2}]", this.Name, this.Account, this.Type);
		}
	}
}
