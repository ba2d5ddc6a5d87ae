/*
 * Holds the totals of a cash register report and the accounting verification built for it.
 * ReportEntry carries header data, the Items dictionary of named amounts, export flags and a
 * Verification, and implements ISerializable by hand. GetObjectData writes named keys, and the
 * deserialization constructor sets defaults and then reads back whichever keys the stream
 * contains. Verification collects VerificationRow entries keyed by account, cost center and
 * project. Repeated Add calls merge into one row, or into the debit and credit pair that
 * BalanceOnSelf creates, where RecordTypeVerificationRow marks which row is which.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Common;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Reports
{
    [Serializable]

    public class ReportEntry: DataEntry, ISerializable
    {
        /// <summary>
        /// Ordinary report; SetDefaultValues touches neither IsXReport nor Legal, so its place in
        /// the order makes no difference. CardPaymentInfo, RegisterId and the alias names stay null
        /// here, unlike after deserialization.
        /// </summary>
        public ReportEntry(string legal)
        {
            this.Items = new Dictionary<string, decimal>();
            this.SetDefaultValues();
            IsXReport = false;
            Legal = legal;

        }

        /// <summary>
        /// Same as the other constructor, but IsXReport comes from the caller.
        /// </summary>
        public ReportEntry(string legal, bool isXreport)
        {
            this.Items = new Dictionary<string, decimal>();
            IsXReport = isXreport;
            Legal = legal;
            SetDefaultValues();
        }

        /// <summary>
        /// Report and receipt numbers start at 0 rather than null, ReportTime starts at the local
        /// current time, and Verification and UsedArticleAccountNumbers start as empty objects.
        /// FromInvoice and ToInvoice are not set and stay null.
        /// </summary>
        private void SetDefaultValues()
        {
           
            ReportNumber = 0;
            FromReceipt = 0;
            ToReceipt = 0;
            ReportTime = DateTime.Now;
            HasInvoices = false;
            UsedArticleAccountNumbers = new List<string>();
            Verification = new Verification();
        }

        public int ReceiptCount { get; set; }
        public bool IsXReport { get; set; }
        public string CompanyName { get; set; }
        public string OrganizationNumber { get; set; }
        public string RegisterId { get; set; }
        public string CashierId { get; set; }
        public int? ReportNumber { get; set; }
        public int? FromReceipt { get; set; }
        public int? ToReceipt { get; set; }
        public int? FromInvoice { get; set; }
        public int? ToInvoice { get; set; }
        public bool HasInvoices { get; set; }
        public DateTime? ReportTime { get; set; }
        public Dictionary<string, decimal> Items { get; set; }
        public  String Legal { get; set; }
        public string PaymentCheckAliasName { get; set; }
        public string PaymentOwn0AliasName { get; set; }
        public string PaymentOwn1AliasName { get; set; }
        public string PaymentOwn2AliasName { get; set; }
        public string PaymentOwn3AliasName { get; set; }
        public bool ExportedToVisma { get; set; }
        public bool ExportedToFortnox { get; set; }
        public bool ExportedToCentral { get; set; }
        public bool ExportedToSIE { get; set; }
        public Verification Verification { get; set; }
        public decimal? FortnoxOrderSale { get; set; }
        public List<string> UsedArticleAccountNumbers { get; set; }
        public List<CardPaymentInfo> CardPaymentInfo { get; set; }

        #region ISerializable Support
        /// <summary>
        /// Called by the formatter on deserialization. Defaults are assigned first so that any key
        /// absent from the stream keeps a usable value. ReportNumber, FromReceipt, ToReceipt,
        /// ReportTime, Items, CompanyName, OrganizationNumber, CashierId, ReceiptCount and
        /// FortnoxOrderSale get no default here and stay null or 0 when absent.
        /// </summary>
        public ReportEntry(SerializationInfo info, StreamingContext ctxt)
        {
            IsXReport = false;
            FromInvoice = 0;
            ToInvoice = 0;
            HasInvoices = false;
            Legal = "";
            PaymentCheckAliasName = "Check";
            PaymentOwn0AliasName = "";
            PaymentOwn1AliasName = "";
            PaymentOwn2AliasName = "";
            PaymentOwn3AliasName = "";
            ExportedToVisma = false;
            ExportedToFortnox = false;
            ExportedToCentral = false;
            ExportedToSIE = false;
            Verification = new Verification();
            RegisterId = "";
            CardPaymentInfo = new List<CardPaymentInfo>();


            // Walks the stored entries by name, so their order in the stream does not matter and
            // unknown names are ignored. Each cast expects the type that GetObjectData wrote; a
            // stored value of another type makes its cast throw.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "CompanyName":
                       CompanyName = ( string)enumerator.Value;
                        break;
                    case "OrganizationNumber":
                        OrganizationNumber =( string)enumerator.Value;
                        break;
                    case "CashierId":
                          CashierId= (string)enumerator.Value;
                        break;
                    case "ReportNumber":
                        ReportNumber = (int?)enumerator.Value;
                        break;
                    case "FromReceipt":
                        FromReceipt=(int?) enumerator.Value;
                        break;
                    case "ToReceipt":
                        ToReceipt = (int?)enumerator.Value;
                        break;
                    case "ReportTime":
                        ReportTime = (DateTime?)enumerator.Value;
                        break;
                    case "Items":
                        Items = (Dictionary<string, decimal>)enumerator.Value;
                        break;
                    case "ReceiptCount":
                        ReceiptCount =(int) enumerator.Value;
                        break;
                    case "FromInvoice":
                        FromInvoice = (int?)enumerator.Value;
                        break;
                    case "ToInvoice":
                        ToInvoice = (int?)enumerator.Value;
                        break;
                    case "HasInvoices":
                        HasInvoices = (bool)enumerator.Value;
                        break;
                    case "Legal":
                        Legal = (string)enumerator.Value;
                        break;
                    case "PaymentCheckAliasName":
                        PaymentCheckAliasName = (string)enumerator.Value;
                        break;
                    case "PaymentOwn0AliasName":
                        PaymentOwn0AliasName = (string)enumerator.Value;
                        break;
                    case "PaymentOwn1AliasName":
                        PaymentOwn1AliasName = (string)enumerator.Value;
                        break;
                    case "PaymentOwn2AliasName":
                        PaymentOwn2AliasName = (string)enumerator.Value;
                        break;
                    case "PaymentOwn3AliasName":
                        PaymentOwn3AliasName = (string)enumerator.Value;
                        break;
                    case "ExportedToVisma":
                        ExportedToVisma = (bool)enumerator.Value;
                        break;
                    case "ExportedToFortnox":
                        ExportedToFortnox = (bool)enumerator.Value;
                        break;
                    case "ExportedToCentral":
                        ExportedToCentral = (bool)enumerator.Value;
                        break;
                    case "ExportedToSIE":
                        ExportedToSIE = (bool)enumerator.Value;
                        break;
                    case "UsedArticleAccountNumbers":
                        UsedArticleAccountNumbers = (List<string>) enumerator.Value;
                        break;
                    case "Verification":
                        Verification = (Verification)enumerator.Value;
                        break;
                    case "RegisterId":
                        RegisterId = (string) enumerator.Value;
                        break;
                    case "FortnoxOrderSale":
                        FortnoxOrderSale = (decimal?) enumerator.Value;
                        break;
                    case "CardPaymentInfo":
                        CardPaymentInfo = (List<CardPaymentInfo>) enumerator.Value;
                        break;
                }
            }
            // Covers both a missing key and a stored null; no other property gets this check after
            // the loop.
            if (UsedArticleAccountNumbers == null)
            {
                UsedArticleAccountNumbers = new List<string>();
            }
        }

        /// <summary>
        /// Writes one key per property, matching the case labels in the deserialization
        /// constructor, so a new property needs an entry in both places to survive a round trip.
        /// IsXReport is not written, so a deserialized report has IsXReport false.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("CompanyName", CompanyName);
            info.AddValue("OrganizationNumber", OrganizationNumber);
            info.AddValue("CashierId", CashierId);
            info.AddValue("ReportNumber", ReportNumber);
            info.AddValue("FromReceipt", FromReceipt);
            info.AddValue("ToReceipt", ToReceipt);
            info.AddValue("Items", Items);
            info.AddValue("ReportTime", ReportTime);
            info.AddValue("ReceiptCount", ReceiptCount);
            info.AddValue("FromInvoice", FromInvoice);
            info.AddValue("ToInvoice", ToInvoice);
            info.AddValue("HasInvoices", HasInvoices);
            info.AddValue("Legal", Legal);
            info.AddValue("PaymentCheckAliasName", PaymentCheckAliasName);
            info.AddValue("ExportedToVisma", ExportedToVisma);
            info.AddValue("ExportedToFortnox", ExportedToFortnox);
            info.AddValue("ExportedToCentral", ExportedToCentral);
            info.AddValue("ExportedToSIE", ExportedToSIE);
            info.AddValue("PaymentOwn0AliasName", PaymentOwn0AliasName);
            info.AddValue("PaymentOwn1AliasName", PaymentOwn1AliasName);
            info.AddValue("PaymentOwn2AliasName", PaymentOwn2AliasName);
            info.AddValue("PaymentOwn3AliasName", PaymentOwn3AliasName);
            info.AddValue("UsedArticleAccountNumbers", UsedArticleAccountNumbers);
            info.AddValue("Verification", Verification);
            info.AddValue("RegisterId", RegisterId);
            info.AddValue("FortnoxOrderSale", FortnoxOrderSale);
            info.AddValue("CardPaymentInfo", CardPaymentInfo);
        }
        #endregion

        /// <summary>
        /// Prints the header fields to the console, then each Items entry as key and amount with
        /// two decimals. Export flags, verification rows and card payment data are not printed.
        /// </summary>
        public void Dump()
        {
            Console.WriteLine("=== Report Dump ===");
            Console.WriteLine("IsXReport: {0}", IsXReport);
            Console.WriteLine("Legal: {0}", Legal);
            Console.WriteLine("CompanyName: {0}", CompanyName);
            Console.WriteLine("OrganizationNumber: {0}", OrganizationNumber);
            Console.WriteLine("CashierId: {0}", CashierId);
            Console.WriteLine("ReportNumber: {0}", ReportNumber);
            Console.WriteLine("FromReceipt: {0}", FromReceipt);
            Console.WriteLine("ToReceipt: {0}", ToReceipt);
            Console.WriteLine("FromInvoice: {0}", FromInvoice);
            Console.WriteLine("ToInvoice: {0}", ToInvoice);
            Console.WriteLine("ReportTime: {0}", ReportTime);
            foreach (var key in Items.Keys)
            {
                Console.WriteLine("{0}: {1:0.00}", key, Items[key]);
            }
        }

    }

    /// <summary>
    /// Accounting rows for a report, with one running sum per account, cost center and project.
    /// </summary>
    [Serializable]
   public class Verification
   {
        public Verification()
        {
            Rows = new List<VerificationRow>();
        }

        public List<VerificationRow> Rows { get; set; }

        /// <summary>
        /// Rows whose Account, CostCenter and Project all match count as one key. Where is lazy, so
        /// rowsToHandle rescans Rows at each Count, FirstOrDefault, All and First call. With no
        /// match, a new row with Sum 0 is added and value is added to it: calling Add(3000, "", "",
        /// 100) twice leaves one row with Sum 200.
        /// </summary>
        public void Add(int account, string costCenter, string project, decimal value)
        {
            var rowsToHandle = Rows.Where(e => e.Account == account && e.CostCenter == costCenter && e.Project == project);
            var count = rowsToHandle.Count();
            if (count < 2)
            {
                var row = rowsToHandle.FirstOrDefault();

                if (row == null)
                {
                    row = new VerificationRow { Account = account, CostCenter = costCenter, Project = project, Sum = 0};
                    Rows.Add(row);
                }

                row.Sum += value;
                return;
            }


            // Two matches are accepted only as a RecordTypeVerificationRow pair like the one
            // BalanceOnSelf creates. The debit row gains value and the credit row loses it, so
            // their sum stays zero: after BalanceOnSelf(1930, "", "", 50), Add(1930, "", "", 20)
            // leaves debit 70 and credit -70. If both rows have the same record type, First throws
            // InvalidOperationException.
            if (count == 2)
            {
                var areOfRecordingType = rowsToHandle.All(x => x is RecordTypeVerificationRow);
                if (areOfRecordingType)
                {
                    var debitArticle = rowsToHandle.First(x => (x as RecordTypeVerificationRow)?.VerificationRecordType == VerificationRecordType.Debit);
                    var creditArticle = rowsToHandle.First(x => (x as RecordTypeVerificationRow)?.VerificationRecordType == VerificationRecordType.Credit);
                    debitArticle.Sum += value;
                    creditArticle.Sum += -value;
                    return;
                }
            }
            

            // Reached with three or more matching rows, or with two rows that are not both
            // RecordTypeVerificationRow.
            throw new InvalidOperationException("Invalid state, at most two verification rows are allowed with the same account, project, and value and they must be of type RecordTypeVerificationRow");
        }

        /// <summary>
        /// An account string that does not parse as an int, null included, becomes account 0,
        /// because TryParse leaves acc at 0 on failure.
        /// </summary>
        public void Add(string account, string costCenter, string project, decimal value)
        {
            int acc;
            int.TryParse(account, out acc);
            Add(acc, costCenter, project, value);
        }

        /// <summary>
        /// Same parsing rule as the string Add overload: unparsable input goes to account 0.
        /// </summary>
        public void BalanceOnSelf(string account, string costCenter, string project, decimal value)
        {
            int acc;
            int.TryParse(account, out acc);
            BalanceOnSelf(acc, costCenter, project, value);
        }
        /// <summary>
        /// Always appends a new debit and credit pair without looking for existing rows. Calling it
        /// twice for the same key leaves four matching rows, and any later Add for that key then
        /// throws.
        /// </summary>
        public void BalanceOnSelf(int account, string costCenter, string project, decimal value)
        {
            var debitArticle = new RecordTypeVerificationRow () { Account = account, CostCenter = costCenter, Project = project, Sum = value, VerificationRecordType = VerificationRecordType.Debit };
            var creditArticle = new RecordTypeVerificationRow () { Account = account, CostCenter = costCenter, Project = project, Sum = -(value), VerificationRecordType = VerificationRecordType.Credit };
            Rows.Add(debitArticle);
            Rows.Add(creditArticle);
        }

    }

    /// <summary>
    /// One booked amount; Sum is signed, and BalanceOnSelf builds credit rows as negatives.
    /// </summary>
    [Serializable]
    public class VerificationRow
    {
        public int Account { get; set; }
        public string CostCenter { get; set; }
        public string Project { get; set; }
        public decimal Sum { get; set; }

    }

    /// <summary>
    /// Adds the debit or credit marker that Verification.Add uses to tell apart the two rows of a
    /// balanced pair.
    /// </summary>
    [Serializable]
    public class RecordTypeVerificationRow : VerificationRow 
    {
        public VerificationRecordType VerificationRecordType { get; set; }

    }
}
