using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace TeldeLor.Api.W32SerialPort
{
    /// <summary>
    /// kernel32 calls the SerialPort class makes on a comm handle.
    /// </summary>
    internal static class Kernel32
    {
        /// <summary>
        /// Win32 error codes a comm port call may leave in GetLastWin32Error.
        /// </summary>
        public enum SerialErrors
        {
            ERROR_FILE_NOT_FOUND = 2,
            ERROR_PATH_NOT_FOUND = 3,
            ERROR_ACCESS_DENIED = 5,
            ERROR_INVALID_HANDLE = 6,
            ERROR_GEN_FAILURE = 31,
            ERROR_SHARING_VIOLATION = 32,
            ERROR_INVALID_PARAMETER = 87,
            ERROR_SEM_TIMEOUT = 121,
            ERROR_OPERATION_ABORTED = 995,
            ERROR_IO_PENDING = 997,
            ERROR_COUNTER_TIMEOUT = 1121
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern SafeFileHandle CreateFile(string lpFileName, int dwDesiredAccess, int dwShareMode,
            IntPtr securityAttrs, int dwCreationDisposition, int dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool EscapeCommFunction(SafeFileHandle hFile, int dwFunc);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetCommTimeouts(SafeFileHandle hFile, ref COMMTIMEOUTS lpCommTimeouts);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetCommState(SafeFileHandle hFile, ref DCB lpDCB);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetupComm(SafeFileHandle hFile, int dwInQueue, int dwOutQueue);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool PurgeComm(SafeFileHandle hFile, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool FlushFileBuffers(SafeFileHandle hFile);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern unsafe int ReadFile(SafeFileHandle handle, byte* bytes, int numBytesToRead,
            IntPtr numBytesRead_mustBeZero, NativeOverlapped* overlapped);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern unsafe int ReadFile(SafeFileHandle handle, byte* bytes, int numBytesToRead,
            out int numBytesRead, IntPtr mustBeZero);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern unsafe int WriteFile(SafeFileHandle handle, byte* bytes, int numBytesToWrite,
            out int numBytesWritten, IntPtr mustBeZero);
    }

    /// <summary>
    /// Access rights for CreateFile.
    /// </summary>
    [Flags]
    internal enum GenericTypes : uint
    {
        Write = 0x40000000,
        Read = 0x80000000
    }

    /// <summary>
    /// CreateFile creation dispositions; comm devices take OPEN_EXISTING.
    /// </summary>
    internal enum CreationDispositions
    {
        CREATE_NEW = 1,
        CREATE_ALWAYS = 2,
        OPEN_EXISTING = 3,
        OPEN_ALWAYS = 4,
        TRUNCATE_EXISTING = 5
    }

    /// <summary>
    /// Win32 DCB: the comm port settings passed to SetCommState. Flags holds the bit fields
    /// (fBinary at bit 0 ... fAbortOnError at bit 14) that SerialPort.SetDcbFlag sets.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct DCB
    {
        public uint DCBlength;
        public uint BaudRate;
        public uint Flags;
        public ushort wReserved;
        public ushort XonLim;
        public ushort XoffLim;
        public byte ByteSize;
        public byte Parity;
        public byte StopBits;
        public byte XonChar;
        public byte XoffChar;
        public byte ErrorChar;
        public byte EofChar;
        public byte EvtChar;
        public ushort wReserved1;
    }

    /// <summary>
    /// Characters of the serial line protocol.
    /// </summary>
    internal static class RS232
    {
        /// <summary>
        /// Carriage return, which ends every CCSP frame.
        /// </summary>
        public const byte Cr = 0x0D;
    }
}
