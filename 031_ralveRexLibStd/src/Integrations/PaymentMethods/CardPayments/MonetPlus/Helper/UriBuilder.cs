/*
 * Builds the HTTP endpoint URL for each payment terminal operation by joining the plain http
 * scheme, the terminal address from Settings, a fixed API base path and a path segment for the
 * operation. Build is a static lookup with no shared state beyond read-only fields; it either
 * returns a URL string or throws for operations it cannot map.
 */
using System;
using log4net;
using System.Reflection;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Helper
{
    public class UriBuilder
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The fixed path between the terminal address and the operation segment; every URL that
        /// Build returns contains it.
        /// </summary>
        static readonly string BaseUrl = "api/switchio/pay/v2";
        static readonly string Protocol = "http";


        /// <summary>
        /// Operations that Build maps to URL path segments; each segment is the member name in
        /// lower snake case, such as LastTransaction to last_transaction.
        /// </summary>
        public enum OperationType
        {
            TransactionStatus,
            Info,
            Terminal,
            Payment,
            Refund,
            Reverse,
            Status,
            Confirm,
            Closing,
            Cancel,
            DaughterCompanies,
            LastTransaction,
            Transactions,
            Result,
            ReferralRefund
        }

        public static string Build(OperationType operationType, Settings settings)
        {
            switch (operationType)
            {
                case OperationType.TransactionStatus:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/transaction_status";

                case OperationType.Info:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/info";

                case OperationType.Terminal:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/terminal";

                case OperationType.Payment:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/payment";

                case OperationType.Refund:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/refund";

                case OperationType.Reverse:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/reverse";

                case OperationType.Status:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/status";

                case OperationType.Confirm:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/confirm";

                case OperationType.Closing:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/closing";

                case OperationType.Cancel:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/cancel";

                // DaughterCompanies has no endpoint here, so requesting it throws
                // NotImplementedException.
                case OperationType.DaughterCompanies:
                    throw new NotImplementedException("DaugherCompanies not implemented");

                case OperationType.LastTransaction:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/last_transaction";

                case OperationType.Transactions:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/transactions";

                case OperationType.Result:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/result";

                case OperationType.ReferralRefund:
                    return Protocol + "://" + settings.TerminalAddress + "/" + BaseUrl + "/referral_refund";

                // Reached only by a value cast from an integer outside the enum; the value is
                // logged as fatal before a plain Exception is thrown.
                default:
                    log.Fatal("Unhandled OperationType: " + operationType.ToString());
                    throw new Exception("Unknown OperationType!");
            }
        }
    }
}
