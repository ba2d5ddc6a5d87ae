/*
 * Low-level terminal access: Open takes the port, baud rate, app version, protocol and log level.
 * Requests return void, and their outcomes and display text come back through the Return and
 * Display events.
 */
namespace Dradario.Bribera.PaypointIntegration.Pim
{
    using System;

    /// <summary>
    /// Basic pim access
    /// </summary>
    internal interface IPim : IDisposable
    {
        event EventHandler<PimDisplayEventArgs> Display;
        event EventHandler<PimReturnEventArgs> Return;

        bool IsOpen { get; }
        string HomeDirectory { get; set; }
        string Version { get; }
        bool IsInBankMode { get; }

        void Open(string comPort, PimBaudrates baudrate, string appVersion, PimProtocols protocol, int logLevel);
        void CancelRequest();
        void Close();
        /// <summary>
        /// amountTotal and amountPurchase must always be given, while VAT and bonus default to 0.
        /// </summary>
        void StartTransaction(PimTransactionTypes transactionType, decimal amountTotal, decimal amountPurchase, PimTransactionModes transactionMode, decimal amountVat = 0, decimal amountBonus = 0);
        void SetAdminData(string data, PimAdminDataTypes dataType);
        void SetEcrLanguage(PimEcrLanguages ecrLanguage);
        void SetMultiBaxNumber(string baxNumber);
        void SetOptConfig(PimConfigFlags configFlags);
        void StartAdmin(PimAdminCommands adminCommand);
        void StartTestCom();
        void Dispose();
    }
}
