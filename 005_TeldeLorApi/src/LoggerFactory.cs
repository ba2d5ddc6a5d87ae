/*
 * Decides whether a connection gets a file logger or a no-op DummyLogger. It looks for the
 * settings file in the working directory first, then beside the assembly. It returns DummyLogger
 * when there is no file, no existing LogDirectory, or a LogLevel that is not a positive integer,
 * or when any exception is thrown while reading. Otherwise the log file goes in LogDirectory, with
 * a name built from the port or from the URI scheme.
 */
using System;
using System.IO;
using System.Reflection;
using TeldeLor.Api.Dal;

namespace TeldeLor.Api
{
    internal class LoggerFactory : ILoggerFactory
    {
        private const string SettingsFile = "TelleNia.ini";
        private const string LogPrefix = "TelleNia";
        private const string LogSuffix = ".log";

        public ILogger Create(ConnectionInfoBase connectionInfo)
        {
            string settingsFile = null;
            // TCP connections are named by their scheme, so every http link shares one file name.
            // Serial links are named by port, e.g. "TelleNia_COM3.log".
            string portName = connectionInfo is TcpConnectionInfo
                                  ? ((TcpConnectionInfo) connectionInfo).Host.Scheme
                                  : ((ComConnectionInfo) connectionInfo).Port;
            // The path is relative, so it is first resolved against the current working directory.
            if (File.Exists(SettingsFile))
            {
                settingsFile = SettingsFile;
            }
            else
            {
                string assemblyDir = Path.GetDirectoryName(GetType().Assembly.Location);
                if (assemblyDir != null)
                {
                    string tmp = Path.Combine(assemblyDir, SettingsFile);
                    if (File.Exists(tmp))
                    {
                        settingsFile = tmp;
                    }
                }
            }

            if (settingsFile == null)
            {
                return new DummyLogger();
            }

            // Any exception while opening or reading the settings falls through to DummyLogger, so
            // a bad settings file does not throw to the caller.
            try
            {
                using (
                    var fs = new FileStream(settingsFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var iniFile = new ReadOnlyKeyValueRepository(fs);
                    iniFile.Load();
                    string directoryName = iniFile.Get("LogDirectory");
                    if (directoryName != null && Directory.Exists(directoryName))
                    {
                        string level = iniFile.Get("LogLevel");
                        int logLevel;
                        if (int.TryParse(level, out logLevel) && logLevel > 0)
                        {
                            // Levels above 6 are capped, so LogLevel=9 gives 6, and the number is
                            // then cast to LogLevels.
                            if (logLevel > 6)
                            {
                                logLevel = 6;
                            }
                            if (logLevel > 0)
                            {
                                string logFileName = LogPrefix + "_" + portName + LogSuffix;
                                var log = new FileLogger(Path.Combine(directoryName, logFileName));
                                log.LogLevel = (LogLevels) logLevel;
                                return log;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return new DummyLogger();
        }
    }
}
