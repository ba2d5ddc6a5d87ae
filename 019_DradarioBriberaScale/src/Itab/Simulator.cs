/*
 * Emulates the scale on a serial port for testing. Start queues RunningSimulator on the thread
 * pool; the worker reads characters up to each carriage return and answers any line beginning with
 * W with a fixed-layout reply that carries SimulatedWeight. Stop only clears SimulatorRunning,
 * which the loop checks between reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO.Ports;

namespace Dradario.Bribera.Scale.Itab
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
                // If the port cannot be opened, the worker ends without reporting it and
                // SimulatorRunning stays true.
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
                        // A read timeout just loops back so that SimulatorRunning is checked
                        // again.
                        continue;
                    }

                    if (readValue != 13)
                    {
                        buffer += ((char)readValue).ToString();
                    }
                    else
                    {
                        if (buffer.StartsWith("W"))
                        {
                            // The weight is formatted with three integer and three decimal digits,
                            // so 12.5 becomes 012.500, and a comma separator from the current
                            // culture is turned into a dot for the scale's invariant parse.
                            byte[] simulatedWeightBytes = Encoding.ASCII.GetBytes(string.Format("{0:000.000}", this.SimulatedWeight).Replace(',', '.'));
                            byte[] resultBytes = new byte[] { (byte)'w', (byte)' ', (byte)' ', (byte)' ', (byte)'0', (byte)'.', (byte)'8', (byte)'7', (byte)'0', (byte)' ', (byte)'k', (byte)'g', (byte)' ', (byte)' ', (byte)' ', (byte)'0', (byte)'0', (byte)'0', 13 };
                            // The seven number characters replace template positions 3 to 9, where
                            // Itab.Scale reads the amount; a value of 1000 or more formats longer
                            // and also overwrites the unit field.
                            simulatedWeightBytes.CopyTo(resultBytes, 3);

                            // 19 bytes: the 18 characters Itab.Scale checks for, plus the carriage
                            // return.
                            port.Write(resultBytes, 0, 19);

                        }
                        buffer = "";
                    }
                }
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
