namespace Dradario.Bribera.PaypointIntegration
{
    /// <summary>
    /// Shoe-horned these as paramaters to the IFormManager.ShowTransactionForm method
    /// </summary>
    internal enum ShowHideEvents
    {
        /// <summary>
        /// None is 0 and the default. The other three match the Shown/Hidden event pairs on
        /// IFormManager.
        /// </summary>
        None,
        AdminTransaction,
        Transaction,
        Reconcilliation
    }
}
