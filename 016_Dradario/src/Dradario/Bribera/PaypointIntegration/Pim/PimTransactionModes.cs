/*
 * Char-valued modes; RequestPreviousTransactionResult follows '0' and so is '1', while '2' is
 * unused.
 */
namespace Dradario.Bribera.PaypointIntegration.Pim
{
    /// <summary>
    /// For payware only
    /// </summary>
    internal enum PimTransactionModes
    {
        Normal = '0',
        RequestPreviousTransactionResult,
        RequestPreviousTransResultWithoutNewTrans = '3'
    }
}
