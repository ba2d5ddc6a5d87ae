// Stands in for the PayPoint card terminal together with its COM driver (PAYPOINTAPILib's
// paypointClass), which cannot run under Mono. It answers PAYPOINTAPILib's paypoint interface from
// what it is asked: each request is checked like the driver does (error codes), then answered a
// moment later on a worker thread through OnStatus (display text) and OnReturn (result, local mode
// data and slip). Purchases, cashbacks and refunds are approved unless the rule the run sets
// declines them (DeclineFrom); a reversal is approved only for the last approved amount of the
// account. Reconciliation prints and clears the batch of approved transactions.
// Integration 016 creates it when PAYPOINT_DRIVER names "PayPointTerminal.Terminal, PayPointTerminal".
namespace PayPointTerminal
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using PAYPOINTAPILib;

    public class Terminal : paypoint
    {
        /// <summary>
        /// The run's rule: a purchase, cashback or refund whose total (in öre) is at least this is
        /// declined by the host. Null approves every one. Starts from the PAYPOINT_DECLINE_FROM
        /// environment variable when set.
        /// </summary>
        public static int? DeclineFrom { get; set; } = ReadDeclineFrom();

        /// <summary>
        /// Time the terminal takes before it answers a request.
        /// </summary>
        private const int AnswerDelayMs = 200;

        // Driver return codes the integration knows (its PimErrorCodes).
        private const int Ok = 0;
        private const int ComNotInited = 107;
        private const int CloseWhenInBankMode = 110;
        private const int IllegalTransactionType = 111;
        private const int IllegalAmount = 113;
        private const int CannotStartTransWhenInBankMode = 114;
        private const int IllegalAdminCode = 115;
        private const int CancelWhenNotInBankMode = 128;
        private const int ComponentIsOpen = 156;

        private const short StatusDisplay = 1;
        private const char ResultOk = ' ', ResultRejected = '!';
        private const char ApprovedOnline = ' ', RejectedOrNotUpdated = '0';
        private const char HostRejected = '3', Cancelled = '4';
        private const string NoFinancialTransaction = "!0";
        private const string TerminalId = "SIM00001";
        private const string MaskedPan = "************0010";
        private const short CardIssuer = 3;

        private sealed class Approved
        {
            public char Type;
            public int Total;
            public string Account;
        }

        private readonly object _lock = new object();
        private readonly List<Approved> _batch = new List<Approved>();
        private Approved _lastApproved;
        private string _lastReceipt = string.Empty;
        private string _lastReconciliation = string.Empty;
        private bool _open;
        private bool _busy;
        private bool _cancelRequested;
        private string _account = string.Empty;
        private int _sequence;

        public event IpaypointEvents_OnReturnEventHandler OnReturn;
        public event IpaypointEvents_OnStatusEventHandler OnStatus;

        public string ver { get { return "SIM 1.0"; } }
        public int isInBankMode { get { lock (_lock) return _busy ? 1 : 0; } }
        public string display { get; private set; } = string.Empty;
        public int result { get; private set; } = ResultOk;
        public int accumulator { get; private set; } = ApprovedOnline;
        public short issuerId { get; private set; }
        public string localModeData { get; private set; } = NoFinancialTransaction;
        public string printNormal { get; private set; } = string.Empty;
        public string printSignature { get; private set; } = string.Empty;

        public string HomeDirectory { get; private set; }

        public int open(string comPort, int baudrate, string version, short protocol, short logLevel)
        {
            lock (_lock)
            {
                if (_open)
                    return ComponentIsOpen;
                _open = true;
                return Ok;
            }
        }

        public int close()
        {
            lock (_lock)
            {
                if (_busy)
                    return CloseWhenInBankMode;
                _open = false;
                return Ok;
            }
        }

        public int setHomeDirectory(string homeDirectory)
        {
            HomeDirectory = homeDirectory;
            return Ok;
        }

        public int setOptConfig(int bitmap) { return Ok; }

        public int setEcrLanguage(short language) { return Ok; }

        public void setMultiBaxNumber(string baxNumber)
        {
            lock (_lock)
                _account = baxNumber ?? string.Empty;
        }

        public void setAdminData(string data, short dataType, ref int retVal) { retVal = Ok; }

        public int startTestCom()
        {
            int res = Begin();
            if (res != Ok)
                return res;
            Answer(() => Finish(ResultOk, ApprovedOnline, 0, NoFinancialTransaction, string.Empty, "Kommunikation OK"));
            return Ok;
        }

        public int cancelRequest()
        {
            lock (_lock)
            {
                if (!_busy)
                    return CancelWhenNotInBankMode;
                _cancelRequested = true;
                return Ok;
            }
        }

        public int startTransaction(short transactionType, int amountTotal, int amountPurchase, short mode, int amountVat = 0, int amountBonus = 0)
        {
            char type = (char)transactionType;
            if (type != '0' && type != '1' && type != '2' && type != '3')
                return IllegalTransactionType;
            if (amountTotal <= 0)
                return IllegalAmount;
            int res = Begin();
            if (res != Ok)
                return res;
            Answer(() => Transact(type, amountTotal, amountVat, amountBonus));
            return Ok;
        }

        public int startAdmin(short adminCode)
        {
            string text;
            switch (adminCode)
            {
                case 0x3031: text = "Kommunikationstest OK"; break;
                case 0x3032: text = null; break;                // copy of last reconciliation
                case 0x3130: text = null; break;                // reconciliation
                case 0x3830: text = null; break;                // copy of last receipt
                case 0x3835: text = "Lagrade offlinetransaktioner: 0"; break;
                case 0x3138: text = "Inga offlinetransaktioner att skicka"; break;
                case 0x3139: text = null; break;                // turnover report
                default: return IllegalAdminCode;
            }
            int res = Begin();
            if (res != Ok)
                return res;
            Answer(() => Admin(adminCode, text));
            return Ok;
        }

        private int Begin()
        {
            lock (_lock)
            {
                if (!_open)
                    return ComNotInited;
                if (_busy)
                    return CannotStartTransWhenInBankMode;
                _busy = true;
                _cancelRequested = false;
                return Ok;
            }
        }

        private void Answer(Action answer)
        {
            Task.Run(() =>
            {
                Thread.Sleep(AnswerDelayMs);
                answer();
            });
        }

        private void Transact(char type, int total, int vat, int bonus)
        {
            Display("Sätt in eller dra kortet");
            Thread.Sleep(AnswerDelayMs);

            string account;
            bool cancelled;
            Approved last;
            lock (_lock)
            {
                account = _account;
                cancelled = _cancelRequested;
                last = _lastApproved;
            }

            char errorType = '\0';
            string errorCode = null;
            if (cancelled)
            {
                errorType = Cancelled;
                errorCode = "00";
            }
            else if (type == '2')
            {
                // A reversal must name the last approved transaction: same account, same amount.
                if (last == null || last.Type == '2' || last.Total != total || last.Account != account)
                {
                    errorType = HostRejected;
                    errorCode = "12";
                }
            }
            else if (DeclineFrom.HasValue && total >= DeclineFrom.Value)
            {
                errorType = HostRejected;
                errorCode = "05";
            }

            int sequence = Interlocked.Increment(ref _sequence);
            string slip = Slip(type, total, account, sequence, errorType == '\0' ? "GODKÄND" : "NEKAD");
            if (errorType != '\0')
            {
                Finish(ResultRejected, RejectedOrNotUpdated, 0, NoFinancialTransaction + errorType + ";" + errorCode, slip, "Nekad");
                return;
            }

            var approved = new Approved { Type = type, Total = total, Account = account };
            lock (_lock)
            {
                if (type == '2')
                    _batch.Remove(last);
                else
                    _batch.Add(approved);
                _lastApproved = approved;
                _lastReceipt = slip;
            }
            Finish(ResultOk, ApprovedOnline, CardIssuer, LocalModeData(type, total, vat, bonus, account, sequence), slip, "Godkänd");
        }

        private void Admin(short adminCode, string text)
        {
            string account;
            lock (_lock)
            {
                account = _account;
                switch (adminCode)
                {
                    case 0x3032: text = _lastReconciliation; break;
                    case 0x3830: text = _lastReceipt; break;
                    case 0x3130:
                    case 0x3139:
                        text = Totals(account, adminCode == 0x3130 ? "DAGSAVSLUT" : "OMSÄTTNING");
                        if (adminCode == 0x3130)
                        {
                            _batch.RemoveAll(a => a.Account == account);
                            _lastReconciliation = text;
                        }
                        break;
                }
            }
            Finish(ResultOk, ApprovedOnline, 0, NoFinancialTransaction, text, "Klar");
        }

        /// <summary>
        /// The batch of one account: count and sum per transaction type, refunds counted negative.
        /// </summary>
        private string Totals(string account, string title)
        {
            var items = _batch.Where(a => a.Account == account).ToList();
            int purchases = items.Where(a => a.Type != '1').Sum(a => a.Total);
            int refunds = items.Where(a => a.Type == '1').Sum(a => a.Total);
            var sb = new StringBuilder();
            sb.Append(title).Append('\n');
            sb.Append("BAX: ").Append(account).Append('\n');
            sb.Append("Terminal: ").Append(TerminalId).Append('\n');
            sb.Append("Köp: ").Append(items.Count(a => a.Type != '1')).Append(" st ").Append(Money(purchases)).Append('\n');
            sb.Append("Retur: ").Append(items.Count(a => a.Type == '1')).Append(" st ").Append(Money(refunds)).Append('\n');
            sb.Append("Netto: ").Append(Money(purchases - refunds));
            return sb.ToString();
        }

        private static string Slip(char type, int total, string account, int sequence, string outcome)
        {
            string name = type == '0' ? "KÖP" : type == '1' ? "RETUR" : type == '2' ? "MAKULERING" : "KÖP MED UTTAG";
            var sb = new StringBuilder();
            sb.Append("BAX: ").Append(account).Append('\n');
            sb.Append("Terminal: ").Append(TerminalId).Append('\n');
            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)).Append('\n');
            sb.Append(name).Append('\n');
            sb.Append("VISA ").Append(MaskedPan).Append('\n');
            sb.Append("Belopp: ").Append(Money(total)).Append('\n');
            sb.Append("Ref: ").Append(sequence.ToString("D6")).Append('\n');
            sb.Append(outcome);
            return sb.ToString();
        }

        /// <summary>
        /// The 30 ';'-separated fields of an approved transaction, in the order the integration's
        /// LocalModeData reads them.
        /// </summary>
        private static string LocalModeData(char type, int total, int vat, int bonus, string account, int sequence)
        {
            string authorization = (100000 + sequence).ToString(CultureInfo.InvariantCulture);
            var fields = new string[30];
            for (int i = 0; i < fields.Length; i++)
                fields[i] = string.Empty;
            fields[0] = CardIssuer.ToString("D2") + MaskedPan;
            fields[1] = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            fields[2] = "0";                                        // PIN verified
            fields[3] = sequence.ToString("D4");
            fields[4] = sequence.ToString("D12");
            fields[6] = total.ToString(CultureInfo.InvariantCulture);
            fields[7] = "2812";
            fields[9] = authorization;
            fields[10] = account;
            fields[11] = TerminalId;
            fields[16] = "VISA";
            fields[17] = "SIM";
            fields[18] = sequence.ToString(CultureInfo.InvariantCulture);
            fields[21] = type.ToString();
            fields[22] = "VISA";
            fields[23] = "A0000000031010";
            fields[24] = authorization;
            fields[26] = vat.ToString(CultureInfo.InvariantCulture);
            fields[28] = bonus.ToString(CultureInfo.InvariantCulture);
            return string.Join(";", fields);
        }

        private static string Money(int minorUnits)
        {
            return (minorUnits / 100m).ToString("0.00", CultureInfo.InvariantCulture) + " SEK";
        }

        private void Display(string text)
        {
            display = text;
            var handler = OnStatus;
            if (handler != null)
                handler(StatusDisplay);
        }

        /// <summary>
        /// Stores the answer, leaves bank mode and raises OnReturn, where the caller reads it.
        /// </summary>
        private void Finish(char resultCode, char accumulatorCode, short issuer, string data, string slip, string displayText)
        {
            Display(displayText);
            result = resultCode;
            accumulator = accumulatorCode;
            issuerId = issuer;
            localModeData = data;
            printNormal = slip;
            printSignature = string.Empty;
            lock (_lock)
                _busy = false;
            var handler = OnReturn;
            if (handler != null)
                handler();
        }

        private static int? ReadDeclineFrom()
        {
            int value;
            string text = Environment.GetEnvironmentVariable("PAYPOINT_DECLINE_FROM");
            return int.TryParse(text, out value) ? value : (int?)null;
        }

        // Driver calls the integration never makes.
        public int setManualCardData(string cardData) { throw new NotSupportedException(); }
        public int setEcrId(string ecrId) { throw new NotSupportedException(); }
        public int setCashierId(string cashierId) { throw new NotSupportedException(); }
        public int setEcrReceiptNum(string receiptNum) { throw new NotSupportedException(); }
        public int setEcrTransactionId(int transactionId) { throw new NotSupportedException(); }
        public int setTransactionData(string data, short dataType = 0) { throw new NotSupportedException(); }
        public int setPrintWidth(short width) { throw new NotSupportedException(); }
        public void setEcrMaxPrintSize(short maxPrintSize) { throw new NotSupportedException(); }
        public void setTransLogOperId(string operId) { throw new NotSupportedException(); }
        public void getToken(int index, ref int retVal) { throw new NotSupportedException(); }
        public void createToken(string tokenId, string tokenFunction, string tokenOrigin, string tokenScope, string tokenType, string tokenExpiration, string tokenReference, ref string pVal) { throw new NotSupportedException(); }
        public void createTokenRequest(string tokenId, string tokenFunction, string tokenScope, string tokenExpiration, ref string pVal) { throw new NotSupportedException(); }
        public int startTerminalDataSend(int dataType, string data, int dataOffset, int dataLength) { throw new NotSupportedException(); }
    }
}
