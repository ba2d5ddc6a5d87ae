using Dradario.Isupos.Client.Base.Data;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// The company the current user sells for: the sub-legal of Cashier.CurrentUserLegal when one
    /// is registered, otherwise the register's own company settings.
    /// </summary>
    public static class UserLegal
    {
        private static SubLegalEntity Entity
        {
            get
            {
                string legal = Cashier.CurrentUserLegal;
                return string.IsNullOrEmpty(legal) ? null : SubLegal.Manager[legal];
            }
        }

        public static string CompanyName
        {
            get { return Entity != null ? Entity.CompanyName : Cashier.GetSettingString("CompanyName"); }
        }

        public static string CompanyOrgNr
        {
            get { return Entity != null ? Entity.CompanyOrgNr : Cashier.GetSettingString("CompanyOrgNr"); }
        }

        public static string CashierNumber
        {
            get { return Cashier.GetSettingString("CashierNumber"); }
        }
    }
}
