/*
 * Public surface of the terminal integration: callers Connect, then start transactions, reversals,
 * reconciliations or admin commands. Every operation method returns void, so outcomes arrive
 * through paired Completed/Failed events rather than return values. Connection loss is reported by
 * Disconnected, and the shown/hidden events mirror those of the forms.
 */
namespace Dradario.Bribera.PaypointIntegration
{
    using DataModel;
    using Pim;
    using System;

    /// <summary>
    /// Events raised by the Paypoint
    /// </summary>
    public interface IPaypointIntegration
    {
        event EventHandler Connected;
        event EventHandler<DisconnectedEventArgs> Disconnected;
        event EventHandler<AdminCompletedEventArgs> AdminCompleted;
        event EventHandler<AdminFailedEventArgs> AdminFailed;
        event EventHandler<TransactionCompletedEventArgs> TransactionCompleted;
        event EventHandler<TransactionFailedEventArgs> TransactionFailed;
        event EventHandler<ReconciliationCompletedEventArgs> ReconciliationCompleted;
        event EventHandler<ReconciliationFailedEventArgs> ReconciliationFailed;
        event EventHandler<ReversalCompletedEventArgs> ReversalCompleted;
        event EventHandler<ReversalFailedEventArgs> ReversalFailed;
        event EventHandler<EventArgs> ControlPanelFormShown;
        event EventHandler<EventArgs> ControlPanelFormHidden;
        event EventHandler<EventArgs> TransactionFormShown;
        event EventHandler<EventArgs> TransactionFormHidden;
        event EventHandler<EventArgs> ReconciliationFormShown;
        event EventHandler<EventArgs> ReconciliationFormHidden;

        /// <summary>
        /// Nullable, so it can report that no approved amount is held.
        /// </summary>
        decimal? LastApprovedAmount { get; }
        
        /// <summary>
        /// Takes a Usb, Ethernet or Serial connection type plus a data string, along with separate
        /// configuration and log paths.
        /// </summary>
        void Connect(ConnectionTypeEnum type, string data, string configPath, string logPath);
        void Disconnect();
        void StartAdmin(string account, EftAdminCommands adminCommand);
        void Transaction(string account, decimal amount, decimal cashBack);
        void Reversal();
        void Reconciliation(string account);
        void ShowControlPanel(string account);
    }
}
