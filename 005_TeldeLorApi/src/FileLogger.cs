/*
 * Writes log lines to a file from a background task, so logging callers only format and enqueue.
 * Each call whose level is not above LogLevel becomes one tab-separated line in a concurrent
 * queue. The worker started by the constructor drains that queue into an append-mode,
 * auto-flushing StreamWriter and sleeps up to two seconds whenever the queue is empty. Dispose
 * cancels the worker, waits for it to write what is still queued, and only then closes the file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace TeldeLor.Api
{
    internal class FileLogger : ILogger, IDisposable
    {
        private const int LogDelayMs = 2000; // Max 2 seconds delay before putting log entries on file (waking up queue thread)
        /// <summary>
        /// While fewer than this many messages are waiting, the worker yields after each write;
        /// with a longer backlog it keeps writing without yielding.
        /// </summary>
        private const int YieldThreshold = 100;

        private readonly ConcurrentQueue<string> _messageQueue;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        private readonly StreamWriter _stream;
        private readonly Task _logTask;
        private bool _disposed;

        /// <summary>
        /// Write failures are swallowed so one bad write does not end the worker task; that message
        /// is lost.
        /// </summary>
        private void WriteMessage(string message)
        {
            try
            {
                _stream.WriteLine(message);
            }
            catch (Exception) // ignore exceptions
            {   
            }
        }

        /// <summary>
        /// Waiting on the token's wait handle instead of sleeping lets Dispose wake the worker at
        /// once rather than after up to two seconds.
        /// </summary>
        private void LogWorker()
        {
            // Log until process is requested to cancel
            var token = _tokenSource.Token;
            while (!token.IsCancellationRequested)
            {
                string message;
                if (_messageQueue.TryDequeue(out message))
                {
                    WriteMessage(message);
                    if (_messageQueue.Count < YieldThreshold)
                        Thread.Yield();
                }
                else
                {
                    // Wait for cancel
                    token.WaitHandle.WaitOne(LogDelayMs);
                }
            }

            // Final flush
            foreach (var log in _messageQueue)
            {
                // Messages still queued at cancellation are written here; enumerating the
                // ConcurrentQueue walks a snapshot and does not dequeue them.
                WriteMessage(log);
            }
        }


        public LogLevels LogLevel { get; set; }

        public FileLogger(string filename)
        {
            // Append mode keeps earlier logs, and AutoFlush pushes each line to the file as it is
            // written.
            _stream = new StreamWriter(filename, true) {AutoFlush = true};
            _messageQueue = new ConcurrentQueue<string>();
            _logTask = Task.Factory.StartNew(LogWorker, _tokenSource.Token);
        }

        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            try
            {
                if (disposing)
                {
                    // The worker must finish its final flush before the stream is closed, so it is
                    // awaited first; any exception during shutdown is swallowed.
                    _tokenSource.Cancel();
                    Task.WaitAll(_logTask);
                    _stream.Dispose();
                }
            }
            catch (Exception)
            {
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~FileLogger()
        {
            Dispose(false);
        }

        private void Log(LogLevels logLevel, string tag, string format, params object[] arg)
        {
            // Levels numerically above LogLevel are dropped before any formatting is done.
            if (logLevel > LogLevel)
                return;
            // Line layout is local time with milliseconds, [level], tag and message, separated by
            // tabs. string.Format throws FormatException to the caller when the format does not
            // fit its arguments.
            string message = string.Format("{0}\t[{1}]\t{2}\t{3}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), logLevel, tag, string.Format(format, arg));
            _messageQueue.Enqueue(message);
        }

        private string ExceptionToString(Exception ex, bool isInnerException)
        {
            // Inner exceptions are rendered recursively and appended after the outer stack trace,
            // each block framed by === markers.
            var inner = ex.InnerException == null ? string.Empty : ExceptionToString(ex.InnerException, true) + "\n";
            return string.Format("=== {0} ===\nType:  {1}\nError: {2}\n{3}\n{4}=== End {0} ===", isInnerException ? "Inner Exception" : "Exception", ex.GetType().FullName, ex.Message, ex.StackTrace, inner);
        }

        private void LogException(LogLevels logLevel, string tag, string message, Exception ex)
        {
            Log(logLevel, tag, "{0}\n{1}", message, ExceptionToString(ex, false));
        }


        public void Verbose(string tag, string format, params object[] parms)
        {
            Log(LogLevels.Verbose, tag, format, parms);
        }

        public void Verbose(string tag, string message, Exception e)
        {
            LogException(LogLevels.Verbose, tag, message, e);
        }

        public void Debug(string tag, string format, params object[] parms)
        {
            Log(LogLevels.Debug, tag, format, parms);
        }

        public void Debug(string tag, string message, Exception e)
        {
            LogException(LogLevels.Debug, tag, message, e);
        }

        public void Info(string tag, string message, params object[] parms)
        {
            Log(LogLevels.Info, tag, message, parms);
        }

        public void Info(string tag, string message, Exception e)
        {
            LogException(LogLevels.Info, tag, message, e);
        }

        public void Warning(string tag, string message, params object[] parms)
        {
            Log(LogLevels.Warning, tag, message, parms);
        }

        public void Warning(string tag, string message, Exception e)
        {
            LogException(LogLevels.Warning, tag, message, e);
        }

        public void Error(string tag, string message, params object[] parms)
        {
            Log(LogLevels.Error, tag, message, parms);
        }

        public void Error(string tag, string message, Exception e)
        {
            LogException(LogLevels.Error, tag, message, e);
        }

        public void Fatal(string tag, string message, params object[] parms)
        {
            Log(LogLevels.Fatal, tag, message, parms);
        }

        public void Fatal(string tag, string message, Exception e)
        {
            LogException(LogLevels.Fatal, tag, message, e);
        }
    }
}
