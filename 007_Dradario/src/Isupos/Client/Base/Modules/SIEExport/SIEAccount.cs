/*
 * Base account record for the SIE export: an account number and a display name. The XmlInclude
 * attributes let XmlSerializer write and read the listed subclasses wherever this base type is
 * declared.
 */
using System;
using System.Xml.Serialization;
using Dradario.Isupos.Client.Base.Data.Article;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    [XmlInclude(typeof(SIEProfitAccount))]
    [XmlInclude(typeof(SIEDebtAccount))]
    [XmlInclude(typeof(SIEAssetAccount))]
    [XmlInclude(typeof(SIECardAssetAccount))]
    [XmlInclude(typeof(SIEVoucherBalanceAccount))]
    [XmlInclude(typeof(SIERevenueCorrectionAccount))]

    public class SIEAccount
    {
        public string Account { get; set; }
        public string Name { get; set; }

        public override string ToString()
        {
            // The name comes first and the number follows in brackets.
            return string.Format("Account: {0} [{1}]", Name ,Account);
        }
    }
}
