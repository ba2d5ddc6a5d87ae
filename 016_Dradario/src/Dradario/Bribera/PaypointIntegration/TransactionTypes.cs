namespace Dradario.Bribera.PaypointIntegration
{
    /// <summary>
    /// Overkill, but finally got IntegrationSettings into a separate dll without using shared linked files :)
    /// </summary>
    internal enum TransactionTypes
    {
        /// <summary>
        /// Implicit values run 0 to 13 in declared order. PimTransactionTypes uses char values, so
        /// a cast between the two does not map like-named members.
        /// </summary>
        Connect,
        Purchase,
        Cashback,
        ReturnOfGoods,
        Reversal,
        PrintStoredReports,
        TestCommunication,
        Reconcilliation,
        CopyOfLastReceipt,
        CopyOfLastReconcilliation,
        SendOfflineTransactions,
        PrintStoredOfflineTransactions,
        PrintTurnoverReport,
        PrintParameters
    }
}
