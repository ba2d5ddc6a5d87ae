namespace TeldeLor.Api.W32SerialPort
{
    /// <summary>
    /// Line settings and timeouts for SerialPort.Open. The enum values are those the DCB takes.
    /// Timeouts are in milliseconds, as in COMMTIMEOUTS.
    /// </summary>
    internal class PortSettings
    {
        public enum Stopbits
        {
            One = 0,
            OnePointFive = 1,
            Two = 2
        }

        public enum Parities
        {
            None = 0,
            Odd = 1,
            Even = 2,
            Mark = 3,
            Space = 4
        }

        public enum FlowControls
        {
            None,
            RtsCts,
            XonXoff
        }

        public int Baudrate { get; set; }
        public int Databits { get; set; }
        public Stopbits Stopbit { get; set; }
        public Parities Parity { get; set; }
        public FlowControls FlowControl { get; set; }
        public int ReadIntervalTimeout { get; set; }
        public int ReadTotalTimeoutMultiplier { get; set; }
        public int ReadTotalTimeoutConstant { get; set; }
        public int WriteTotalTimeoutMultiplier { get; set; }
        public int WriteTotalTimeoutConstant { get; set; }
    }
}
