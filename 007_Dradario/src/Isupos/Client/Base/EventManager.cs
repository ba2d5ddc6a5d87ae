using System;
using System.Linq;
using Dradario.Isupos.Client.Base.Data.Receipt;
using System.Xml.Serialization;
using System.IO;
using LorbeDor.SafT;
using System.Globalization;
using LorbeDor.Signing;
using Newtonsoft.Json;

namespace Dradario.Isupos.Client.Base
{
    public class EventManager
    {
        //! \class Log
        /*! \if SWEDISH
         *  \brief Verktyg för att logga in händelser i kassasystemet.
         *  \else
         *  \brief Tool for logging events in the cashier system.
         *  \endif
         */
        public class Log
        {
            //! \fn static void ApplicationStart(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen applikationsstart.
             *  \param eventText Anpassad text för applikationsstart.
             *  \else
             *  \brief Logs the event application start.
             *  \param eventText Custom text for application start.
             *  \endif
             */
            public static void ApplicationStart(string eventText)
            {
                // Every method in Log starts with this check. When the locale's journal type is
                // not SafT, the method writes nothing and returns without error.
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;
                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.CommonEntity,
                    EventType = Data.Journal.LorbeDorEventType.ApplicationStart,
                    Timestamp = DateTime.Now
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void ApplicationEnd(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen applikation avslutad.
             *  \param eventText Anpassad text för avslutad applikation.
             *  \else
             *  \brief Logs the event application end.
             *  \param eventText Custom text for application end.
             *  \endif
             */
            public static void ApplicationEnd(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;
                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.CommonEntity,
                    EventType = Data.Journal.LorbeDorEventType.ApplicationEnd,
                    Timestamp = DateTime.Now
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void SalesReceipt(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen försäljningskvitto.
             *  \param eventText Anpassad text för försäljningskvitto.
             *  \else
             *  \brief Logs the event sales receipt.
             *  \param eventText Custom text for sales receipt.
             *  \endif
             */
            public static void SalesReceipt(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;
                // The transaction is built, signed and stored before its event. The event then
                // copies DatastoreId, Legal and Username from that same entry, so the event refers
                // back to the transaction it describes.
                Data.Journal.TransactionEntry entry = CreateTransactionEntry();
                // DatastoreId is read on line 106, after AddJournalTransaction has run.
                Cashier.DS.ReportDatastore.AddJournalTransaction(entry);

                Data.Journal.LorbeDorEventType lorbeDorEventType = Data.Journal.LorbeDorEventType.SalesReceipt;
                // The event type follows the amount type worked out in CreateTransactionEntry. A
                // receipt with any returned article is logged as a credit memo receipt.
                if (entry.AmountType == Data.Journal.TransactionAmountType.Debit)
                    lorbeDorEventType = Data.Journal.LorbeDorEventType.ReturnReceipt;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = lorbeDorEventType,
                    Timestamp = DateTime.Now,
                    Legal = entry.Legal ?? "",
                    TransactionID = entry.DatastoreId.ToString(),
                    Username = entry.Username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void CopyReceipt(int orginalReceiptNum, string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen kopian av kvitto.
             *  \param orginalReceiptNum Referensnummer för originalkvitto.
             *  \param eventText Anpassad text för kopian av kvitto.
             *  \else
             *  \brief Logs the event copy of receipt.
             *  \param orginalReceiptNum Reference number for original receipt.
             *  \param eventText Custom text for copy of receipt.
             *  \endif
             */
            public static void CopyReceipt(int orginalReceiptNum, string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                // Logging does not require a logged-in user. If no user is logged in, the event is
                // stored with an empty username.
                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.CopyReceipt,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    TransactionID = orginalReceiptNum.ToString(),
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void OpenDrawer(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen öppna låda.
             *  \param eventText Anpassad text för öppning av låda.
             *  \else
             *  \brief Logs the event open drawer.
             *  \param eventText Custom text for opening drawer.
             *  \endif
             */
            public static void OpenDrawer(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.CommonEntity,
                    EventType = Data.Journal.LorbeDorEventType.OpenCashDrawer,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void CloseDrawer(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen stänga låda.
             *  \param eventText Anpassad text för stängning av låda.
             *  \else
             *  \brief Logs the event close drawer.
             *  \param eventText Custom text for closing drawer.
             *  \endif
             */
            public static void CloseDrawer(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.CommonEntity,
                    EventType = Data.Journal.LorbeDorEventType.CloseCashDrawer,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void Login(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen inloggad, med användare sedan tidigare angiven.
             *  \param eventText Anpassad text för inlogg.
             *  \else
             *  \brief Logs the event logged in, with user entered upon entry.
             *  \param eventText Custom text for login.
             *  \endif
             */
            public static void Login(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.UserLogin,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void LoginFailed(string eventText, string username)
            /*! \if SWEDISH
             *  \brief Loggar händelsen när inloggningsförsök misslyckades.
             *  \param eventText Anpassad text för inloggning misslyckades.
             *  \param username Namn på användare som gjorde det misslyckade inloggningsförsöket.
             *  \else
             *  \brief Logs the event login failed.
             *  \param eventText Custom text for login failed.
             *  \param username Username for the user that made the failed login attempt.
             *  \endif
             */
            public static void LoginFailed(string eventText, string username)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.CommonEntity,
                    EventType = Data.Journal.LorbeDorEventType.FailedLogin,
                    Timestamp = DateTime.Now,
                    Legal = "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void Logout(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen utloggad.
             *  \param eventText Anpassad text för utlogg.
             *  \else
             *  \brief Logs the event logged out.
             *  \param eventText Custom text for logout.
             *  \endif
             */
            public static void Logout(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.UserLogout,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void XReport(Data.Reports.ReportEntry report, string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen X-rapport.
             *  \param eventText Anpassad text för X-rapport.
             *  \else
             *  \brief Logs the event X-report.
             *  \param eventText Custom text for X-report.
             *  \endif
             */
            public static void XReport(Data.Reports.ReportEntry report, string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.XReport,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username,
                    ReportData = Data.Journal.ReportData.FromReportEntry(report)
                };

                // The X-report is built with the same parser as the Z-report, with the last
                // argument set to true. FromReceipt, ToReceipt and ReportTime are nullable and
                // read with .Value. If any of them is unset, this throws and no event is written.
                var xReport = SafTGenerator.ParseZReport(report, report.FromReceipt.Value, report.ToReceipt.Value, report.ReportTime.Value, true);

                // ReportData is created in the initializer above, so it is already set before
                // JsonReport is assigned here.
                eventEntry.ReportData.JsonReport = JsonConvert.SerializeObject(xReport);

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void ZReport(Data.Reports.ReportEntry report, string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen Z-rapport.
             *  \param eventText Anpassad text för Z-rapport.
             *  \else
             *  \brief Logs the event Z-report.
             *  \param eventText Custom text for Z-report.
             *  \endif
             */
            public static void ZReport(Data.Reports.ReportEntry report, string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.ZReport,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username,
                    ReportData = Data.Journal.ReportData.FromReportEntry(report)
                };

                // The last argument is false for a Z-report and true for an X-report; otherwise
                // the two calls are the same. The same nullable fields must be set on the report.
                var zReport = SafTGenerator.ParseZReport(report, report.FromReceipt.Value, report.ToReceipt.Value, report.ReportTime.Value, false);

                // The parsed report is stored as JSON on the event, next to the fields copied by
                // FromReportEntry.
                eventEntry.ReportData.JsonReport = JsonConvert.SerializeObject(zReport);

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void CopyZReport(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen kopiera en Z-rapport.
             *  \param eventText Anpassad text för kopia av Z-rapport.
             *  \else
             *  \brief Logs the event copy of a Z-report.
             *  \param eventText Custom text for Z-report copy.
             *  \endif
             */
            public static void CopyZReport(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.CopyZReport,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void ExportJournal(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen att journalen exporteras.
             *  \param eventText Anpassad text för journalexport.
             *  \else
             *  \brief Logs the event that the journal is exported.
             *  \param eventText Custom text for journal export.
             *  \endif
             */
            public static void ExportJournal(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.ExportJournal,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void SuspendReceipt(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen kvitto pausat.
             *  \param eventText Anpassad text för pausad kvitto.
             *  \else
             *  \brief Logs the event receipt suspended.
             *  \param eventText Custom text for receipt suspended.
             *  \endif
             */
            public static void SuspendReceipt(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.SuspendTransaction,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void ResumeReceipt(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen fortsatt med ett pausat kvitto.
             *  \param eventText Anpassad text för fortsatt med kvitto.
             *  \else
             *  \brief Logs the event resume of a suspended receipt.
             *  \param eventText Custom text for resume receipt.
             *  \endif
             */
            public static void ResumeReceipt(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.ResumeTransaction,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void DisposeReceipt(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen förstör kvitto.
             *  \param eventText Anpassad text för förstoring av kvitto.
             *  \else
             *  \brief Logs the event dispose of receipt.
             *  \param eventText Custom text for disposing receipt.
             *  \endif
             */
            public static void DisposeReceipt(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.DisposeReceipt,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void AbortTransaction(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen avbruten transaktion.
             *  \param eventText Anpassad text för avbruten transaktion.
             *  \else
             *  \brief Logs the event aborted transaction.
             *  \param eventText Custom text for aborted transaction.
             *  \endif
             */
            public static void AbortTransaction(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.AbortTransaction,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void CashFloatIn(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen att det sätts in kassatillägg i kassalådan.
             *  \param eventText Anpassad text för inmatning av kassatillägg.
             *  \else
             *  \brief Logs the event that the cash float is inserted in the cashier drawer.
             *  \param eventText Custom text for entering cash float.
             *  \endif
             */
            public static void CashFloatIn(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.CashFloatIn,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void CashFloatOut(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen att det tas ut en kassatillägg från kassalådan.
             *  \param eventText Anpassad text för uttag av kassatillägg.
             *  \else
             *  \brief Logs the event that a cash float is withdrawn from the cashier drawer.
             *  \param eventText Custom text for withdrawing cash float.
             *  \endif
             */
            public static void CashFloatOut(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.CashFloatOut,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            //! \fn static void PriceChange(string eventText)
            /*! \if SWEDISH
             *  \brief Loggar händelsen prisändring.
             *  \param eventText Anpassad text för prisändring.
             *  \else
             *  \brief Logs the event price change.
             *  \param eventText Custom text for price change.
             *  \endif
             */
            public static void PriceChange(string eventText)
            {
                if (LocaleManager.JournalType != JournalType.SafT)
                    return;

                string username = "";
                Data.User.UserEntry user = Cashier.DS.CurrentUser;
                if (user != null)
                    username = user.Username;

                Data.Journal.EventEntry eventEntry = new Data.Journal.EventEntry
                {
                    EventText = eventText,
                    Context = Data.Journal.JournalContext.LegalEntity,
                    EventType = Data.Journal.LorbeDorEventType.PriceChange,
                    Timestamp = DateTime.Now,
                    Legal = Cashier.CurrentLegal ?? "",
                    Username = username
                };

                Cashier.DS.ReportDatastore.AddJournalEvent(eventEntry);
            }

            /// <summary>
            /// Builds the signed journal record for the receipt returned by
            /// Cashier.GetCurrentReceipt. That receipt must have TransactionCompletedTime set,
            /// because .Value is read for both the signed text and the timestamp. If it is unset,
            /// the call throws before anything is returned, so SalesReceipt writes neither the
            /// transaction nor its event.
            /// </summary>
            private static Data.Journal.TransactionEntry CreateTransactionEntry()
            {
                ReceiptEntry receipt = Cashier.GetCurrentReceipt();

                var amountType = Data.Journal.TransactionAmountType.Credit;
                // A receipt counts as a credit memo as soon as one article is marked as returned.
                // This holds even if other articles are ordinary sales.
                if (receipt.Articles.Count(e => e.ReturnedArticle == true ) > 0)
                    amountType = Data.Journal.TransactionAmountType.Debit;

                // Chains this sale to the receipt before it by reading the stored signature for
                // the same legal value at ReceiptNumber - 1. For receipt 42 that is the signature
                // of receipt 41. The result is the first field of the signed text, so a sale can
                // only be signed after the receipt before it has a stored signature.
                string dummyLogHash = Cashier.DS.ReportDatastore.GetSignature(receipt.Legal, receipt.ReceiptNumber - 1);

                // The signed text is joined with semicolons and formatted with the invariant
                // culture, so it is the same on any Windows locale. For example: "<previous
                // signature>;2024-03-05;14:07:09;42;125.50;100.40". Dates are yyyy-MM-dd and times
                // are 24-hour HH:mm:ss. Amounts use "#.00", which always gives two decimals but
                // drops a leading zero: 0.5 becomes ".50" and zero becomes ".00". Any change to
                // this order or format changes every later signature in the chain.
                SignHash signed = RSASiging.Sign(string.Format(CultureInfo.InvariantCulture, "{0};{1:yyyy-MM-dd};{1:HH:mm:ss};{2};{3:#.00};{4:#.00}", dummyLogHash, receipt.TransactionCompletedTime.Value, receipt.ReceiptNumber, receipt.TotalNetPrice, receipt.TotalGrossPriceEx2));

                return new Data.Journal.TransactionEntry
                {
                    ReceiptNumber = receipt.ReceiptNumber,
                    Legal = receipt.Legal,
                    TransactionType = Data.Journal.LorbeDorTransactionType.CashSale,
                    Username = receipt.TransactionCompletedBy,
                    Timestamp = receipt.TransactionCompletedTime.Value,
                    AmountType = amountType,
                    KeyVersion = signed.KeyVersion,
                    Signature = signed.SignedHash,
                    TotalAmountIncludingVat = receipt.TotalNetPrice,
                    TotalAmountExcludingVat = receipt.TotalGrossPriceEx2
                };
            }
        }

        //! \class Export
        /*! \if SWEDISH
         *  \brief Verktyg för eventuell export av data.
         *  \else
         *  \brief Tool for eventual exports of data.
         *  \endif
         */
        public class Export
        {
            /// <summary>
            /// The whole export happens in one call. It builds the audit file for the given date
            /// range, then writes it to filename as XML.
            /// </summary>
            public static void ToSafTFile(string filename, DateTime fromDate, DateTime toDate)
            {
                auditfile file = SafTGenerator.Generate(fromDate, toDate);

                // Create an instance of the XmlSerializer specifying type and namespace.
                using (TextWriter writer = new StreamWriter(filename))
                {
                    // The serializer is built from the runtime type of the generated object.
                    XmlSerializer serializer = new XmlSerializer(file.GetType());
                    // The extra namespaces from auditfile are passed to Serialize, so they are
                    // declared in the written XML.
                    serializer.Serialize(writer, file, auditfile.GetAdditionalNamespaces());
                }
            }
        }
    }
}
