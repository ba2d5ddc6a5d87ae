/*
 * Holds a list of integers that starts empty, so callers can add to Pattern without first creating
 * it.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.LicenseHandler
{
    public class ScrambleListScramblePattern
    {
        public ScrambleListScramblePattern()
        {
            Pattern = new List<int>();
        }
        public List<int> Pattern { get; set; }
    }

}
