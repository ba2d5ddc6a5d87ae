/*
 * Emulates the two-step scale protocol on a serial port. Start queues RunningSimulator on the
 * thread pool, which reads characters up to each carriage return. It answers WS with a ready
 * status and WE with SimulatedWeight in a fixed reply layout, and ignores other lines. Stop clears
 * SimulatorRunning, which the loop checks between reads; leaving the loop, including through an
 * exception, closes the port.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO.Ports;

namespace Dradario.Bribera.Scale.Stathmos
{
    public class Simulator : ISimulator
    {
        public decimal SimulatedWeight { get; set; }
        public WeightUnitEnum WeightUnit { get; set; }
        public bool SimulatorRunning { get; set; }

        protected string ConnectionString { get; set; }

        public void Start(string connectionString)
        {
            this.ConnectionString = connectionString;
            this.SimulatorRunning = true;

            ThreadPool.QueueUserWorkItem(this.RunningSimulator);
        }

        protected void RunningSimulator(object o)
        {
            string buffer = "";

            SerialPort port = null;

            try
            {
                port = SerialPortFactory.Get(this.ConnectionString);
                port.Open();
            }
            catch
            {
                // An open failure ends the worker silently, with SimulatorRunning still true.
                return;
            }

            try
            {
                while (this.SimulatorRunning)
                {
                    int readValue;
                    try
                    {
                        readValue = port.ReadChar();
                    }
                    catch (TimeoutException)
                    {
                        // A read timeout loops back to recheck SimulatorRunning.
                        continue;
                    }

                    if (readValue != 13)
                    {
                        buffer += ((char)readValue).ToString();
                    }
                    else
                    {
                        // WS is tested first; both tests look only at the start of the line.
                        if (buffer.StartsWith("WS"))
                        {
                            // The status reply is six characters whose fourth is 0, an even digit,
                            // so Stathmos.Scale.ParseStatus returns Ok.
                            port.Write(new byte[] { (byte)'w', (byte)'s', (byte)'0', (byte)'0', (byte)'0', (byte)'0', 13 }, 0, 7);
                        }
                        else if (buffer.StartsWith("WE"))
                        {
                            // Formatted as 000.000, so 7.25 becomes 007.250, with a comma
                            // separator replaced by a dot for the invariant parse on the reading
                            // side.
                            byte[] simulatedWeightBytes = Encoding.ASCII.GetBytes(string.Format("{0:000.000}", this.SimulatedWeight).Replace(',', '.'));
                            byte[] resultBytes = new byte[] { (byte)'w', (byte)'e', (byte)' ', (byte)'1', (byte)'3', (byte)'2', (byte)'4', (byte)'.', (byte)'5', (byte)'7', (byte)' ', (byte)'k', (byte)'g', (byte)' ', (byte)' ', 13 };
                            // Overwrites positions 3 to 9, the amount field that Stathmos.Scale
                            // reads, while the unit at 11 and 12 stays as in the template; values
                            // of 1000 or more format longer and spill into position 10 and beyond.
                            simulatedWeightBytes.CopyTo(resultBytes, 3);

                            // 16 bytes: the 15-character reply plus the carriage return.
                            port.Write(resultBytes, 0, 16);
                        }
                        buffer = "";

                    }
                } // while (SimulatorRunning)
            }
            catch
            {
            }
            finally
            {
                port.Close();
            }
        }

        public void Stop()
        {
            this.SimulatorRunning = false;
        }
    }
}
