/*
 * Connects the Itab scale simulator and a client serial port through the two ends of a
 * pseudo-terminal pair made by socat. The test sends a weigh command and reads one reply up to the
 * carriage return. It closes everything, then gives the reply to the driver's parser through
 * ItabProbe. The simulated 1.25 must read back as 1250 once converted to grams. The same line with
 * its first character replaced must parse as an error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using Dradario.Bribera.Scale;
using Xunit;

namespace Tests
{
    public class ScaleTests
    {
        // Mono's SerialPort never raises DataReceived, which the driver waits on; the probe hands the
        // line read from the port to the driver's own parser instead.
        class ItabProbe : Dradario.Bribera.Scale.Itab.Scale
        {
            /// <summary>
            /// The line is stored in the field the driver's parser reads, then ParseResult is
            /// called directly, skipping the receive event.
            /// </summary>
            public Weight Parse(string line) { resultString = line; return ParseResult(); }
        }

        [Fact]
        public void ItabSimulatorAnswersAWeightTheDriverReads()
        {
            var dir = Path.Combine(Path.GetTempPath(), "scale" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a"), b = Path.Combine(dir, "b");
            using (var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}") { UseShellExecute = false }))
            {
                // socat creates the links asynchronously, so this polls up to 50 × 100 ms = 5 s
                // for both to exist before either is opened.
                for (int i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++) Thread.Sleep(100);
                var simulator = SimulatorFactory.Get(ScaleTypes.Itab);
                simulator.SimulatedWeight = 1.25m;
                simulator.Start(a + ":9600");
                // This gives the simulator time to open its end before the client writes the
                // command.
                Thread.Sleep(300);
                var port = SerialPortFactory.Get(b + ":9600");
                port.ReadTimeout = 3000;
                port.Open();
                port.Write("W\r");
                var line = port.ReadTo("\r");
                port.Close();
                simulator.Stop();
                socat.Kill();

                var weight = new ItabProbe().Parse(line);
                Assert.Equal(WeightStatusEnum.Ok, weight.Status);
                weight.ConvertTo(WeightUnitEnum.Grams);
                Assert.Equal(1250m, weight.Amount);
                // Only the first character differs from the valid reply, so the error status comes
                // from that character alone.
                Assert.Equal(WeightStatusEnum.UndefinedError, new ItabProbe().Parse("x" + line.Substring(1)).Status);
            }
        }
    }
}
