using System.Globalization;

namespace Dradario.Isupos.Client.Resources
{
    /// <summary>The culture the program's texts and amounts are formatted with, set at start.</summary>
    public class Base
    {
        public static CultureInfo Culture { get; set; }
    }
}
