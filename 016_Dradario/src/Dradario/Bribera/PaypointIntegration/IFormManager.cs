/*
 * Contract for showing the integration's forms and reporting their visibility through shown/hidden
 * event pairs for four forms. ShowControlPanel takes the IPaypointIntegration it serves, and
 * ShowTransactionForm takes a ShowHideEvents value, a transaction type and an account, with both
 * amounts defaulting to 0. The manager is disposable.
 */
namespace Dradario.Bribera.PaypointIntegration
{
    using System;

    /// <summary>
    /// Shoe-horn thread agnostic event hookup
    /// </summary>
    internal interface IFormManager : IDisposable
    {
        event EventHandler AdminTransactionFormShown;
        event EventHandler AdminTransactionFormHidden;
        event EventHandler ControlPanelShown;
        event EventHandler ControlPanelHidden;
        event EventHandler ReconciliationFormShown;
        event EventHandler ReconciliationFormHidden;
        event EventHandler TransactionFormShown;
        event EventHandler TransactionFormHidden;

        void ShowControlPanel(string account, IPaypointIntegration integration);
        void ShowTransactionForm(ShowHideEvents showHideEvents, TransactionTypes transactionType, string account, decimal amount = 0, decimal cashbackAmount = 0);
    }
}
