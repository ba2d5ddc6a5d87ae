// Stand-in for the Nets BAXI .NET control (BBS.BAXI.BaxiCtrl) together with the card terminal it
// drives. Only the members LorbeDor.Integration.Baxi.Lib uses. The "terminal" answers through the
// control's own events on a worker thread, like the real device: display texts, a printed receipt,
// a local-mode result and TerminalReady. Whether a card payment is approved is decided by
// StandInTerminal.DeclineAmountsEndingIn, which the run sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;

namespace BBS.BAXI
{
    /// <summary>The rule the run sets for the stand-in terminal.</summary>
    public static class StandInTerminal
    {
        /// <summary>
        /// Amounts (in öre/cents) whose last digits equal this text are declined, e.g. "13".
        /// Null or empty approves every amount. Read from BAXI_STANDIN_DECLINE_ENDING if set.
        /// </summary>
        public static string DeclineAmountsEndingIn = Environment.GetEnvironmentVariable("BAXI_STANDIN_DECLINE_ENDING");

        /// <summary>
        /// How long the card holder takes for each step on the terminal (card, PIN), in ms.
        /// </summary>
        public static int StepMilliseconds = 300;

        internal static bool Declines(int amount)
        {
            var ending = DeclineAmountsEndingIn;
            return !string.IsNullOrEmpty(ending) && Math.Abs(amount).ToString(CultureInfo.InvariantCulture).EndsWith(ending);
        }
    }

    public class BaxiCtrl
    {
        public string VendorInfoExtended { get; set; }
        public string LogFilePath { get; set; }
        public int UseExtendedLocalMode { get; set; }
        public int ComPort { get; set; }
        public int BaudRate { get; set; }
        public int SocketListener { get; set; }
        public string SerialDriver { get; set; }
        public int SocketListenerPort { get; set; }
        public string HostIpAddress { get; set; }
        public int HostPort { get; set; }
        public int TraceLevel { get; set; }
        public int CutterSupport { get; set; }
        public int PrinterWidth { get; set; } = 32;
        public int LogAutoDeleteDays { get; set; }

        /// <summary>Why the last method call was refused (0 = not refused).</summary>
        public int MethodRejectCode { get; private set; }
        public string MethodRejectInfo { get; private set; }

        public event LocalModeEventHandler OnLocalMode;
        public event BaxiErrorEventHandler OnError;
        public event TerminalReadyEventHandler OnTerminalReady;
        public event DisplayTextEventHandler OnDisplayText;
        public event PrintTextEventHandler OnPrintText;
        public event JsonReceivedHandler OnJsonReceived;

        private readonly object sync = new object();
        private bool open;
        private bool busy;
        private int sequence;
        // Approved financial transactions since the last reconciliation / Z report.
        private readonly List<KeyValuePair<int, int>> batch = new List<KeyValuePair<int, int>>();   // (type, signed amount)
        private KeyValuePair<int, int>? lastApproved;

        private const string TerminalId = "STANDIN1";
        private const string CardPan = "************0010";
        private const string CardAid = "A0000000031010";

        public int Open()
        {
            lock (sync)
            {
                if (open)
                {
                    return Reject(2, "Already open");
                }
                open = true;
                MethodRejectCode = 0;
                MethodRejectInfo = "";
            }
            Run(() => Raise(OnTerminalReady, new TerminalReadyEventArgs()));
            return 1;
        }

        public int Close()
        {
            lock (sync)
            {
                if (!open)
                {
                    return Reject(3, "Not open");
                }
                open = false;
                MethodRejectCode = 0;
                return 1;
            }
        }

        public bool IsOpen()
        {
            lock (sync) { return open; }
        }

        public int TransferAmount(TransferAmountArgs args)
        {
            if (!Accept())
            {
                return 0;
            }
            Run(() => Financial(args));
            return 1;
        }

        public int Administration(AdministrationArgs args)
        {
            if (args.AdmCode == 0x3132)
            {
                // Cancel is accepted while a request runs; the terminal ends the request it holds.
                lock (sync)
                {
                    if (!open)
                    {
                        return Reject(3, "Not open");
                    }
                    MethodRejectCode = 0;
                }
                Run(() => Finish(new LocalModeEventArgs { Result = 2, RejectionReason = "Cancelled", ResponseCode = "", TerminalID = TerminalId, Timestamp = Now() }));
                return 1;
            }
            if (!Accept())
            {
                return 0;
            }
            Run(() => Admin(args.AdmCode));
            return 1;
        }

        private bool Accept()
        {
            lock (sync)
            {
                if (!open)
                {
                    Reject(3, "Not open");
                    return false;
                }
                if (busy)
                {
                    Reject(5, "Busy");
                    return false;
                }
                busy = true;
                MethodRejectCode = 0;
                MethodRejectInfo = "";
                return true;
            }
        }

        private int Reject(int code, string info)
        {
            MethodRejectCode = code;
            MethodRejectInfo = info;
            return 0;
        }

