/*
 * Builds an unopened SerialPort from a connection string of up to five fields separated by colons
 * or commas: port name, baud rate, parity letter, data bits and stop bits. Missing fields keep the
 * defaults COM1, 4800 baud, no parity, 8 data bits and one stop bit, and an unparseable field
 * falls back to the same default. For example, COM3:9600,e,7,2 gives COM3 at 9600 baud with even
 * parity, 7 data bits and two stop bits, while COM2 alone gets the remaining defaults. Callers
 * open and close the port.
 */
using System;
using System.IO.Ports;

namespace Dradario.Bribera.Scale
{
    public class SerialPortFactory
    {
        public static SerialPort Get(string connectionString)
        {
            string portName = "COM1";
            int baudRate = 4800;
            Parity parity = Parity.None;
            int dataBits = 8;
            StopBits stopBits = StopBits.One;

            // A null connection string throws here. Fields after the fifth are ignored, and since
            // the dot is not a separator, 1.5 stays one field.
            string[] connectionGroups = connectionString.Split(new char[] { ':', ',' });

            for (int i = 0; i < connectionGroups.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        portName = connectionGroups[i];
                        break;

                    case 1:
                        if (!int.TryParse(connectionGroups[i], out baudRate))
                            baudRate = 4800;
                        break;

                    case 2:
                        // Parity letters are matched case-insensitively; any other text means
                        // None.
                        if (connectionGroups[i].ToLower() == "e")
                            parity = Parity.Even;
                        else if (connectionGroups[i].ToLower() == "m")
                            parity = Parity.Mark;
                        else if (connectionGroups[i].ToLower() == "n")
                            parity = Parity.None;
                        else if (connectionGroups[i].ToLower() == "o")
                            parity = Parity.Odd;
                        else if (connectionGroups[i].ToLower() == "s")
                            parity = Parity.Space;
                        else
                            parity = Parity.None;
                        break;

                    case 3:
                        if (!int.TryParse(connectionGroups[i], out dataBits))
                            dataBits = 8;
                        break;

                    case 4:
                        if (connectionGroups[i].ToLower() == "n")
                            stopBits = StopBits.None;
                        else if (connectionGroups[i].ToLower() == "1")
                            stopBits = StopBits.One;
                        else if (connectionGroups[i].ToLower() == "1.5")
                            stopBits = StopBits.OnePointFive;
                        else if (connectionGroups[i].ToLower() == "2")
                            stopBits = StopBits.Two;
                        else
                            stopBits = StopBits.One;
                        break;
                }
            }

            return new SerialPort(portName, baudRate, parity, dataBits, stopBits);
        }
    }
}
