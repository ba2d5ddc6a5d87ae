/*
 * Card asset account, chosen when a card application identifier starts with any of its RID
 * prefixes. Type always reads CreditCard and ignores assignments, and the constructor sets the
 * base Type too, so both views agree.
 */
using System;
using Dradario.Isupos.Client.Base.Data.Receipt;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIECardAssetAccount : SIEAssetAccount
    {
        public SIECardRIDList RIDs { get; set; }
        new public SIEAssetAccountTypeEnum Type { get { return SIEAssetAccountTypeEnum.CreditCard; } set { } }
        public bool IsDefaultRID { get; set; }

        public SIECardAssetAccount()
        {
            this.RIDs = new SIECardRIDList();
            base.Type = SIEAssetAccountTypeEnum.CreditCard;
        }

        public override string ToString()
        {
            return string.Format("CardAssetAccount: {0} [{1}, {2}]", Name, Account, RIDs);
        }

        public bool MatchAID(string CardAID)
        {
            return this.RIDs.IsMatch(CardAID);
        }
    }
}
