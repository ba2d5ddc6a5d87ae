// Stand-in for the PosPlus control unit (kontrollenhet) on a serial line, 57600 baud 8N1. Under
// Linux it sits on one end of a socat pseudo-terminal pair; the POS opens the other end (Mono needs
// stubs/ptyserial/libptyserial.so preloaded to open a pty as a serial port).
// Frames, as the POS sends them: "<command> <arguments...> <CRC>" ended by "\n\r", where CRC is the
// CRC-16 (polynomial 0x1021, start 0) of everything before it including the space, in upper-case
// hex without leading zeros. Answers: "<status> <fields...>" ended by "\n\r"; status 0 is success.
//   ver                      -> 0 ver PosPlus <Version> serial <UnitId>
//   kd <yyyyMMddHHmm> <orgno> <cashier> <receipt no> <normal|kopia|profo> <return> <sale> <vat1..4>
//                            -> 0 <control code>
// Amounts take a decimal comma ("125,50"), VAT slots are "<rate>;<amount>". Faults: -3 unknown
// command, -2 CRC, 1 argument count, 2 date, 3 organisation number, 4 cashier id, 5 receipt number,
// 6 receipt type, 8 return amount, 9 sale amount, 10-13 VAT slot, 14 too many cashiers (the run sets
// MaxCashiers), 21 both sale and return amount set. The control code is HMAC-SHA1 of the receipt
// fields keyed by the unit id, 40 hex digits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PosPlusControlUnit
{
    public class PosPlusPeer : IDisposable
    {
        private static readonly Regex Amount = new Regex(@"^\d+,\d\d$");
        private readonly HashSet<string> _cashiers = new HashSet<string>();
        private SerialPort _port;
        private Thread _thread;
        private volatile bool _running;

        public string UnitId { get; set; }
        public string Version { get; set; }
        public int MaxCashiers { get; set; }

        /// <summary>Every receipt frame the unit accepted, without its CRC, in order.</summary>
        public List<string> Receipts { get; } = new List<string>();

        public PosPlusPeer()
        {
            UnitId = "PP0000123456";
            Version = "2.1.0";
            MaxCashiers = 8;
        }

        public void Start(string portName)
        {
            _port = new SerialPort(portName, 57600, Parity.None, 8, StopBits.One) { NewLine = "\n\r", ReadTimeout = 200 };
            _port.Open();
            _running = true;
            _thread = new Thread(Serve) { IsBackground = true, Name = "PosPlusPeer" };
            _thread.Start();
        }

        public void Dispose()
        {
            _running = false;
            if (_thread != null)
                _thread.Join(2000);
            if (_port != null)
                _port.Close();
        }

        private void Serve()
        {
            while (_running)
            {
                string line;
                try
                {
                    line = _port.ReadLine();
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                _port.WriteLine(Answer(line));
            }
        }

        /// <summary>Answers one frame.</summary>
        public string Answer(string frame)
        {
            int lastSpace = frame.LastIndexOf(' ');
            if (lastSpace < 0 || frame.Substring(lastSpace + 1) != Crc(frame.Substring(0, lastSpace + 1)))
                return "-2";
            var f = frame.Substring(0, lastSpace).Split(' ');
            switch (f[0])
            {
                case "ver":
                    return f.Length == 1 ? string.Format("0 ver PosPlus {0} serial {1}", Version, UnitId) : "1";
                case "kd":
                    return Receipt(f);
                default:
                    return "-3";
            }
        }

        private string Receipt(string[] f)
        {
            if (f.Length != 12)
                return "1";
            DateTime date;
            if (!DateTime.TryParseExact(f[1], "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return "2";
            if (!Regex.IsMatch(f[2], @"^\d{10}$"))
                return "3";
            if (!Regex.IsMatch(f[3], @"^[0-9A-Za-z]{1,16}$"))
                return "4";
            if (!Regex.IsMatch(f[4], @"^\d{1,10}$"))
                return "5";
            if (f[5] != "normal" && f[5] != "kopia" && f[5] != "profo")
                return "6";
            if (!Amount.IsMatch(f[6]))
                return "8";
            if (!Amount.IsMatch(f[7]))
                return "9";
            for (int i = 0; i < 4; i++)
            {
                var vat = f[8 + i].Split(';');
                if (vat.Length != 2 || !Amount.IsMatch(vat[0]) || !Regex.IsMatch(vat[1], @"^-?\d+,\d\d$"))
                    return (10 + i).ToString(CultureInfo.InvariantCulture);
            }
            if (f[6] != "0,00" && f[7] != "0,00")
                return "21";
            var text = string.Join(" ", f);
            lock (_cashiers)
            {
                if (!_cashiers.Contains(f[2] + "/" + f[3]))
                {
                    if (_cashiers.Count >= MaxCashiers)
                        return "14";
                    _cashiers.Add(f[2] + "/" + f[3]);
                }
                Receipts.Add(text);
            }
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(UnitId)))
            {
                return "0 " + string.Concat(hmac.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>CRC-16, polynomial 0x1021, start value 0, most significant bit first.</summary>
        public static string Crc(string text)
        {
            int crc = 0;
            foreach (byte b in Encoding.ASCII.GetBytes(text))
            {
                crc ^= b << 8;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? ((crc << 1) ^ 0x1021) & 0xFFFF : (crc << 1) & 0xFFFF;
            }
            return crc.ToString("X", CultureInfo.InvariantCulture);
        }
    }
}
