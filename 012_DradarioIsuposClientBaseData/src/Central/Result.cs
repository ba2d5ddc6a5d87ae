/*
 * Base result carrying a success flag and messages; the message list starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class Result
    {
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
        public Result()
        {
            ExtraInformation = new List<string>();
        }
    }
}
