/*
 * A profit account matched through SIEConfig.GetProfitAccount by its article Groups, with
 * IsDefaultProfitAccount marking the fallback; the constructor keeps Groups non-null.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
	[Serializable]
	public class SIEProfitAccount : SIEAccount
	{
		public SIEArticleGroupList Groups { get; set; }
		public bool IsDefaultProfitAccount { get; set; }

		public SIEProfitAccount()
		{
			Groups = new SIEArticleGroupList();
		}

		public override string ToString()
		{
			return String.Format("ProfitAccount: {0} [{1}, {2}]", this.Name, this.Account, this.Groups);
		}
	}
}
