/*
 * Reads a weight from a scale over a serial port in two steps. It sends repeated WS status polls
 * until the scale reports ready, then one WE request whose reply is parsed as the weight.
 * GetWeight calls QueryWeight, which opens a fresh port, and catches any exception so that
 * failures come back as a Weight with a non-Ok status. Replies are gathered into resultString by
 * port_DataReceived on the port's event thread, which clears readInProgress at the carriage
 * return, while WaitForResult polls that flag in 100 ms ticks. These fields are shared by every
 * query on the instance.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Globalization;

namespace Dradario.Bribera.Scale.Stathmos
{
    public class Scale : IScale
    {
        public string ConnectionString { get; set; }
        public short ReadTimeout { get; set; }
        public short WriteTimeout { get; set; }
        public short QueryTimeout { get; set; }
        public short StatusReadTimeout { get; set; }

        /// <summary>
        /// Reply text gathered by the handler, without its carriage return.
        /// </summary>
        protected string resultString = "";
        /// <summary>
        /// Set while a reply is awaited; cleared by the handler at the carriage return or by
        /// WaitForResult on timeout.
        /// </summary>
        protected bool readInProgress = false;
        /// <summary>
        /// False after a timed-out wait.
        /// </summary>
        protected bool hasResult = false;

        public Scale()
        {
            // QueryTimeout caps a single wait at about 2.1 s of 100 ms ticks; StatusReadTimeout,
            // 50 ticks, caps the whole status-polling phase.
            this.ReadTimeout = 2000;
            this.WriteTimeout = 500;
            this.QueryTimeout = 20;
            this.StatusReadTimeout = 50;
        }

        public Weight GetWeight(WeightUnitEnum desiredUnit)
        {
            Weight currentWeight = this.GetWeight();

            // A failed reading holds 0 kg, so converting it leaves the amount at 0.
            if (currentWeight.Unit != desiredUnit)
                currentWeight.ConvertTo(desiredUnit);

            return currentWeight;
        }

        public Weight GetWeight()
        {
            // Starts as UndefinedError, so an exception thrown before QueryWeight returns, such as
            // a null ConnectionString failing in SerialPortFactory, yields that status.
            WeightStatusEnum queryStatus = WeightStatusEnum.UndefinedError;
            try 
            {
                queryStatus = this.QueryWeight();

                if (queryStatus == WeightStatusEnum.Ok)
                {
                    return this.ParseResult();
                }
            }
            catch (Exception)
            { }



            return new Weight { Status = queryStatus };
        }

        protected WeightStatusEnum QueryWeight()
        {
            WeightStatusEnum weightQueryStatus = WeightStatusEnum.Ok;

            // A new port is created and opened for each query; every later return path closes it.
            SerialPort port = SerialPortFactory.Get(this.ConnectionString);
            port.ReadTimeout = this.ReadTimeout;
            port.WriteTimeout = this.WriteTimeout;

            try
            {
                port.Open();
            }
            catch
            {
                return WeightStatusEnum.UndefinedError;
            }

            this.resultString = "";
            this.hasResult = true;
            // Set only by an Ok status; ScaleNotReady repeats the poll.
            bool weightStatusReceived = false;

            port.DataReceived += new SerialDataReceivedEventHandler(port_DataReceived);

            // The tick count carries over between polls, so StatusReadTimeout bounds the total
            // status wait rather than each poll.
            int statusTick = 0;
            while (!weightStatusReceived)
            {
                // readInProgress is set before writing so that the handler accepts the reply.
                this.readInProgress = true;
                this.resultString = "";
                try { port.Write(new byte[] { (byte)'W', (byte)'S', 13 }, 0, 3); }
                catch { port.Close(); return WeightStatusEnum.UndefinedError; }
                statusTick = this.WaitForResult(statusTick);
                // ParseStatus works on whatever text arrived, even after a timed-out wait.
                weightQueryStatus = this.ParseStatus();

                // Checked before the status switch, so once the count passes StatusReadTimeout the
                // last parsed status is returned and WE is never sent.
                if (statusTick > this.StatusReadTimeout)
                {
                    this.hasResult = false;
                    port.Close();
                    return weightQueryStatus;
                }

                // ScaleNotReady falls through the switch and loops to another WS poll.
                switch (weightQueryStatus)
                {
                    case WeightStatusEnum.Ok:
                        weightStatusReceived = true;
                        break;

                    case WeightStatusEnum.UndefinedError:
                        port.Close();
                        return weightQueryStatus;
                }
            }

            // Discards leftover status bytes so that the weight reply starts the buffer.
            port.DiscardInBuffer();
            this.resultString = "";
            this.readInProgress = true;
            this.hasResult = true;

            try { port.Write(new byte[] { (byte)'W', (byte)'E', 13 }, 0, 3); }
            catch { port.Close(); return WeightStatusEnum.UndefinedError; }
            // The count restarts at 0, giving the weight reply its own QueryTimeout window.
            int requestTick = this.WaitForResult(0);
            // A timed-out weight wait overrides the Ok status.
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
        /// Sleeps in 100 ms ticks from initTick while readInProgress is set and returns the count.
        /// It stops once the count passes QueryTimeout, clearing hasResult and readInProgress. With
        /// QueryTimeout 20, a call that starts at 0 and gets no reply returns 21, and one starting
        /// at 21 returns 22 after a single tick.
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
        /// A valid status reply has six characters: ws, any character, then a digit. Bit 0 of that
        /// digit means not ready, so 0 gives Ok and 1 gives ScaleNotReady.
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
        /// A weight reply has 15 characters and starts with we. Characters 3 to 9 hold the amount,
        /// parsed with the invariant culture, and characters 11 and 12 hold the unit, which
        /// defaults to Kilograms when unknown. The returned Weight keeps the default Status, Ok.
        /// </summary>
        protected Weight ParseResult()
        {
            if (this.resultString.Length != 15)
            {
                return new Weight { Status = WeightStatusEnum.UndefinedError };
            }

            if (this.resultString.Substring(0, 2) != "we")
            {
                return new Weight { Status = WeightStatusEnum.UndefinedError };
            }

            string amountString = this.resultString.Substring(3, 7);
            string unitString = this.resultString.Substring(11, 2);

            decimal amount;
            try
            {
                amount = decimal.Parse(amountString, CultureInfo.InvariantCulture);
            }
            catch
            {
                return new Weight { Status = WeightStatusEnum.UndefinedError };
            }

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
        /// Appends characters until a carriage return, which ends the wait; the rest of that chunk
        /// is dropped, and any data arriving while readInProgress is false is discarded.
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
