// Stands in for Star Micronics' StarIO SDK (the vendor library of the Star receipt printer; not
// served). Only the members LorbeDor.StarPrint.Connector calls. There is no device behind it: the
// run registers the printers it should find (Factory.I.Printers) and sets what each one reports
// (drawer sensor level, offline); a port keeps the settings and timeout it was opened with.
using System;
using System.Collections.Generic;
using System.Linq;

namespace StarMicronics.StarIO
{
    public enum PrinterInterfaceType
    {
        Network,
        BluetoothLE,
        Serial,
        USB,
        Bluetooth,
        Lightning
    }

    public class PortException : Exception
    {
        public PortException(string message) : base(message) { }
    }

    public class PortInfo
    {
        public PortInfo(string portName)
        {
            PortName = portName;
        }

        public string PortName { get; }
    }

    public class StarPrinterStatus
    {
        /// <summary>Level of the drawer sensor (compulsion switch) input.</summary>
        public bool CompulsionSwitch { get; set; }
    }

    public interface IPort
    {
        string PortName { get; }
        StarPrinterStatus GetParsedStatus();
    }

    /// <summary>
    /// A printer of the stand-in: where it is found and what it reports, both set by the run.
    /// </summary>
    public class StandInPrinter
    {
        public StandInPrinter(PrinterInterfaceType interfaceType, string portName)
        {
            InterfaceType = interfaceType;
            PortName = portName;
        }

        public PrinterInterfaceType InterfaceType { get; }
        public string PortName { get; }

        /// <summary>Drawer sensor level the printer reports.</summary>
        public volatile bool CompulsionSwitch;

        /// <summary>When set, status reads fail as with a printer that is off or unplugged.</summary>
        public volatile bool Offline;
    }

    public class Factory
    {
        public static readonly Factory I = new Factory();

        private readonly object sync = new object();
        private readonly List<Port> openPorts = new List<Port>();

        /// <summary>The printers the stand-in finds; the run fills it.</summary>
        public List<StandInPrinter> Printers { get; } = new List<StandInPrinter>();

        /// <summary>Ports currently open (not released).</summary>
        public IList<IPort> OpenPorts
        {
            get { lock (sync) return openPorts.Cast<IPort>().ToList(); }
        }

        public List<PortInfo> SearchPrinter(PrinterInterfaceType interfaceType)
        {
            lock (sync)
                return Printers.Where(p => p.InterfaceType == interfaceType).Select(p => new PortInfo(p.PortName)).ToList();
        }

        public IPort GetPort(string portName, string portSettings, int timeoutMillis)
        {
            lock (sync)
            {
                var printer = Printers.FirstOrDefault(p => p.PortName == portName);
                if (printer == null || printer.Offline)
                    throw new PortException("Failed to open port " + portName);
                var port = new Port(printer, portSettings, timeoutMillis);
                openPorts.Add(port);
                return port;
            }
        }

        public void ReleasePort(IPort port)
        {
            lock (sync)
            {
                var p = port as Port;
                if (p == null || !openPorts.Remove(p))
                    throw new PortException("Port is not open");
                p.Released = true;
            }
        }

        public class Port : IPort
        {
            private readonly StandInPrinter printer;

            internal Port(StandInPrinter printer, string portSettings, int timeoutMillis)
            {
                this.printer = printer;
                PortSettings = portSettings;
                TimeoutMillis = timeoutMillis;
            }

            public string PortName => printer.PortName;
            public string PortSettings { get; }
            public int TimeoutMillis { get; }
            public bool Released { get; internal set; }

            public StarPrinterStatus GetParsedStatus()
            {
                if (Released)
                    throw new PortException("Port is released");
                if (printer.Offline)
                    throw new PortException("Printer does not answer on " + printer.PortName);
                return new StarPrinterStatus { CompulsionSwitch = printer.CompulsionSwitch };
            }
        }
    }
}
