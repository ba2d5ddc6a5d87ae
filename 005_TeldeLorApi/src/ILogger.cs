/*
 * Declares a tagged logging contract with a settable level and six severity methods, Verbose
 * through Fatal, each in two overloads: a message with format arguments and a message with an
 * exception.
 */
using System;
using System.Diagnostics;

namespace TeldeLor.Api
{
    public interface ILogger
    {
        LogLevels LogLevel { get; set; }

        void Verbose(string tag, string format, params object[] parms);
        /// <summary>
        /// A lone Exception argument binds to the Exception overload, not the params form, because
        /// C# prefers a normal-form match over params expansion.
        /// </summary>
        void Verbose(string tag, string format, Exception e);
        void Debug(string tag, string message, params object[] parms);
        void Debug(string tag, string message, Exception e);
        void Info(string tag, string message, params object[] parms);
        void Info(string tag, string message, Exception e);
        void Warning(string tag, string message, params object[] parms);
        void Warning(string tag, string message, Exception e);
        void Error(string tag, string message, params object[] parms);
        void Error(string tag, string message, Exception e);
        void Fatal(string tag, string message, params object[] parms);
        void Fatal(string tag, string message, Exception e);
    }
}
