/*
 * Extension methods on the Belrirex connection that record outgoing requests in the transaction
 * log before sending them, and that remember the last request so it can be sent again.
 * SendLoggedRequest tags a listed request type with an echo value from TransactionLog, stores the
 * request, then sends it. ResendRequest sends the stored request unchanged. The stored request
 * lives in one static field, so it is shared by every Connection instance, and the client argument
 * of the get and set methods is not consulted.
 */
using Dradario.Isupos.Belrirex.Lib;
using Belrirex.Connect2T;
using log4net;
using System.Reflection;

namespace Dradario.Isupos.Belrirex.Lib.Extensions
{
    public static class BelrirexExtensions
    {
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Holds whatever was last passed to SetLastTransaction; it is null until the first call.
        /// </summary>
        private static Transaction lastTransaction { get; set; }

        public static void SendLoggedRequest(this Connection client, Transaction Parameters)
        {

            // Each check compares the exact runtime type, so a subclass of a listed type matches
            // none of them, and at most one branch runs. A matching branch writes a log entry
            // named after the type and puts the value AddLog returns into the request's EchoData.
            // For example, a SaleRequest gets an entry named "SaleRequest", and its EchoData is
            // set from that call.
            if (Parameters.GetType() == typeof(AuthorizeRequest))
                ((AuthorizeRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("AuthorizeRequest");

            if (Parameters.GetType() == typeof(BonusRequest))
                ((BonusRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("BonusRequest");

            if (Parameters.GetType() == typeof(CashAdvanceRequest))
                ((CashAdvanceRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("CashAdvanceRequest");

            if (Parameters.GetType() == typeof(CompletionRequest))
                ((CompletionRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("CompletionRequest");

            if (Parameters.GetType() == typeof(DecrementRequest))
                ((DecrementRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("DecrementRequest");

            if (Parameters.GetType() == typeof(DialogResponse))
                ((DialogResponse)Parameters).EchoData = TransactionLog.Instance.AddLog("DialogResponse");

            if (Parameters.GetType() == typeof(FinalizeRequest))
                ((FinalizeRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("FinalizeRequest");

            if (Parameters.GetType() == typeof(GetInformationRequest))
                ((GetInformationRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("GetInformationRequest");

            if (Parameters.GetType() == typeof(GetSalesLocationsRequest))
                ((GetSalesLocationsRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("GetSalesLocationsRequest");

            if (Parameters.GetType() == typeof(GetTransactionRequest))
                ((GetTransactionRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("GetTransactionRequest");

            if (Parameters.GetType() == typeof(IncrementRequest))
                ((IncrementRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("IncrementRequest");

            if (Parameters.GetType() == typeof(InitializeRequest))
                ((InitializeRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("InitializeRequest");

            if (Parameters.GetType() == typeof(LogonRequest))
                ((LogonRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("LogonRequest");

            if (Parameters.GetType() == typeof(PreauthorizationRequest))
                ((PreauthorizationRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("PreauthorizationRequest");

            if (Parameters.GetType() == typeof(PrintRequest))
                ((PrintRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("PrintRequest");

            if (Parameters.GetType() == typeof(ReadCardRequest))
                ((ReadCardRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("ReadCardRequest");

            if (Parameters.GetType() == typeof(RefundRequest))
                ((RefundRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("RefundRequest");

            if (Parameters.GetType() == typeof(ReleasePreauthorizationRequest))
                ((ReleasePreauthorizationRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("ReleasePreauthorizationRequest");

            if (Parameters.GetType() == typeof(ReleaseRequest))
                ((ReleaseRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("ReleaseRequest");

            if (Parameters.GetType() == typeof(Response))
                ((Response)Parameters).EchoData = TransactionLog.Instance.AddLog("Response");

            if (Parameters.GetType() == typeof(ReversalRequest))
                ((ReversalRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("ReversalRequest");

            if (Parameters.GetType() == typeof(SaleRequest))
                ((SaleRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("SaleRequest");

            if (Parameters.GetType() == typeof(SettleRequest))
                ((SettleRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("SettleRequest");

            if (Parameters.GetType() == typeof(SoftwareUpdateRequest))
                ((SoftwareUpdateRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("SoftwareUpdateRequest");

            if (Parameters.GetType() == typeof(TransactionListRequest))
                ((TransactionListRequest)Parameters).EchoData = TransactionLog.Instance.AddLog("TransactionListRequest");

           

            // A request of a type outside the list gets no log entry and keeps its EchoData, but
            // it is still stored and sent. Storing happens before sending, so the request stays
            // available to ResendRequest even if SendRequest throws.
            client.SetLastTransaction(Parameters);

            client.SendRequest(Parameters);

        }

        public static void ResendRequest(this Connection client)
        {
            // Sends the stored object again with the EchoData it already carries, so no new log
            // entry is made; if nothing was stored yet, null is passed to SendRequest.
            var Parameters = client.GetLastTransaction();

            client.SendRequest(Parameters);

            return;
        }

        /// <summary>
        /// Overwrites any earlier request; a later SendLoggedRequest on any connection replaces
        /// this value.
        /// </summary>
        public static void SetLastTransaction(this Connection client, Transaction transaction)
        {
            lastTransaction =  transaction;
        }

        /// <summary>
        /// ResendRequest relies on this value, and callers on any connection see the same object.
        /// </summary>
        public static Transaction GetLastTransaction(this Connection client)
        {
            return lastTransaction;
        }
    }
}
