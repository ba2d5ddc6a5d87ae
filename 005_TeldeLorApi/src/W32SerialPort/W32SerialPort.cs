/*
 * Declares Win32 serial-port interop types: escape-function codes, purge flags and the native
 * COMMTIMEOUTS timeout struct.
 */
using System;
using System.Runtime.InteropServices;

namespace TeldeLor.Api.W32SerialPort
{
    #region Enums and structs

    internal enum CommEscapes : uint
    {
        SETXOFF = 1,
        SETXON = 2,
        SETRTS = 3,
        CLRRTS = 4,
        SETDTR = 5,
        CLRDTR = 6,
        SETBREAK = 8,
        CLRBREAK = 9,
        SETIR = 10,
        CLRIR = 11
    }

    /// <summary>
    /// Values combine by bitwise OR, e.g. RxAbort | RxClear gives 0x000A.
    /// </summary>
    [Flags]
    internal enum PurgeFlags : int
    {
        TxAbort = 0x0001,
        RxAbort = 0x0002,
        TxClear = 0x0004,
        RxClear = 0x0008
    }

    /// <summary>
    /// Field order and int sizes must match the native struct, or marshaling breaks.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct COMMTIMEOUTS
    {
        public int ReadIntervalTimeout;
        public int ReadTotalTimeoutMultiplier;
        public int ReadTotalTimeoutConstant;
        public int WriteTotalTimeoutMultiplier;
        public int WriteTotalTimeoutConstant;
    }

    #endregion
}
