/*
 * Selected by Type in SIEConfig.GetRevenueCorrectionAccount; there is no default flag, so an
 * unmatched type yields null.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIERevenueCorrectionAccount : SIEAccount
	{
		public SIERevenueCorrectionType Type { get; set; }

		public override string ToString()
		{
			return String.Format("RevenueCorrectionAccount: {0} [{1}, {2}]", this.Name, this.Account, this.Type);
		}
	}
}
