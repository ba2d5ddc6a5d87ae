/*
 * Server reply to a log post, read from JSON; ExtraInformation starts as an empty list, so it is
 * not null when the reply omits that field.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.AppsLogging.Models
{
    public class LogResult
    {
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
        public int ErrorCode { get; set; }


        public LogResult()
        {
            ExtraInformation = new List<string>();
        }
    }
}
