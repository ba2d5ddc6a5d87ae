namespace TeldeLor.Api
{
    /// <summary>
    /// Responsible for creating ILogger instances.
    /// </summary>
    internal interface ILoggerFactory
    {
        /// <summary>
        /// Creates an ILogger that logs to the logging framework.
        /// </summary>
        /// <param name="connectionInfo">The connection info containing information on how the logger should behave.</param>
        /// <returns>A configured ILogger instance.</returns>
        ILogger Create(ConnectionInfoBase connectionInfo);
    }
}
