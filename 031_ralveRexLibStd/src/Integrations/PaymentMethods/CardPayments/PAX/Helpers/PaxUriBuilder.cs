/*
 * Builds the HTTPS request URLs for the terminal's REST service, choosing the path and query
 * string from the requested operation. Each URL uses settings.TransactionAddress as host, the
 * fixed ApiVersion path segment and settings.SerialNumber as the tid parameter.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Helpers
{
    public class PaxUriBuilder
    {
        /// <summary>
        /// Shared by every case, so changing it moves all endpoints at once.
        /// </summary>
        private static readonly string ApiVersion = "1.0.0";

        public enum OperationType
        {
            Pair,
            StartTransaction,
            TransactionStatus,
            XReport,
            ZReport,
            HistoryReport,
            Status,
            CancelTransaction
        }

        /// <summary>
        /// Booleans are interpolated with bool.ToString, so UsePrinter = true yields
        /// "disablePrinting=False" and silent = false yields "silent=False". transactionId,
        /// pairingCode and silent are only read by the cases that use them.
        /// </summary>
        public static string Build(OperationType operationType, PaxSettings settings,
            string transactionId = "", string pairingCode = "", bool silent = false)
        {
            switch (operationType)
            {
                case OperationType.HistoryReport:
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/historyReports?" +
                        $"tid={settings.SerialNumber}&disablePrinting={!settings.UsePrinter}";
                case OperationType.Pair:
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/pair?tid={settings.SerialNumber}&pairingCode={pairingCode}";
                case OperationType.StartTransaction:
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/transaction?tid={settings.SerialNumber}&silent={silent}&disablePrinting={!settings.UsePrinter}";
                case OperationType.TransactionStatus:
                    // Same path as StartTransaction; the uti parameter carries the transactionId
                    // being queried.
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/transaction?tid={settings.SerialNumber}&uti={transactionId}";
                case OperationType.XReport:
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/reports?" +
                        $"tid={settings.SerialNumber}&disablePrinting={!settings.UsePrinter}&reportType=XReport";
                case OperationType.ZReport:
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/reports?" +
                        $"tid={settings.SerialNumber}&disablePrinting={!settings.UsePrinter}&reportType=ZReport";
                case OperationType.Status:
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/status?tid={settings.SerialNumber}";
                case OperationType.CancelTransaction:
                    // Same URL shape as StartTransaction minus the silent flag, so the two differ
                    // only in that parameter.
                    return $"https://{settings.TransactionAddress}/POSitiveWebLink/{ApiVersion}/rest/transaction?" +
                        $"tid={settings.SerialNumber}&disablePrinting={!settings.UsePrinter}";
                default:
                    // A value outside the listed members, such as a cast integer, yields an empty
                    // string instead of throwing, so callers must check for it.
                    return "";
            }
        }
    }
}
