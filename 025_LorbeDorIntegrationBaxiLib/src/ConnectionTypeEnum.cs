/*
 * Lists the two ways a connection can be made: serial, or as a TCP/IP server.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// ConnectionTypeEnum
    /// </summary>
    public enum ConnectionTypeEnum
    {
        Serial,
        TcpIpServer
    }
}