        private void Financial(TransferAmountArgs args)
        {
            string name;
            int sign = 1;
            switch (args.Type1)
            {
                case 48: name = "KÖP"; break;
                case 51: name = "KÖP + KONTANT"; break;
                case 49: name = "RETUR"; sign = -1; break;
                case 50: name = "ÅTERKÖP"; sign = -1; break;
                default:
                    Raise(OnError, new BaxiErrorEventArgs { ErrorCode = 1001, ErrorString = "Unsupported transaction type " + args.Type1 });
                    Finish(new LocalModeEventArgs { Result = 2, RejectionReason = "Unsupported type", TerminalID = TerminalId, Timestamp = Now() });
                    return;
            }

            Raise(OnDisplayText, new DisplayTextEventArgs { DisplayText = "Belopp " + Money(args.Amount1) });
            Raise(OnDisplayText, new DisplayTextEventArgs { DisplayText = "Sätt i kort" });
            Thread.Sleep(StandInTerminal.StepMilliseconds);
            Raise(OnDisplayText, new DisplayTextEventArgs { DisplayText = "Ange PIN" });
            Thread.Sleep(StandInTerminal.StepMilliseconds);

            bool declined = StandInTerminal.Declines(args.Amount1);
            int seq = Interlocked.Increment(ref sequence);
            string stan = seq.ToString("000000");

            Raise(OnDisplayText, new DisplayTextEventArgs { DisplayText = declined ? "Nekad" : "Godkänd" });

            var receipt = new StringBuilder();
            Line(receipt, name);
            Line(receipt, "Term: " + TerminalId);
            Line(receipt, "Kort: " + CardPan);
            Line(receipt, "Belopp: " + Money(args.Amount1));
            if (args.Type1 == 51)
            {
                Line(receipt, "Varav kontant: " + Money(args.Amount1 - args.Amount2));
            }
            Line(receipt, "Ref: " + stan);
            Line(receipt, declined ? "NEKAD" : "GODKÄND");
            Raise(OnPrintText, new PrintTextEventArgs { PrintText = receipt.ToString() });

            if (!declined)
            {
                lock (sync)
                {
                    batch.Add(new KeyValuePair<int, int>(args.Type1, sign * args.Amount1));
                    lastApproved = batch[batch.Count - 1];
                }
            }

            Finish(new LocalModeEventArgs
            {
                Result = declined ? 2 : 0,
                AccumulatorUpdate = declined ? 0 : 1,
                AccountType = "8",
                AID = CardAid,
                CardIssuerName = "VISA",
                TruncatedPan = CardPan,
                IssuerId = 3,
                ResponseCode = declined ? "05" : "00",
                RejectionReason = declined ? "Nekad av kortutgivare" : "",
                RejectionSource = declined ? 1 : 0,
                StanAuth = stan,
                SequenceNumber = seq.ToString(),
                SessionNumber = "1",
                TerminalID = TerminalId,
                Timestamp = Now(),
                TotalAmount = args.Amount1,
                VerificationMethod = 0,
                OptionalData = args.OptionalData
            });
        }

        private void Admin(int code)
        {
            switch (code)
            {
                case 0x3130:    // reconciliation: report, then a new batch
                case 0x3136:    // X report
                case 0x3137:    // Z report
                    var report = new StringBuilder();
                    Line(report, code == 0x3130 ? "AVSTÄMNING" : code == 0x3136 ? "X-RAPPORT" : "Z-RAPPORT");
                    Line(report, "Term: " + TerminalId);
                    lock (sync)
                    {
                        int count = batch.Count, sum = 0;
                        foreach (var t in batch) sum += t.Value;
                        Line(report, "Antal: " + count);
                        Line(report, "Summa: " + Money(sum));
                        if (code != 0x3136)
                        {
                            batch.Clear();
                            lastApproved = null;
                        }
                    }
                    Raise(OnPrintText, new PrintTextEventArgs { PrintText = report.ToString() });
                    Finish(new LocalModeEventArgs { Result = 1, TerminalID = TerminalId, Timestamp = Now(), XZCounter = sequence.ToString() });
                    return;

                case 0x3134:    // annul the last approved transaction
                    KeyValuePair<int, int>? last;
                    lock (sync)
                    {
                        last = lastApproved;
                        if (last != null)
                        {
                            batch.Remove(last.Value);
                            lastApproved = null;
                        }
                    }
                    if (last == null)
                    {
                        Finish(new LocalModeEventArgs { Result = 2, RejectionReason = "Ingen transaktion att annullera", TerminalID = TerminalId, Timestamp = Now() });
                        return;
                    }
                    var annul = new StringBuilder();
                    Line(annul, "ANNULLERING");
                    Line(annul, "Belopp: " + Money(Math.Abs(last.Value.Value)));
                    Raise(OnPrintText, new PrintTextEventArgs { PrintText = annul.ToString() });
                    Finish(new LocalModeEventArgs { Result = 1, TotalAmount = Math.Abs(last.Value.Value), TerminalID = TerminalId, Timestamp = Now() });
                    return;

                case 0x313E:    // software download
                case 0x313F:    // dataset download
                    Raise(OnDisplayText, new DisplayTextEventArgs { DisplayText = "Nedladdning" });
                    Finish(new LocalModeEventArgs { Result = 1, TerminalID = TerminalId, Timestamp = Now() });
                    return;

                default:
                    Raise(OnError, new BaxiErrorEventArgs { ErrorCode = 1002, ErrorString = "Unknown admin code " + code });
                    Finish(new LocalModeEventArgs { Result = 3, TerminalID = TerminalId, Timestamp = Now() });
                    return;
            }
        }

        private void Finish(LocalModeEventArgs result)
        {
            Raise(OnLocalMode, result);
            lock (sync) { busy = false; }
            Raise(OnTerminalReady, new TerminalReadyEventArgs());
        }

        private void Line(StringBuilder sb, string text)
        {
            int width = PrinterWidth > 0 ? PrinterWidth : 32;
            sb.Append(text.Length > width ? text.Substring(0, width) : text).Append('\n');
        }

        private static string Money(int minor)
        {
            return (minor / 100m).ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }

        private void Raise<T>(Delegate handler, T args)
        {
            handler?.DynamicInvoke(this, args);
        }

        private static void Run(Action work)
        {
            new Thread(() => work()) { IsBackground = true }.Start();
        }
    }
}
