using System;
using TeldeLor.Api.Interfaces;

namespace TeldeLor.Api
{
    /// <summary>
    /// Picks the unit protocol from the connection info: XCCSP over HTTP for a
    /// TcpConnectionInfo, CCSP over a serial port for a ComConnectionInfo.
    /// </summary>
    internal class UnitFactory : IUnitFactory
    {
        public IUnit Create(ILogger logger, ConnectionInfoBase connectionInfo)
        {
            if (connectionInfo == null)
                throw new ArgumentNullException("connectionInfo");

            if (connectionInfo is TcpConnectionInfo)
                return new XccspUnit(logger);

            if (connectionInfo is ComConnectionInfo)
                return new CcspUnit(logger, new Rs232CommunicatorFactory(), new UsbPortEnumerator());

            throw new ArgumentException("unknown connection type: " + connectionInfo.GetType().Name, "connectionInfo");
        }
    }
}
