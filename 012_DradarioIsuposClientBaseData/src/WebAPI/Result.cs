/*
 * Base result with a success flag, an integer error code and a message list. The constructor
 * creates the list, so it starts empty rather than null.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.WebAPI
{
    public class Result
    {
        public bool Success { get; set; }

        public List<string> ExtraInformation { get; set; }

        public int ErrorCode { get; set; }

        public Result()
        {
            ExtraInformation = new List<string>();
        }
    }
}
