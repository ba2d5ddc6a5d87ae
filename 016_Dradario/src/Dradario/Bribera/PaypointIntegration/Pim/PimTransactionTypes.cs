/*
 * Char-valued transaction types; members without a value count on from the previous char, so
 * Cashback is '3' and PssAdjustment is 'u'.
 */
namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// Pim transactions types
    /// </summary>
    internal enum PimTransactionTypes
    {
        Purchase = '0',
        ReturnOfGoods,
        Reversal,
        Cashback,
        Authorisation,
        Adjustment,
        Deposit = '8',
        Withdrawal,
        DeleteAuthorisation = ' ',
        LoyaltyBonus = 's',
        PssAuthorisation,
        PssAdjustment
    }
}
