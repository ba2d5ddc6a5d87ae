/*
 * A list of article groups that matches a name when any member matches it exactly. It returns
 * false when empty, and ToString joins the names with commas.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIEArticleGroupList : List<SIEArticleGroup>
    {
        public override string ToString()
        {
            string[] list = this.Select(x => x.ToString()).ToArray();
            return string.Join(", ", list);
        }

        public bool IsMatch(string groupName)
        {
            foreach (var item in this)
            {
                if (item.IsMatch(groupName))
                {
                    return true;
                }
            }
            return false;
        }

    }
}
