/*
 * Builds an in-memory audit file from the LorbeDor.SafT model for one cash register by walking the
 * journal events between two dates. Generate creates empty lists and hands them to ParseEvents,
 * which fills them as it goes: each journal entry becomes an event, sales and return receipts
 * become cash transactions with VAT, discount, raise, rounding, payment and line detail, and X and
 * Z reports become event reports. While parsing, the helpers add each newly seen employee,
 * article, article group, discount type, raise type, payment type and line type once to shared
 * lists. Those lists must be complete before GetBasics and the company section read them. The
 * public ParseZReport overloads can also be called on their own to rebuild a day report from its
 * receipt range.
 */
using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.Journal;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.User;
using log4net;
using LorbeDor.SafT;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// A holder of static methods whose only static state is the logger. Every list passed between
    /// the methods is created inside a single Generate call, so two Generate calls never share
    /// lists.
    /// </summary>
    public class SafTGenerator
    {
        /// <summary>
        /// One logger for the class, named after the declaring type found through reflection.
        /// Report JSON failures, missing reports and missing receipts are logged rather than
        /// thrown, so one bad entry doesn't stop the export.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns the complete audit file for the journal events in the range. The header's fiscal
        /// year comes from fromDate alone, so a range running from late December into January
        /// reports December's year.
        /// </summary>
        public static auditfile Generate(DateTime fromDate, DateTime toDate)
        {
            // These ten lists are filled only by ParseEvents and its helpers. The last six become
            // basics entries through GetBasics once parsing is done.
            var events = new List<auditfileCompanyLocationCashregisterEvent>();
            var articles = new List<auditfileCompanyArticle>();
            var employees = new List<auditfileCompanyEmployee>();
            var transactions = new List<auditfileCompanyLocationCashregisterCashtransaction>();
            var groups = new List<auditfileCompanyBasic>();
            var discounts = new List<auditfileCompanyBasic>();
            var raises = new List<auditfileCompanyBasic>();
            var roundings = new List<auditfileCompanyBasic>();
            var payments = new List<auditfileCompanyBasic>();
            var ticketLines = new List<auditfileCompanyBasic>();


            // This must run before the object initializer below, because GetBasics,
            // articles.ToArray, employees.ToArray and the register arrays all read what this call
            // adds. Moving it later would export those sections empty.
            ParseEvents(events, articles, employees, transactions, groups, discounts, raises, roundings, payments, ticketLines, fromDate, toDate);

            // The header takes the software version and the user ID from Cashier state at
            // generation time, not from the exported range. dateCreated and timeCreated each read
            // DateTime.Now separately.
            auditfile auditfile = new auditfile()
            {
                header = new auditfileHeader
                {
                    fiscalYear = fromDate.ToString("yyyy"),
                    startDate = fromDate,
                    endDate = toDate,
                    curCode = Currencycode.NOK,
                    dateCreated = DateTime.Now,
                    timeCreated = DateTime.Now,
                    softwareDesc = "Samplesoft POS",
                    softwareCompanyName = "Samplesoft Ltd",
                    softwareVersion = Cashier.BootstrapVersionNumber,
                    auditfileVersion = "1.0",
                    userID = Cashier.DS.CurrentUser.Username
                },

                company = new auditfileCompany
                {
                    companyIdent = LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr")),
                    companyName = Cashier.GetSettingString("CompanyName"),
                    taxRegistrationCountry = Countrycode.NO,
                    taxRegIdent = $"{LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr"))}MVA",
                    postalAddress = new auditfileCompanyPostalAddress[]
                    {
                        new auditfileCompanyPostalAddress
                        {
                            // The postal address is built from three company settings, and the
                            // country is fixed, as are the currency and tax registration country
                            // above. taxRegIdent is the same formatted organisation number as
                            // companyIdent with "MVA" appended.
                            streetname = Cashier.GetSettingString("CompanyAddressLine1"),
                            city = Cashier.GetSettingString("CompanyCity"),
                            postalCode = Cashier.GetSettingString("CompanyPostalCode"),
                            country = Countrycode.NO
                        }
                    },

                    vatCodeDetails = GetVatCodeDetails(),
                    basics = GetBasics(groups, discounts, raises, roundings, payments, ticketLines),
                    articles = articles.ToArray(),
                    employees = employees.ToArray(),
                    
                    location = new auditfileCompanyLocation[]
                    {
                        new auditfileCompanyLocation
                        {
                            // The file has one location holding one register, so every event and
                            // transaction in the file is attributed to that single register.
                            cashregister = new auditfileCompanyLocationCashregister[]
                            {
                                new auditfileCompanyLocationCashregister
                                {
                                    // registerID is the licence number. The event and transaction
                                    // arrays keep the order in which ParseEvents added them, which
                                    // is the order GetJournalEvents returned.
                                    registerID = Cashier.LIC.LicenseNumberString,
                                    @event = events.ToArray(),
                                    cashtransaction = transactions.ToArray()
                                }
                            }
                        }
                    }
                }
            };

            return auditfile;
        }

        /// <summary>
        /// Builds VAT code entries only for rates the register has used, judged by first-used date
        /// settings. Each setting index maps to a fixed internal code and rate. ParseVat,
        /// ParseArticles and ParseReportSalesVat use the same code-to-rate pairs, so changing the
        /// pairs in one place means changing all four.
        /// </summary>
        private static auditfileCompanyVatCodeDetail[] GetVatCodeDetails()
        {
            var vatCodes = new List<auditfileCompanyVatCodeDetail>();

            // default(DateTime?) is the fallback, so an absent setting gives null and that rate is
            // left out; a date that is found becomes dateOfEntry. For example, if only
            // Vat1_FirstUsed and Vat3_FirstUsed hold dates, the result has two entries, codes "1"
            // and "3".
            var vat0first = Cashier.GetSetting("Vat0_FirstUsed", default(DateTime?));
            var vat10first = Cashier.GetSetting("Vat1_FirstUsed", default(DateTime?));
            var vat15first = Cashier.GetSetting("Vat2_FirstUsed", default(DateTime?));
            var vat25first = Cashier.GetSetting("Vat3_FirstUsed", default(DateTime?));

            if (vat0first != null)
            {
                // Both the internal code and the standard code are written as literal strings. For
                // the 10%, 15% and 25% rates the standard code differs from the internal one.
                vatCodes.Add(new auditfileCompanyVatCodeDetail
                {
                    dateOfEntry = vat0first.Value,
                    standardVatCode = "0",
                    vatCode = "0",
                    vatDesc = "VAT 0%"
                });
            }
            if (vat10first != null)
            {
                vatCodes.Add(new auditfileCompanyVatCodeDetail
                {
                    dateOfEntry = vat10first.Value,
                    standardVatCode = "33",
                    vatCode = "1",
                    vatDesc = "VAT 10%"
                });
            }
            if (vat15first != null)
            {
                vatCodes.Add(new auditfileCompanyVatCodeDetail
                {
                    dateOfEntry = vat15first.Value,
                    standardVatCode = "31",
                    vatCode = "2",
                    vatDesc = "VAT 15%"
                });
            }
            if (vat25first != null)
            {
                vatCodes.Add(new auditfileCompanyVatCodeDetail
                {
                    dateOfEntry = vat25first.Value,
                    standardVatCode = "3",
                    vatCode = "3",
                    vatDesc = "VAT 25%"
                });
            }

            return vatCodes.ToArray();
        }

        /// <summary>
        /// Concatenates basics in a fixed order: the predefined event codes and transaction codes
        /// from BasicData, then the six lists gathered during parsing. Entries within each parsed
        /// list are already unique by basicID because the parse helpers check before adding. No
        /// check is made here across the different sources.
        /// </summary>
        private static auditfileCompanyBasic[] GetBasics(List<auditfileCompanyBasic> groups, List<auditfileCompanyBasic> discounts, List<auditfileCompanyBasic> raises, List<auditfileCompanyBasic> roundings, List<auditfileCompanyBasic> payments, List<auditfileCompanyBasic> ticketLines)
        {
            var result = new List<auditfileCompanyBasic>();

            // Each BasicData entry is copied field by field into a new auditfileCompanyBasic. The
            // same copy is done for the transaction codes below.
            BasicData.GenerateBasicEventCodes().ForEach(e => result.Add(new auditfileCompanyBasic
            {
                basicDesc = e.BasicDescription,
                basicID = e.BasicID,
                basicType = e.BasicType,
                predefinedBasicID = e.PredefinedBasicID
            }));

            BasicData.GenerateBasicTransactionCodes().ForEach(e => result.Add(new auditfileCompanyBasic
            {
                basicDesc = e.BasicDescription,
                basicID = e.BasicID,
                basicType = e.BasicType,
                predefinedBasicID = e.PredefinedBasicID
            }));

            // The parsed entries follow in the order groups, discounts, raises, roundings,
            // payments, ticket lines.
            groups.ForEach(e => result.Add(e));
            discounts.ForEach(e => result.Add(e));
            raises.ForEach(e => result.Add(e));
            roundings.ForEach(e => result.Add(e));
            payments.ForEach(e => result.Add(e));
            ticketLines.ForEach(e => result.Add(e));

            return result.ToArray();
        }

        /// <summary>
        /// Walks every journal event in the range and turns each into one cashregister event,
        /// appending it to events in journal order. Receipt and report handling depends on the
        /// event type. Any other type becomes an event with no transaction or report. All ten lists
        /// are shared outputs.
        /// </summary>
        private static void ParseEvents(List<auditfileCompanyLocationCashregisterEvent> events, List<auditfileCompanyArticle> articles, List<auditfileCompanyEmployee> employees, List<auditfileCompanyLocationCashregisterCashtransaction> transactions, List<auditfileCompanyBasic> groups, List<auditfileCompanyBasic> discounts, List<auditfileCompanyBasic> raises, List<auditfileCompanyBasic> roundings, List<auditfileCompanyBasic> payments, List<auditfileCompanyBasic> ticketLines, DateTime fromDate, DateTime toDate)
        {
            // A null CurrentLegal is passed as an empty string, the same substitution ParseZReport
            // makes for its report lookup.
            foreach (var entry in Cashier.DS.ReportDatastore.GetJournalEvents(fromDate, toDate, Cashier.CurrentLegal ?? ""))
            {
                // This runs for every entry. A known user is added once, while a username the user
                // datastore doesn't know is looked up again on each later entry.
                ParseEmployee(employees, entry.Username);
                // eventDate and eventTime both receive the full Timestamp, and eventID is the
                // datastore id as text. transID is set from the entry for every event type.
                var saftEvent = new auditfileCompanyLocationCashregisterEvent()
                {
                    empID = entry.Username,
                    eventDate = entry.Timestamp,
                    eventID = entry.DatastoreId.ToString(),
                    eventText = entry.EventText,
                    eventTime = entry.Timestamp,
                    transID = entry.TransactionID
                };

                // The event type is stored as the enum name and matched against LorbeDorEventType
                // names, so journal event types whose names match SalesReceipt, ReturnReceipt,
                // XReport or ZReport are handled here. Any other type is exported as a plain
                // event.
                switch (saftEvent.eventType = entry.EventType.ToString())
                {
                    // Sales and return receipts are parsed the same way; ParseReceipt uses the
                    // event type only to label lines ArticleSale or ArticleReturn. The event is
                    // still added below even if ParseReceipt returns early without creating a
                    // transaction.
                    case nameof(LorbeDorEventType.SalesReceipt):
                        saftEvent.transID = entry.TransactionID;
                        ParseReceipt(articles, transactions, groups, discounts, raises, roundings, payments, ticketLines, entry.EventType, entry.TransactionID);
                        break;
                    case nameof(LorbeDorEventType.ReturnReceipt):
                        saftEvent.transID = entry.TransactionID;
                        ParseReceipt(articles, transactions, groups, discounts, raises, roundings, payments, ticketLines, entry.EventType, entry.TransactionID);
                        break;
                    // X reports use only the JSON stored with the entry. Unlike Z reports, there
                    // is no rebuild from receipts, so missing or blank JSON leaves eventReport
                    // null.
                    case nameof(LorbeDorEventType.XReport):
                        // A break inside the if leaves the switch, so the event is still added
                        // below, with no report.
                        if (entry.ReportData == null)
                        {
                            log.InfoFormat("Data for X-Day report from {0} does not exist.", entry.Timestamp);
                            break;
                        }

                        // JSON that is blank or only whitespace is treated as absent.
                        if (!string.IsNullOrWhiteSpace(entry.ReportData.JsonReport))
                        {
                            try
                            {
                                // A JSON failure is logged at fatal level and swallowed. The event
                                // keeps a null report and parsing continues with the next entry.
                                saftEvent.eventReport = JsonConvert.DeserializeObject<auditfileCompanyLocationCashregisterEventEventReport>(entry.ReportData.JsonReport);
                            }
                            catch (Exception e)
                            {
                                log.Fatal("Unable to load stored X-report from journal", e);
                            }
                        }

                        break;
                    // Z reports prefer the stored JSON and are rebuilt through ParseZReport only
                    // when that JSON is blank. The same null ReportData guard applies.
                    case nameof(LorbeDorEventType.ZReport):
                        if (entry.ReportData == null)
                        {
                            log.InfoFormat("Data for Z-Day report from {0} does not exist.", entry.Timestamp);
                            break;
                        }

                        if (string.IsNullOrWhiteSpace(entry.ReportData.JsonReport))
                        {
                            // This path requires ReportNumber, FromReceipt and ToReceipt all to be
                            // set, since .Value is read on each without a check. If the report
                            // number isn't found, the event gets a null report.
                            saftEvent.eventReport = ParseZReport(entry.ReportData.ReportNumber.Value, entry.ReportData.FromReceipt.Value,
                                entry.ReportData.ToReceipt.Value, entry.Timestamp);
                        }
                        else
                        {
                            try
                            {
                                saftEvent.eventReport = JsonConvert.DeserializeObject<auditfileCompanyLocationCashregisterEventEventReport>(entry.ReportData.JsonReport);
                            }
                            catch (Exception e)
                            {
                                log.Fatal("Unable to load stored z-report from journal", e);
                            }
                        }

                        break;
                    default:
                        break;
                }
                // The event is added for every journal entry, whatever happened in the switch.
                events.Add(saftEvent);
            }
        }

        /// <summary>
        /// Adds an employee the first time a username is met. The match uses ordinal string
        /// equality between empID and the username, so names differing only in case count as
        /// different employees.
        /// </summary>
        private static void ParseEmployee(List<auditfileCompanyEmployee> employees, string username)
        {
            if (employees.Count(e => e.empID == username) == 0)
            {
                // If the datastore has no such user, nothing is added and the same lookup repeats
                // the next time the username appears.
                UserEntry user = Cashier.DS.UserDatastore.GetUserEntry(username);
                if (user != null)
                {
                    // dateOfEntry and timeOfEntry both carry the user's creation time.
                    employees.Add(new auditfileCompanyEmployee
                    {
                        dateOfEntry = user.CreatedTime,
                        empID = user.Username,
                        employeeRole = ParseEmployeeRole(user).ToArray(),
                        firstName = user.Firstname,
                        surName = user.Lastname,
                        timeOfEntry = user.CreatedTime,
                    });
                }
            }
        }

        /// <summary>
        /// Returns exactly one role per user, chosen from the flags. CentralAccount selects the
        /// Distributed or the Local family; within that family IsAdmin wins over IsSelfService, and
        /// a user with neither flag gets the plain user role. For example, a central account with
        /// both IsAdmin and IsSelfService set gets "Distributed Administrator". roleTypeDesc is
        /// always empty.
        /// </summary>
        private static List<auditfileCompanyEmployeeEmployeeRole> ParseEmployeeRole(UserEntry user)
        {
            var givenRoles = new List<auditfileCompanyEmployeeEmployeeRole>();

            if (user.CentralAccount)
            {
                if (user.IsAdmin) givenRoles.Add(new auditfileCompanyEmployeeEmployeeRole
                {
                    roleType = "Distributed Administrator",
                    roleTypeDesc = ""
                });
                else if (user.IsSelfService) givenRoles.Add(new auditfileCompanyEmployeeEmployeeRole
                {
                    roleType = "Distributed SelfService User",
                    roleTypeDesc = ""
                });
                else givenRoles.Add(new auditfileCompanyEmployeeEmployeeRole
                {
                    roleType = "Distributed User",
                    roleTypeDesc = ""
                });
            }
            else
            {
                // Local accounts follow the same precedence: admin first, then self-service, then
                // plain user.
                if (user.IsAdmin) givenRoles.Add(new auditfileCompanyEmployeeEmployeeRole
                {
                    roleType = "Local Administrator",
                    roleTypeDesc = ""
                });
                else if (user.IsSelfService) givenRoles.Add(new auditfileCompanyEmployeeEmployeeRole
                {
                    roleType = "SelfSerive User",
                    roleTypeDesc = ""
                });
                else givenRoles.Add(new auditfileCompanyEmployeeEmployeeRole
                {
                    roleType = "Local User",
                    roleTypeDesc = ""
                });
            }


            return givenRoles;
        }

        /// <summary>
        /// Turns one receipt journal entry into a cash transaction and, through its helpers, adds
        /// to the shared articles and basics lists. It returns without adding anything when the
        /// transaction ID isn't an integer, when the journal transaction isn't found, or when the
        /// receipt isn't found. A failed lookup therefore drops only that one transaction.
        /// </summary>
        private static void ParseReceipt(List<auditfileCompanyArticle> articles, List<auditfileCompanyLocationCashregisterCashtransaction> transactions, List<auditfileCompanyBasic> groups, List<auditfileCompanyBasic> discounts, List<auditfileCompanyBasic> raises, List<auditfileCompanyBasic> roundings, List<auditfileCompanyBasic> payments, List<auditfileCompanyBasic> ticketLines, LorbeDorEventType eventType, string transIdString)
        {
            int transId;
            // transIdString must be a whole number written as text; anything else, such as "abc",
            // makes the method return immediately.
            if (!int.TryParse(transIdString, out transId)) return;
            var transaction = Cashier.DS.ReportDatastore.GetJournalTransactionById(transId);
            if (transaction == null) return;
            // The receipt is found by its number and the transaction's Legal, with a null Legal
            // passed as an empty string.
            var receipt = Cashier.DS.ReceiptDatastore.GetReceiptEntry(transaction.ReceiptNumber, transaction.Legal ?? "");
            if (receipt == null) return;

            // Refresh runs before any totals are read, because the VAT, discount, raise, rounding,
            // payment and line helpers below all read from this receipt.
            receipt.Refresh();

            // Only Debit maps to DT; every other amount type becomes CT. Amounts below are written
            // as absolute values, so direction is carried by this flag alone. For example, a
            // return with TotalAmountIncludingVat of -250.00 and a non-debit amount type gives
            // transAmntIn 250.00 with CT.
            var transactionAmountType = transaction.AmountType == TransactionAmountType.Debit ? Debitcredittype.DT : Debitcredittype.CT;

            // nr is the receipt number, while transID keeps the journal transaction's string.
            // receiptNum and receiptCopyNum are fixed at "1", and voidTransaction and trainingID
            // are always false.
            var transactionEntry = new auditfileCompanyLocationCashregisterCashtransaction
            {
                nr = transaction.ReceiptNumber.ToString(),
                transID = transIdString,
                transType = transaction.TransactionType.ToString(),
                transAmntIn = Math.Abs(transaction.TotalAmountIncludingVat),
                transAmntEx = Math.Abs(transaction.TotalAmountExcludingVat),
                amntTp = transactionAmountType,
                empID = transaction.Username,
                transDate = transaction.Timestamp,
                transTime = transaction.Timestamp,
                signature = transaction.Signature,
                keyVersion = transaction.KeyVersion,
                receiptNum = "1",
                receiptCopyNum = "1",
                voidTransaction = false,
                trainingID = false,

                vat = ParseVat(receipt, transactionAmountType).ToArray(),
                discount = ParseDiscount(receipt, discounts, transaction.Username).ToArray(),
                raise = ParseRaise(receipt, raises, transaction.Username).ToArray(),
                rounding = ParseRounding(receipt),
                payment = ParsePayment(receipt, payments, transaction.Username).ToArray(),
                ctLine = ParseArticles(receipt, articles, groups, ticketLines, discounts, transaction.Timestamp, transactionAmountType, eventType, transaction.Username).ToArray()
            };

            transactions.Add(transactionEntry);
        }

        /// <summary>
        /// Emits one VAT entry for each configured rate that has a nonzero amount including VAT on
        /// this receipt. Every amount is absolute and takes the transaction's direction. For
        /// example, a receipt whose only lines are at 25% and total 125.00 including VAT gives one
        /// entry, code "3", with its base and VAT amounts as the receipt reports them.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterCashtransactionVat> ParseVat(ReceiptEntry receipt, Debitcredittype amntTp)
        {
            var result = new List<auditfileCompanyLocationCashregisterCashtransactionVat>();

            // These code-to-rate pairs must stay the same as those in GetVatCodeDetails,
            // ParseArticles and ParseReportSalesVat.
            var vats = new Dictionary<string, decimal>
            {
                {"0", 0.00m},{"1", 10.00m},{"2",  15.00m},{"3", 25.00m}
            };

            foreach (var vat in vats)
            {
                // The test is on the amount including VAT, so a rate whose lines net to zero on
                // the receipt, such as +50 and -50, is left out.
                if (receipt.TotalAmountIncVatForVat(vat.Value) != 0.00m)
                {
                    // Under the XmlSerializer naming pattern, setting each *Specified flag to true
                    // makes the matching optional value appear in the output.
                    result.Add(new auditfileCompanyLocationCashregisterCashtransactionVat
                    {
                        vatCode = vat.Key,
                        vatPerc = vat.Value,
                        vatAmnt = Math.Abs(receipt.TotalVatForVat(vat.Value)),
                        vatAmntTp = amntTp,
                        vatBasAmnt = Math.Abs(receipt.TotalAmountExVatForVat(vat.Value)),

                        vatPercSpecified = true,
                        vatAmntTpSpecified = true,
                        vatBasAmntSpecified = true,
                    });
                }
            }
            return result;
        }
        /// <summary>
        /// Creates one transaction discount per receipt discount. The type ID is DiscountType and
        /// EntryType joined with no separator, so "A" and "B" give "AB". Each new ID is registered
        /// once in the shared discounts list with basicType "08", which is 8 formatted to two
        /// digits.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterCashtransactionDiscount> ParseDiscount(ReceiptEntry receipt, List<auditfileCompanyBasic> discounts, string username)
        {
            var result = new List<auditfileCompanyLocationCashregisterCashtransactionDiscount>();
            foreach (var discount in receipt.Discount)
            {
                var discountType = $"{discount.DiscountType}{discount.EntryType}";
                // The same discounts list also receives line discount names from ParseArticles, so
                // an ID used at both levels is registered only once.
                if (discounts.Count(e => e.basicID == discountType) == 0)
                {
                    discounts.Add(new auditfileCompanyBasic
                    {
                        basicID = discountType,
                        basicType = 8.ToString("00")
                    });
                }

                result.Add(new auditfileCompanyLocationCashregisterCashtransactionDiscount
                {
                    dscTp = discountType,
                    dscAmnt = discount.TotalDiscount,
                    empID = username
                });
            }
            return result;
        }
        /// <summary>
        /// Produces at most one raise, and only when the gratuity is positive; a zero or negative
        /// gratuity gives an empty list. The "Gratuity" basic is registered once across all
        /// receipts with basicType "10".
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterCashtransactionRaise> ParseRaise(ReceiptEntry receipt, List<auditfileCompanyBasic> raises, string username)
        {
            var result = new List<auditfileCompanyLocationCashregisterCashtransactionRaise>();
            if (receipt.Gratuity > 0)
            {
                string raiseType = "Gratuity";
                if (raises.Count(e => e.basicID == raiseType) == 0)
                {
                    raises.Add(new auditfileCompanyBasic
                    {
                        basicID = raiseType,
                        basicType = 10.ToString("00")
                    });
                }

                result.Add(new auditfileCompanyLocationCashregisterCashtransactionRaise
                {
                    empID = username,
                    raiseType = raiseType,
                    raiseAmnt = receipt.Gratuity
                });
            }

            return result;
        }
        /// <summary>
        /// Returns null rather than an object when the receipt's rounding is exactly zero, so no
        /// rounding is attached. A nonzero rounding keeps its sign, unlike the absolute amounts
        /// elsewhere in the transaction.
        /// </summary>
        private static auditfileCompanyLocationCashregisterCashtransactionRounding ParseRounding(ReceiptEntry receipt)
        {
            if (receipt.Rounding != 0.0m)
            {
                return new auditfileCompanyLocationCashregisterCashtransactionRounding
                {
                    roundingAmnt = receipt.Rounding,
                    roundingAmntSpecified = true
                };
            }

            return null;
        }
        /// <summary>
        /// Maps each receipt payment to a payment type ID, a predefined code and a description,
        /// registers each new ID once in payments with basicType "12", and emits the payment with
        /// an absolute amount. The four own payment kinds use the receipt's alias text as their ID,
        /// so receipts with different aliases for the same kind register separate basics.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterCashtransactionPayment> ParsePayment(ReceiptEntry receipt, List<auditfileCompanyBasic> payments, string username)
        {
            var result = new List<auditfileCompanyLocationCashregisterCashtransactionPayment>();
            foreach (var payment in receipt.Payments)
            {
                string paymentDescription = "";

                string paymentType = "";
                string predefined = "";
                // Several kinds share a predefined code: the two gift card kinds and the refund
                // slip share one, and Check shares one with the own kinds. The ID and description
                // still tell them apart.
                switch (payment.PaymentType)
                {
                    case ReceiptPaymentEnum.Cash: paymentType = payment.PaymentType.ToString(); predefined = "12001"; paymentDescription = paymentType; break;
                    case ReceiptPaymentEnum.Check: paymentType = payment.PaymentType.ToString(); predefined = "12999"; paymentDescription = paymentType; break;
                    case ReceiptPaymentEnum.CreditCard: paymentType = "Card"; predefined = "12002"; paymentDescription = paymentType; break;
                    case ReceiptPaymentEnum.InternalGiftCard: paymentType = "OwnGiftcard"; predefined = "12005"; paymentDescription = "Own giftcard"; break;
                    case ReceiptPaymentEnum.ExternalGiftCard: paymentType = "OtherGiftcard"; predefined = "12005"; paymentDescription = "Other giftcard"; break;
                    case ReceiptPaymentEnum.CashRefundSlip: paymentType = "CashRefundSlip"; predefined = "12005"; paymentDescription = "Voucher"; break;
                    case ReceiptPaymentEnum.Own0: paymentType = receipt.PaymentOwn0Alias; predefined = "12999"; paymentDescription = paymentType; break;
                    case ReceiptPaymentEnum.Own1: paymentType = receipt.PaymentOwn1Alias; predefined = "12999"; paymentDescription = paymentType; break;
                    case ReceiptPaymentEnum.Own2: paymentType = receipt.PaymentOwn2Alias; predefined = "12999"; paymentDescription = paymentType; break;
                    case ReceiptPaymentEnum.Own3: paymentType = receipt.PaymentOwn3Alias; predefined = "12999"; paymentDescription = paymentType;break;
                }

                // The first receipt to use an ID sets its description and predefined code, and
                // later uses reuse that entry unchanged. For example, Own0 aliased "X" on two
                // receipts registers "X" once.
                if (payments.Count(e => e.basicID == paymentType) == 0)
                {
                    payments.Add(new auditfileCompanyBasic
                    {
                        basicDesc = paymentDescription,
                        basicID = paymentType,
                        basicType = 12.ToString("00"),
                        predefinedBasicID = predefined
                    });
                }

                // The currency is fixed with an exchange rate of 1. paymentRefID is the receipt's
                // single CardReferenceNo, so every payment on a receipt, card or not, carries the
                // same reference.
                result.Add(new auditfileCompanyLocationCashregisterCashtransactionPayment
                {
                    paymentType = paymentType,
                    paidAmnt = Math.Abs(payment.Amount),
                    empID = username,
                    curCode = Currencycode.NOK,
                    exchRt = 1.000000m,
                    paymentRefID = receipt.CardReferenceNo,
                    curCodeSpecified = true,
                    exchRtSpecified = true,
                });
            }

            return result;
        }
        /// <summary>
        /// Builds one ctLine per receipt article that has a configured VAT rate, numbering lines
        /// from 1 for each receipt. Along the way it registers line types, article groups, line
        /// discount names and article records in the shared lists, each once per run. Every amount
        /// is absolute and takes the transaction's direction, and each line's date and time are the
        /// transaction timestamp.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterCashtransactionCtLine> ParseArticles(ReceiptEntry receipt, List<auditfileCompanyArticle> articles, List<auditfileCompanyBasic> groups, List<auditfileCompanyBasic> ticketLines, List<auditfileCompanyBasic> discounts, DateTime timestamp, Debitcredittype amntTp, LorbeDorEventType eventType, string username)
        {
            var result = new List<auditfileCompanyLocationCashregisterCashtransactionCtLine>();
            int lineId = 1;

            // Decimal keys compare by value, so 25.0m and 25.00m find the same entry.
            var vats = new Dictionary<decimal, string>
            {
                {0.00m, "0"},{10.00m, "1"},{15.00m, "2"},{25.00m, "3"}
            };

            foreach (var article in receipt.Articles)
            {
                // An article at any other rate, such as 12%, is logged and skipped. lineId isn't
                // advanced for it, so the remaining lines stay numbered without gaps.
                if (!vats.ContainsKey(article.Vat))
                {
                    log.FatalFormat("An article on receipt {0} has a vat that is not configured. Article: {1}, Vat: {2}", receipt.ReceiptNumber, article.ArticleNumber, article.Vat);
                    continue;
                }

                // Every event type other than SalesReceipt is treated as a return. This method is
                // only reached from the SalesReceipt and ReturnReceipt cases.
                string lineType = eventType == LorbeDorEventType.SalesReceipt ? "ArticleSale" : "ArticleReturn";
                // Over a whole run ticketLines gets at most two entries, one per line type, each
                // with basicType "05".
                if (ticketLines.Count(e => e.basicID == lineType) == 0)
                {
                    string description = eventType == LorbeDorEventType.SalesReceipt ? "Article Sale" : "Article Return";
                    ticketLines.Add(new auditfileCompanyBasic { basicDesc = description, basicID = lineType, basicType = 5.ToString("00") });
                }

                // Blank or whitespace group names fall under "Default". The group basic is
                // registered once with basicType "04", predefined code "04999" and the name
                // followed by " Gruppe". The report helpers further down group by the raw
                // GroupName instead.
                var artGroup = string.IsNullOrWhiteSpace(article.GroupName) ? "Default" : article.GroupName;
                if (groups.Count(e => e.basicID == artGroup) == 0)
                {
                    groups.Add(new auditfileCompanyBasic
                    {
                        basicID = artGroup,
                        basicType = 4.ToString("00"),
                        predefinedBasicID = "04999",
                        basicDesc = artGroup + " Gruppe"
                    });
                }

                // qnt is rounded to six decimals using Math.Round's default midpoint-to-even rule,
                // so 1.0000005 becomes 1.000000. The line VAT base equals lineAmntEx.
                var lineEntry = new auditfileCompanyLocationCashregisterCashtransactionCtLine
                {
                    nr = receipt.ReceiptNumber.ToString(),
                    lineID = lineId.ToString(),
                    lineType = lineType,

                    artGroupID = artGroup,
                    artID = article.ArticleNumber,
                    qnt = Math.Round(article.Quantity, 6),
                    qntSpecified = true,
                    lineAmntIn = Math.Abs(article.PriceSumIncVat),
                    lineAmntEx = Math.Abs(article.PriceSumExVat),

                    amntTp = amntTp,
                    empID = username,
                    lineDate = timestamp,
                    lineTime = timestamp,
                    lineDateSpecified = true,
                    lineTimeSpecified = true,
                    
                    vat = new auditfileCompanyLocationCashregisterCashtransactionCtLineVat
                    {
                        vatCode = vats[article.Vat],
                        vatPerc = article.Vat,
                        vatPercSpecified = true,
                        vatAmnt = Math.Abs(article.totVat),
                        vatAmntTp = amntTp,
                        vatAmntTpSpecified = true,
                        vatBasAmnt = Math.Abs(article.PriceSumExVat),
                        vatBasAmntSpecified = true,
                    }
                };

                // A line with a discount sum but no breakdown gets one entry named
                // "CalculatedRowDiscount" carrying the absolute sum; otherwise each DiscountInfo
                // item becomes its own entry under its own name. The else branch also runs when
                // there is no discount at all, giving an empty array. For example, a DiscountSum
                // of -20.00 with no breakdown gives one entry of 20.00.
                if (article.DiscountSum != 0.00m && article.DiscountInfo.Count == 0)
                {
                    lineEntry.discount = new auditfileCompanyLocationCashregisterCashtransactionCtLineDiscount[]
                    {
                        new auditfileCompanyLocationCashregisterCashtransactionCtLineDiscount
                        {
                            dscAmnt = Math.Abs(article.DiscountSum),
                            dscTp = "CalculatedRowDiscount",
                            empID = username
                        }
                    };
                }
                else
                {
                    var discountInfoEntries = new List<auditfileCompanyLocationCashregisterCashtransactionCtLineDiscount>();
                    if (article?.DiscountInfo != null)
                    {
                        foreach (var discountInformation in article?.DiscountInfo ?? null)
                        {
                            discountInfoEntries.Add(new auditfileCompanyLocationCashregisterCashtransactionCtLineDiscount
                            {
                                dscAmnt = Math.Abs(discountInformation.Amount),
                                dscTp = discountInformation.Name,
                                empID = username,
                            });
                        }
                    }

                    lineEntry.discount = discountInfoEntries.ToArray();
                }

                // Every discount name used on a line is registered once in the shared discounts
                // list with basicType "08", including the synthetic "CalculatedRowDiscount".
                foreach (var dscEntry in lineEntry.discount)
                {
                    if (discounts.Count(e => e.basicID == dscEntry.dscTp) == 0)
                    {
                        discounts.Add(new auditfileCompanyBasic
                        {
                            basicID = dscEntry.dscTp,
                            basicType = 8.ToString("00")
                        });
                    }
                }

                result.Add(lineEntry);

                // The article record is added the first time an article number is met, using the
                // group and name from that first line. Later lines with the same number but a
                // different group don't change it.
                if (articles.Count(e => e.artID == article.ArticleNumber) == 0)
                {
                    // dateOfEntry stays DateTime.MinValue when the article datastore has no entry
                    // for the number.
                    var creationDate = DateTime.MinValue;
                    var dbArticle = Cashier.DS.ArticleDatastore.GetArticleEntry(article.ArticleNumber);
                    if (dbArticle != null) creationDate = dbArticle.FirstCreated;
                    articles.Add(new auditfileCompanyArticle
                    {
                        artID = article.ArticleNumber,
                        artGroupID = artGroup,
                        artDesc = article.Name,
                        dateOfEntry = creationDate
                    });
                }

                // The counter advances only after a line has been added to the result.
                lineId++;
            }
            return result;
        }

        /// <summary>
        /// Looks up a stored Z report by number under Cashier.CurrentLegal (null passed as empty)
        /// and rebuilds it from its receipt range. If the report isn't found, it logs and returns
        /// null, which leaves the caller's eventReport null.
        /// </summary>
        public static auditfileCompanyLocationCashregisterEventEventReport ParseZReport(int reportNumber, int fromReceipt, int toReceipt, DateTime reportTime)
        {
            var report = Cashier.DS.ReportDatastore.GetZReport(Cashier.CurrentLegal ?? "", reportNumber);
            if (report == null)
            {
                log.FatalFormat("EOD report {0} does not exists in the database.", reportNumber);
                return null;
            }

            return ParseZReport(report, fromReceipt, toReceipt, reportTime);
        }

        /// <summary>
        /// Rebuilds a day report from two sources. The totals come from the ReportEntry's named
        /// items, and the sections by group, employee, payment, tip and VAT come from the receipts
        /// numbered fromReceipt through toReceipt. asXreport selects the enum member Item1 instead
        /// of Item0 for the report type.
        /// </summary>
        public static auditfileCompanyLocationCashregisterEventEventReport ParseZReport(ReportEntry eodReport, int fromReceipt, int toReceipt, DateTime reportTime, bool asXreport = false)
        {
            // ReportNumber and, further down, ReportTime must be set, since .Value is read on both
            // without a check.
            var reportNumber = eodReport.ReportNumber.Value;
            var receipts = new List<ReceiptEntry>();
            // The range is inclusive at both ends, so 101 to 105 gives five lookups. When
            // fromReceipt is above toReceipt nothing is loaded and the receipt-based sections come
            // out empty or zero.
            for (int i = fromReceipt; i <= toReceipt; i++)
            {
                // Receipts are read under the report's own Legal rather than Cashier.CurrentLegal.
                // A missing number is logged and skipped, and the sections are built from the
                // receipts that were found.
                var receipt = Cashier.DS.ReceiptDatastore.GetReceiptEntry(i, eodReport.Legal ?? "");
                if (receipt != null)
                {
                    // Refresh runs on each receipt before its totals feed the sections below.
                    receipt.Refresh();
                    receipts.Add(receipt);
                }
                else
                {
                    log.FatalFormat("Receipt {0} is missing i database!", i);
                }
            }

            // reportDate and reportTime both take the stored report time, and totalCashSaleAmnt
            // reads the "tot_net" item. Counts are formatted with "0", which writes a decimal as a
            // whole number, so 7m becomes "7".
            auditfileCompanyLocationCashregisterEventEventReport result = new auditfileCompanyLocationCashregisterEventEventReport
            {
                reportID = reportNumber.ToString(),
                reportType = asXreport ? auditfileCompanyLocationCashregisterEventEventReportReportType.Item1 : auditfileCompanyLocationCashregisterEventEventReportReportType.Item0,
                companyIdent = LocaleManager.FormatOrganisationNumber(Cashier.GetSettingString("CompanyOrgNr")),
                companyName = Cashier.GetSettingString("CompanyName"),
                reportDate = eodReport.ReportTime.Value,
                reportTime = eodReport.ReportTime.Value,
                registerID = Cashier.LIC.LicenseNumberString,
                reportTotalCashSales = new auditfileCompanyLocationCashregisterEventEventReportReportTotalCashSales
                {
                    totalCashSaleAmnt = eodReport.Items.FirstOrDefault(e => e.Key == "tot_net").Value
                },
                reportArtGroups = ParseReportArtGroups(receipts).ToArray(),
                reportEmpArtGroups = ParseReportEmpArtGroups(receipts).ToArray(),
                reportPayments = ParseReportPayments(receipts).ToArray(),
                reportTip = ParseReportTip(receipts),
                reportCashSalesVat = ParseReportSalesVat(receipts).ToArray(),
                reportOpeningChangeFloat = ParseReportOpeningChangeFloat(eodReport),
                reportReceiptNum = eodReport.ReceiptCount.ToString("0"),
                reportOpenCashBoxNum = ParseReportOpenCashBox(eodReport).ToString("0"),
                reportReceiptCopyNum = ParseReportReceiptCopyNum(eodReport).ToString("0"),
                reportReceiptCopyAmnt = ParseReportReceiptCopyAmount(eodReport),
                reportReceiptProformaNum = ParseReportProformaNum(eodReport).ToString("0"),
                reportReceiptProformaAmnt = ParseReportProformaAmount(eodReport),
                reportDiscountNum = ParseReportDiscountNum(eodReport).ToString("0"),
                reportDiscountAmnt = ParseReportDiscountAmount(eodReport),
                reportVoidTransNum = ParseReportVoidNum(eodReport).ToString("0"),
                reportVoidTransAmnt = ParseReportVoidAmount(eodReport),
                reportPayIns = ParseReportPayIn(eodReport).ToArray(),
                reportPayOuts = ParseReportPayOut(eodReport).ToArray(),
                reportGrandTotalSales = ParseReportGrandTotSales(eodReport),
                reportGrandTotalReturn = ParseReportGrandTotReturn(eodReport),
                reportGrandTotalSalesNet = ParseReportGrandTotNet(eodReport),
            };

            return result;
        }
        /// <summary>
        /// Totals quantity and amount per raw GroupName across all receipts. A returned article
        /// subtracts its quantity while its amount is added as stored. For example, 2 sold and 1
        /// returned in the same group give artGroupNum 1. Each quantity is rounded to six decimals
        /// before it is added.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterEventEventReportReportArtGroup> ParseReportArtGroups(List<ReceiptEntry> receipts)
        {
            var groups = new List<auditfileCompanyLocationCashregisterEventEventReportReportArtGroup>();
            foreach (var r in receipts)
            {
                foreach (var art in r.Articles)
                {
                    var existingArt = groups.FirstOrDefault(e => e.artGroupID == art.GroupName);
                    if (existingArt == null)
                    {
                        groups.Add(new auditfileCompanyLocationCashregisterEventEventReportReportArtGroup
                        {
                            artGroupID = art.GroupName,
                            artGroupNum = Math.Round(art.ReturnedArticle ? -art.Quantity : art.Quantity, 6),
                            artGroupAmnt = art.PriceSumIncVat,
                        });
                    }
                    else
                    {
                        existingArt.artGroupNum += Math.Round(art.ReturnedArticle ? -art.Quantity : art.Quantity, 6);
                        existingArt.artGroupAmnt += art.PriceSumIncVat;
                    }
                }
            }
            return groups;
        }
        /// <summary>
        /// Computes the same totals as ParseReportArtGroups but keyed by the pair of group and
        /// TransactionCompletedBy, so a group appears once for each employee who sold from it.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterEventEventReportReportEmpArtGroup> ParseReportEmpArtGroups(List<ReceiptEntry> receipts)
        {
            var groups = new List<auditfileCompanyLocationCashregisterEventEventReportReportEmpArtGroup>();
            foreach (var r in receipts)
            {
                foreach (var art in r.Articles)
                {
                    var existingArt = groups.FirstOrDefault(e => e.artGroupID == art.GroupName && e.empID == r.TransactionCompletedBy);
                    if (existingArt == null)
                    {
                        groups.Add(new auditfileCompanyLocationCashregisterEventEventReportReportEmpArtGroup
                        {
                            empID = r.TransactionCompletedBy,
                            artGroupID = art.GroupName,
                            artGroupNum = Math.Round(art.ReturnedArticle ? -art.Quantity : art.Quantity, 6),
                            artGroupAmnt = art.PriceSumIncVat,
                        });
                    }
                    else
                    {
                        existingArt.artGroupNum += Math.Round(art.ReturnedArticle ? -art.Quantity : art.Quantity, 6);
                        existingArt.artGroupAmnt += art.PriceSumIncVat;
                    }
                }
            }
            return groups;
        }
        /// <summary>
        /// Sums amounts and counts per payment type across receipts, using the same type IDs as
        /// ParsePayment so report and transaction payments line up. Amounts keep their sign.
        /// paymentNum is held as text, so each repeat parses it, adds one and writes it back: "1",
        /// then "2", then "3".
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterEventEventReportReportPayment> ParseReportPayments(List<ReceiptEntry> receipts)
        {
            var payments = new List<auditfileCompanyLocationCashregisterEventEventReportReportPayment>();
            foreach (var r in receipts)
            {
                foreach (var payment in r.Payments)
                {
                    string paymentType = "";
                    switch (payment.PaymentType)
                    {
                        case ReceiptPaymentEnum.Cash: paymentType = payment.PaymentType.ToString(); break;
                        case ReceiptPaymentEnum.Check: paymentType = payment.PaymentType.ToString(); break;
                        case ReceiptPaymentEnum.CreditCard: paymentType = "Card"; break;
                        case ReceiptPaymentEnum.InternalGiftCard: paymentType = "OwnGiftcard"; break;
                        case ReceiptPaymentEnum.CashRefundSlip: paymentType = "CashRefundSlip"; break;
                        case ReceiptPaymentEnum.ExternalGiftCard: paymentType = "OtherGiftcard"; break;
                        case ReceiptPaymentEnum.Own0: paymentType = r.PaymentOwn0Alias; break;
                        case ReceiptPaymentEnum.Own1: paymentType = r.PaymentOwn1Alias; break;
                        case ReceiptPaymentEnum.Own2: paymentType = r.PaymentOwn2Alias; break;
                        case ReceiptPaymentEnum.Own3: paymentType = r.PaymentOwn3Alias; break;
                    }

                    // A payment whose type matches no case keeps the empty ID and is left out of
                    // the report.
                    if (paymentType != "")
                    {
                        var existingPayment = payments.FirstOrDefault(e => e.paymentType == paymentType);
                        if (existingPayment == null)
                        {
                            payments.Add(new auditfileCompanyLocationCashregisterEventEventReportReportPayment
                            {
                                paymentType = paymentType,
                                paymentAmnt = payment.Amount,
                                paymentNum = "1"
                            });
                        }
                        else
                        {
                            int num = int.Parse(existingPayment.paymentNum) + 1;
                            existingPayment.paymentAmnt += payment.Amount;
                            existingPayment.paymentNum = num.ToString();
                        }
                    }
                }
            }
            return payments;

        }
        /// <summary>
        /// Sums the positive gratuities and counts the receipts that have one, ignoring zero and
        /// negative values. For example, tips of 50 and 30 on two of five receipts give tipAmnt 80
        /// and tipNum "2". An object is returned even when there are no tips.
        /// </summary>
        private static auditfileCompanyLocationCashregisterEventEventReportReportTip ParseReportTip(List<ReceiptEntry> receipts)
        {
            decimal num = 0;
            int tipCount = 0;
            foreach (var r in receipts)
            {
                if (r.Gratuity > 0)
                {
                    num += r.Gratuity;
                    tipCount++;
                }
            }
            return new auditfileCompanyLocationCashregisterEventEventReportReportTip
            {
                tipAmnt = num,
                tipNum = tipCount.ToString()
            };
        }
        /// <summary>
        /// Totals VAT per code across receipts, keeping the sign of each receipt's VAT so that
        /// returns reduce the total. A code is included once any receipt has a nonzero amount
        /// including VAT at that rate. For example, 25.00 of sale VAT and -40.00 of return VAT give
        /// -15.00.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterEventEventReportReportCashSaleVat> ParseReportSalesVat(List<ReceiptEntry> receipts)
        {
            var vats = new List<auditfileCompanyLocationCashregisterEventEventReportReportCashSaleVat>();
            var vatRates = new Dictionary<string, decimal>
            {
                {"0", 0.00m},{"1", 10.00m},{"2",  15.00m},{"3", 25.00m}
            };
            foreach (var r in receipts)
            {
                foreach (var vat in vatRates)
                {
                    if (r.TotalAmountIncVatForVat(vat.Value) != 0.00m)
                    {
                        var existingVat = vats.FirstOrDefault(e => e.vatCode == vat.Key);
                        if (existingVat == null)
                        {
                            vats.Add(new auditfileCompanyLocationCashregisterEventEventReportReportCashSaleVat
                            {
                                vatCode = vat.Key,
                                vatPerc = vat.Value,
                                vatAmnt = r.TotalVatForVat(vat.Value),
                                vatAmntTp = Debitcredittype.DT,
                                vatAmntTpSpecified = true,
                            });
                        }
                        else
                        {
                            existingVat.vatAmnt += r.TotalVatForVat(vat.Value);
                        }
                    }
                }
            }
            // This runs after all receipts are summed, so the CT flag reflects the net total
            // rather than any single receipt; the amount itself stays negative.
            foreach (var vat in vats)
            {
                if (vat.vatAmnt < 0) vat.vatAmntTp = Debitcredittype.CT;
            }
            return vats;
        }
        /// <summary>
        /// The opening float is the "float" item less the "floatChange" item, rounded to two
        /// decimals, so 1500.00 and 200.00 give 1300.00.
        /// </summary>
        private static decimal ParseReportOpeningChangeFloat(ReportEntry eodReport)
        {
            var floatValue = eodReport.Items.FirstOrDefault(e => e.Key == "float").Value;
            var floatChange = eodReport.Items.FirstOrDefault(e => e.Key == "floatChange").Value;
            return Math.Round(floatValue - floatChange, 2);
        }
        /// <summary>
        /// The decimal count is cast to int, which drops any fraction toward zero, so 3.9 would
        /// become 3.
        /// </summary>
        private static int ParseReportOpenCashBox(ReportEntry eodReport)
        {
            return (int)eodReport.Items.FirstOrDefault(e => e.Key == "drawer_open_count_total").Value;
        }
        /// <summary>
        /// This helper and those below each read one named item from the stored report, and the key
        /// must match exactly.
        /// </summary>
        private static decimal ParseReportReceiptCopyNum(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "receipt_copies_count").Value;
        }
        private static decimal ParseReportReceiptCopyAmount(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "receipt_copies_tot").Value;
        }
        private static decimal ParseReportProformaNum(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "proforma_count").Value;
        }
        private static decimal ParseReportProformaAmount(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "proforma_sum").Value;
        }
        private static decimal ParseReportDiscountNum(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "sale_discount_tot_count").Value;
        }
        private static decimal ParseReportDiscountAmount(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "sale_discount_tot_net").Value;
        }
        private static decimal ParseReportVoidNum(ReportEntry eodReport)
        {
            return eodReport.Items.FirstOrDefault(e => e.Key == "canceled_receipt_count").Value;
        }
        /// <summary>
        /// The voided amount and the grand totals below are rounded to two decimals with
        /// Math.Round's default midpoint-to-even rule, so 12.345 becomes 12.34 and 12.355 becomes
        /// 12.36.
        /// </summary>
        private static decimal ParseReportVoidAmount(ReportEntry eodReport)
        {
            return Math.Round(eodReport.Items.FirstOrDefault(e => e.Key == "canceled_receipt_sum").Value, 2);
        }
        private static decimal ParseReportGrandTotSales(ReportEntry eodReport)
        {
            return Math.Round(eodReport.Items.FirstOrDefault(e => e.Key == "grand_sales").Value, 2);
        }
        private static decimal ParseReportGrandTotReturn(ReportEntry eodReport)
        {
            return Math.Round(eodReport.Items.FirstOrDefault(e => e.Key == "grand_return").Value, 2);
        }
        private static decimal ParseReportGrandTotNet(ReportEntry eodReport)
        {
            return Math.Round(eodReport.Items.FirstOrDefault(e => e.Key == "grand_netto").Value, 2);
        }
        /// <summary>
        /// Always returns a single pay-in entry labelled "Cash float in", with its count and sum
        /// read from the report items, even when both are zero. The asXreport parameter doesn't
        /// change the result.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterEventEventReportReportPayIn> ParseReportPayIn(ReportEntry eodReport, bool asXreport = false)
        {
            return new List<auditfileCompanyLocationCashregisterEventEventReportReportPayIn>
            {
                new auditfileCompanyLocationCashregisterEventEventReportReportPayIn
                {
                    payInType = "Cash float in",
                    payInNum = eodReport.Items.FirstOrDefault(e => e.Key == "pay_in_count").Value.ToString("0"),
                    payInAmnt = Math.Round(eodReport.Items.FirstOrDefault(e => e.Key == "pay_in_sum").Value, 2)
                }
            };
        }
        /// <summary>
        /// Builds the pay-out entry in the same way as ParseReportPayIn, from the "pay_out_count"
        /// and "pay_out_sum" items, with the count written as a whole number and the sum rounded to
        /// two decimals.
        /// </summary>
        private static List<auditfileCompanyLocationCashregisterEventEventReportReportPayOut> ParseReportPayOut(ReportEntry eodReport, bool asXreport = false)
        {
            return new List<auditfileCompanyLocationCashregisterEventEventReportReportPayOut>
            {
                new auditfileCompanyLocationCashregisterEventEventReportReportPayOut
                {
                    payOutType = "Cash float out",
                    payOutNum = eodReport.Items.FirstOrDefault(e => e.Key == "pay_out_count").Value.ToString("0"),
                    payOutAmnt = Math.Round(eodReport.Items.FirstOrDefault(e => e.Key == "pay_out_sum").Value, 2)
                }
            };
        }
    }
}
