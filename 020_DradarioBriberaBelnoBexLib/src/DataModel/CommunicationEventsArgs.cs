/*
 * Event-argument and data classes that carry what the payment-terminal layer hands to its event
 * subscribers: disconnects, option buttons, payment and reversal results, text input,
 * login/logout, print jobs, reconciliation totals, display rows and terminal event notifications.
 * Print and reconciliation arguments are built from nested data objects, and reconciliation nests
 * lists two levels deep. Most constructors set strings to "" and create nested objects and lists,
 * so a freshly built instance can be rendered without null checks. Several classes override
 * ToString to flatten their contents into readable text, and the composite ones delegate to the
 * ToString of their children.
 */
namespace Dradario.Bribera.BelnoBexLib.DataModel
{
    /// <summary>
    /// Arguments provided when the connection to the payment terminal is lost
    /// </summary>
    public class DisconnectedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Carries no data; the event itself signals that the terminal connection was lost.
        /// </summary>
        public DisconnectedEventArgs()
        {
        }
    }

    /// <summary>
    /// Arguments provided when Option button events are triggered
    /// </summary>
    public class OptionButtonEventArgs : System.EventArgs
    {
        /// <summary>
        /// There is no constructor, so Option stays null until the raiser sets it.
        /// </summary>
        public string Option { get; set; }
    }

    /// <summary>
    /// Arguments provided when a Payment Request is sent to the payment terminal and
    /// response is received
    /// </summary>
    public class PaymentResponseEventArgs : System.EventArgs
    {
        /// <summary>
        /// Result starts as Failure, so an instance that is never filled in reports failure rather
        /// than success. TimeStamp is the local time when the object was created, not when the
        /// terminal answered, unless the raiser overwrites it. AuthorizedAmount starts at 0.
        /// </summary>
        public PaymentResponseEventArgs()
        {
            this.Result = PaymentResultEnum.Failure;
            this.ErrorCondition = "";
            this.AdditionalResponse = "";
            this.TransactionID = "";
            this.TimeStamp = System.DateTime.Now;
            this.PaymentType = PaymentTypeEnum.Normal;
            this.AuthorizedAmount = 0;
        }

        public PaymentResultEnum Result { get; set; }
        public string ErrorCondition { get; set; }
        public string AdditionalResponse { get; set; }
        public string TransactionID { get; set; }
        public System.DateTime TimeStamp { get; set; }
        public PaymentTypeEnum PaymentType { get; set; }
        public decimal AuthorizedAmount { get; set; }

        /// <summary>
        /// Builds one line. For example, TransactionID "A1" with Result Success gives
        /// "TransactionID: A1 Result: Success TransactionTime: " followed by the TimeStamp
        /// formatted with the current culture. The enum is printed by its member name.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("TransactionID: {0} Result: {1} TransactionTime: {2}",
                this.TransactionID,
                this.Result,
                this.TimeStamp);
            // Error details are appended for every result other than Success, even when both
            // strings are still empty.
            if (this.Result != PaymentResultEnum.Success)
            {
                str.AppendFormat(" ErrorCondition: {0} AdditionalResponse: {1}",
                    this.ErrorCondition,
                    this.AdditionalResponse);
            }

            return str.ToString();
        }
    }

    /// <summary>
    /// Has the same defaults as the payment arguments (Failure, empty strings, construction time),
    /// but carries no payment type or authorized amount.
    /// </summary>
    public class ReversalResponseEventArgs : System.EventArgs
    {
        public ReversalResponseEventArgs()
        {
            this.Result = ReversalResultEnum.Failure;
            this.ErrorCondition = "";
            this.AdditionalResponse = "";
            this.TransactionID = "";
            this.TimeStamp = System.DateTime.Now;
        }

        public ReversalResultEnum Result { get; set; }
        public string ErrorCondition { get; set; }
        public string AdditionalResponse { get; set; }
        public string TransactionID { get; set; }
        public System.DateTime TimeStamp { get; set; }

        /// <summary>
        /// Unlike the payment version, the text holds only the result and, on non-success, the
        /// error fields; TransactionID and TimeStamp are left out.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("Result: {0}", this.Result);
            if (this.Result != ReversalResultEnum.Success)
            {
                str.AppendFormat(" ErrorCondition: {0} AdditionalResponse: {1}",
                    this.ErrorCondition,
                    this.AdditionalResponse);
            }

            return str.ToString();
        }
    }

    /// <summary>
    /// Pairs a typed text with the prompt it answers; both are "" rather than null until set.
    /// </summary>
    public class TextInputEventArgs : System.EventArgs
    {
        public string PromptId { get; set; }
        public string TextInput { get; set; }

        public TextInputEventArgs()
        {
            this.PromptId = "";
            this.TextInput = "";
        }
    }

    /// <summary>
    /// Like the logout and disconnect arguments, this carries no data; only the event raised tells
    /// which state was reached.
    /// </summary>
    public class LoggedInEventArgs : System.EventArgs
    {
        public LoggedInEventArgs()
        {
        }
    }

    public class LoggedOutEventArgs : System.EventArgs
    {
        public LoggedOutEventArgs()
        {
        }
    }

    public class PrintRequestEventArgs : System.EventArgs
    {
        /// <summary>
        /// Each nested object is created here so that the dotted reads in ToString, such as
        /// Merchant.Name, do not throw on a fresh instance. If a setter later assigns null to any
        /// nested property, ToString throws a NullReferenceException.
        /// </summary>
        public PrintRequestEventArgs()
        {
            this.TransactionStatus = new TransactionStatusData();
            this.DocumentQualifier = "";
            // With no signature required by default, an instance the raiser never fills in asks
            // for no signature.
            this.RequiredSignatureFlag = false;
            this.Message = "";
            this.Merchant = new MerchantData();
            this.BankAgentName = "";
            this.AcquirerReference = "";
            this.TerminalId = "";
            this.OperatorId = "";
            this.Transaction = new TransactionData();
            this.Authorisation = new AuthorsationData();
            this.Card = new CardData();
            this.EMV = new EmvData();
            // OutputText and OutputFormat start empty. ToString prints OutputFormat but not
            // OutputText.
            this.OutputText = "";
            this.OutputFormat = "";
        }

        public string DocumentQualifier { get; set; }
        public bool RequiredSignatureFlag { get; set; }
        public TransactionStatusData TransactionStatus { get; set; }
        public string Message { get; set; }
        public string BankAgentName { get; set; }
        public string AcquirerReference { get; set; }
        public string TerminalId { get; set; }
        public string OperatorId { get; set; }
        public MerchantData Merchant { get; set; }
        public TransactionData Transaction { get; set; }
        public AuthorsationData Authorisation { get; set; }
        public CardData Card { get; set; }
        public EmvData EMV { get; set; }
        public string OutputText { get; set; }
        public string OutputFormat { get; set; }

        /// <summary>
        /// Prints one "label: value" line per field. Labels are left-padded to the width of the
        /// longest one, "Authorisation.FinancialInstitution", so the colons line up. Each line ends
        /// with "\n" rather than Environment.NewLine, so the line endings are the same on every
        /// platform.
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("                 DocumentQualifier: {0}\n", this.DocumentQualifier);
            str.AppendFormat("                      OutputFormat: {0}\n", this.OutputFormat);
            str.AppendFormat("             RequiredSignatureFlag: {0}\n", this.RequiredSignatureFlag);
            str.AppendFormat("          TransactionStatus.Status: {0}\n", this.TransactionStatus.Status);
            str.AppendFormat("    TransactionStatus.DenialReason: {0}\n", this.TransactionStatus.DenialReason);
            str.AppendFormat("                           Message: {0}\n", this.Message);
            str.AppendFormat("                     Merchant.Name: {0}\n", this.Merchant.Name);
            str.AppendFormat("                  Merchant.Address: {0}\n", this.Merchant.Address);
            str.AppendFormat("                     Merchant.City: {0}\n", this.Merchant.City);
            str.AppendFormat("                  Merchant.ZipCode: {0}\n", this.Merchant.ZipCode);
            str.AppendFormat("              Merchant.PhoneNumber: {0}\n", this.Merchant.PhoneNumber);
            str.AppendFormat("       Merchant.OrganisationNumber: {0}\n", this.Merchant.OrganisationNumber);
            str.AppendFormat("           Merchant.HelplineNumber: {0}\n", this.Merchant.HelplineNumber);
            str.AppendFormat("                     BankAgentName: {0}\n", this.BankAgentName);
            str.AppendFormat("                 AcquirerReference: {0}\n", this.AcquirerReference);
            str.AppendFormat("                        TerminalId: {0}\n", this.TerminalId);
            str.AppendFormat("                        OperatorId: {0}\n", this.OperatorId);
            // Transaction.Date and the amounts are formatted with the current culture, so the
            // decimal separator and date layout follow the host settings.
            str.AppendFormat("                  Transaction.Type: {0}\n", this.Transaction.Type);
            str.AppendFormat("                  Transaction.Date: {0}\n", this.Transaction.Date);
            str.AppendFormat("          Transaction.CurrencyCode: {0}\n", this.Transaction.CurrencyCode);
            str.AppendFormat("           Transaction.CurrencyNum: {0}\n", this.Transaction.CurrencyNum);
            str.AppendFormat("                Transaction.Amount: {0}\n", this.Transaction.Amount);
            str.AppendFormat("              Transaction.CashBack: {0}\n", this.Transaction.CashBack);
            str.AppendFormat("              Transaction.Gratuity: {0}\n", this.Transaction.Gratuity);
            str.AppendFormat("                   Transaction.Vat: {0}\n", this.Transaction.Vat);
            str.AppendFormat("                 Transaction.Total: {0}\n", this.Transaction.Total);
            str.AppendFormat("       Transaction.ReferenceNumber: {0}\n", this.Transaction.ReferenceNumber);
            str.AppendFormat("        Authorisation.PosEntryMode: {0}\n", this.Authorisation.PosEntryMode);
            str.AppendFormat("            Authorisation.IdMethod: {0}\n", this.Authorisation.IdMethod);
            str.AppendFormat("             Authorisation.Channel: {0}\n", this.Authorisation.Channel);
            str.AppendFormat("           Authorisation.Responder: {0}\n", this.Authorisation.Responder);
            str.AppendFormat("        Authorisation.ResponseCode: {0}\n", this.Authorisation.ResponseCode);
            str.AppendFormat("Authorisation.FinancialInstitution: {0}\n", this.Authorisation.FinancialInstitution);
            str.AppendFormat("         Authorisation.BatchNumber: {0}\n", this.Authorisation.BatchNumber);
            str.AppendFormat("        Authorisation.ApprovalCode: {0}\n", this.Authorisation.ApprovalCode);
            str.AppendFormat("                    Card.MaskedPan: {0}\n", this.Card.MaskedPan);
            str.AppendFormat("                         Card.Name: {0}\n", this.Card.Name);
            str.AppendFormat("                  Card.CreditDebit: {0}\n", this.Card.CreditDebit);
            str.AppendFormat("                  Card.PaymentCode: {0}\n", this.Card.PaymentCode);
            str.AppendFormat("                 EMV.ApplicationId: {0}\n", this.EMV.ApplicationId);
            str.AppendFormat("                           EMV.Tvr: {0}\n", this.EMV.Tvr);
            str.AppendFormat("                           EMV.Tsi: {0}\n", this.EMV.Tsi);

            return str.ToString();
        }
    }

    /// <summary>
    /// Status defaults to Declined, so a print request whose status is never set reads as declined.
    /// </summary>
    public class TransactionStatusData
    {
        public TransactionStatusData()
        {
            this.Status = TransactionStatusEnum.Declined;
            this.DenialReason = "";
        }

        public TransactionStatusEnum Status { get; set; }
        public string DenialReason { get; set; }
    }

    public class MerchantData
    {
        public MerchantData()
        {
            this.Name = "";
            this.Address = "";
            this.City = "";
            this.ZipCode = "";
            this.PhoneNumber = "";
            this.OrganisationNumber = "";
            this.HelplineNumber = "";
        }

        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string PhoneNumber { get; set; }
        public string OrganisationNumber { get; set; }
        public string HelplineNumber { get; set; }
    }

    /// <summary>
    /// The constructor sets Date to the local time at creation and every amount to 0.
    /// </summary>
    public class TransactionData
    {
        public TransactionData()
        {
            this.Type = "";
            this.Date = System.DateTime.Now;
            this.CurrencyCode = "";
            this.CurrencyNum = 0;
            this.Amount = 0;
            this.CashBack = 0;
            this.Vat = 0;
            // Total is a separate settable value. Nothing here derives it from Amount, CashBack,
            // Gratuity or Vat, or checks it against them.
            this.Total = 0;
            this.Gratuity = 0;
            this.ReferenceNumber = "";
        }

        public string Type { get; set; }
        public System.DateTime Date { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// The currency appears in two forms, CurrencyCode as text and CurrencyNum as an integer,
        /// and both must be filled in on their own.
        /// </summary>
        public int CurrencyNum { get; set; }
        public decimal Amount { get; set; }
        public decimal CashBack { get; set; }
        public decimal Vat { get; set; }
        public decimal Total { get; set; }
        public decimal Gratuity { get; set; }
        public string ReferenceNumber { get; set; }
    }

    public class AuthorsationData
    {
        public AuthorsationData()
        {
            this.PosEntryMode = "";
            this.IdMethod = "";
            this.Channel = "";
            this.Responder = "";
            this.ResponseCode = "";
            this.FinancialInstitution = "";
            this.BatchNumber = "";
            this.ApprovalCode = "";
        }

        public string PosEntryMode { get; set; }
        public string IdMethod { get; set; }
        public string Channel { get; set; }
        public string Responder { get; set; }
        public string ResponseCode { get; set; }
        public string FinancialInstitution { get; set; }
        public string BatchNumber { get; set; }
        public string ApprovalCode { get; set; }
    }

    /// <summary>
    /// CreditDebit defaults to Other until the raiser sets the actual kind.
    /// </summary>
    public class CardData
    {
        public CardData()
        {
            this.MaskedPan = "";
            this.Name = "";
            this.CreditDebit = CreditDebitEnum.Other;
            this.PaymentCode = "";
        }

        public string MaskedPan { get; set; }
        public string Name { get; set; }
        public CreditDebitEnum CreditDebit { get; set; }
        public string PaymentCode { get; set; }
    }

    public class EmvData
    {
        public EmvData()
        {
            this.ApplicationId = "";
            this.Tvr = "";
            this.Tsi = "";
        }

        public string ApplicationId { get; set; }
        public string Tvr { get; set; }
        public string Tsi { get; set; }
    }

    /// <summary>
    /// Holds one reconciliation result: batch header strings plus one TransactionTotalData per
    /// entry. Unlike the payment and reversal arguments, Result here is a plain string, not an
    /// enum.
    /// </summary>
    public class ReconciliationEventArgs : System.EventArgs
    {
        public ReconciliationEventArgs()
        {
            this.BatchID = "";
            this.ReconciliationType = "";
            this.Result = "";
            this.AdditionalResponse = "";
            // The list starts empty, not null, so ToString can loop over it at once.
            this.TransactionTotal = new System.Collections.Generic.List<TransactionTotalData>();
        }

        public string BatchID { get; set; }
        public string ReconciliationType { get; set; }
        public string Result { get; set; }
        public string AdditionalResponse { get; set; }
        public System.Collections.Generic.List<TransactionTotalData> TransactionTotal { get; set; }

        /// <summary>
        /// Writes the four header lines and then appends each total's own multi-line block in list
        /// order. With an empty list only the header lines appear. If the list is replaced with
        /// null, the foreach throws.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.AppendFormat("BatchID: {0}\n", this.BatchID);
            sb.AppendFormat("ReconciliationType: {0}\n", this.ReconciliationType);
            sb.AppendFormat("Result: {0}\n", this.Result);
            sb.AppendFormat("AdditionalResponse: {0}\n", this.AdditionalResponse);
            foreach (TransactionTotalData total in this.TransactionTotal)
            {
                sb.Append(total.ToString());
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// One totals entry per group, each with separate lists for payment and loyalty totals; both
    /// lists start empty.
    /// </summary>
    public class TransactionTotalData
    {
        public TransactionTotalData()
        {
            this.CardBrand = "";
            this.AcquirerID = "";
            this.ReconciliationID = "";
            this.PaymentCurrency = "";
            this.PaymentTotals = new System.Collections.Generic.List<PaymentTotalsData>();
            this.LoyaltyTotals = new System. Collections.Generic.List<PaymentTotalsData>();
        }

        public string CardBrand { get; set; }
        public string AcquirerID { get; set; }
        public string ReconciliationID { get; set; }
        public string PaymentCurrency { get; set; }
        public System.Collections.Generic.List<PaymentTotalsData> PaymentTotals { get; set; }
        public System.Collections.Generic.List<PaymentTotalsData> LoyaltyTotals { get; set; }

        /// <summary>
        /// Indents entry fields by two spaces and, through PaymentTotalsData, the totals by four.
        /// The "PaymentTotals:" and "LoyaltyTotals:" headings are printed even when their lists are
        /// empty.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("TransactionTotal:\n");
            sb.AppendFormat("  CardBrand: {0}\n", this.CardBrand);
            sb.AppendFormat("  AcquireID: {0}\n", this.AcquirerID);
            sb.AppendFormat("  ReconciliationID: {0}\n", this.ReconciliationID);
            sb.AppendFormat("  PaymentCurrency: {0}\n", this.PaymentCurrency);
            sb.Append("  PaymentTotals:\n");
            foreach (PaymentTotalsData total in this.PaymentTotals)
            {
                sb.Append(total.ToString());
            }

            sb.Append("  LoyaltyTotals:\n");
            foreach (PaymentTotalsData loyalty in this.LoyaltyTotals)
            {
                sb.Append(loyalty.ToString());
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// A single count-and-amount pair for one transaction type. Count and amount start at 0 and
    /// TransactionType at "".
    /// </summary>
    public class PaymentTotalsData
    {
        public PaymentTotalsData()
        {
            this.TransactionType = "";
            this.TransactionCount = 0;
            this.TransactionAmount = 0;
        }

        public string TransactionType { get; set; }
        public int TransactionCount { get; set; }
        public decimal TransactionAmount { get; set; }

        /// <summary>
        /// For example, type "Purchase", count 3 and amount 30.00 give "    TransactionType:
        /// Purchase\n    TransactionCount: 3\n    TransactionAmount 30.00\n".
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("    TransactionType: {0}\n", this.TransactionType);
            str.AppendFormat("    TransactionCount: {0}\n", this.TransactionCount);
            str.AppendFormat("    TransactionAmount {0}\n", this.TransactionAmount);
            return str.ToString();
        }
    }

    public class DisplayRequestEventArgs : System.EventArgs
    {
        /// <summary>
        /// Rows keep insertion order. The setter allows replacing the list, and a null list makes
        /// both AddRow and ToString throw.
        /// </summary>
        public System.Collections.Generic.List <string> Rows { get; set; }

        public DisplayRequestEventArgs()
        {
            this.Rows = new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Appends without checks, so duplicate rows and null rows are kept in order.
        /// </summary>
        public void AddRow(string row)
        {
            this.Rows.Add(row);
        }

        public override string ToString()
        {
            // Joins the rows with Environment.NewLine and adds no trailing newline: rows "A" and
            // "B" give "A", NewLine, "B", and an empty list gives "". A null row becomes an empty
            // segment.
            return string.Join(System.Environment.NewLine, this.Rows.ToArray());
        }
    }

    /// <summary>
    /// Event triggered when receiving an EventNotification from the payment terminal
    /// </summary>
    public class EventRequestEventArgs : System.EventArgs
    {
        /// <summary>
        /// There is no constructor, so the strings stay null and Timestamp stays DateTime.MinValue
        /// until the raiser sets them.
        /// </summary>
        public string EventToNotify { get; set; }
        public string EventDetails { get; set; }
        public string RejectedMessage { get; set; }
        public System.DateTime Timestamp { get; set; }

        /// <summary>
        /// Always starts with the event name and the timestamp in parentheses. Details and the
        /// rejected message are added only when they are neither null nor empty. For example,
        /// EventToNotify "X" with only EventDetails "d" gives "X (timestamp) Details: [d]".
        /// </summary>
        public override string ToString()
        {
            var str = new System.Text.StringBuilder();
            str.AppendFormat("{0} ({1})", this.EventToNotify, this.Timestamp);
            if (!string.IsNullOrEmpty(this.EventDetails))
            {
                str.AppendFormat(" Details: [{0}]", this.EventDetails);
            }

            if (!string.IsNullOrEmpty(this.RejectedMessage))
            {
                str.AppendFormat(" RejectedMessage: [{0}]", this.RejectedMessage);
            }

            return str.ToString();
        }
    }
}
