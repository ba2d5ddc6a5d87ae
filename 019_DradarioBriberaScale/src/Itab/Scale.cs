/*
 * Reads a weight from a scale over a serial port by sending a single W request and parsing the
 * reply, which ends with a carriage return. GetWeight calls QueryWeight, which opens a fresh port
 * from SerialPortFactory, sends the request and then polls in WaitForResult. Meanwhile
 * port_DataReceived runs on the port's event thread, appends incoming characters to resultString
 * and clears readInProgress when it reaches the carriage return. Those fields are the only link
 * between the two threads, so one instance should not run two queries at once. If the status is
 * Ok, ParseResult turns the buffered text into a Weight; otherwise a Weight that carries only the
 * failure status is returned.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Globalization;

namespace Dradario.Bribera.Scale.Itab
{
    public class Scale : IScale
    {
        public string ConnectionString { get; set; }
        public short ReadTimeout { get; set; }
        public short WriteTimeout { get; set; }
        public short QueryTimeout { get; set; }
        public short StatusReadTimeout { get; set; }

        /// <summary>
        /// Reply text collected by port_DataReceived, without the terminating carriage return.
        /// </summary>
        protected string resultString = "";
        /// <summary>
        /// Set while a reply is awaited; the handler ignores data while it is false and clears it
        /// at the carriage return.
        /// </summary>
        protected bool readInProgress = false;
        /// <summary>
        /// Cleared by WaitForResult when the wait times out; QueryWeight reads it to report
        /// UndefinedError.
        /// </summary>
        protected bool hasResult = false;

        public Scale()
        {
            // ReadTimeout and WriteTimeout are milliseconds for the port; QueryTimeout counts 100
            // ms polling ticks, so 20 allows about 2.1 seconds before giving up.
            this.ReadTimeout = 2000;
            this.WriteTimeout = 500;
            this.QueryTimeout = 20;
            this.StatusReadTimeout = 50;
        }

        public Weight GetWeight(WeightUnitEnum desiredUnit)
        {
            Weight currentWeight = this.GetWeight();

            // Conversion also runs on a failed reading, which holds 0 kg, so its amount stays 0.
            if (currentWeight.Unit != desiredUnit)
                currentWeight.ConvertTo(desiredUnit);

            return currentWeight;
        }

        public Weight GetWeight()
        {
            WeightStatusEnum queryStatus = this.QueryWeight();

            if (queryStatus == WeightStatusEnum.Ok)
            {
                return this.ParseResult();
            }

            return new Weight { Status = queryStatus };
        }

        protected WeightStatusEnum QueryWeight()
        {
            WeightStatusEnum weightQueryStatus = WeightStatusEnum.Ok;

            // A new port is built and opened for every query and closed again before the method
            // returns.
            SerialPort port = SerialPortFactory.Get(this.ConnectionString);
            port.ReadTimeout = this.ReadTimeout;
            port.WriteTimeout = this.WriteTimeout;

            try
            {
                port.Open();
            }
            catch { return WeightStatusEnum.UndefinedError; }

            this.resultString = "";
            this.hasResult = true;

            port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);

            // Stale bytes are discarded and resultString cleared before readInProgress is set, so
            // the first character the handler appends belongs to this reply.
            port.DiscardInBuffer();
            this.resultString = "";
            this.readInProgress = true;
            this.hasResult = true;

            try
            {
                // Write or wait failures are reported as an error once the port has been closed
                // and the handler detached.
                port.Write(new byte[] { (byte)'W', 13 }, 0, 2);
                // Polls from tick 0; on return, hasResult is false if no carriage return arrived
                // within QueryTimeout ticks.
                this.WaitForResult(0);
            }
            catch { weightQueryStatus = WeightStatusEnum.UndefinedError; }

            // A timed-out wait is reported as UndefinedError even if some characters had already
            // arrived.
            if (!this.hasResult)
                weightQueryStatus = WeightStatusEnum.UndefinedError;


            try
            {
                if (port != null)
                {
                    port.DataReceived -= new SerialDataReceivedEventHandler(port_DataReceived);
                    port?.Close();
                }
            }
            catch { }

            return weightQueryStatus;
        }

        /// <summary>
        /// Sleeps in 100 ms ticks while readInProgress is set, starting the count at initTick, and
        /// returns the final count. With QueryTimeout 20 and initTick 0 it gives up when the count
        /// reaches 21. It then clears readInProgress so late data is ignored, and clears hasResult
        /// so the caller sees the timeout.
        /// </summary>
        protected int WaitForResult(int initTick)
        {
            this.hasResult = true;
            int tick = initTick;
            while (this.readInProgress)
            {
                Thread.Sleep(100);

                tick++;

                if (tick > this.QueryTimeout)
                {
                    this.hasResult = false;
                    readInProgress = false;
                    break;
                }
            }

            return tick;
        }

        /// <summary>
        /// Accepts only a six-character reply that starts with ws. The fourth character is read as
        /// a digit: an odd value means ScaleNotReady and an even one Ok, so a 3 gives
        /// ScaleNotReady.
        /// </summary>
        protected WeightStatusEnum ParseStatus()
        {
            if (this.resultString.Length != 6)
                return WeightStatusEnum.UndefinedError;

            if (this.resultString.Substring(0, 2) != "ws")
                return WeightStatusEnum.UndefinedError;

            string statusString = this.resultString.Substring(3, 1);
            int weightStatusCode = 0;
            if (!int.TryParse(statusString, out weightStatusCode))
                return WeightStatusEnum.UndefinedError;

            if ((weightStatusCode & 1) != 0)
                return WeightStatusEnum.ScaleNotReady;
            else
                return WeightStatusEnum.Ok;
        }

        /// <summary>
        /// Expects exactly 18 characters beginning with w in either case. Characters 3 to 9 hold
        /// the amount, parsed with the invariant culture so the decimal point is a dot, and
        /// characters 10 and 11 hold the unit. Status is left at its default, Ok.
        /// </summary>
        protected Weight ParseResult()
        {
            if (this.resultString.Length != 18)
            {
                return new Weight { Status = WeightStatusEnum.UndefinedError };
            }

            if (this.resultString.Substring(0, 1).ToLower() != "w")
            {
                return new Weight { Status = WeightStatusEnum.UndefinedError };
            }

            string amountString = this.resultString.Substring(3, 7);
            string unitString = this.resultString.Substring(10, 2);

            decimal amount;
            try
            {
                amount = decimal.Parse(amountString, CultureInfo.InvariantCulture);
            }
            catch
            {
                return new Weight { Status = WeightStatusEnum.UndefinedError };
            }

            // Trimming lets a one-letter unit padded with a space match g or t; any unrecognised
            // unit text falls back to Kilograms.
            unitString = unitString.ToLower().Trim();
            WeightUnitEnum unit;

            switch (unitString)
            {
                case "g":
                    unit = WeightUnitEnum.Grams;
                    break;

                case "kg":
                    unit = WeightUnitEnum.Kilograms;
                    break;

                case "t":
                    unit = WeightUnitEnum.Tons;
                    break;

                default:
                    unit = WeightUnitEnum.Kilograms;
                    break;
            }

            return new Weight
                       {
                           Amount = amount,
                           Unit = unit
                       };
        }

        /// <summary>
        /// Runs on the port's event thread. Characters after the carriage return in the same chunk
        /// are dropped, and data arriving while no reply is awaited is ignored.
        /// </summary>
        void port_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (!this.readInProgress)
                return;

            SerialPort sp = (SerialPort)sender;
            string inString = sp.ReadExisting();

            char[] chars = inString.ToCharArray();
            foreach (char c in chars)
            {
                if (c == '\r')
                {
                    this.readInProgress = false;
                    break;
                }

                this.resultString += c.ToString();
            }
        }
    }
}
