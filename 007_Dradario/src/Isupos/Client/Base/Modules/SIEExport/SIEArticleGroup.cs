/*
 * A named article group that matches a group name only by exact, case-sensitive equality; ToString
 * gives the name alone.
 */
using System;

namespace Dradario.Isupos.Client.Base.Modules.SIEExport
{
    [Serializable()]
    public class SIEArticleGroup
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", Name);
        }

        public bool IsMatch(string groupName)
        {
            if (Name == groupName)
            {
                return true;
            }
            return false;
        }

    }
}
