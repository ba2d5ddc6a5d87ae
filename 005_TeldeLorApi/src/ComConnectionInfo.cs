/*
 * Describes a serial or USB link: port name, line speed and flow control, built either from
 * separate values or from a connection string such as "COM3:19200,RTS". The Port setter accepts
 * "COM" followed by a number from 1 to 9999, or anything starting with "USB", and stores the value
 * upper-case. The Speed setter fills in a default that depends on the port, so Port has to be
 * assigned before Speed, as both constructors do. Nonzero speeds outside the listed baud rates are
 * rejected.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

namespace TeldeLor.Api
{
    // ReSharper disable InconsistentNaming
    public class ComConnectionInfo : ConnectionInfoBase
    // ReSharper restore InconsistentNaming
    {
        public enum FlowControls
        {
            None,
            RtsCts,
        }

        /// <summary>
        /// The inclusive range allowed for the number after "COM".
        /// </summary>
        private const int FirstValidPort = 1;
        private const int LastValidPort = 9999;
        private const string UsbPort = "USB";
        private const int DefaultUsbSpeed = 115200;
        private const int DefaultComSpeed = 9600;
        private string _port;
        private int _speed;

        public FlowControls Flow { get; protected set; }

        public string Port
        {
            get { return _port; }
            protected set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Port");
                }
                if (value.StartsWith("COM", StringComparison.InvariantCultureIgnoreCase))
                {
                    int portNum;
                    // A plain "COM" or a non-numeric suffix fails here with FormatException.
                    if (!int.TryParse(value.Substring(3), out portNum))
                    {
                        throw new FormatException();
                    }
                    if (portNum < FirstValidPort || portNum > LastValidPort)
                    {
                        throw new ArgumentOutOfRangeException("Port", value, string.Format("Port number must be between {0} and {1}", FirstValidPort, LastValidPort));
                    }
                }
                else if (!value.StartsWith(UsbPort, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Reached only when the value starts with neither "COM" nor "USB"; text after
                    // "USB" is never checked.
                    throw new FormatException("port must be in the format 'USB', 'USB<num>' or 'COM<num>' where <num> is the port number");
                }
                _port = value.ToUpperInvariant();
            }
        }

        public int Speed
        {
            get { return _speed; }
            protected set
            {
                // Re-assigning the current nonzero speed does nothing.
                if (_speed != 0 && value == _speed)
                {
                    return;
                }
                // Zero means the default: 115200 for USB ports and 9600 otherwise. _port must
                // already be set, because the choice reads it.
                if (value == 0)
                {
                    _speed = _port.StartsWith(UsbPort, StringComparison.InvariantCultureIgnoreCase)
                                 ? DefaultUsbSpeed
                                 : DefaultComSpeed;
                }
                else
                {
                    // Only the baud rates in ValidSpeeds pass; e.g. 4800 throws ArgumentException.
                    if (!ValidSpeeds.Contains(value))
                    {
                        throw new ArgumentException("Speed not valid", "Speed");
                    }
                    _speed = value;
                }
            }
        }

        public ComConnectionInfo(string port, int speed = 0, FlowControls flow = FlowControls.None)
        {
            Port = port;
            Speed = speed;
            Flow = flow;
        }

        // ReSharper disable InconsistentNaming
        private static readonly HashSet<int> ValidSpeeds = new HashSet<int>
            {
                9600,
                19200,
                38400,
                57600,
                115200
            };
        // ReSharper restore InconsistentNaming

        protected readonly Regex ConnectionStringRegex =
            new Regex(@"^(?i)(?<Port>(COM|USB)\d*):?(?:(?<Speed>\d{3,6})(?:,(?<Flow>(N(one)?)|(R(TS)?)|(D(TR)?)))?(?:,(?<Options>.*))?)?$", RegexOptions.Compiled);

        /// <summary>
        /// Create an USB connection using default values
        /// </summary>
        /// <returns></returns>
        public static ComConnectionInfo CreateUsbConnectionInfo()
        {
            // Gives the same result as passing "USB" with speed 0, with the defaults spelled out.
            return new ComConnectionInfo(UsbPort, DefaultUsbSpeed, FlowControls.None);
        }

        public ComConnectionInfo(string connectionString)
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }
            // The pattern ignores case. It takes a COM or USB port with optional digits and an
            // optional ':', then optionally a 3 to 6 digit speed, a flow code after a comma, and
            // further comma-separated text. Example: "com3:19200,r" gives COM3, 19200, RtsCts, and
            // "USB" alone gives USB, 115200, None.
            Match m = ConnectionStringRegex.Match(connectionString);
            if (!m.Success)
            {
                throw new ArgumentException("Invalid format", "connectionString");
            }
            // The regex lets a plain "COM" through, and the Port setter then throws
            // FormatException.
            Port = m.Groups["Port"].Value;
            string speed = m.Groups["Speed"].Value;
            if (string.IsNullOrEmpty(speed))
            {
                bool isUsb = Port.StartsWith(UsbPort, StringComparison.InvariantCultureIgnoreCase);
                Speed = isUsb ? DefaultUsbSpeed : DefaultComSpeed;
            }
            else
            {
                int speedValue;
                // The regex limits the speed to 3 to 6 digits, so it parses. The Speed setter
                // still rejects values outside ValidSpeeds, e.g. "COM1:1200".
                if (!int.TryParse(m.Groups["Speed"].Value, out speedValue))
                {
                    throw new ArgumentOutOfRangeException("connectionString", "Port speed has an invalid value");
                }
                Speed = speedValue;
            }
            string flow = m.Groups["Flow"].Value;
            if (string.IsNullOrEmpty(flow))
            {
                Flow = FlowControls.None;
            }
            else
            {
                // Matching is done on the upper-cased text. D and DTR are accepted but give
                // FlowControls.None, since the enum has no DTR member.
                switch (m.Groups["Flow"].Value.ToUpper())
                {
                    case "N":
                    case "NONE":
                        Flow = FlowControls.None;
                        break;
                    case "D":
                    case "DTR":
                        Flow = FlowControls.None;
                        break;
                    case "R":
                    case "RTS":
                        Flow = FlowControls.RtsCts;
                        break;
                    default:
                        throw new ArgumentException("Connection string has invalid format. (Flow control)");
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Port: {0}, Speed: {1}, Flow: {2}", Port, Speed, Flow);
        }
    }
}
