#region Using Directives

using System;

#endregion

namespace TeldeLor.Api
{
    #region Class: DummyLogger

    /// <summary>
    /// Dummy ILogger 
    /// </summary>
    internal class DummyLogger : ILogger
    {
        #region Properties

        /// <summary>
        /// Gets or sets the Log Level.
        /// </summary>
        /// <value>The log level.</value>
        public LogLevels LogLevel { get; set; }

        #endregion

        /// <summary>
        /// Verboses the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="format">The format.</param>
        /// <param name="parms">The parms.</param>
        public void Verbose (string tag, string format, params object[] parms)
        {
        }

        /// <summary>
        /// Verbose the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="format">The format.</param>
        /// <param name="e">The e.</param>
        public void Verbose (string tag, string format, Exception e)
        {
        }

        /// <summary>
        /// Debugs the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="parms">The parms.</param>
        public void Debug (string tag, string message, params object[] parms)
        {
        }

        /// <summary>
        /// Debugs the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="e">The e.</param>
        public void Debug (string tag, string message, Exception e)
        {
        }

        /// <summary>
        /// Informations the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="parms">The parms.</param>
        public void Info (string tag, string message, params object[] parms)
        {
        }

        /// <summary>
        /// Informations the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="e">The e.</param>
        public void Info (string tag, string message, Exception e)
        {
        }

        /// <summary>
        /// Warnings the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="parms">The parms.</param>
        public void Warning (string tag, string message, params object[] parms)
        {
        }

        /// <summary>
        /// Warnings the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="e">The e.</param>
        public void Warning (string tag, string message, Exception e)
        {
        }

        /// <summary>
        /// Errors the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="parms">The parms.</param>
        public void Error (string tag, string message, params object[] parms)
        {
        }

        /// <summary>
        /// Errors the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="e">The e.</param>
        public void Error (string tag, string message, Exception e)
        {
        }

        /// <summary>
        /// Fatals the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="parms">The parms.</param>
        public void Fatal (string tag, string message, params object[] parms)
        {
        }

        /// <summary>
        /// Fatals the specified tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <param name="message">The message.</param>
        /// <param name="e">The e.</param>
        public void Fatal (string tag, string message, Exception e)
        {
        }
    }

    #endregion
}
