/*
 * Settings holder for reaching a terminal, either by IP address and port or by serial port and
 * baud rate.
 */
namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    public class ClientInformation
    {
        public TerminalConnectionType ConnectionType { get; set; }
        public string IpAddress { get; set; }
        public int Port { get; set; }
        public int ComPort { get; set; }
        public int BaudRate { get; set; }
        public string LogPath { get; set; }
        public string IntegrationKey { get; set; }
        public string CurrencyCode { get; set; }
        public bool ExternalNetworking { get; set; }
        public char DialogOption { get; set; }

        /// <summary>
        /// Only three settings get defaults here; strings stay null and numbers stay zero until
        /// set.
        /// </summary>
        public ClientInformation()
        {
            DialogOption = '1';
            CurrencyCode = "0752";
            ExternalNetworking = true;
        }
    }
}
