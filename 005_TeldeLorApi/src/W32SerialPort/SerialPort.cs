using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace TeldeLor.Api.W32SerialPort
{
    /// <summary>
    /// Base class for serial port I/O, handles synchronous I/O only at the moment.
    /// </summary>
    internal class SerialPort : IDisposable
    {
        #region Fields

        /// <summary>
        /// Default size for both the driver receive queue and the FIFO's starting capacity. The
        /// FIFO still grows if more bytes are queued.
        /// </summary>
        private const int DefaultRxBufSize = 2048;
        private int _rxBufSize = DefaultRxBufSize;
        private int _txBufSize = 2048;
        private Encoding _encoding;
        private SafeFileHandle _hPort;
        private bool _isAsync;
        private DCB _dcb;
        /// <summary>
        /// Scratch buffer for one driver read. It is allocated in Open, and each driver read asks
        /// for its whole length.
        /// </summary>
        private byte[] _receiveBuf;
        private bool _disposed;

        // fifo buffer for unread bytes (usually read too much trying to decide end of message)
        private readonly Queue<byte> _fifo = new Queue<byte>(DefaultRxBufSize);
        #endregion

        public SerialPort()
        {
            // Code page 1252 is the default used by Write(string). It can be replaced through
            // Encoding, even while the port is open.
            _encoding = Encoding.GetEncoding(1252);
        }

        #region Properties

        /// <summary>
        /// Tamanho do buffer de recepção (em bytes)
        /// </summary>
        public int RxBufSize
        {
            get { return _rxBufSize; }
            // Only settable while closed, because Open passes it to SetupComm and derives the
            // XON/XOFF limits from it.
            set { CheckClosed(); _rxBufSize = value; }
        }

        /// <summary>
        /// Tamanho do buffer de transmissão (em bytes)
        /// </summary>
        public int TxBufSize
        {
            get { return _txBufSize; }
            // Only settable while closed, because Open passes it to SetupComm.
            set { CheckClosed(); _txBufSize = value; }
        }

        /// <summary>
        /// Codificacao / encoding dos dados seriais
        /// </summary>
        public Encoding Encoding
        {
            get { CheckDisposed(); return _encoding; }
            set { CheckDisposed(); _encoding = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Checa se a porta está FECHADA e não foi finalizada/disposed
        /// </summary>
        private void CheckClosed()
        {
            CheckDisposed();
            if (IsOpen) {
                throw new InvalidOperationException("Cannot perform operation when port is open");
            }
        }
        /// <summary>
        /// Verdadeiro caso a porta esteja aberta
        /// </summary>
        public bool IsOpen { get; protected set; }

        /// <summary>
        /// Nome da porta
        /// </summary>
        public string PortName { get; protected set; }

        /// <summary>
        /// DTR HIGH or LOW - false causes an entire class of TeldeLor devices to reset/turn off.
        /// </summary>
        public bool DtrEnable
        {
            set {
                // Write-only and needs an open port. A failure carries the Win32 error code.
                CheckOpen();
                var dtr = value ? CommEscapes.SETDTR : CommEscapes.CLRDTR;
                if (!Kernel32.EscapeCommFunction(_hPort, (int) dtr)) {
                    throw new SerialPortException("Could not change DTR", Marshal.GetLastWin32Error());
                }
            }
        }

        /// <summary>
        /// RTS HIGH or LOW - false causes an entire class of TeldeLor devices to reset/turn off.
        /// </summary>
        public bool RtsEnable
        {
            set {
                CheckOpen();
                var rts = value ? CommEscapes.SETRTS : CommEscapes.CLRRTS;
                if (!Kernel32.EscapeCommFunction(_hPort, (int) rts)) {
                    throw new SerialPortException("Could not change DTR", Marshal.GetLastWin32Error());
                }
            }
        }

        /// <summary>Handle error code using Marshal.GetLastWin32Error</summary>
        protected static void WinIoError()
        {
            var win32ErrorCode = Marshal.GetLastWin32Error();
            WinIoError(win32ErrorCode, String.Empty);
        }

        /// <summary>Handle error code using Marshal.GetLastWin32Error</summary>
        /// <param name="str">message to add to error message</param>
        protected static void WinIoError(string str)
        {
            int win32ErrorCode = Marshal.GetLastWin32Error();
            WinIoError(win32ErrorCode, str);
        }

        /// <summary>Create exception and populate message from error code</summary>
        /// <param name="errorCode">Win32 error code</param>
        /// <param name="message">Optional message text</param>
        protected static void WinIoError(int errorCode, string message)
        {
            throw new SerialPortException(message, errorCode);
        }

        /// <summary>
        /// ORs a Win32 code into a fixed high-word pattern. For example, code 5 gives -2147024891.
        /// The code must fit in the low 16 bits, or it changes the high bits.
        /// </summary>
        internal static int MakeHrFromErrorCode(int errorCode)
        {
            return (-2147024896 | errorCode);
        }

        #region Port Configuration
        /// <summary>
        /// Set relevant parameters in DCB struct. When satisfied update Win32 SerialPort
        /// </summary>
        /// <exception cref="SerialPortException">Failure setting COMMTIMEOUTS</exception>
        private void SetCommTimeouts(COMMTIMEOUTS timeouts)
        {
            if (!Kernel32.SetCommTimeouts(_hPort, ref timeouts)) {
                throw new SerialPortException("Could not set timeout settings", Marshal.GetLastWin32Error());
            }
        }
        #endregion

        /// <summary>Open the serial port</summary>
        /// <param name="portName">name</param>
        /// <param name="settings">Port Parameters</param>
        public void Open(string portName, PortSettings settings)
        {
            CheckDisposed();
            if (portName == null) {
                throw new ArgumentNullException("portName");
            }
            // for some reason we need to prefix the port name with '\\.\' now
            if (settings == null) {
                throw new ArgumentNullException("settings");
            }
            if (IsOpen) {
                throw new InvalidOperationException("Port already open");
            }
            // PortName keeps the name as passed, without the device prefix. It is set even if
            // opening then fails.
            PortName = portName; // yes, need the original name, not 'devicename'

            // The \\.\ prefix addresses the Win32 device namespace, which names such as COM10 and
            // above need.
            string fileName = @"\\.\" + portName;
            // Flags 0 give a non-overlapped handle, which is what _isAsync = false relies on.
            _hPort =
		        Kernel32.CreateFile(
		            fileName,
		            unchecked ((int) (GenericTypes.Read | GenericTypes.Write)),
		            0x00000000, // comm devices must be opened w/exclusive-access 
		            IntPtr.Zero, // no security attributes 
		            (int) CreationDispositions.OPEN_EXISTING, // comm devices must use OPEN_EXISTING 
		            0,
		            IntPtr.Zero
		        );
            _isAsync = false;

            // If this or a later step throws, IsOpen stays false but _hPort keeps the handle.
            // Close or Dispose releases it.
            if (_hPort.IsInvalid) {
                WinIoError("Could not open port");
            }
            // A fresh DCB is built on each Open, so nothing from an earlier session carries over.
            // SetFlow sizes the XON/XOFF limits from RxBufSize, so that must be set before Open.
            _dcb = new DCB();
            _dcb.BaudRate = (uint) settings.Baudrate;

            // http://support.microsoft.com/kb/101417
            SetDcbFlag(0 /*Binary*/, 1);

            SetFlow(settings.FlowControl);
            SetParity(settings.Parity);
            _dcb.StopBits = (byte) settings.Stopbit;
            _dcb.ByteSize = (byte) settings.Databits;
            if (!Kernel32.SetCommState(_hPort, ref _dcb)) {
                WinIoError("Could not configure port");
            }

            // Timeout values go to the driver unchanged. With a synchronous handle they decide
            // when ReadFile returns 0 bytes, which Read turns into TimeoutException.
            var timeoutSettings = new COMMTIMEOUTS {
                ReadIntervalTimeout = settings.ReadIntervalTimeout,
                ReadTotalTimeoutMultiplier = settings.ReadTotalTimeoutMultiplier,
                ReadTotalTimeoutConstant = settings.ReadTotalTimeoutConstant,
                WriteTotalTimeoutMultiplier = settings.WriteTotalTimeoutMultiplier,
                WriteTotalTimeoutConstant = settings.WriteTotalTimeoutConstant
            };
            SetCommTimeouts(timeoutSettings);
            if (!Kernel32.SetupComm(_hPort, RxBufSize, TxBufSize)) {
                WinIoError("Could not set buffers");
            }
            _receiveBuf = new byte[TxBufSize];
            // Bytes left from an earlier session must not be served after reopening.
            _fifo.Clear();
            IsOpen = true;
        }

        /// <summary>
        /// Synchronous read from the port
        /// </summary>
        /// <param name="array"></param>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        internal unsafe int Read([In, Out] byte[] array, int offset, int count)
        {
            if (array == null) {
                throw new ArgumentNullException("array");
            }
            if (offset < 0) {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (count < 0) {
                throw new ArgumentOutOfRangeException("count");
            }
            if ((array.Length - offset) < count) {
                throw new ArgumentException();
            }
            // A count of 0 returns without calling the driver. A driver read of 0 bytes means
            // something else and throws below.
            if (count == 0) {
                return 0;
            }
            if (_isAsync) {
                throw new NotSupportedException();
            }
            int readCount;
            int hr;
            if ((readCount = ReadFileNative(array, offset, count, null, out hr)) == -1) {
                WinIoError();
            }
            // ReadFile succeeding with 0 bytes means the configured read timeouts elapsed.
            if (readCount == 0) {
                throw new TimeoutException();
            }
            return readCount;
        }

        private int ReadAllBytes()
        {
            // Asks for a full buffer but may get fewer bytes. It throws TimeoutException rather
            // than return 0.
            return Read(_receiveBuf, 0, _receiveBuf.Length);
        }

        /// <summary>
        /// Read serial data
        /// </summary>
        /// <param name="buf"></param>
        /// <returns></returns>
        public int Read(byte[] buf)
        {
            // Serves queued bytes first, then makes one driver read even if the FIFO already
            // supplied some, so the call can still wait for the read timeout. Surplus driver bytes
            // are queued in order. For example, with a 4-byte buf, 1 queued byte and 6 driver
            // bytes, 4 are returned and 3 are queued.
            CheckOpen();
            int nextIndex = 0;
            int bufLen = buf.Length;
            // first see if there is data in our FIFO buffer
            while (_fifo.Count > 0) {
                buf[nextIndex++] = _fifo.Dequeue();
                if (nextIndex == bufLen) {
                    return nextIndex;
                }
            }
            // now read as much as the OS has to offer
            int inputCount;
            try {
                inputCount = ReadAllBytes();
            } catch (TimeoutException) {
                // A timeout after FIFO bytes were copied returns those bytes. Only an empty result
                // lets the timeout escape.
                if (nextIndex > 0) {
                    return nextIndex;
                }
                throw;
            }
	        if (inputCount <= 0) return nextIndex;

	        var count = 0;
	        // copy bytes to output buffer first
	        while (nextIndex < bufLen && count < inputCount) {
		        buf[nextIndex++] = _receiveBuf[count++];
	        }
	        if (count >= inputCount) return nextIndex;
	        // put the rest in FIFO buffer
	        while (count < inputCount) {
		        _fifo.Enqueue(_receiveBuf[count++]);
	        }

	        return nextIndex;
        }

        /// <summary>
        /// Read until terminator character encountered
        /// </summary>
        /// <param name="buf">Input array with space for terminator</param>
        /// <param name="terminator">Stop character</param>
        /// <returns>0: Terminator not found, n > 0: number of bytes</returns>
        public int ReadTo(byte[] buf, byte terminator)
        {
            // Collects bytes across reads until the terminator. The returned count includes the
            // terminator: 'O', 'K' and the terminator give 3. Bytes after the terminator are
            // queued for the next read.
            CheckOpen();
            var readBuffer = new byte[buf.Length];
            var index = 0;

            while (true)
            {
                int readCount;
                try {
                    readCount = Read(readBuffer);
                } catch (Exception) {
                    // On any read failure the FIFO is emptied. Bytes already copied into buf
                    // during this call are not queued again.
                    _fifo.Clear();
                    throw;
                }
                if (readCount == 0) {
                    // add to fifo - first
                    for (int i = 0; i < index; i++) {
                        _fifo.Enqueue(buf[i]);
                    }
                    return 0;
                }
                // copy bytes 
                int n = 0;
                while (n < readCount) {
                    if ((buf[index++] = readBuffer[n++]) == terminator) {
                        // done, save unused chars
                        while (n < readCount) {
                            _fifo.Enqueue(readBuffer[n++]);
                        }
                        return index;
                    }
                    // Checked only after a non-terminator byte, so a terminator in the last slot
                    // still succeeds. On overflow, the rest of readBuffer is discarded.
                    if (index == buf.Length) {
                        throw new SerialPortException("Overflow");
                    }
                }
            }
        }


        /// <summary>
        /// Returns -1 on failure, with the Win32 code in hr. The array is pinned only while
        /// ReadFile runs.
        /// </summary>
        private unsafe int ReadFileNative(byte[] bytes, int offset, int count, NativeOverlapped* overlapped, out int hr)
        {
            hr = 0;
            if ((bytes.Length - offset) < count) {
                throw new IndexOutOfRangeException();
            }
            if (bytes.Length == 0) {
                return 0;
            }
            int readResult;
            int bytesRead = 0;
            fixed(byte* bytesPtr = bytes) {
                if (_isAsync) {
                    readResult = Kernel32.ReadFile(_hPort, bytesPtr + offset, count, IntPtr.Zero, overlapped);
                }
                else {
                    readResult = Kernel32.ReadFile(_hPort, bytesPtr + offset, count, out bytesRead, IntPtr.Zero);
                }
            }
            if (readResult == 0) {
                hr = Marshal.GetLastWin32Error();
                // After error 6 the handle is marked invalid, so disposing it does not release it
                // again.
                if (hr == 6) {
                    _hPort.SetHandleAsInvalid();
                }
                return -1;
            }
            return bytesRead;
        }

        // simple synchronous write - array must be pinned
        private unsafe int WriteFileNative(byte[] bytes, int offset, int count, out int hr)
        {
            if ((bytes.Length - offset) < count) {
                throw new IndexOutOfRangeException();
            }
            if (bytes.Length == 0) {
                hr = 0;
                return 0;
            }
            int writeResult = 0;
            int bytesWritten = 0;
            fixed(byte* bytesPtr = bytes) {
                if (_isAsync) {
                    throw new NotSupportedException();
                }
                writeResult = Kernel32.WriteFile(_hPort, bytesPtr + offset, count, out bytesWritten, IntPtr.Zero);
            }
            if (writeResult == 0) {
                hr = Marshal.GetLastWin32Error();
                if (hr == 6) {
                    _hPort.SetHandleAsInvalid();
                }
                return -1;
            }
            hr = 0;
            return bytesWritten;
        }

        /// <summary>
        /// Put back into the fifo.
        /// </summary>
        /// <param name="buf">Input buffer</param>
        /// <param name="startOffset">Start offset in buffer</param>
        /// <param name="nBytes">Number of bytes</param>
        public void PushBack(byte[] buf, int startOffset, int nBytes)
        {
            // Bytes are appended behind anything already queued. They are read after older unread
            // bytes, not before them.
            for (int i = 0; i < nBytes; i++) {
                _fifo.Enqueue(buf[startOffset + i]);
            }
        }

        /// <summary>Write bytes to the serial port</summary>
        /// <param name="buf"></param>
        /// <param name="offset"></param>
        /// <param name="bytesToWrite"></param>
        /// <returns>Number of bytes written</returns>
        public int Write(byte[] buf, int offset, int bytesToWrite)
        {
            CheckOpen();
            int hr;
            // Returns the driver's byte count, which can be less than bytesToWrite. A write
            // timeout becomes TimeoutException; any other failure becomes SerialPortException.
            int nWritten = WriteFileNative(buf, offset, bytesToWrite, out hr);
            if (nWritten == -1) {
                if (hr == 0x461 /*ERROR_WRITE_TIMEOUT*/) {
                    throw new TimeoutException("Write timeout");
                }
                WinIoError();
            }
            return nWritten;
        }

        /// <summary>
        /// Write string to serial port.
        /// </summary>
        /// <param name="message">Output message</param>
        /// <returns>Bytes written matches expected - use bytes for embedded nulls.</returns>
        public bool Write(string message)
        {
            CheckOpen();
            // Encoded with the current Encoding. A short write returns false instead of throwing.
            byte[] buf = Encoding.GetBytes(message);
            return (Write(buf, 0, buf.Length) == buf.Length);
        }

        /// <summary>
        /// whichFlag is the bit position in DCB.Flags. Positions 4 and 12 are two-bit fields and 15
        /// is a 17-bit field. The old bits are cleared and setting is ORed in unmasked, so it must
        /// fit the field. For example, (12, 2) clears 0x3000 and sets 0x2000.
        /// </summary>
        internal void SetDcbFlag(int whichFlag, int setting)
        {
            setting <<= whichFlag;
            uint b1 = 1;
            if (whichFlag == 4 /*DtrControl*/|| whichFlag == 12 /*RtsControl*/) {
                b1 = 3;
            }
            else if (whichFlag == 15 /*MAX*/) {
                b1 = 0x1FFFF;
            }
            _dcb.Flags &= ~(b1 << whichFlag);
            _dcb.Flags |= (uint) setting;
        }

        /// <summary>Clear input serial port buffer.</summary>
        public void DiscardInBuffer()
        {
            CheckOpen();
            _fifo.Clear();

            // Empties both the FIFO and the driver's receive queue, so read-ahead bytes are lost
            // too, and pending reads are aborted.
            if (!Kernel32.PurgeComm(_hPort, (uint) (PurgeFlags.RxAbort | PurgeFlags.RxClear))) {
                throw new SerialPortException("Could not purge data", Marshal.GetLastWin32Error());
            }
        }

        /// <summary>Wait for all output bytes to be transferred</summary>
        public void Flush()
        {
            CheckOpen();
            // Blocks until the driver has sent all queued output.
            if (!Kernel32.FlushFileBuffers(_hPort)) {
                throw new SerialPortException("Could not flush data", Marshal.GetLastWin32Error());
            }
        }

        private void SetParity(PortSettings.Parities parity)
        {
            // The Parity byte is written for every value. The parity-check flag is only ever
            // turned on here and starts at 0 in the fresh DCB from Open.
            _dcb.Parity = (byte) parity;
            if (parity != PortSettings.Parities.None) {
                SetDcbFlag(1 /*Parity*/, 1);
            }
        }

        private void SetFlow(PortSettings.FlowControls flowControl)
        {
            bool useHardwareFlowControl = false;

            // Settings shared by all modes are written first; the switch then adds the
            // mode-specific flags.
            SetDcbFlag(7 /*TXContinueOnXOff*/, 1);
            _dcb.XonChar = 17; // DC1 ASCII for XON flow control
            _dcb.XoffChar = 19; // DC3 ASCII for XOFF flow control
            _dcb.ErrorChar = 0x15; //21
            _dcb.EofChar = 0x04;
            _dcb.EvtChar = 0;
            // DTR control 1 keeps DTR asserted while the port is open.
            SetDcbFlag(4 /*DtrControl*/, 1);
            switch (flowControl) {
                case PortSettings.FlowControls.RtsCts:
                    useHardwareFlowControl = true;
                    // RtsCts sets RTS control 2 and CTS output flow, then jumps straight to the
                    // None case, so InX/OutX are not set in this mode.
                    SetDcbFlag(12 /*RtsControl*/, 2);
                    SetDcbFlag(2 /*OutxCTSFlow*/, 1);
                    // flow continues with XOnXoff - DTR/DSR probably has to be tested
                    goto case PortSettings.FlowControls.None; // FALL THROUGH
                case PortSettings.FlowControls.XonXoff:
                    SetDcbFlag(9 /*InX*/, 1);
                    SetDcbFlag(8 /*OutX*/, 1);
                    // Limits are three quarters of RxBufSize; for example, 2048 gives 1536. The
                    // cast keeps only 16 bits.
                    _dcb.XonLim = (ushort) ((RxBufSize >> 2) * 3);
                    _dcb.XoffLim = (ushort) ((RxBufSize >> 2) * 3);
                    goto case PortSettings.FlowControls.None; // FALL THROUGH
                case PortSettings.FlowControls.None: // this check needs to be done last

                    // useHardwareFlowControl stops this shared tail from overwriting the RtsCts
                    // setting of 2 with 1.
                    if (!useHardwareFlowControl) {
                        SetDcbFlag(12 /*RtsControl*/, 1); // RTS = 1.
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("flowControl");
            }
        }

        private void CheckDisposed()
        {
            if (_disposed) {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void CheckOpen()
        {
            CheckDisposed();
            if (!IsOpen) {
                throw new InvalidOperationException("Port not open");
            }
        }

        /// <summary>
        /// Drops DTR and RTS before releasing the handle, which can reset attached devices. All
        /// errors are swallowed, and repeated calls do nothing more. The port can be opened again
        /// unless it has been disposed.
        /// </summary>
        public void Close()
        {
            try {
                if (_disposed) {
                    return;
                }
                if (_hPort != null) {
                    if (!_hPort.IsClosed) {
                        try {
                            // These setters need IsOpen, so after a failed Open they throw and the
                            // catch ignores it.
                            DtrEnable = false;
                            RtsEnable = false;
                        } catch { }
                    }
                    // actually kernel32.CloseHandle
                    _hPort.Dispose();
                    _hPort = null;
                }
                if (!IsOpen) {
                    return;
                }
                _fifo.Clear();
                IsOpen = false;
            } catch (Exception) {}
        }

        /// <summary>
        /// On the finalizer path only the flag is set. The handle is left to SafeFileHandle's own
        /// finalization.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed) {
                return;
            }
            try {
                if (disposing) {
                    // If disposing equals true, dispose all managed 
                    // and unmanaged resources.
                    Close();
                }
            } catch (Exception) {}
            _disposed = true;
        }

        public void Dispose()
        {
            // Call dispose with true value.
            Dispose(true);
            // In case a subclass of this type implements a finalizer.
            GC.SuppressFinalize(this);
        }

        ~SerialPort()
        {
            Dispose(false);
        }
        #endregion
    }
}
