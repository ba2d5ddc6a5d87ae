/*
 * Defines the event-argument and settings types passed around by the library. DisplayEventArgs and
 * ErrorDisplayEventArgs carry display lines and initialise their list and strings in the
 * constructor, so Mapper can add to Lines at once. TransactionEndedEventArgs gathers one finished
 * transaction's receipt texts and fields. ClientInformation and SubMerchant hold connection and
 * merchant settings.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Dradario.Isupos.PayworksLib.DataModel
{
    public class DisplayEventArgs : EventArgs
    {
        public List<string> Lines { get; set; }
        public string TransactionState { get; set; }

        public DisplayEventArgs()
        {
            // Both members start non-null, so Lines can be filled straight away and
            // TransactionState prints as empty instead of null.
            this.Lines = new List<string>();
            this.TransactionState = "";
        }

        /// <summary>
        /// Declared with new, so it hides Object.ToString: it runs only through a DisplayEventArgs
        /// reference, while an EventArgs reference or string interpolation uses the inherited
        /// version. It writes a "State: " line and then each line in order.
        /// </summary>
        public new string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("State: " + this.TransactionState);
            this.Lines.ForEach(r => sb.AppendLine(r));

            return sb.ToString();
        }
    }

    /// <summary>
    /// Transaction error eventsargs to be used for the Application error event 
    /// Application error is the error that is potentially visible on the customer facing part of the system 
    /// and must be handled appropriatly 
    /// </summary>
    public class ErrorDisplayEventArgs : EventArgs
    {
        public List<string> Lines { get; set; }
        public string ErrorDetails { get; set; }

        public ErrorDisplayEventArgs()
        {
            this.Lines = new List<string>();
            this.ErrorDetails = "";
        }

        /// <summary>
        /// This method also hides rather than overrides ToString; it writes ErrorDetails after the
        /// "State: " prefix, then every display line.
        /// </summary>
        public new string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine("State: " + this.ErrorDetails);
            this.Lines.ForEach(r => sb.AppendLine(r));

            return sb.ToString();
        }
    }

    /// <summary>
    /// A basic error event args carrying an error message
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    /// <summary>
    /// Input data for the craetion of a PayClient  
    /// </summary>
    public class ClientInformation
    {
        public String ServerHost { get; set; }
        public int ServerPort { get; set; }

        public string MerchantId { get; set; }
        public string MerchantKey { get; set; }
        public PayworksEnvironment Environment { get; set; }

        public string CardReaderId { get; set; }
        public string RefundPin { get; set; }
        public string TerminalID { get; set; }

        public bool AutoBindTerminal { get; set; }
        /// <summary>
        /// Keyed by string; each entry carries its own merchant id and key.
        /// </summary>
        public Dictionary<string, SubMerchant> SubMerchants { get; set; }
        public string ServiceBaseURL { get; set; }

        public String CentralUserName { get; set; }
        public String CentralPassword { get; set; }
        public bool EnableTipping { get; set; }
    }

    public class SubMerchant
    {
        public string MerchantId { get; set; }
        public string MerchantKey { get; set; }
    }


    public class StartRefundEventArgs : EventArgs
    {
        public string PWID { get; set; }

        public StartRefundEventArgs()
        {
            PWID = "";
        }
    }

    public class TransactionEndedEventArgs : EventArgs
    {
        public string MerchantReceiptString { get; set; }
        public string CustomerReceiptString { get; set; }

        public bool SignatureRequiredOnCustomerReceipt { get; set; }
        public bool SignatureRequiredOnMerchantReceipt { get; set; }

        public string Bank { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public String TransactionId { get; set; }
        public String TransactionType { get; set; }
        public string CurrencyCode { get; set; }
        public decimal Amount { get; set; }  // base amount
        public decimal ExtraAmount { get; set; } // if tipping, this amount will be shown  
        public decimal TotalAmount { get; set; } // base amount + tipping amount 
        public string CardNumber { get; set; }
        public string Product { get; set; }
        public string AuthInfo { get; set; }
        public string ReferenceNo { get; set; }
        public string AID { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// The pieces are kept in order, so joining them restores the full receipt identifier.
        /// </summary>
        public string[] PWID { get; set; }
        public string Subject { get; set; }
    }
}
