/*
 * Card RID prefixes, each with a provider label. An identifier matches a RID when it starts with
 * it, and a list matches when any entry does; an empty list never matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIECardRID
    {
        public string RID { get; set; }
        public string Provider { get; set; }

        public override string ToString()
        {
            return string.Format("{0} [{1}]", Provider, RID);
        }

        public bool IsMatch(string CardAID)
        {
            // A null CardAID or RID throws here, and the dispenser passes an empty string instead
            // of null. An empty RID matches every identifier, so such an entry accepts all cards.
            if (CardAID.StartsWith(this.RID))
            {
                return true;
            }
            return false;
        }

    }

    [Serializable()]
    public class SIECardRIDList : List<SIECardRID>
    {
        public override string ToString()
        {
            string[] list = this.Select(x => x.ToString()).ToArray();
            return string.Join(", ", list);
        }

        public bool IsMatch(string CardAID)
        {
            foreach (var item in this)
            {
                if (item.IsMatch(CardAID))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
