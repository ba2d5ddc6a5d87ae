namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// Serial port baudrates
    /// </summary>
    internal enum PimBaudrates
    {
        /// <summary>
        /// Each value equals its bit rate, so an int cast yields the rate directly.
        /// </summary>
        B1200 = 1200,
        B2400 = 2400,
        B4800 = 4800,
        B9600 = 9600,
        B19200 = 19200,
        B38400 = 38400,
        B57600 = 57600,
        /// <summary>
        /// Not enabled on all machines yet
        /// </summary>
        B115200 = 115200
    }
}
