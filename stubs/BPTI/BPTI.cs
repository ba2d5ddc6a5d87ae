// Stands in for the Babs Paylink card terminal's COM library (BPTI: CoBptiX3, its event interface
// and the event sink). Only the members part 007's BabsPaylink calls are here. It is a managed
// terminal: the connection point hands events to the subscribed sink, a purchase or refund is
// approved or declined by the rule the run sets (BptiTerminal.Approve; default: amounts ending in
// 13 öre are declined), and the terminal prints its receipts line by line from what it was sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BPTI
{
    /// <summary>Events the terminal raises towards the cashier program.</summary>
    [Guid("6B0F3A52-1D9C-4E6B-9A57-3C1E2B7D4F10")]
    public interface ICoBpTiX2Events
    {
        /// <summary>The terminal's status changed (see BptiTerminal status codes).</summary>
        void statusChange(int newStatus);
        /// <summary>A text for the terminal display.</summary>
        void terminalDisplay(string text);
        /// <summary>One printed line of a receipt (receiptType: 0 customer, 1 merchant, 2 batch, 3 other).</summary>
        void printText(int receiptType, string text);
        /// <summary>A started operation ended. result 0 = approved, otherwise the terminal's decline code.</summary>
        void transactionResult(int transType, int result, string text);
    }

    /// <summary>Receives the terminal's events and passes them on as .NET events.</summary>
    public class BPTIEventSink : ICoBpTiX2Events
    {
        public int LastStatus { get; private set; } = -1;

        public event Action<int> StatusChanged;
        public event Action<string> Display;
        public event Action<int, string> Print;
        public event Action<int, int, string> Result;

        public void statusChange(int newStatus)
        {
            LastStatus = newStatus;
            StatusChanged?.Invoke(newStatus);
        }

        public void terminalDisplay(string text) => Display?.Invoke(text);

        public void printText(int receiptType, string text) => Print?.Invoke(receiptType, text);

        public void transactionResult(int transType, int result, string text) => Result?.Invoke(transType, result, text);
    }

    /// <summary>The rule and state of the stand-in terminal, shared by every CoBptiX3 (one terminal per till).</summary>
    public static class BptiTerminal
    {
        public const int StatusDisconnected = 0;
        public const int StatusConnected = 1;
        public const int StatusOpen = 2;
        public const int StatusBusy = 3;

        /// <summary>Decides a purchase (4352) or refund (4353) by type and amount in öre. Set by the run.</summary>
        public static Func<int, int, bool> Approve = (transType, amount) => Math.Abs(amount) % 100 != 13;

        /// <summary>Approved amounts since the last batch close, in öre (refunds negative).</summary>
        internal static readonly List<int> Batch = new List<int>();
    }

    /// <summary>The terminal API object.</summary>
    public class CoBptiX3 : IConnectionPointContainer
    {
        private readonly SinkPoint point = new SinkPoint();
        private int status = BptiTerminal.StatusDisconnected;
        private int transType;
        private int lastType;
        private int lastAmount;
        private int lastVat;
        private int lastCashBack;
        private bool lastApproved;
        private string lastCode = "";

        private void Status(int s) { status = s; point.Each(e => e.statusChange(s)); }
        private void Display(string t) => point.Each(e => e.terminalDisplay(t));
        private void PrintLine(int type, string t) => point.Each(e => e.printText(type, t));
        private void Result(int type, int result, string t) => point.Each(e => e.transactionResult(type, result, t));

        private void RequireConnection()
        {
            if (status == BptiTerminal.StatusDisconnected)
                throw new COMException("Terminal not connected", unchecked((int)0x80004005));
        }

        public void initRs232(int comPort, string config) => Status(BptiTerminal.StatusConnected);

        public void initLan(string address, int port)
        {
            if (string.IsNullOrEmpty(address))
                throw new COMException("No terminal address", unchecked((int)0x80004005));
            Status(BptiTerminal.StatusConnected);
        }

        public void open() { RequireConnection(); Status(BptiTerminal.StatusOpen); }

        public void close() { RequireConnection(); Status(BptiTerminal.StatusConnected); }

        public void disconnect() => Status(BptiTerminal.StatusDisconnected);

        public void terminate() => status = BptiTerminal.StatusDisconnected;

        public void start(int type)
        {
            RequireConnection();
            transType = type;
            if (type == 4358)
            {
                CloseBatch();
                return;
            }
            Status(BptiTerminal.StatusBusy);
            Display(type == 4353 ? "RETUR" : "KÖP");
        }

        public void sendAmounts(int amount, int vat, int cashBack)
        {
            RequireConnection();
            if (transType != 4352 && transType != 4353)
            {
                Result(transType, 1, "Ingen transaktion startad");
                return;
            }
            lastType = transType;
            lastAmount = amount;
            lastVat = vat;
            lastCashBack = cashBack;
            Display(string.Format(CultureInfo.InvariantCulture, "BELOPP {0:0.00}", (amount + cashBack) / 100m));
            lastApproved = BptiTerminal.Approve(transType, amount);
            lastCode = lastApproved ? (100000 + Math.Abs(amount * 7 + cashBack) % 900000).ToString(CultureInfo.InvariantCulture) : "";
            if (lastApproved)
                BptiTerminal.Batch.Add(transType == 4353 ? -amount : amount + cashBack);
            transType = 0;
            Status(BptiTerminal.StatusOpen);
            PrintSlip(0);
            Result(lastType, lastApproved ? 0 : 5, lastApproved ? "GODKÄND" : "NEKAD");
        }

        private void PrintSlip(int receiptType)
        {
            PrintLine(receiptType, receiptType == 0 ? "KUNDENS KVITTO" : "BUTIKENS KVITTO");
            PrintLine(receiptType, lastType == 4353 ? "RETUR" : "KÖP");
            PrintLine(receiptType, string.Format(CultureInfo.InvariantCulture, "BELOPP {0:0.00}", lastAmount / 100m));
            if (lastCashBack != 0)
                PrintLine(receiptType, string.Format(CultureInfo.InvariantCulture, "KONTANT {0:0.00}", lastCashBack / 100m));
            if (lastVat != 0)
                PrintLine(receiptType, string.Format(CultureInfo.InvariantCulture, "MOMS {0:0.00}", lastVat / 100m));
            PrintLine(receiptType, lastApproved ? "GODKÄND " + lastCode : "NEKAD");
        }

        private void CloseBatch()
        {
            int sum = 0;
            foreach (int a in BptiTerminal.Batch) sum += a;
            PrintLine(2, "BATCHAVSLUT");
            PrintLine(2, "ANTAL " + BptiTerminal.Batch.Count.ToString(CultureInfo.InvariantCulture));
            PrintLine(2, string.Format(CultureInfo.InvariantCulture, "TOTALT {0:0.00}", sum / 100m));
            BptiTerminal.Batch.Clear();
            transType = 0;
            Result(4358, 0, "BATCH AVSLUTAD");
        }

        public void cancel()
        {
            if (transType == 4352 || transType == 4353)
            {
                int type = transType;
                transType = 0;
                Status(BptiTerminal.StatusOpen);
                Result(type, 2, "AVBRUTEN");
            }
        }

        public void end() => transType = 0;

        public void customerReceipt() { if (lastType != 0) PrintSlip(0); }

        public void merchantReceipt() { if (lastType != 0) PrintSlip(1); }

        public void batchReport() => PrintLine(2, "ANTAL " + BptiTerminal.Batch.Count.ToString(CultureInfo.InvariantCulture));

        public void currentBatch() => batchReport();

        public void unsentTransactions() => PrintLine(3, "OSÄNDA 0");

        public void terminalConfig() => PrintLine(3, "STATUS " + status.ToString(CultureInfo.InvariantCulture));

        public void testHostConnection() => Result(0, status == BptiTerminal.StatusDisconnected ? 1 : 0, "TEST");

        public void sendCardData(string card, string expireDate, string cvv) { }

        public void sendApprovalCode(string code) { }

        public void transLogByNbr(int kind, int number) => PrintLine(kind == 12 ? 2 : 3, "LOGG " + number.ToString(CultureInfo.InvariantCulture));

        public void transLogByPeriod(int kind, string from, string to) => PrintLine(2, "LOGG " + from + " - " + to);

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotImplementedException();

        /// <summary>
        /// An interface id other than ICoBpTiX2Events gives a null connection point here with no
        /// error, whereas the COM contract reports CONNECT_E_NOCONNECTION for it, which .NET
        /// interop turns into a COMException for the caller.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ppCP = riid == typeof(ICoBpTiX2Events).GUID ? point : null;
        }

        private class SinkPoint : IConnectionPoint
        {
            private readonly Dictionary<int, ICoBpTiX2Events> sinks = new Dictionary<int, ICoBpTiX2Events>();
            private int next;

            public void Each(Action<ICoBpTiX2Events> raise)
            {
                foreach (var s in new List<ICoBpTiX2Events>(sinks.Values)) raise(s);
            }

            /// <summary>
            /// A sink object that does not implement ICoBpTiX2Events fails here with an
            /// InvalidCastException from the cast, whereas the COM contract answers such a sink
            /// with CONNECT_E_CANNOTCONNECT, seen through interop as a COMException.
            /// </summary>
            public void Advise(object pUnkSink, out int pdwCookie)
            {
                pdwCookie = ++next;
                sinks[pdwCookie] = (ICoBpTiX2Events)pUnkSink;
            }

            /// <summary>
            /// A cookie that was never handed out, or was already removed, is ignored silently
            /// here, whereas the COM contract reports CONNECT_E_NOCONNECTION for it.
            /// </summary>
            public void Unadvise(int dwCookie) => sinks.Remove(dwCookie);

            public void GetConnectionInterface(out Guid pIID) => pIID = typeof(ICoBpTiX2Events).GUID;

            /// <summary>
            /// This stub throws NotImplementedException, whereas the COM contract has a connection
            /// point hand back the container it belongs to.
            /// </summary>
            public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotImplementedException();

            public void EnumConnections(out IEnumConnections ppEnum) => throw new NotImplementedException();
        }
    }
}
