using System;
using System.Collections.Generic;
using System.Management;
using TeldeLor.Api.Usb;

namespace TeldeLor.Api
{
    /// <summary>
    /// Lists the COM ports of serial devices attached over USB, in the order WMI returns them
    /// ("USB" is the first, "USB2" the second, ...).
    /// </summary>
    internal class UsbPortEnumerator : IUsbPortEnumerator
    {
        public List<String> GetPorts()
        {
            var ports = new List<string>();
            var scope = ProcessConnection.ConnectionScope(Environment.MachineName,
                ProcessConnection.ProcessConnectionOptions(), @"\root\cimv2");
            var query = new ObjectQuery("SELECT DeviceID, PNPDeviceID FROM Win32_SerialPort");
            using (var searcher = new ManagementObjectSearcher(scope, query))
            {
                foreach (ManagementObject port in searcher.Get())
                {
                    var pnpId = port["PNPDeviceID"] as string;
                    var deviceId = port["DeviceID"] as string;
                    if (deviceId != null && pnpId != null && pnpId.StartsWith("USB", StringComparison.OrdinalIgnoreCase))
                        ports.Add(deviceId);
                }
            }
            return ports;
        }
    }
}
