/*
 * Stands in for a control box when no device is used: it fulfils IControlBox without contacting
 * hardware, and every call succeeds. Receipt methods build their control code from their inputs
 * alone, and the interface events are declared but never raised here.
 */
using System;
using System.Collections.Generic;
using FenviFen.Cashier;

namespace Dradario.Isupos.Client.ControlBox
{
    public class NoneControlBox : IControlBox
    {
        /// <summary>
        /// No method in this class raises any of these events, so handlers attached to them never
        /// run.
        /// </summary>
        public event System.EventHandler<System.EventArgs> ShowWaitDialog;
        public event System.EventHandler<System.EventArgs> HideWaitDialog;
        public event System.EventHandler<System.EventArgs> ShowHeartBeatErrorDialog;
        public event System.EventHandler<System.EventArgs> HideHeartBeatErrorDialog;

        public event System.EventHandler<System.EventArgs> RequestingApplicationCloseDown;
        
        /// <summary>
        /// Ignores every argument and reports success, so callers proceed as if connected.
        /// </summary>
        public bool Connect(string posSerialNumber, string orgNumber, string CashierNumber, string connectionString, string ownPosId, bool connectOnActivity=false)
        {
            return true;
        }
        public void RegisterPos(string orgNumber, string CashierNumber)
        {
        }
        
        public void Disconnect()
        {
        }

        /// <summary>
        /// Returns the same fixed id whatever legal value is passed.
        /// </summary>
        public string GetControlBoxId(string currentLegal)
        {
            return "testcbid";
        }

        public bool DisableControlBox
        {
            get;
            set;
        }

        /// <summary>
        /// Getter-only and never assigned here, so it reads false; Brand likewise reads null.
        /// </summary>
        public bool ShallHaveControlBox
        {
            get;
        }

        /// <summary>
        /// The vat table is ignored. For legal "A", receipt 12 and net 99.50 the result is
        /// "A-12-99.50"; the decimal is formatted with the current culture, so its separator can
        /// differ.
        /// </summary>
        public string NewReceipt(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            return currentLegal + "-" + receiptNumber + "-" + NetPrice;
        }

        /// <summary>
        /// Same format as NewReceipt, so equal inputs give equal codes.
        /// </summary>
        public string ReceiptCopy(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            return currentLegal + "-" + receiptNumber + "-" + NetPrice;
        }

        public string Proforma(string currentLegal, int receiptNumber, SortedDictionary<decimal, decimal> vat, decimal NetPrice)
        {
            return currentLegal + "-" + receiptNumber + "-" + NetPrice;
        }

        public void ShowError(string message)
        {
        }

        public string Brand
        {
            get;
        }

        public string PrintableControlId(string controlId)
        {
            // Lowercases using the current culture; an open receipt has no control code yet (null).
            return controlId?.ToLower();
        }

        /// <summary>
        /// Always alive, so liveness checks on this box never fail.
        /// </summary>
        public bool IsAlive(string currentLegal)
        {
            return true;
        }

        public bool IsPhysicalUnit
        {
            get
            {
                return true;
            }
        }

        public void ReportToBackend(string currentLegal)
        {
        }

        public void RegisterReportAction(Action<string, FenviFen.Cashier.ControlUnitInformation> action)
        {
        }
    }
}
