/*
 * Holds account-to-object links. For one account, it joins the quoted dimension and number pairs
 * of all that account's links into a single space-separated string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIEAccountObjectMapping : List<SIEAccountObject>
    {
        public void Add(SIEAccountObject entry)
        {
            base.Add(entry);
        }

        public string ToTransObjectString(string account)
        {
            var sb = new StringBuilder();
            // Each pair is followed by a space and Trim drops the last one, so an account with no
            // links yields an empty string.
            this.GetAccountObjectList(account).ForEach(x => sb.AppendFormat("{0} ", x.ToTransString()));
            return sb.ToString().Trim();
        }

        public List<SIEAccountObject> GetAccountObjectList(string account)
        {
            return this.Where(x => x.Account == account).ToList();
        }

    }
}
