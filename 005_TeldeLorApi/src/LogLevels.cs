namespace TeldeLor.Api
{
    /// <summary>
    /// Log levels in rising verbosity; a logger keeps entries whose level is at most its
    /// LogLevel. The numbers are the LogLevel values of TelleNia.ini (1 to 6).
    /// </summary>
    public enum LogLevels
    {
        Fatal = 1,
        Error = 2,
        Warning = 3,
        Info = 4,
        Debug = 5,
        Verbose = 6
    }
}
