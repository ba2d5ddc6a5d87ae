namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// How the till reaches its BAXI terminal; read by the Terminal(versionNum, posId, config)
    /// constructor.
    /// </summary>
    public class ConnectionSettings
    {
        public ConnectionTypeEnum ConnectionType { get; set; }
        public int ComPort { get; set; }
        public int SocketListenerPort { get; set; }
        public string LogPath { get; set; }
        public EnvironmentEnum Environment { get; set; }
        public CountryEnum OperationalCountry { get; set; }
    }
}
