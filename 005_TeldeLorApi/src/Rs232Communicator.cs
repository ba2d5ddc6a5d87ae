/*
 * Wraps a serial port behind ICommunicator to send a message and read its reply. Open builds the
 * port with 8 data bits, one stop bit, no parity and optional RTS/CTS flow, retrying on failure.
 * SendMessage and ReadResponse then share the single Port field, and SendMessageReadResponse
 * chains the two. An I/O or access failure during use disposes the port and nulls the field, so
 * later calls throw InvalidOperationException or IOException until Open is called again. Once the
 * object is disposed, every public member except IsOpen and Dispose throws
 * ObjectDisposedException.
 */
using System;
using System.IO;
using System.Text;

using TeldeLor.Api.Interfaces;
using TeldeLor.Api.W32SerialPort;


namespace TeldeLor.Api
{


    internal class Rs232Communicator : ICommunicator, IDisposable 
    {
        private const string LogTag = "Rs232Communicator";
        /// <summary>
        /// Passed to PortSettings in Open as the constant part of the total read timeout; the
        /// multiplier there is zero, so this limit does not grow with the buffer size.
        /// </summary>
        private const int ReadTimeout = 3500;
        private const int WriteTimeout = 5000;
        /// <summary>
        /// Number of attempts Open makes to create and open the port before giving up.
        /// </summary>
        private const int MaxTries = 3;
        private bool _disposed;
        protected SerialPort Port;
        protected ILogger Logger;
        /// <summary>
        /// Computed once in the constructor, so raising Logger.LogLevel later does not turn on the
        /// hex dumps or send logging.
        /// </summary>
        private readonly bool _debugEnabled;


        public bool IsOpen { get { return (Port != null && Port.IsOpen); } }



    
        public Rs232Communicator(ILogger logger)
        {
            _disposed = false;
            Port = null;
            Logger = logger;
            _debugEnabled = (Logger.LogLevel >= LogLevels.Debug);
        }
        private void Dispose(bool disposing)
        {
            if (_disposed)
                return;

            if (disposing)
            {
                // Close runs before _disposed is set because Close itself throws
                // ObjectDisposedException once the flag is true; on the finalizer path (disposing
                // false) the port is left alone.
                Close();
            }

            _disposed = true;
            
        }


        ~Rs232Communicator()
        {
            // Only marks the object disposed; the port is released only through Close or
            // Dispose().
            Dispose(false);
        }





        public void CheckPortStatus()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            if (Port == null)
                throw new IOException("Port is closed.");
            try
            {
                // Toggling DTR low then high acts as a probe: if it raises IOException, the port
                // is disposed and nulled and the exception is rethrown.
                Port.DtrEnable = false;
                Port.DtrEnable = true;
            }
            catch (IOException) 
            {
                DisposePort();
                throw;
            }
        }


        public void Open(ComConnectionInfo connectionInfo)
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            // Any existing port is released first, so calling Open twice replaces the connection
            // instead of keeping the old one.
            if (Port != null)
                DisposePort();

            SerialPort port = null;
            Exception exception = null;

