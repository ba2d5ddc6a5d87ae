/*
 * Wraps one account code returned by a central query, with its id, a success flag and messages.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class AccountCodeResult
    {
        public int Id { get; set; }
        public AccountCodeEntry AccountCode { get; set; }
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
    }
}
