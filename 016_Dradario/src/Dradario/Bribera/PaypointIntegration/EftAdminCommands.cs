/*
 * Public terminal admin commands numbered 0 to 7; the values differ from same-named
 * PimAdminCommands codes, so converting between them needs a mapping, not a cast.
 */
namespace Dradario.Bribera.PaypointIntegration
{
    /// <summary>
    /// Postterminal admin commands 
    /// </summary>
    public enum EftAdminCommands
    {
        TestCommunication = 0,
        StartCopyOfLastReceipt = 1,
        StartCopyOfLastReconcilliation = 2,
        PrintStoredOfflineTransactionInformation = 3,
        StartSendingOfflineTransactions = 4,
        PrintTurnoverReport = 5,
        ReverseLastTransaction = 6,
        StartReconciliation = 7
    }
}
