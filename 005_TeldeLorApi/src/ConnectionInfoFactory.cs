/*
 * Chooses the connection description from the start of the trimmed connection string, ignoring
 * case. An "http" prefix, which also covers "https", builds a TcpConnectionInfo, and "COM" or
 * "USB" builds a ComConnectionInfo. Anything else throws ArgumentException.
 */
using System;
using TeldeLor.Api;

namespace TeldeLor.Api
{
    public class ConnectionInfoFactory : IConnectionInfoFactory
    {
        public ConnectionInfoBase Create(string connectionString)
        {
            connectionString = connectionString.Trim();
            if (connectionString.StartsWith("http", StringComparison.InvariantCultureIgnoreCase))
            {
                return new TcpConnectionInfo(connectionString);
            }
            if (connectionString.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase) ||
                connectionString.StartsWith("USB", StringComparison.InvariantCultureIgnoreCase))
            {
                return new ComConnectionInfo(connectionString);
            }
            throw new ArgumentException("unknown connection type", "connectionString");
        }
    }
}