            for (int i = 0; i < MaxTries; i++)
            {
                try
                {
                    exception = null;
                    port = new SerialPort();
                    var portSettings = new PortSettings
                    {
                        Baudrate = connectionInfo.Speed,
                        Databits = 8,
                        Stopbit = PortSettings.Stopbits.One,
                        Parity = PortSettings.Parities.None,
                        FlowControl = (connectionInfo.Flow == ComConnectionInfo.FlowControls.RtsCts 
                                ? PortSettings.FlowControls.RtsCts : PortSettings.FlowControls.None),
                        ReadIntervalTimeout = 10,
                        ReadTotalTimeoutMultiplier = 0,
                        ReadTotalTimeoutConstant = ReadTimeout,
                        WriteTotalTimeoutConstant = WriteTimeout
                    };
                    port.Open(connectionInfo.Port, portSettings);
                }
                catch (Exception ex)
                {
                    // A failed attempt disposes its half-built port and keeps the exception; after
                    // three failures port is still null and the last exception is rethrown below.
                    exception = ex;
                    if (port != null)
                    {
                        port.Dispose();
                        port = null;
                    }
                    continue; //try again, this can be intermittent.
                }
                // success...
                break;
            }
            if (port == null)
            {
                // something went wrong
                if (exception != null)
                    throw exception;
                throw new IOException("Open port failed.");
            }
            // Port is assigned only after a successful open, so a failed Open leaves the object
            // closed rather than holding an unusable port.
            Port = port;
        }



        public void Close()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            if (Port == null)
                return;
            try
            {
                // DTR and RTS are lowered before release; failures here are ignored so the port is
                // disposed regardless.
                if (Port.IsOpen)
                {
                    Port.DtrEnable = false;
                    Port.RtsEnable = false;
                }
            }
            catch (Exception)
            {
                // don't care
            }
            DisposePort();
        }

        // Implement IDisposable.

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }



        private void DisposePort()
        {
            try
            {
                // Errors while disposing are swallowed so that Port is always reset to null
                // afterwards.
                Port.Dispose();
            }
            catch (Exception)
            {
                // don't care
            }
            Port = null;
        }



        public virtual string ReadResponse()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            if (Port == null || !Port.IsOpen)
                throw new InvalidOperationException("Attempting operation on closed port.");

            try
            {
                const int bufferSize = 512;
                var buffer = new byte[bufferSize];
                // ReadTo fills the 512-byte buffer, stopping at RS232.Cr; the returned count
                // bounds what LogMessage decodes.
                var bytesRead = Port.ReadTo(buffer, RS232.Cr);
                return LogMessage("read", buffer, bytesRead);
            }
            catch (ObjectDisposedException ex)
            {
                // The port object is already gone, so the field is only cleared, not disposed
                // again, and the error is surfaced as IOException.
                Port = null;
                throw new IOException("ReadResponse failed: ", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                DisposePort();
                throw new IOException("ReadResponse could not access port", ex);
            }
            catch (IOException)
            {
                DisposePort();
                throw;
            }
        }

        private string LogMessage(string method, byte[] buf, int bytesRead)
        {
            // Only the first bytesRead bytes are decoded. With debug on, bytes 0x41 0x42 under an
            // ASCII-compatible encoding are logged as "read:41:42 AB".
            var msg = Port.Encoding.GetString(buf, 0, bytesRead);
            if (_debugEnabled)
            {
                var sb = new StringBuilder(method);

                for (int i = 0; i < bytesRead; i++)
                {
                    sb.Append(":");
                    sb.Append(buf[i].ToString("X2"));
                }

                sb.Append(' ');
                sb.Append(msg);

                Logger.Debug(LogTag, sb.ToString());
            }
            return msg;
        }

        private void LogMessage(string method, string message)
        {
            Logger.Debug(LogTag, "{0}:{1}", method, message);
        }

        public void SendMessage(string message)
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            if (message == null)
                throw new ArgumentNullException("message");
            if (Port == null || !Port.IsOpen)
                throw new InvalidOperationException("Attempting operation on closed port.");

            try
            {
                // Stale input is discarded before writing so the following ReadResponse sees only
                // the reply to this message.
                Port.DiscardInBuffer();
                if (_debugEnabled)
                    LogMessage("send", message);
                Port.Write(message);
            }
            catch (ObjectDisposedException ex)
            {
                Port = null;
                throw new IOException("SendMessage failed: ", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                DisposePort();
                throw new IOException("SendMessage could not access port", ex);
            }
            catch (IOException)
            {
                DisposePort();
                throw;
            }
        }



        public string SendMessageReadResponse(string message)
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().FullName);
            if (message == null)
                throw new ArgumentNullException("message");
            if (Port == null || !Port.IsOpen)
                throw new InvalidOperationException("Attempting operation on closed port.");

            // If sending throws, no read is attempted, and SendMessage has already cleared the
            // port.
            SendMessage(message);
            return ReadResponse();
        }


    }




}
