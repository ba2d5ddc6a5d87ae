namespace Dradario.Isupos.Belrirex.Lib.DataModel
{
    /// <summary>
    /// Codes of TransactionEndedEventArgs.TransactionResult (the terminal's transaction result);
    /// only 0 is a success.
    /// </summary>
    public enum TransactionResult
    {
        Ok = 0,
        Denied = 1,
        Aborted = 2
    }
}
