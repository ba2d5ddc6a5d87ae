/*
 * Lists the active central accounts, each given as a name and a number.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class ActiveAccounts
    {
        public List<CentralAccount> list { get; set; }
    }

    public class CentralAccount
    {
        public string Name       { get; set; }
        public string Number     { get; set; }
    }
}
