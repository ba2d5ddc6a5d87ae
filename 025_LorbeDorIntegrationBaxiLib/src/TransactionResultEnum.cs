/*
 * Lists the possible outcomes of a transaction.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// TransactionResultEnum
    /// </summary>
    public enum TransactionResultEnum
    {
        FinancialTransactionOK,
        AdministrativeTransactionOK,
        TransactionRejected,
        LoyaltyTransaction,
        /// <summary>
        /// Set to 99 so it stays apart from the outcomes numbered 0 to 3.
        /// </summary>
        Unknown = 99
    }
}
