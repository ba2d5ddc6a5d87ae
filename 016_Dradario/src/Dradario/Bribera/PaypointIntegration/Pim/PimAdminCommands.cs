/*
 * Terminal admin command codes grouped by protocol family; within each group, members without a
 * value count up by one from the last explicit value.
 */
namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// StartAdmin commands parameters
    /// </summary>
    internal enum PimAdminCommands
    {
        // PAYPoint
        PrintStoredReports = 0x3030,
        TestCommunication,
        StartCopyOfLastReconcilliation,
        GetListOfMerchantIds,
        SwitchMerchant,
        TokenRequest,
        DeleteToken,
        /// <summary>
        /// The explicit value skips 0x3037, since DeleteToken above ends at 0x3036.
        /// </summary>
        PrintAttachedTextOnTerminal = 0x3038,
        StartReconcilliation = 0x3130,
        StartBalanceInquiry = 0x3135,
        PrintXReport,
        PrintZReport,
        StartSendingOfflineTransactions,
        /// <summary>
        /// Counting on from StartBalanceInquiry at 0x3135, this member is 0x3139.
        /// </summary>
        PrintTurnoverReport,
        // Sofie
        StartCopyOfLastReceipt = 0x3830,
        PrintErrorLog,
        PrintParameterList,
        PrintProgramInformation,
        PrintActiveCardsOnTerminal,
        PrintStoredOfflineTransactionInformation,
        PrintCommunicationStatus,
        PrintEcrStatus,
        // IP
        SendLogs = 0x3930,
        StartSoftwareLoading,
        ConnectToHelpdesk,
        TransactionStatus,
        CardStatus,
        /// <summary>
        /// Explicit value; CardStatus above is 0x3934, so 0x3935 to 0x3937 are unused.
        /// </summary>
        SendPaypointReport = 0x3938
    }
}
