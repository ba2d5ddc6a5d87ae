/*
 * Tests the Connector against StandInPrinter entries it finds through Factory.I. Factory.I is a
 * shared singleton, so each test clears and refills it first. In the first test the connector
 * chooses the port whose name ends with the printer name and opens exactly one port. It then
 * reports drawer and offline changes, which the test makes by setting properties on the printer
 * object and awaits each through its own AutoResetEvent. Disconnect in the finally block must
 * leave OpenPorts empty. The second test shows a failed search raising ConnectFailed.
 */
using System;
using System.Threading;
using LorbeDor.StarPrint;
using LorbeDor.StarPrint.Models;
using StarMicronics.StarIO;
using Xunit;

namespace Tests
{
    public class StarPrintTests
    {
        /// <summary>
        /// The upper bound for each event wait; an event that never fires fails the matching
        /// assertion after 5 seconds.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        [Fact]
        public void ConnectsFoundPrinterAndReportsDrawerEvents()
        {
            var printer = new StandInPrinter(PrinterInterfaceType.USB, "USB:TSP100-Kassa1");
            Factory.I.Printers.Clear();
            Factory.I.Printers.Add(printer);

            var connector = new Connector(true, "", "");
            var opened = new AutoResetEvent(false);
            var closed = new AutoResetEvent(false);
            var impossible = new AutoResetEvent(false);
            connector.CashDrawerOpenedEventHandler += (s, e) => opened.Set();
            connector.CashDrawerClosedEventHandler += (s, e) => closed.Set();
            connector.PrinterImpossibleEventHandler += (s, e) => impossible.Set();

            try
            {
                // No configured port: the search finds the port whose name ends with the printer name.
                Assert.True(connector.Connect("TSP100-Kassa1"));
                Assert.Equal("USB:TSP100-Kassa1", connector.GetPortName());
                Assert.Single(Factory.I.OpenPorts);

                // A closed event arrives after connecting, before the test changes anything, so
                // the connector reports the drawer's starting state.
                Assert.True(closed.WaitOne(Wait));
                printer.CompulsionSwitch = true; // active high: the drawer is open
                Assert.True(opened.WaitOne(Wait));
                Assert.Equal(CashDrawerStatus.Open, connector.GetCashDrawerStatus());
                printer.CompulsionSwitch = false;
                Assert.True(closed.WaitOne(Wait));
                printer.Offline = true;
                Assert.True(impossible.WaitOne(Wait));
                Assert.Equal(CashDrawerStatus.Impossible, connector.GetCashDrawerStatus());
            }
            finally
            {
                connector.Disconnect();
            }
            // This is checked outside the try block, so it also confirms that Disconnect released
            // the port after a failed assertion.
            Assert.Empty(Factory.I.OpenPorts);
        }

        [Fact]
        public void ConnectFailsWhenNoPortEndsWithPrinterName()
        {
            Factory.I.Printers.Clear();
            // The only printer is a network one whose name does not end with the requested printer
            // name.
            Factory.I.Printers.Add(new StandInPrinter(PrinterInterfaceType.Network, "TCP:TSP650"));
            var connector = new Connector(true, "", "");
            bool failed = false;
            connector.ConnectFailedEventHandler += (s, e) => failed = true;

            Assert.False(connector.Connect("TSP100-Kassa1"));
            Assert.True(failed);
            Assert.Equal("", connector.GetPortName());
            // After a failed search there is no port to reconnect to, so ReConnect fails as well.
            Assert.False(connector.ReConnect());
        }
    }
}
