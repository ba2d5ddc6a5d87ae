/*
 * Declares three enums and the IControlBox contract. The contract covers the connect and
 * disconnect lifecycle, requests for signed control codes on sales, copies and proforma receipts,
 * liveness checks, and reporting unit details to a registered callback. It also raises events that
 * let a UI show or hide wait and heartbeat-error dialogs, or close the application.
 */
namespace Dradario.Isupos.Client.ControlBox
{
    using System;
    using System.Collections.Generic;
    using FenviFen.Cashier;

    /// <summary>
    /// Seed values for the Crc16 checksum register. PosPlusControlBox builds its Crc16 with Zeros
    /// when it signs each serial command.
    /// </summary>
    public enum InitialCrcValue
    {
        Zeros = 0x0000,
        NonZero1 = 0xffff,
        NonZero2 = 0x1D0F,
    }
    public enum ApiType
    {
        CleanCash,
        TeldeLor
    }
    public enum ControlBoxType
    {
        Physical,
        TeldelorCloud,
        CleanCashCloud
    }

    /// <summary>
    /// Implementations are expected to be connected with Connect before the receipt, id and
    /// liveness members are used. Disconnect ends that session.
    /// </summary>
    public interface IControlBox
    {
        event EventHandler<EventArgs> ShowWaitDialog;
        event EventHandler<EventArgs> HideWaitDialog;
        event EventHandler<EventArgs> ShowHeartBeatErrorDialog;
        event EventHandler<EventArgs> HideHeartBeatErrorDialog;
        event EventHandler<EventArgs> RequestingApplicationCloseDown;

        /// <summary>
        /// The connectionString argument carries whatever the implementation needs to reach its
        /// unit. PosPlusControlBox treats it as a serial port name.
        /// </summary>
        bool Connect(string posSerialNumber, string orgNumber, string CashierNumber, string connectionString, string ownPosId, bool connectOnActivity = false);
        void RegisterPos(string orgNumber, string CashierNumber);
        void Disconnect();
        string GetControlBoxId(string currentLegal);
        bool DisableControlBox { get; set; }
        bool ShallHaveControlBox { get; }

        /// <summary>
        /// NewReceipt, ReceiptCopy and Proforma take VAT as rate-to-amount pairs plus a net total.
        /// Each returns the control code the unit issued.
        /// </summary>
        string NewReceipt(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice);
        string ReceiptCopy(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice);
        string Proforma(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice);
        void ShowError(string message);
        string Brand { get; }
        string PrintableControlId(string controlId);

        bool IsAlive(string currentLegal);
        bool IsPhysicalUnit { get; }
        void ReportToBackend(string currentLegal);
        void RegisterReportAction(Action<string, ControlUnitInformation> action);
    }
}
