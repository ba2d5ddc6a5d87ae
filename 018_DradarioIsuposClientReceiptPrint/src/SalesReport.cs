/*
 * Collects sold and invoiced article lines into running totals for a sales report.
 * SalesReport.AddSalesArticleEntry sends each line to several places: a per-group collection, an
 * overall Summary, a per-payment-method collection and a per-user collection. It also copies lines
 * flagged Takeaway or ServiceRepair into their own group collections. The two invoice methods do
 * the same for two separate invoice sets. Every collection is a SortedList keyed by group, payment
 * method, user or article number, so a repeated key merges into the existing entry through
 * Summary.AddSummary. No method here removes anything.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    /// <summary>
    /// Owns every collection for one report. Callers feed lines through the Add methods and read
    /// the results back through the read-only properties. PaymentCollection is filled only by
    /// callers, through its own AddPaymentMethod.
    /// </summary>
    public class SalesReport
    {
        /// <summary>
        /// Running total of every line passed to AddSalesArticleEntry. The invoice methods keep
        /// their totals in the two invoice summaries instead.
        /// </summary>
        private Summary _reportSummary = new Summary();
        private SalesGroupCollection _groups = new SalesGroupCollection(){Name = "SalesGroupCollection"};
        private SalesUserCollection _dorks = new SalesUserCollection();
        private PaymentMethodCollection _paymentCollection = new PaymentMethodCollection();

        private Summary _invoiceReportSummary = new Summary();
        private SalesGroupCollection _invoiceGroups = new SalesGroupCollection();
        private Summary _invoiceReportSummary2 = new Summary();
        private SalesGroupCollection _invoiceGroups2 = new SalesGroupCollection();
        
        /// <summary>
        /// Payment method names, each stored as both key and value so the list reads back sorted by
        /// name. It is filled only through AddPaymentMethodString.
        /// </summary>
        private SortedList<string, string> _paymentMethodStringList = new SortedList<string, string>();
        /// <summary>
        /// Lines regrouped by PaymentMethodString, each bucket keyed again by article number.
        /// </summary>
        private PMethodArticleGroupCollection _pMethodArticleCollection = new PMethodArticleGroupCollection();

        /// <summary>
        /// Each collection gets a Name, which SalesGroupCollection.ToString prints as the heading
        /// of its text. _groups gets its name in its field initializer instead.
        /// </summary>
        public SalesReport()
        {
            TakeAwayGroups = new SalesGroupCollection(){Name = "TakeAwayGroups"};
            ServiceRepairGroups = new SalesGroupCollection(){Name = "ServiceRepairGroups"};
            InvoiceTakeAwayGroups = new SalesGroupCollection(){Name = "InvoiceTakeAwayGroups"};
            InvoiceServiceRepairGroups = new SalesGroupCollection(){Name = "InvoiceServiceRepairGroups"};
            InvoiceTakeAwayGroups2 = new SalesGroupCollection(){Name = "InvoiceTakeAwayGroups2"};
            InvoiceServiceRepairGroups2 = new SalesGroupCollection(){Name = "InvoiceServiceRepairGroups2"};
        }

        public SalesGroupCollection TakeAwayGroups { get; set; }
        public SalesGroupCollection ServiceRepairGroups { get; set; }

        public SalesGroupCollection InvoiceTakeAwayGroups { get; set; }
        public SalesGroupCollection InvoiceServiceRepairGroups { get; set; }

        public SalesGroupCollection InvoiceTakeAwayGroups2 { get; set; }
        public SalesGroupCollection InvoiceServiceRepairGroups2 { get; set; }

        public SalesGroupCollection GroupCollection
        {
            get{return _groups;}
        }

        public Summary ReportSummary
        {
            get { return _reportSummary; }
        }

        public SalesUserCollection UserCollection
        {
            get{return _dorks;}
        }

        public PaymentMethodCollection PaymentCollection
        {
            get { return _paymentCollection; }
        }

        public SalesGroupCollection InvoiceGroupCollection
        {
            get { return _invoiceGroups; }
        }

        public Summary InvoiceReportSummary
        {
            get { return _invoiceReportSummary; }
        }
        
        public SalesGroupCollection InvoiceGroupCollection2
        {
            get { return _invoiceGroups2; }
        }

        public Summary InvoiceReportSummary2
        {
            get { return _invoiceReportSummary2; }
        }

        public SortedList<string, string> PaymentMethodStringList
        {
            get { return _paymentMethodStringList; }
        }

        public PMethodArticleGroupCollection PaymentMethodArticleGroupCollection
        {
            get { return _pMethodArticleCollection; }
        }

        /// <summary>
        /// Adds a name only once. The ContainsValue check keeps a repeat away from Add, which would
        /// throw on the duplicate key because key and value are the same string. ContainsValue
        /// scans every stored value, so each call costs time in proportion to the names already
        /// held.
        /// </summary>
        public void AddPaymentMethodString(string method)
        {
            if (!PaymentMethodStringList.ContainsValue(method))
            {
                _paymentMethodStringList.Add(method, method);
            }
        }

        /// <summary>
        /// Order matters. _groups runs first and replaces a null Group with an empty string on the
        /// caller's object, so every later collection and copy sees the empty string. When the
        /// article number is new in its group, _groups keeps the caller's object itself, and later
        /// lines with that number are added into its ArticleSummary. Example: a takeaway line with
        /// Count 2 and Gross 100 is counted in _groups, _reportSummary, the payment and user
        /// collections, and TakeAwayGroups.
        /// </summary>
        public void AddSalesArticleEntry(SalesArticleEntry entry, string lUser)
        {
            _groups.AddSalesArticleEntry(entry);
            _reportSummary.AddSummary(entry.ArticleSummary);
            _pMethodArticleCollection.AddSalesArticleEntry(entry);
            _dorks.AddSalesArticleEntry(entry, lUser);
            // A line flagged both Takeaway and ServiceRepair is copied into both TakeAwayGroups
            // and ServiceRepairGroups. Every copy is marked ServiceRepair true and Takeaway false,
            // whichever branch builds it. Each copy gets its own Summary with the same four
            // values, so merges in those collections leave entry.ArticleSummary unchanged.
            if(entry.Takeaway)
            {
                var newEntry = new SalesArticleEntry()
                {
                    ArticleName = entry.ArticleName,
                    ArticleNumber = entry.ArticleNumber,
                    ArticleSummary = new Summary()
                    {
                        Count = entry.ArticleSummary.Count,
                        Gross = entry.ArticleSummary.Gross,
                        Net = entry.ArticleSummary.Net,
                        Vat = entry.ArticleSummary.Vat
                    },
                    Group = entry.Group,
                    PaymentMethodString = entry.PaymentMethodString,
                    ServiceRepair = true,
                    Takeaway = false
                };

                TakeAwayGroups.AddSalesArticleEntry(newEntry);
            }

            if (entry.ServiceRepair)
            {
                var newEntry = new SalesArticleEntry()
                {
                    ArticleName = entry.ArticleName,
                    ArticleNumber = entry.ArticleNumber,
                    ArticleSummary = new Summary()
                    {
                        Count = entry.ArticleSummary.Count,
                        Gross = entry.ArticleSummary.Gross,
                        Net = entry.ArticleSummary.Net,
                        Vat = entry.ArticleSummary.Vat
                    },
                    Group = entry.Group,
                    PaymentMethodString = entry.PaymentMethodString,
                    ServiceRepair = true,
                    Takeaway = false
                };

                ServiceRepairGroups.AddSalesArticleEntry(newEntry);
            }
        }

        /// <summary>
        /// Invoice version of AddSalesArticleEntry. It updates only _invoiceGroups,
        /// _invoiceReportSummary and the two invoice takeaway and service collections, and leaves
        /// the sales totals, payment-method and per-user collections alone. As in the sales path,
        /// _invoiceGroups may keep the caller's object, while the flagged copies get their own
        /// Summary.
        /// </summary>
        public void AddInvoiceArticleEntry(SalesArticleEntry entry)
        {
            _invoiceGroups.AddSalesArticleEntry(entry);
            _invoiceReportSummary.AddSummary(entry.ArticleSummary);
            if (entry.Takeaway)
            {
                var newEntry = new SalesArticleEntry()
                {
                    ArticleName = entry.ArticleName,
                    ArticleNumber = entry.ArticleNumber,
                    ArticleSummary = new Summary()
                    {
                        Count = entry.ArticleSummary.Count,
                        Gross = entry.ArticleSummary.Gross,
                        Net = entry.ArticleSummary.Net,
                        Vat = entry.ArticleSummary.Vat
                    },
                    Group = entry.Group,
                    PaymentMethodString = entry.PaymentMethodString,
                    ServiceRepair = true,
                    Takeaway = false
                };

                InvoiceTakeAwayGroups.AddSalesArticleEntry(newEntry);
            }

            if (entry.ServiceRepair)
            {
                var newEntry = new SalesArticleEntry()
                {
                    ArticleName = entry.ArticleName,
                    ArticleNumber = entry.ArticleNumber,
                    ArticleSummary = new Summary()
                    {
                        Count = entry.ArticleSummary.Count,
                        Gross = entry.ArticleSummary.Gross,
                        Net = entry.ArticleSummary.Net,
                        Vat = entry.ArticleSummary.Vat
                    },
                    Group = entry.Group,
                    PaymentMethodString = entry.PaymentMethodString,
                    ServiceRepair = true,
                    Takeaway = false
                };
                InvoiceServiceRepairGroups.AddSalesArticleEntry(newEntry);
            }
        }

        /// <summary>
        /// Same steps as AddInvoiceArticleEntry, but into the second, separate set of invoice
        /// collections. A line fed to both methods is counted in both sets.
        /// </summary>
        public void AddInvoiceArticleEntry2(SalesArticleEntry entry)
        {
            _invoiceGroups2.AddSalesArticleEntry(entry);
            _invoiceReportSummary2.AddSummary(entry.ArticleSummary);
            if (entry.Takeaway)
            {
                var newEntry = new SalesArticleEntry()
                {
                    ArticleName = entry.ArticleName,
                    ArticleNumber = entry.ArticleNumber,
                    ArticleSummary = new Summary()
                    {
                        Count = entry.ArticleSummary.Count,
                        Gross = entry.ArticleSummary.Gross,
                        Net = entry.ArticleSummary.Net,
                        Vat = entry.ArticleSummary.Vat
                    },
                    Group = entry.Group,
                    PaymentMethodString = entry.PaymentMethodString,
                    ServiceRepair = true,
                    Takeaway = false
                };

                InvoiceTakeAwayGroups2.AddSalesArticleEntry(newEntry);
            }

            if (entry.ServiceRepair)
            {
                var newEntry = new SalesArticleEntry()
                {
                    ArticleName = entry.ArticleName,
                    ArticleNumber = entry.ArticleNumber,
                    ArticleSummary = new Summary()
                    {
                        Count = entry.ArticleSummary.Count,
                        Gross = entry.ArticleSummary.Gross,
                        Net = entry.ArticleSummary.Net,
                        Vat = entry.ArticleSummary.Vat
                    },
                    Group = entry.Group,
                    PaymentMethodString = entry.PaymentMethodString,
                    ServiceRepair = true,
                    Takeaway = false
                };
                InvoiceServiceRepairGroups2.AddSalesArticleEntry(newEntry);
            }
        }

        /// <summary>
        /// Builds the text report: a translated total label with the overall Summary, then the
        /// per-group breakdown from _groups. The invoice, takeaway, service, user and payment data
        /// do not appear in this text.
        /// </summary>
        public override string ToString()
        {
            var ret = Translation.Manager.Tr("Total försäljning") + ": " + _reportSummary.ToString() + "\n\n";
            ret += _groups.ToString();
            return ret;
        }
    }

    /// <summary>
    /// This is the delux category collection.
    /// </summary>
    public class SalesGroupCollection : SortedList<string, SalesGroupEntry>
    {
        Dictionary<string, Summary> _groupCollectionSummary = new Dictionary<string, Summary>();
        public string Name { get; set; }

        public Dictionary<string, Summary> GroupCollectionSummary
        {
            get { return _groupCollectionSummary; }
        }

        /// <summary>
        /// Adds an sales article entry to the correct collection
        /// </summary>
        public void AddSalesArticleEntry(SalesArticleEntry entry)
        {
            // Group is the sort key, and SortedList rejects a null key, so a missing group is
            // stored under the empty string. This assignment also changes the caller's entry.
            if (entry.Group == null)
            {
                entry.Group = "";
            }
            // A known group merges the line into its existing SalesGroupEntry, and a new group
            // gets a fresh entry that starts with this line. So each group key appears only once.
            if (ContainsKey(entry.Group))
            {
                this[entry.Group].AddSalesArticleEntry(entry);
            }
            else
            {
                var set = new SalesGroupEntry();
                set.AddSalesArticleEntry(entry);
                Add(entry.Group, set);
            }
        }

        /// <summary>
        /// These four totals each add up the matching total of every group. They are worked out
        /// again on every read rather than stored.
        /// </summary>
        public decimal TotalCount
        {
            get { return Values.Sum(e => e.TotalCount); }
        }
        public decimal TotalVat
        {
            get { return Values.Sum(e => e.TotalVat); }
        }
        public decimal TotalIncVat
        {
            get { return Values.Sum(e => e.TotalIncVat); }
        }
        public decimal TotalExVat
        {
            get { return Values.Sum(e => e.TotalExVat); }
        }
                
        /// <summary>
        /// Builds the text in three parts: one line per group with its GroupSummary, a "Summering:"
        /// line built from GroupCollectionSummary, then each group's article lines and total from
        /// SalesGroupEntry.ToString. Groups appear in key order, so the empty-string group comes
        /// first.
        /// </summary>
        public override string ToString()
        {
            var ret = Name + ":\nSummering per grupp\n===================\n";
            var vatSummaryString = "";
            foreach (var key in Keys)
            {
                ret += string.Format("{0}: {1}\n", key, this[key].GroupSummary.ToString());
            }

            ret += "Summering: ";
            _groupCollectionSummary.Values.ToList().ForEach(e =>
            {
                ret += " " + e.ToString();
            });

            foreach (var s in Keys)
            {
                vatSummaryString += string.Format("Grupp: {0}\n{1}", s, this[s].ToString());
            }
            return ret + "\n\n" + vatSummaryString;
        }
    }

    /// <summary>
    /// Per-user totals, keyed by the user name passed with each line. Each value holds that user's
    /// lines merged by article number.
    /// </summary>
    public class SalesUserCollection : SortedList<string, SalesUserEntry>
    {
        Dictionary<string, Summary> _groupCollectionSummary = new Dictionary<string, Summary>();

        public Dictionary<string, Summary> GroupCollectionSummary
        {
            get { return _groupCollectionSummary; }
        }

        /// <summary>
        /// Adds an sales article entry to the correct collection
        /// </summary>
        public void AddSalesArticleEntry(SalesArticleEntry entry, string lUser)
        {
            // The line is copied, Summary included, because SalesUserEntry keeps the first object
            // stored for an article number and adds later lines into it. Storing the caller's
            // entry would let those merges change the caller's totals. The copy leaves Takeaway
            // and ServiceRepair false.
            var newEntry = new SalesArticleEntry();

            newEntry.ArticleName = entry.ArticleName;
            newEntry.ArticleNumber = entry.ArticleNumber;
            newEntry.ArticleSummary = new Summary()
            {
                Count = entry.ArticleSummary.Count,
                Gross = entry.ArticleSummary.Gross,
                Net = entry.ArticleSummary.Net,
                Vat = entry.ArticleSummary.Vat
            };
            newEntry.Group = entry.Group;
            newEntry.PaymentMethodString = entry.PaymentMethodString;

            // A null user is stored under the empty string, since SortedList does not accept a
            // null key.
            if (lUser == null)
            {
                lUser = "";
            }

            if(ContainsKey(lUser))
            {
                this[lUser].AddSalesArticleEntry(newEntry);
            }
            else
            {
                var set = new SalesUserEntry();
                set.AddSalesArticleEntry(newEntry);
                Add(lUser, set);
            }
        }

        /// <summary>
        /// Lists each user's total, then a "Summering:" line, then each user's article lines with
        /// their total, with users in key order.
        /// </summary>
        public override string ToString()
        {
            var ret = "Summering per användare\n===================\n";
            var vatSummaryString = "";
            foreach (var key in Keys)
            {
                ret += string.Format("{0}: {1}\n", key, this[key].GroupSummary.ToString());
            }
            ret += "Summering: " + _groupCollectionSummary.ToString();
            foreach (var s in Keys)
            {
                vatSummaryString += string.Format("Användare: {0}\n{1}", s, this[s].ToString());
            }
            return ret + "\n\n" + vatSummaryString;
        }
    }

    /// <summary>
    /// Per-payment-method breakdown keyed by PaymentMethodString. Each value is a SalesGroupEntry
    /// holding that method's lines merged by article number.
    /// </summary>
    public class PMethodArticleGroupCollection : SortedList<string, SalesGroupEntry>
    {
        Dictionary<string, Summary> _groupCollectionSummary = new Dictionary<string, Summary>();

        public Dictionary<string, Summary> GroupCollectionSummary
        {
            get { return _groupCollectionSummary; }
        }

        /// <summary>
        /// Adds an sales article entry to the correct collection
        /// </summary>
        public void AddSalesArticleEntry(SalesArticleEntry entry)
        {
            // The line is copied with a fresh Summary for the same reason as in the user
            // collection: the stored entry for an article number takes in later lines.
            var newEntry = new SalesArticleEntry();

            newEntry.ArticleName = entry.ArticleName;
            newEntry.ArticleNumber = entry.ArticleNumber;
            newEntry.ArticleSummary = new Summary()
            {
                Count = entry.ArticleSummary.Count,
                Gross = entry.ArticleSummary.Gross,
                Net = entry.ArticleSummary.Net,
                Vat = entry.ArticleSummary.Vat
            };
            newEntry.Group = entry.Group;
            newEntry.PaymentMethodString = entry.PaymentMethodString;

            // Unlike the group and user collections, a null payment method is not mapped to an
            // empty key. Such a line is left out of this breakdown entirely, though it still
            // counts in the report's other totals.
            if (newEntry.PaymentMethodString != null)
            {
                if (ContainsKey(newEntry.PaymentMethodString))
                {
                    this[newEntry.PaymentMethodString].AddSalesArticleEntry(newEntry);
                }
                else
                {
                    var set = new SalesGroupEntry();
                    set.AddSalesArticleEntry(newEntry);
                    Add(entry.PaymentMethodString, set);
                }
            }
        }

        /// <summary>
        /// Same layout as the other collections' text, with payment methods in the place of groups.
        /// </summary>
        public override string ToString()
        {
            var ret = "Summering per grupp\n===================\n";
            var vatSummaryString = "";
            foreach (var key in Keys)
            {
                ret += string.Format("{0}: {1}\n", key, this[key].GroupSummary.ToString());
            }
            ret += "Summering: " + _groupCollectionSummary.ToString();
            foreach (var s in Keys)
            {
                vatSummaryString += string.Format("Grupp: {0}\n{1}", s, this[s].ToString());
            }
            return ret + "\n\n" + vatSummaryString;
        }
    }

    /// <summary>
    /// This is the category
    /// </summary>
    public class SalesGroupEntry : SortedList<string, SalesArticleEntry>
    {
        /// <summary>
        /// Total of every line added to this group. Each add updates it by the same amount as the
        /// article entries, so it equals their sum as long as entries change only through
        /// AddSalesArticleEntry.
        /// </summary>
        Summary _groupSummary = new Summary();
        public Summary GroupSummary
        {
            get { return _groupSummary; }
        }

        /// <summary>
        /// Lines that share an ArticleNumber collapse into one entry: the first object is kept and
        /// later summaries are added into it. Example: article A with Count 2 and Gross 100, then A
        /// with Count 1 and Gross 50, leaves one entry A with Count 3 and Gross 150, and
        /// GroupSummary grows by the same amounts. A null ArticleNumber is not replaced, and
        /// SortedList throws ArgumentNullException for a null key.
        /// </summary>
        public void AddSalesArticleEntry(SalesArticleEntry entry)
        {
            if (ContainsKey(entry.ArticleNumber))
            {
                this[entry.ArticleNumber].Add(entry.ArticleSummary);
            }
            else
            {
                Add(entry.ArticleNumber, entry);
            }
            _groupSummary.AddSummary(entry.ArticleSummary);
        }

        /// <summary>
        /// Prints each article line in article-number order, followed by the group total.
        /// </summary>
        public override string ToString()
        {
            var ret = "";

            foreach (SalesArticleEntry se in Values)
            {
                ret += se.ToString();
            }
            ret += string.Format("Summering: {0}\n\n", _groupSummary.ToString());
            return ret;
        }

        /// <summary>
        /// Each of these four totals is worked out again on every read by adding up the stored
        /// article summaries.
        /// </summary>
        public decimal TotalCount
        {
            get { return Values.Sum(e => e.ArticleSummary.Count); }
        }
        public decimal TotalVat
        {
            get { return Values.Sum(e => e.ArticleSummary.Vat); }
        }
        public decimal TotalIncVat
        {
            get { return Values.Sum(e => e.ArticleSummary.Net); }
        }
        public decimal TotalExVat
        {
            get { return Values.Sum(e => e.ArticleSummary.Gross); }
        }
    }

    /// <summary>
    /// Per-user version of SalesGroupEntry. It merges lines by article number and keeps the user's
    /// running total in GroupSummary.
    /// </summary>
    public class SalesUserEntry : SortedList<string, SalesArticleEntry>
    {
        Summary _userSummary = new Summary();
        public Summary GroupSummary
        {
            get { return _userSummary; }
        }

        /// <summary>
        /// Same merge as SalesGroupEntry.AddSalesArticleEntry: the first entry for an article
        /// number is kept and later summaries are added into it. The user total grows on every
        /// call.
        /// </summary>
        public void AddSalesArticleEntry(SalesArticleEntry entry)
        {
            if (ContainsKey(entry.ArticleNumber))
            {
                this[entry.ArticleNumber].Add(entry.ArticleSummary);
            }
            else
            {
                Add(entry.ArticleNumber, entry);
            }
            _userSummary.AddSummary(entry.ArticleSummary);
        }

        public override string ToString()
        {
            var ret = "";

            foreach (SalesArticleEntry se in Values)
            {
                ret += se.ToString();
            }
            ret += string.Format("Summering: {0}\n\n", _userSummary.ToString());
            return ret;
        }
    }

    /// <summary>
    /// One article line: its identifying fields, its grouping flags and a Summary of amounts. An
    /// entry stored first for its article number acts as an accumulator, so its ArticleSummary can
    /// grow after it is added.
    /// </summary>
    public class SalesArticleEntry
    {
        public bool Takeaway { get; set; }
        public bool ServiceRepair { get; set; }
        public string Group { get; set; }
        public string ArticleNumber { get; set; }
        public string ArticleName { get; set; }
        public Summary ArticleSummary { get; set; }
        public string PaymentMethodString { get; set; }

        public Meth CrystalMeth
        {
            get { return new Meth() { Resumé = "Ohhh, what a great drug that was!" }; }
        }

        /// <summary>
        /// Merges another summary into this entry's totals. ArticleSummary must already be set,
        /// because a null one makes this throw.
        /// </summary>
        public void Add(Summary summary)
        {
            ArticleSummary.AddSummary(summary);
        }

        public override string ToString()
        {
            return string.Format("{0} {1}, {2}\n", ArticleNumber, ArticleName, ArticleSummary.ToString());
        }
    }

    /// <summary>
    /// Four running amounts that start at zero. Decimal addition throws OverflowException rather
    /// than wrapping if a total goes past the decimal range.
    /// </summary>
    public class Summary
    {
        public decimal Count { get; set; }
        public decimal Gross { get; set; }
        public decimal Vat { get; set; }
        public decimal Net { get; set; }

        /// <summary>
        /// The {1:C}, {2:C} and {3:C} formats print the amounts as currency in the current culture,
        /// so the symbol and separators follow the machine's settings. Count is printed without a
        /// format.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Count: {0}, Gross: {1:C}, Vat: {2:C}, Net: {3:C}", Count, Gross, Vat, Net);
        }

        /// <summary>
        /// Adds field by field and leaves the argument unchanged. Example: Count 2 and Gross 100,
        /// plus Count 1 and Gross 50, gives Count 3 and Gross 150. A null argument throws.
        /// </summary>
        public void AddSummary(Summary summary)
        {
            Count += summary.Count;
            Gross += summary.Gross;
            Vat += summary.Vat;
            Net += summary.Net;
        }
    }

    public class PaymentMethodEntry
    {
        public string Name { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Payment totals keyed by method name, with one entry per name.
    /// </summary>
    public class PaymentMethodCollection : SortedList<string, PaymentMethodEntry>
    {
        /// <summary>
        /// A repeated name adds to the stored Amount: adding 100 and then 50 under the same name
        /// leaves one entry with Amount 150. A null method name throws, because SortedList rejects
        /// null keys.
        /// </summary>
        public void AddPaymentMethod(string method, decimal amount)
        {
            if(ContainsKey(method))
            {
                this[method].Amount += amount;
            }
            else
            {
                var pay = new PaymentMethodEntry();
                pay.Name = method;
                pay.Amount = amount;
                Add(method, pay);
            }
        }
    }


    public class Meth
    {
        public string Resumé { get; set; }
    }

    public class VerificationRowInfo
    {
        public int Account { get; set; }
        public decimal Sum { get; set;}
    }
}
