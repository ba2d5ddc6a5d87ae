using System;

namespace Dradario.Isupos.Client.Base.Modules.EOD
{
    /// <summary>
    /// Thrown by EodReportGenerator when the end-of-day report cannot be built (no document set up,
    /// or a country legal the report does not support).
    /// </summary>
    public class EODGenerationException : Exception
    {
        public EODGenerationException(string message) : base(message)
        {
        }
    }
}
