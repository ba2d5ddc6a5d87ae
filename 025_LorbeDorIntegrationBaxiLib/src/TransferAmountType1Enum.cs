/*
 * Codes each transfer amount type as one character, whose code point is the enum's integer value.
 */
namespace LorbeDor.Integration.Baxi.Lib
{
    /// <summary>
    /// TransferAmountType1Enum
    /// </summary>
    public enum TransferAmountType1Enum
    {
        /// <summary>
        /// A char constant converts to int, so this value is 48, the code of '0'; casting a value
        /// to char gives the character back.
        /// </summary>
        PurchaseWithoutCashback = '0',
        ReturnOfGoods = '1',
        Reversal = '2',
        PurchaseWithCashback = '3',
        PreAuthorisation = '4',
        Adjustment = '5',
        BalancyInquiry = '6',
        CompleteReceipt = '7',
        Deposit = '8',
        CashWithdrawal = '9',
        /// <summary>
        /// After '9' the codes go on as ':' to '&gt;' (58 to 62), then jump to '@' (64).
        /// </summary>
        LoadEPurseCard = ':',
        MerchandisePurchase = ';',
        MerchandiseReversal = '<',
        MerchandiseCorrection = '=',
        Bonus = '>',
        ForceOffline = '@',
        /// <summary>
        /// The letters 'A' to 'D' are 65 to 68.
        /// </summary>
        IncrementalPreAuthorisation = 'A',
        ReversalPreAuthorisation = 'B',
        SaleCompletionPreAuthorisation = 'C',
        BonusRefund = 'D'
    }
}
