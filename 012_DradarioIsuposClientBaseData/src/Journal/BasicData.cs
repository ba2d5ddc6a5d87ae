/*
 * Builds fixed lookup lists of journal code records. Each record pairs an enum member's name with
 * a numeric code held as a string and an English description. Both static factories build a new
 * list on every call. Each then stamps one category string on every record it built: "13" for
 * events and "11" for transactions. BasicType is set only by these factories, so records created
 * elsewhere keep whatever BasicType they are given.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Journal
{
    /// <summary>
    /// All four fields are strings. BasicID comes from the enum's ToString(), so renaming an enum
    /// member changes the stored id.
    /// </summary>
    public class BasicData
    {
        public string BasicType { get; set; }
        public string BasicID { get; set; }
        public string PredefinedBasicID { get; set; }
        public string BasicDescription { get; set; }

        /// <summary>
        /// List order is not code order: 13015 comes before 13014. Several events share 13999:
        /// CopyZReport, DisposeReceipt, AbortTransaction, FailedLogin, CashFloatIn and
        /// CashFloatOut. PredefinedBasicID is therefore not a unique key in this list.
        /// </summary>
        public static List<BasicData> GenerateBasicEventCodes() {
            List<BasicData> events = new List<BasicData>() {
                new BasicData() { BasicID = LorbeDorEventType.ApplicationStart.ToString(), PredefinedBasicID = 13001.ToString(), BasicDescription = "Application started" },
                new BasicData() { BasicID = LorbeDorEventType.ApplicationEnd.ToString(), PredefinedBasicID = 13002.ToString(), BasicDescription = "Application terminated" },
                new BasicData() { BasicID = LorbeDorEventType.UserLogin.ToString(), PredefinedBasicID = 13003.ToString(), BasicDescription = "User login" },
                new BasicData() { BasicID = LorbeDorEventType.UserLogout.ToString(), PredefinedBasicID = 13004.ToString(), BasicDescription = "User logout" },
                new BasicData() { BasicID = LorbeDorEventType.OpenCashDrawer.ToString(), PredefinedBasicID = 13005.ToString(), BasicDescription = "Cash drawer openend" },
                new BasicData() { BasicID = LorbeDorEventType.CloseCashDrawer.ToString(), PredefinedBasicID = 13006.ToString(), BasicDescription = "Cash drawer closed" },
                new BasicData() { BasicID = LorbeDorEventType.XReport.ToString(), PredefinedBasicID = 13008.ToString(), BasicDescription = "Generated X-Report" },
                new BasicData() { BasicID = LorbeDorEventType.ZReport.ToString(), PredefinedBasicID = 13009.ToString(), BasicDescription = "Generated Z-Report" },
                new BasicData() { BasicID = LorbeDorEventType.CopyZReport.ToString(), PredefinedBasicID = 13999.ToString(), BasicDescription = "Print old Z-Report" },
                new BasicData() { BasicID = LorbeDorEventType.SalesReceipt.ToString(), PredefinedBasicID = 13012.ToString(), BasicDescription = "Sales receipt" },
                new BasicData() { BasicID = LorbeDorEventType.ReturnReceipt.ToString(), PredefinedBasicID = 13013.ToString(), BasicDescription = "Return receipt" },
                new BasicData() { BasicID = LorbeDorEventType.ProformaReceipt.ToString(), PredefinedBasicID = 13015.ToString(), BasicDescription = "ProformaReceipt" },
                new BasicData() { BasicID = LorbeDorEventType.CopyReceipt.ToString(), PredefinedBasicID = 13014.ToString(), BasicDescription = "Printing a copy of an old receipt" },
                new BasicData() { BasicID = LorbeDorEventType.SuspendTransaction.ToString(), PredefinedBasicID = 13010.ToString(), BasicDescription = "Suspending transaction" },
                new BasicData() { BasicID = LorbeDorEventType.ResumeTransaction.ToString(), PredefinedBasicID = 13011.ToString(), BasicDescription = "Resume transaction" },
                new BasicData() { BasicID = LorbeDorEventType.ExportJournal.ToString(), PredefinedBasicID = 13020.ToString(), BasicDescription = "Exporting journal" },
                new BasicData() { BasicID = LorbeDorEventType.DisposeReceipt.ToString(), PredefinedBasicID = 13999.ToString(), BasicDescription = "Electronically disposing receipt" },
                new BasicData() { BasicID = LorbeDorEventType.AbortTransaction.ToString(), PredefinedBasicID = 13999.ToString(), BasicDescription = "Aborting transaction" },
                new BasicData() { BasicID = LorbeDorEventType.FailedLogin.ToString(), PredefinedBasicID = 13999.ToString(), BasicDescription = "Login failed" },
                new BasicData() { BasicID = LorbeDorEventType.CashFloatIn.ToString(), PredefinedBasicID = 13999.ToString(), BasicDescription = "Increase of cash float" },
                new BasicData() { BasicID = LorbeDorEventType.CashFloatOut.ToString(), PredefinedBasicID = 13999.ToString(), BasicDescription = "Decrease of cash float" },
                new BasicData() { BasicID = LorbeDorEventType.PriceChange.ToString(), PredefinedBasicID = 13021.ToString(), BasicDescription = "Manual change of price"}
            };
            // The "00" format pads to at least two digits; 13 already has two, so every event
            // record gets BasicType "13". Setting it here keeps the category out of each
            // initializer above.
            events.ForEach(e => e.BasicType = 13.ToString("00"));
            return events;
        }

        /// <summary>
        /// Same pattern as the event list, covering only CashSale (11001) and CreditSale (11002).
        /// </summary>
        public static List<BasicData> GenerateBasicTransactionCodes() {
            List<BasicData> transactions = new List<BasicData>() {
                new BasicData() { BasicID = LorbeDorTransactionType.CashSale.ToString(), PredefinedBasicID = 11001.ToString(), BasicDescription = "Cash sale" },
                new BasicData() { BasicID = LorbeDorTransactionType.CreditSale.ToString(), PredefinedBasicID = 11002.ToString(), BasicDescription = "Credit sale" }
            };
            // Every transaction record gets BasicType "11" by the same two-digit formatting.
            transactions.ForEach(e => e.BasicType = 11.ToString("00"));
            return transactions;
        }

    }
}
