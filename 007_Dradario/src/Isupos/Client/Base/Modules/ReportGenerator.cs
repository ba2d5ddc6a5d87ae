/*
 * Builds a sales report by walking stored receipts, then invoices, in number order. It sums their
 * articles, discounts and payments into the keyed decimal table Report.Items and adds matching
 * bookkeeping rows to Report.Verification. LoadData is the entry point: it seeds card payment
 * names, runs ParseArticles on every receipt (which in turn calls ParsePayments and
 * ManageCashExchangeRows), copies counters kept in per-legal-user settings, and, when FromInvoice
 * is set, runs ParseInvoiceArticles and ParseDebitPuchaseArticles on every invoice. Every figure
 * goes through AddValue and only ever accumulates, so each Report should be loaded once.
 * GetJournalString reads the finished table back out as one line of text.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

using Dradario.Isupos.Client.Base.Data.Reports;
using Dradario.Isupos.Client.Base.Data.Receipt;
using Dradario.Isupos.Client.Base.Modules.CashExchange;
using Dradario.Isupos.Client.Base.Modules.EOD;
using Dradario.Isupos.Client.Base.Modules;
using Dradario.Isupos.Client.Base.Modules.EMV;

using Dradario.Isupos.Client.Base.Data.Article;
using Dradario.Isupos.Client.Base.Data.CashExchange;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Modules
{
    /// <summary>
    /// Keeps no totals of its own: everything it computes is written into the ReportEntry held in
    /// Report. Calling LoadData twice on the same Report therefore doubles every Items value and
    /// every Verification row.
    /// </summary>
    public class ReportGenerator
    {
        /// <summary>
        /// Must be set before any other member is called. Items, Verification,
        /// UsedArticleAccountNumbers and CardPaymentInfo are used without null checks.
        /// </summary>
        public ReportEntry Report { get; set; }

        /// <summary>
        /// accountCashExchangeRows is passed unchanged to ParseArticles for every receipt. When it
        /// is true, the cash exchange items accounted during that receipt are stored back to the
        /// cash exchange datastore.
        /// </summary>
        public void LoadData(bool accountCashExchangeRows)
        {
            // Without a starting receipt number the method does nothing at all. The invoice part
            // and the settings-based counters are skipped too, and HasInvoices and CardPaymentInfo
            // keep whatever values they had.
            if (!this.Report.FromReceipt.HasValue)
            {
                return;
            }

            // i is the running document number. It is reused later as the running invoice number
            // once the receipt loop has finished.
            int i = this.Report.FromReceipt.Value;

            // Reset here so that HasInvoices turns true only if the invoice loop below actually
            // finds an invoice.
            Report.HasInvoices = false;

            // Read once and used both as the Items key and as the Verification account for every
            // receipt's rounding below.
            string accountRounding = Cashier.GetSettingString("AccountRounding");
         
            // CardPaymentInfo is rebuilt on each call. Its first entry is always the generic card
            // account from AccountPaymentCard, which becomes the string "0" when that setting is
            // missing.
            Report.CardPaymentInfo = new List<CardPaymentInfo>();
            Report.CardPaymentInfo.Add(new CardPaymentInfo() { Account = Cashier.GetSetting<int>("AccountPaymentCard", 0).ToString(), Name = "Kort" });

            // Groups EMV providers by the account number they book to, keyed by the account's
            // text. The sorted dictionary emits the extra entries in string order, so "10000"
            // comes before "2000".
            SortedDictionary<string, List<String>> tempPaymentAccount = new SortedDictionary<string, List<String>>();

            // Each provider's SettingsKey names the setting that holds its bookkeeping account.
            foreach (EMVCardInfo provider in Resolver.ProviderList)
            {
                int account = Cashier.GetSetting<int>(provider.SettingsKey, 0);
                // Providers whose account setting is 0 or missing are left out of the card list.
                if (account != 0)
                {
                    if (!tempPaymentAccount.ContainsKey(account.ToString()))
                    {
                        tempPaymentAccount.Add(account.ToString(), new List<String>());
                    }

                    // Providers that share an account end up in one list. For example, providers P
                    // and Q both on account 1580 yield a single entry for 1580.
                    tempPaymentAccount[account.ToString()].Add(provider.Provider);
                }
            }

            foreach (string account in tempPaymentAccount.Keys)
            {
                // The name is the base card label plus the providers joined by '/' in ProviderList
                // order, e.g. "Kort (P/Q)". These accounts match the keys of the form
                // payment_card-{account}_tot that ParseArticles writes.
                Report.CardPaymentInfo.Add(new CardPaymentInfo() { Account = account, Name = "Kort (" + string.Join("/", tempPaymentAccount[account]) + ")" });
            }

            // Receipts are fetched by consecutive number. The first number that returns null ends
            // the loop, so a gap in numbering ends the report at that point.
            ReceiptEntry re = Cashier.DS.ReceiptDatastore.GetReceiptEntry(i, Cashier.CurrentUserLegal);
            while (re != null)
            {
                // Refresh runs before ParseArticles reads the receipt's Articles, Payments and
                // Discount collections.
                re.Refresh();

                ParseArticles(re, accountCashExchangeRows);
                // i moves on before the next fetch. After the loop, i is the first number for
                // which no receipt was found.
                i++;
                // ReceiptCount is added to, not set, so it only starts at zero if the Report did.
                Report.ReceiptCount++;
                // A receipt printed more than once adds one copy and its full TotalNetPrice,
                // however many extra copies there were. PrintedCopies 3 still adds 1 to
                // receipt_copies_count.
                if (re.PrintedCopies > 1)
                {
                    AddValue("receipt_copies_count", (decimal)1);
                    AddValue("receipt_copies_tot", re.TotalNetPrice);
                }

                // rounding_sum collects every receipt's rounding, including receipts that carry an
                // order number.
                AddValue("rounding_sum", re.Rounding);

                // Only non-zero rounding on receipts without an order number is booked, with its
                // sign flipped. A rounding of 0.30 posts -0.30 to the rounding account, both in
                // Items and in Verification.
                if (re.Rounding != (decimal)0 && re.FortnoxOrderNumber == 0)
                {
                    AddValue(accountRounding, -re.Rounding);
                    this.Report.Verification.Add(accountRounding, "", "", -re.Rounding);
                }

                re = Cashier.DS.ReceiptDatastore.GetReceiptEntry(i, Cashier.CurrentUserLegal);
            }

            // ToReceipt is the last receipt actually found. If FromReceipt itself was missing,
            // ToReceipt ends up as FromReceipt - 1.
            Report.ToReceipt = i - 1;

            // These counters come from per-legal-user settings, not from the receipts. Each is
            // added into Items, and a missing setting contributes 0.
            AddValue("float", (decimal)Cashier.GetUserLegalSetting("__float", (decimal)0));
            AddValue("floatChange", (decimal)Cashier.GetUserLegalSetting("__floatChange", (decimal)0));
            AddValue("floatChangeCount", (decimal)Cashier.GetUserLegalSetting("__floatChangeCount", (decimal)0));
            // Derived from the range rather than from ReceiptCount: From 100 and To 104 give 5.
            // When no receipt exists, To is From - 1, which gives 0.
            AddValue("receipt_count", (decimal)(this.Report.ToReceipt - this.Report.FromReceipt.Value + 1));
            AddValue("canceled_receipt_count", (decimal)Cashier.GetUserLegalSetting("__receiptCancel", (decimal)0));

            // grand_sales and grand_return are read from settings, so they do not depend on which
            // receipts fall in the range.
            AddValue("grand_sales", (decimal)Cashier.GetUserLegalSetting("__grandSales", (decimal)0));
            // grand_return is stored negated, while grand_netto subtracts the raw return value.
            // Sales 1000 and returns 200 give grand_return -200 and grand_netto 800.
            AddValue("grand_return", -(decimal)Cashier.GetUserLegalSetting("__grandReturn", (decimal)0));
            decimal netGrandTotal = (decimal)Cashier.GetUserLegalSetting("__grandSales", (decimal)0) - (decimal)Cashier.GetUserLegalSetting("__grandReturn", (decimal)0);
            AddValue("grand_netto", netGrandTotal);

            AddValue("drawer_open_count", (decimal)Cashier.GetUserLegalSetting("__drawerOpened", (decimal)0));
            AddValue("drawer_open_count_total", (decimal)Cashier.GetUserLegalSetting("__drawer_open_count_total", (decimal)0));
            AddValue("proforma_count", (decimal)Cashier.GetUserLegalSetting("__proforma_count", (decimal)0));
            AddValue("proforma_sum", (decimal)Cashier.GetUserLegalSetting("__proforma_sum", (decimal)0));
            AddValue("canceled_receipt_sum", (decimal)Cashier.GetUserLegalSetting("__canceled_receipt_sum", (decimal)0));

            AddValue("pay_in_count", (decimal)Cashier.GetUserLegalSetting("__pay_in_count", (decimal)0));
            AddValue("pay_in_sum", (decimal)Cashier.GetUserLegalSetting("__pay_in_sum", (decimal)0));
            AddValue("pay_out_count", (decimal)Cashier.GetUserLegalSetting("__pay_out_count", (decimal)0));
            AddValue("pay_out_sum", (decimal)Cashier.GetUserLegalSetting("__pay_out_sum", (decimal)0));


            // The invoice pass is optional. All receipt figures above are already complete when
            // this returns.
            if (!this.Report.FromInvoice.HasValue)
            {
                return;
            }

            i = this.Report.FromInvoice.Value;

            // Invoices are walked by consecutive number in the same way as receipts. Each invoice
            // goes through both parsers, and the IsDebitPurchase check inside them makes at most
            // one of the two do any work.
            ReceiptEntry ir = Cashier.DS.ReceiptDatastore.GetInvoiceEntry(i, Cashier.CurrentUserLegal);
            while (ir != null)
            {
                // Set inside the loop, so HasInvoices stays false when the first invoice number is
                // missing.
                Report.HasInvoices = true;

                ir.Refresh();

                ParseInvoiceArticles(ir);
                ParseDebitPuchaseArticles(ir);

                i++;
                ir = Cashier.DS.ReceiptDatastore.GetInvoiceEntry(i, Cashier.CurrentUserLegal);
            }

            // ToInvoice is left untouched when no invoice was found, rather than being set to
            // FromInvoice - 1.
            if (Report.HasInvoices)
            {
                Report.ToInvoice = i - 1;
            }
        }

        /// <summary>
        /// Only reads Items, through GetValue, so it should be called after LoadData. Missing keys
        /// print as 0. The result is one space-separated line of label=[values] pieces with Swedish
        /// labels, two decimals for money and the raw value for counts.
        /// </summary>
        public string GetJournalString()
        {
            // tot_gross and tot_vat include every receipt article plus the VAT moves that
            // ParsePayments makes for vouchers with VAT.
            string str = string.Format("Total försäljning (exkl moms)={0:0.00} Total moms={1:0.00} ",
                GetValue("tot_gross"), GetValue("tot_vat"));

            // The two arrays are parallel: index k pairs a key prefix with its printed label, so
            // adding a type means adding to both at the same position. A type is printed only if
            // its {type}_tot_gross key exists.
            string[] stringTypes = { "product", "service", "giftcard", "prepay", "debit", "coupon", "valuecard" };
            string[] stringNames = { "Produkter", "Tjänster", "Presentkort", "Handpenning", "Debitkort", "Kupong", "Värdekort" };
            for (int i = 0; i < stringTypes.Length; i++)
            {
                // The keys tested and read here are written by ParseArticles from the type id that
                // bkList gives the article's account.
                if (Report.Items.ContainsKey(string.Format("{0}_tot_gross", stringTypes[i])))
                {
                    str += string.Format("Försäljning {0}=[Antal: {1}, Ex moms: {2:0.00}, Moms: {3:0.00}] ",
                        new object[] {
                        stringNames[i],
                        GetValue(string.Format("{0}_tot_count", stringTypes[i])),
                        GetValue(string.Format("{0}_tot_gross", stringTypes[i])),
                        GetValue(string.Format("{0}_tot_vat", stringTypes[i]))});
                    // The sale_ keys are fed only by non-returned articles, so this second piece
                    // shows sales with returns left out.
                    str += string.Format("Försäljning {0} (exkl returer)=[Antal: {1}, Ex moms: {2:0.00}, Moms: {3:0.00}] ",
                        new object[] {
                        stringNames[i],
                        GetValue(string.Format("sale_{0}_tot_count", stringTypes[i])),
                        GetValue(string.Format("sale_{0}_tot_gross", stringTypes[i])),
                        GetValue(string.Format("sale_{0}_tot_vat", stringTypes[i]))});
                }
            }

            // Keys are VAT rate strings used as Items key prefixes, sorted as strings. "0" is
            // always present, and the configured Vat1 to Vat3 rates are added unless they are "0".
            var vatList = new SortedDictionary<string, string>();
            vatList.Add("0", "Momsfri");
            // Only Vat1 to Vat3 are listed, so totals that ParseArticles keys under other rates
            // are not printed here.
            AddVat("Vat1", vatList);
            AddVat("Vat2", vatList);
            AddVat("Vat3", vatList);

            // Each rate is printed only if ParseArticles created a {rate}_gross key for it.
            foreach (string strVat in vatList.Keys)
            {
                // The key text must match exactly what ra.Vat.ToString() produced. A setting of
                // "25" matches articles whose Vat prints as 25, but not ones that print as 25.00.
                if (Report.Items.ContainsKey(string.Format("{0}_gross", strVat)))
                {
                    str += string.Format("Försäljning med moms {0}=[Ex moms: {1:0.00}, Moms: {2:0.00}] ",
                        strVat,
                        GetValue(string.Format("{0}_gross", strVat)),
                        GetValue(string.Format("{0}_vat", strVat)));
                    // Reads the sale_{rate} keys, which only non-returned articles feed.
                    str += string.Format("Försäljning med moms {0}% (Exkl returer)=[Ex moms: {1:0.00}, Moms: {2:0.00}] ",
                        strVat,
                        GetValue(string.Format("sale_{0}_gross", strVat)),
                        GetValue(string.Format("sale_{0}_vat", strVat)));
                }
            }

            for (int i = 0; i < stringTypes.Length; i++)
            {
                // Return lines are tested on the count key rather than the gross key.
                // ParseArticles writes return_{type}_tot_count whenever a non-margin, non-buy
                // article is returned.
                if (Report.Items.ContainsKey(string.Format("return_{0}_tot_count", stringTypes[i])))
                {
                    str += string.Format("Returer {0}=[Antal: {1}, Ex moms: {2:0.00}, Moms: {3:0.00}] ",
                        new object[] {
                        stringNames[i],
                        GetValue(string.Format("return_{0}_tot_count", stringTypes[i])),
                        GetValue(string.Format("return_{0}_tot_gross", stringTypes[i])),
                        GetValue(string.Format("return_{0}_tot_vat", stringTypes[i]))});
                }
            }

            // Discount lines are always printed, even when no discount occurred, in which case
            // they show zeros.
            str += string.Format("Sålda rabatter=[Antal: {0}, Ex moms: {1:0.00}, Moms: {2:0.00}] ",
                GetValue("sale_discount_tot_count"),
                GetValue("sale_discount_tot_gross"),
                GetValue("sale_discount_tot_vat"));

            str += string.Format("Returnerade rabatter=[Antal: {0}, Ex moms: {1:0.00}, Moms: {2:0.00}] ",
                GetValue("return_discount_tot_count"),
                GetValue("return_discount_tot_gross"),
                GetValue("return_discount_tot_vat"));

            // The invoice sections appear only if LoadData found at least one invoice. They mirror
            // the receipt sections using the inv_ and inv_sale_ keys from ParseInvoiceArticles.
            if (Report.HasInvoices)
            {
                for (int i = 0; i < stringTypes.Length; i++)
                {
                    if (Report.Items.ContainsKey(string.Format("inv_{0}_tot_gross", stringTypes[i])))
                    {
                        str += string.Format("Fakturaunderlag {0}=[Antal: {1}, Ex moms: {2:0.00}, Moms: {3:0.00}] ",
                            new object[] {
                        stringNames[i],
                        GetValue(string.Format("inv_{0}_tot_count", stringTypes[i])),
                        GetValue(string.Format("inv_{0}_tot_gross", stringTypes[i])),
                        GetValue(string.Format("inv_{0}_tot_vat", stringTypes[i]))});
                        str += string.Format("Fakturaunderlag {0} (exkl returer)=[Antal: {1}, Ex moms: {2:0.00}, Moms: {3:0.00}] ",
                            new object[] {
                        stringNames[i],
                        GetValue(string.Format("inv_sale_{0}_tot_count", stringTypes[i])),
                        GetValue(string.Format("inv_sale_{0}_tot_gross", stringTypes[i])),
                        GetValue(string.Format("inv_sale_{0}_tot_vat", stringTypes[i]))});
                    }
                }

                // Uses the same vatList built above, so invoice rates must match the configured
                // rate strings in the same way as receipt rates.
                foreach (string strVat in vatList.Keys)
                {
                    if (Report.Items.ContainsKey(string.Format("inv_{0}_gross", strVat)))
                    {
                        str += string.Format("Fakturaunderlag med moms {0}=[Ex moms: {1:0.00}, Moms: {2:0.00}] ",
                            strVat,
                            GetValue(string.Format("inv_{0}_gross", strVat)),
                            GetValue(string.Format("inv_{0}_vat", strVat)));
                        str += string.Format("Fakturaunderlag med moms {0}% (Exkl returer)=[Ex moms: {1:0.00}, Moms: {2:0.00}] ",
                            strVat,
                            GetValue(string.Format("inv_sale_{0}_gross", strVat)),
                            GetValue(string.Format("inv_sale_{0}_vat", strVat)));
                    }
                }
            }

            // The placeholders are positional: each {n} takes the argument in that position.
            // Inserting or removing an argument shifts which value every later label shows.
            string total_stats = string.Format("Växelkassa={0:0.00} Ändring växelkassa (antal)={1} Ändring växelkassa (totalt värde)={2:0.00} Lådöppningar={3} Öresavrundning={5:0.0} Kvittokopior (antal)={6} Kvittokopior (värde)={7:0.00} Oavslutade försäljningar={8} Försäljning (Grand total)={9:0.00} Retur (Grand total)={10:0.00} Netto (Grand total)={11:0.00}",
                    GetValue("float"),
                    GetValue("floatChangeCount"),
                    GetValue("floatChange"),
                    GetValue("drawer_open_count"),
                    GetValue("tot_gross"), 
                    GetValue("rounding_sum"),
                    GetValue("receipt_copies_count"),
                    GetValue("receipt_copies_tot"),
                    GetValue("canceled_receipt_count"),
                    GetValue("grand_sales"),
                    GetValue("grand_return"),
                    GetValue("grand_netto"));

            // total_stats always comes last, after all the optional pieces.
            return str + total_stats;
        }

        /// <summary>
        /// Returns 0 for an absent key, so an absent total and a total of zero look the same to
        /// every caller.
        /// </summary>
        public decimal GetValue(string key)
        {
            if (Report.Items.ContainsKey(key))
            {
                return Report.Items[key];
            }

            return Decimal.Zero;
        }

        /// <summary>
        /// The single writer of Items, and it always accumulates. AddValue("x", 5) followed by
        /// AddValue("x", -2) leaves 3. Keys built from an empty type id, such as "_tot_count",
        /// accumulate like any other key.
        /// </summary>
        public void AddValue(string key, decimal data)
        {
            if (Report.Items.ContainsKey(key))
            {
                Report.Items[key] += data;
            }
            else
            {
                Report.Items.Add(key, data);
            }
        }

        /// <summary>
        /// Handles one receipt. It builds a rate-to-output-VAT-account table and an account-to-type
        /// table, then books each article into statistics keys and Verification rows. After that it
        /// books discounts and every payment kind, moves voucher VAT in ParsePayments, and finally
        /// accounts cash exchange rows.
        /// </summary>
        public void ParseArticles(ReceiptEntry r, bool accountCashExchangeRows)
        {
            // Receipts with a positive FortnoxOrderNumber still feed all statistics. Most of their
            // Verification rows are skipped, and their payments are summed into
            // Report.FortnoxOrderSale instead.
            bool fortnoxSale = r.FortnoxOrderNumber > 0;

            if (fortnoxSale)
            {
                // FortnoxOrderSale starts at zero the first time such a receipt appears and then
                // keeps running across all later receipts in this report.
                if (!Report.FortnoxOrderSale.HasValue)
                {
                    Report.FortnoxOrderSale = 0.00M;
                }
            }

            List<ReceiptArticleEntry> ral = r.Articles;
            // A receipt with no articles returns here, so its payments, discounts and cash
            // exchange rows are not booked.
            if (r.Articles.Count <= 0)
            {
                return;
            }

            // vatList maps a VAT rate to its output VAT account. bkList maps a bookkeeping account
            // number to a type id such as "product", which becomes the first part of the Items
            // keys.
            Dictionary<decimal, int> vatList = new Dictionary<decimal, int>();
            Dictionary<int, string> bkList = new Dictionary<int, string>();

            decimal temp;
            int tempAcc;
            string tempStr;

            temp = 0;
            // A zero rate is skipped, and for a duplicate rate the first account read wins. If
            // Vat1 and Vat2 are both 12, account AccountOutputVat1 is used for 12.
            temp = (decimal)Cashier.GetUserLegalSetting("Vat0");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat0"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat1");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat1"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat2");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat2"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat3");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat3"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat4");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat4"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat5");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat5"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat6");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat6"));
            }

            // The margin profit rate follows the same rule, so if it equals an ordinary rate it
            // shares that rate's output account.
            temp = (decimal)Cashier.GetUserLegalSetting("VatMarginProfit");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVatMarginProfit"));
            }

            tempAcc = 0;
            // Without account codes on articles, bkList is filled up front from the sales account
            // settings. With them, it is filled from each article's own account and type inside
            // the loop below.
            if (!Cashier.UseAccountCodesOnArticles)
            {
                // For an account that appears in several settings, the first tag added wins. A
                // service account read here keeps "service" even if the same number is also
                // configured as a goods account.
                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat1");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat2");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat3");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat4");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat5");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat6");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                // Goods accounts are tagged "product", which is the prefix GetJournalString prints
                // as the products line.
                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat1");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat2");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat3");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat4");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat5");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat6");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                // Both the sale and the buy margin accounts are tagged "marginprofitproduct".
                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsMarginProfit");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "marginprofitproduct");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountBuyGoodsMarginProfit");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "marginprofitproduct");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGiftcardVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "giftcard");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleCouponVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "coupon");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSalePrepayVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepay");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleDebitVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "debit");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleCashRefundSlipVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "cashrefundslip");
                }

                // The prepayment balance accounts default to 2421 and 2422 when unset, and are
                // tagged so that articles booked to them get their own key prefixes.
                tempAcc = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceExVat", 2421);
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepaymentbalance");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceVat", 2422);
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepaymentbalancevat");
                }
            }

            // Every article is handled by the same sequence of steps: classify, statistics,
            // voucher balance rows, VAT and sales rows, sale or return statistics, noprepay
            // statistics.
            foreach (ReceiptArticleEntry ra in ral)
            {
                // With account codes, an account is tagged by the ArticleType of the first article
                // seen on it. Later articles on the same account inherit that tag even if their
                // type differs.
                if (Cashier.UseAccountCodesOnArticles)
                {
                    tempStr = "";
                    switch (ra.ArticleType)
                    {
                        case ArticleTypeEnum.Article:
                            tempStr = "product";
                            break;
                        case ArticleTypeEnum.NegativeMarginProfitArticle:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.MarginProfitArticle:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.Coupon:
                            tempStr = "coupon";
                            break;
                        case ArticleTypeEnum.Debit:
                            tempStr = "debit";
                            break;
                        case ArticleTypeEnum.GiftCard:
                            tempStr = "giftcard";
                            break;

                        case ArticleTypeEnum.Goods:
                            tempStr = "product";
                            break;
                        case ArticleTypeEnum.GoodsMarginProfit:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.Prepay:
                            tempStr = "prepay";
                            break;
                        case ArticleTypeEnum.Service:
                            tempStr = "service";
                            break;
                        case ArticleTypeEnum.ValueCard:
                            tempStr = "valuecard";
                            break;
                        case ArticleTypeEnum.CashRefundSlip:
                            tempStr = "cashrefundslip";
                            break;
                        case ArticleTypeEnum.NoArticle:
                            tempStr = "";
                            break;
                        default:
                            tempStr = "";
                            break;
                    }

                    // Types that map to an empty string, such as NoArticle, never add a tag, so
                    // their accounts keep an empty type id.
                    if (!bkList.ContainsKey(ra.Account) && tempStr != "")
                    {
                        bkList.Add(ra.Account, tempStr);
                    }
                }

                // When the account has no tag, strTypeId stays empty and keys come out as
                // "_tot_count" or "_25_gross".
                string strTypeId = "";

                if (bkList.ContainsKey(ra.Account))
                {
                    strTypeId = bkList[ra.Account];
                }

                // decimal.ToString keeps the value's scale, so the rate text depends on how the
                // rate was stored (25 versus 25.00).
                string strVatId = ra.Vat.ToString();

                // Margin profit articles key their rate from MarginProfitTax behind an "m" prefix,
                // so they never mix with ordinary rate buckets. Their VAT is MarginProfitTaxSum
                // instead of totVat. Throughout, gross means excluding VAT and net means including
                // VAT.
                if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                {
                    strVatId = ra.MarginProfitTax.ToString();

                    // Counts are signed: a returned article subtracts its Quantity.
                    AddValue(string.Format("{0}_tot_count", strTypeId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                    AddValue(string.Format("{0}_m{1}_count", strTypeId, strVatId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                    // Each side is rounded to two decimals before subtracting, so gross + vat
                    // equals net exactly. For PriceSumIncVat 100.004 and MarginProfitTaxSum 4.996,
                    // this gives 100.00 - 5.00 = 95.00 gross, 100.00 net and 5.00 vat.
                    AddValue(string.Format("{0}_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("{0}_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("{0}_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));

                    // string.Format ignores the unused strTypeId argument, so these keys are just
                    // "m{rate}_gross" and so on, summed across all types.
                    AddValue(string.Format("m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));

                    AddValue(string.Format("{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("{0}_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));
                    // tot_* sums every article regardless of type. It is what the journal prints
                    // as total sales and total VAT.
                    AddValue(string.Format("tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));
                }
                else if (ra.ArticleType == ArticleTypeEnum.BuyGoodsMarginProfit)
                {
                    AddValue(string.Format("buy_tot_count", strTypeId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                    AddValue(string.Format("buy_tot_gross", strTypeId), ra.NetPriceSum);
                    AddValue(string.Format("buy_tot_net", strTypeId), ra.NetPriceSum);
                    AddValue(string.Format("buy_tot_vat", strTypeId), Decimal.Zero);
                }
                else
                {
                    // Ordinary articles fill four levels from the same amounts: per type, per type
                    // and rate, per rate, and overall.
                    AddValue(string.Format("{0}_tot_count", strTypeId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                    AddValue(string.Format("{0}_{1}_count", strTypeId, strVatId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                    // Example: 125.004 including VAT with totVat 25.001 rounds to 125.00 and
                    // 25.00, giving gross 100.00, net 125.00 and vat 25.00.
                    AddValue(string.Format("{0}_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("{0}_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("{0}_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                    // Per-rate keys like "25_gross" are the ones GetJournalString looks up from
                    // its rate list.
                    AddValue(string.Format("{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                    AddValue(string.Format("{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("{0}_tot_vat", strTypeId), Math.Round(ra.totVat, 2));
                    AddValue(string.Format("tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("tot_vat", strTypeId), Math.Round(ra.totVat, 2));
                }

                // Read again for every article, with the same defaults as in the bkList setup.
                int accountPrepaymentBalanceExVat = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceExVat", 2421);
                int accountPrepaymentBalanceVat = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceVat", 2422);

                // Voucher-like articles get balance rows only when both prepayment balance
                // accounts are non-zero.
                if (accountPrepaymentBalanceExVat != 0 && accountPrepaymentBalanceVat != 0)
                {
                    // First switch: the payment account matching the voucher type is credited with
                    // the negative price including VAT. Debit and all other types book nothing
                    // here.
                    switch(ra.ArticleType)
                    {
                        case ArticleTypeEnum.GiftCard:
                            AddValue(Cashier.GetSettingString("AccountPaymentInternalGiftcard"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentInternalGiftcard"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.Prepay:
                            AddValue(Cashier.GetSettingString("AccountPaymentPrepay"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentPrepay"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.CashRefundSlip:
                            AddValue(Cashier.GetSettingString("AccountPaymentCashRefundSlip"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCashRefundSlip"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.Coupon:
                            AddValue(Cashier.GetSettingString("AccountPaymentCoupon"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCoupon"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.ValueCard:
                            AddValue(Cashier.GetSettingString("AccountPaymentValueCard"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentValueCard"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.Debit:
                            break;
                        default:
                            break;
                    }

                    // Second switch: the same voucher types put the ex-VAT and VAT parts on the
                    // prepayment balance accounts. For P = 125 with VAT 25, the first switch posts
                    // -125 and this one posts +100 and +25, so the pair nets to zero.
                    switch (ra.ArticleType)
                    {
                        case ArticleTypeEnum.Prepay:
                        case ArticleTypeEnum.GiftCard:
                        case ArticleTypeEnum.Coupon:
                        case ArticleTypeEnum.ValueCard:
                        case ArticleTypeEnum.CashRefundSlip:
                            if (!fortnoxSale)
                            {
                                // Verification rows are skipped for order-number receipts, but the
                                // Items totals just below are always updated.
                                Report.Verification.Add(accountPrepaymentBalanceExVat.ToString(), "", "", Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                            }

                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(accountPrepaymentBalanceVat.ToString(), "", "", Math.Round(ra.totVat, 2));
                            }

                            AddValue(accountPrepaymentBalanceExVat.ToString(), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                            AddValue(accountPrepaymentBalanceVat.ToString(), Math.Round(ra.totVat, 2));
                            break;
                        default:
                            break;
                    }
                }

                if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                {
                    // Need to add output vat for kit 9,
                    // as part 2 of marginprofit 9 will have 0% vat and skip
                    // outputvat altogether

                    decimal vatRateMargin = (decimal)Cashier.GetUserLegalSetting("VatMarginProfit");

                    // Output VAT is booked only when the margin profit rate is configured and
                    // found in vatList. Otherwise only the article account receives the ex-VAT
                    // amount.
                    if (vatList.ContainsKey(vatRateMargin))
                    {
                        AddValue(vatList[vatRateMargin].ToString(), -ra.MarginProfitTaxSum);
                    }

                    // Items receives the unrounded difference here, while the Verification rows
                    // below round the amount to two decimals.
                    AddValue(ra.Account.ToString(), -(ra.PriceSumIncVat - ra.MarginProfitTaxSum));

                    // Both branches add the same Verification rows. Only the branch for account
                    // codes on articles also records the account in UsedArticleAccountNumbers,
                    // once per account.
                    if (Cashier.UseAccountCodesOnArticles)
                    {
                        if (!fortnoxSale && vatList.ContainsKey(vatRateMargin))
                        {
                            Report.Verification.Add(vatList[vatRateMargin], "", "", Math.Round(-ra.MarginProfitTaxSum, 2));
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, Math.Round(-(ra.PriceSumIncVat - ra.MarginProfitTaxSum), 2));
                        }

                        if (!Report.UsedArticleAccountNumbers.Contains(ra.Account.ToString()))
                        {
                            Report.UsedArticleAccountNumbers.Add(ra.Account.ToString());
                        }
                    }
                    else
                    {
                        if (!fortnoxSale && vatList.ContainsKey(vatRateMargin))
                        {
                            Report.Verification.Add(vatList[vatRateMargin], "", "", Math.Round(-ra.MarginProfitTaxSum, 2));
                        }
                        
                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, Math.Round(-(ra.PriceSumIncVat - ra.MarginProfitTaxSum), 2));
                        }
                    }
                }
                else
                {
                    // The rate lookup is an exact decimal match. A rate missing from vatList, such
                    // as 0, books no output VAT row.
                    if (vatList.ContainsKey(ra.Vat))
                    {
                        AddValue(vatList[ra.Vat].ToString(), Math.Round(-ra.totVat, 2));
                    }

                    // Sales are booked as negative amounts on revenue and VAT accounts, while
                    // payments further down are positive. For a normal receipt the two roughly
                    // cancel out.
                    AddValue(ra.Account.ToString(), -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));

                    // Same Verification rows in both branches; only this branch records the
                    // article account as used.
                    if (Cashier.UseAccountCodesOnArticles)
                    {
                        if (vatList.ContainsKey(ra.Vat) && !fortnoxSale)
                        {
                            Report.Verification.Add(vatList[ra.Vat], "", "", Math.Round(-ra.totVat, 2));
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));
                        }

                        if (!Report.UsedArticleAccountNumbers.Contains(ra.Account.ToString()))
                        {
                            Report.UsedArticleAccountNumbers.Add(ra.Account.ToString());
                        }
                    }
                    else
                    {
                        if (vatList.ContainsKey(ra.Vat))
                        {
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(vatList[ra.Vat], "", "", Math.Round(-ra.totVat, 2));
                            }
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));
                        }
                    }
                }

                // The sale_ and return_ split is decided per article by ReturnedArticle.
                if (!ra.ReturnedArticle)
                {
                    // Sale counts add Quantity unchanged, since only non-returned articles reach
                    // this branch.
                    if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                    {
                        AddValue(string.Format("sale_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("sale_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("sale_{0}_tot_count", strTypeId), ra.Quantity);
                        AddValue(string.Format("sale_{0}_m{1}_count", strTypeId, strVatId), ra.Quantity);
                        AddValue(string.Format("sale_{0}_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("sale_{0}_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_{0}_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("sale_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("sale_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_{0}_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("sale_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("sale_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));
                    }
                    else if (ra.ArticleType != ArticleTypeEnum.BuyGoodsMarginProfit)
                    {
                        AddValue(string.Format("sale_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("sale_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_tot_vat", strTypeId), Math.Round(ra.totVat, 2));

                        // These sale_{type} keys feed the "(exkl returer)" pieces of the journal
                        // line.
                        AddValue(string.Format("sale_{0}_tot_count", strTypeId), ra.Quantity);
                        AddValue(string.Format("sale_{0}_{1}_count", strTypeId, strVatId), ra.Quantity);
                        AddValue(string.Format("sale_{0}_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("sale_{0}_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_{0}_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("sale_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("sale_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_{0}_tot_vat", strTypeId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("sale_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("sale_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("sale_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));
                    }
                }
                else
                {
                    // Returned margin articles write keys of the form return_m{type}_tot_* (for
                    // example return_mmarginprofitproduct_tot_gross) and return_mtot_*. Their
                    // amounts are negated.
                    if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                    {
                        AddValue(string.Format("return_m{0}_tot_count", strTypeId), -(ra.Quantity));
                        AddValue(string.Format("return_m{0}_tot_gross", strTypeId), -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2)));
                        AddValue(string.Format("return_m{0}_tot_net", strTypeId), -Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("return_m{0}_tot_vat", strTypeId), -Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("return_mtot_gross", strTypeId), -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2)));
                        AddValue(string.Format("return_mtot_net", strTypeId), -Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("return_mtot_vat", strTypeId), -Math.Round(ra.MarginProfitTaxSum, 2));
                    }
                    else if (ra.ArticleType != ArticleTypeEnum.BuyGoodsMarginProfit)
                    {
                        // The count adds Quantity as it stands, while the money values are
                        // negated: a returned line of 125.00 adds -100.00 gross, -125.00 net and
                        // -25.00 vat.
                        AddValue(string.Format("return_{0}_tot_count", strTypeId), ra.Quantity);
                        AddValue(string.Format("return_{0}_tot_gross", strTypeId), -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));
                        AddValue(string.Format("return_{0}_tot_net", strTypeId), -Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("return_{0}_tot_vat", strTypeId), -Math.Round(ra.totVat, 2));

                        AddValue(string.Format("return_tot_gross", strTypeId), -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));
                        AddValue(string.Format("return_tot_net", strTypeId), -Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("return_tot_vat", strTypeId), -Math.Round(ra.totVat, 2));
                    }
                }

                // The noprepay_ totals cover only goods, service, margin and plain article types,
                // so vouchers, gift cards and prepayments stay out. They always use totVat, even
                // for margin types.
                switch (ra.ArticleType)
                {
                    case ArticleTypeEnum.Goods:
                    case ArticleTypeEnum.Service:
                    case ArticleTypeEnum.GoodsMarginProfit:
                    case ArticleTypeEnum.BuyGoodsMarginProfit:
                    case ArticleTypeEnum.NegativeMarginProfitArticle:
                    case ArticleTypeEnum.Article:
                        AddValue(string.Format("noprepay_{0}_tot_count", strTypeId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                        AddValue(string.Format("noprepay_{0}_{1}_count", strTypeId, strVatId), ra.ReturnedArticle ? -ra.Quantity : ra.Quantity);
                        AddValue(string.Format("noprepay_{0}_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("noprepay_{0}_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("noprepay_{0}_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("noprepay_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("noprepay_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("noprepay_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("noprepay_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("noprepay_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("noprepay_{0}_tot_vat", strTypeId), Math.Round(ra.totVat, 2));
                        AddValue(string.Format("noprepay_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("noprepay_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("noprepay_tot_vat", strTypeId), Math.Round(ra.totVat, 2));
                        break;
                    default:
                        break;
                }

            }

            // The whole receipt is treated as a sale or as a return according to its first article
            // alone.
            ReceiptArticleEntry arr = r.Articles.FirstOrDefault();
            if (arr != null && arr.ReturnedArticle)
            {
                // Discounts are summed over all articles and then rounded. DiscountSum 10.00 with
                // totArtDiscVat 2.00 on a return gives gross -8.00, net -10.00 and vat -2.00.
                decimal sumDiscArt = Math.Round(r.Articles.Sum(x => x.DiscountSum), 2);
                decimal sumDiscArtVat = Math.Round(r.Articles.Sum(x => x.totArtDiscVat), 2);

                // The count is the number of distinct Ids among discounts that are not Hidden, not
                // the number of discounted articles.
                AddValue("return_discount_tot_count", (decimal)r.Discount.Where(e => !e.Hidden).GroupBy(x => x.Id).Count());
                AddValue("return_discount_tot_gross", -(sumDiscArt - sumDiscArtVat));
                AddValue("return_discount_tot_net", -sumDiscArt);
                AddValue("return_discount_tot_vat", -sumDiscArtVat);
            }
            else if (arr != null && !arr.ReturnedArticle)
            {
                decimal sumDiscArt = Math.Round(r.Articles.Sum(x => x.DiscountSum), 2);
                decimal sumDiscArtVat = Math.Round(r.Articles.Sum(x => x.totArtDiscVat), 2);

                AddValue("sale_discount_tot_count", (decimal)r.Discount.Where(e => !e.Hidden).GroupBy(x => x.Id).Count());
                AddValue("sale_discount_tot_gross", (sumDiscArt - sumDiscArtVat));
                AddValue("sale_discount_tot_net", sumDiscArt);
                AddValue("sale_discount_tot_vat", sumDiscArtVat);
            }

            // Only the first CreditCard payment is used. Its BookkeepingAccount chooses the
            // per-account card key and the posting account below.
            ReceiptPayment debitPayment = r.Payments.FirstOrDefault(payment => payment.PaymentType == ReceiptPaymentEnum.CreditCard);
            // The first block fills the payment_*_tot statistics keys. Zero amounts are skipped,
            // which reads the same as 0 through GetValue.
            if (r.PaymentCheckAmount != (decimal)0)
            {
                AddValue("payment_check_tot", r.PaymentCheckAmount);
            }

            if (r.PaymentOwn0 != (decimal)0)
            {
                AddValue("payment_own0_tot", r.PaymentOwn0);
            }

            if (r.PaymentOwn1 != (decimal)0)
            {
                AddValue("payment_own1_tot", r.PaymentOwn1);
            }

            if (r.PaymentOwn2 != (decimal)0)
            {
                AddValue("payment_own2_tot", r.PaymentOwn2);
            }

            if (r.PaymentOwn3 != (decimal)0)
            {
                AddValue("payment_own3_tot", r.PaymentOwn3);
            }

            if (r.PaymentKlarna != (decimal)0)
            {
                AddValue("payment_klarna_tot", r.PaymentKlarna);
            }

            if (r.PaymentCashRefundSlip != (decimal)0)
            {
                AddValue("payment_cashrefundslip_tot", r.PaymentCashRefundSlip);
            }

            if (r.PaymentCoupon != (decimal)0)
            {
                AddValue("payment_coupon_tot", r.PaymentCoupon);
            }

            // When a card payment record exists, its own Amount goes under
            // payment_card-{account}_tot. PaymentCreditCardAmount under payment_card_tot is used
            // only when there is no such record.
            if (debitPayment != null)
            {
                if (debitPayment.Amount != (decimal)0)
                {
                    // For example, a card payment on account 1580 adds to "payment_card-1580_tot",
                    // matching an account listed in CardPaymentInfo.
                    AddValue($"payment_card-{debitPayment.BookkeepingAccount}_tot", debitPayment.Amount);
                }
            }
            else if (r.PaymentCreditCardAmount != (decimal)0)
            {
                // The generic key is used when the receipt has a card amount but no CreditCard
                // payment entry.
                AddValue("payment_card_tot", r.PaymentCreditCardAmount);
            }

            if (r.PaymentExternalGiftCard != (decimal)0)
            {
                AddValue("payment_externalgiftcard_tot", r.PaymentExternalGiftCard);
            }

            if (r.PaymentIntermalGiftCard != (decimal)0)
            {
                AddValue("payment_internalgiftcard_tot", r.PaymentIntermalGiftCard);
            }

            if (r.PaymentPrepay != (decimal)0)
            {
                AddValue("payment_prepayed_tot", r.PaymentPrepay);
            }

            if (r.PaymentValueCard != (decimal)0)
            {
                AddValue("payment_valuecard_tot", r.PaymentValueCard);
            }

            if (r.PaymentCashAmount != (decimal)0)
            {
                AddValue("payment_cash_tot", r.PaymentCashAmount);
            }

            // Change given back reduces the cash total.
            if (r.Exchange != (decimal)0)
            {
                AddValue("payment_cash_tot", -r.Exchange);
            }
            // A gratuity moves money from cash to card. A gratuity of 20 adds +20 to
            // payment_card_tot and -20 to payment_cash_tot, and records 20 under
            // payment_cardgratuity_tot.
            if (r.Gratuity != (decimal)0)
            {
                AddValue("payment_card_tot", r.Gratuity);
                AddValue("payment_cash_tot", -r.Gratuity);
                AddValue("payment_cardgratuity_tot", r.Gratuity);
            }

            // The second block books the same amounts to the bookkeeping accounts named by
            // settings. Order-number receipts add to FortnoxOrderSale instead of adding
            // Verification rows.
            if (r.PaymentCheckAmount != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentCheck"), r.PaymentCheckAmount);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCheck"), "", "", r.PaymentCheckAmount);
                }

                if (fortnoxSale)
                {
                    // The nullable sum works because FortnoxOrderSale was set to 0 at the top of
                    // this method for order-number receipts.
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentCheckAmount;
                }
            }

            if (r.PaymentOwn0 != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentOwn0"), r.PaymentOwn0);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentOwn0"), "", "", r.PaymentOwn0);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentOwn0;
                }
            }

            if (r.PaymentOwn1 != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentOwn1"), r.PaymentOwn1);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentOwn1"), "", "", r.PaymentOwn1);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentOwn1;
                }
            }

            if (r.PaymentOwn2 != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentOwn2"), r.PaymentOwn2);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentOwn2"), "", "", r.PaymentOwn2);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentOwn2;
                }
            }

            if (r.PaymentOwn3 != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentOwn3"), r.PaymentOwn3);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentOwn3"), "", "", r.PaymentOwn3);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentOwn3;
                }
            }

            if (r.PaymentKlarna != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentKlarna"), r.PaymentKlarna);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentKlarna"), "", "", r.PaymentKlarna);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentKlarna;
                }
            }


            if (r.PaymentCashRefundSlip != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentCashRefundSlip"), r.PaymentCashRefundSlip);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCashRefundSlip"), "", "", r.PaymentCashRefundSlip);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentCashRefundSlip;
                }
            }

            if (r.PaymentCoupon != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentCoupon"), r.PaymentCoupon);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCoupon"), "", "", r.PaymentCoupon);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentCoupon;
                }
            }

            // The trigger is PaymentCreditCardAmount, but the posted amount is debitPayment.Amount
            // whenever a card payment record exists.
            if (r.PaymentCreditCardAmount != (decimal)0)
            {
                if (debitPayment != null)
                {
                    // The card payment's own account takes the place of AccountPaymentCard, which
                    // matches the per-provider accounts gathered in LoadData.
                    AddValue(debitPayment.BookkeepingAccount.ToString(), debitPayment.Amount);

                    if (!fortnoxSale)
                    {
                        Report.Verification.Add(debitPayment.BookkeepingAccount.ToString(), "", "", debitPayment.Amount);
                    }
                }
                else
                {
                    AddValue(Cashier.GetSettingString("AccountPaymentCard"), r.PaymentCreditCardAmount);

                    if (!fortnoxSale)
                    {
                        Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCard"), "", "", r.PaymentCreditCardAmount);
                    }
                }

                if (fortnoxSale)
                {
                    // FortnoxOrderSale adds PaymentCreditCardAmount in both branches.
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentCreditCardAmount;
                }
            }

            if (r.PaymentExternalGiftCard != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentExternalGiftcard"), r.PaymentExternalGiftCard);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentExternalGiftcard"), "", "", r.PaymentExternalGiftCard);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentExternalGiftCard;
                }
            }

            if (r.PaymentIntermalGiftCard != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentInternalGiftcard"), r.PaymentIntermalGiftCard);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentInternalGiftcard"), "", "", r.PaymentIntermalGiftCard);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentIntermalGiftCard;
                }
            }

            if (r.PaymentPrepay != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentPrepay"), r.PaymentPrepay);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentPrepay"), "", "", r.PaymentPrepay);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentPrepay;
                }
            }

            if (r.PaymentValueCard != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentValueCard"), r.PaymentValueCard);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentValueCard"), "", "", r.PaymentValueCard);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentValueCard;
                }
            }

            if (r.PaymentCashAmount != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentCash"), r.PaymentCashAmount);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCash"), "", "", r.PaymentCashAmount);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale + r.PaymentCashAmount;
                }
            }

            // Change reduces the cash account and is also subtracted from FortnoxOrderSale.
            if (r.Exchange != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentCash"), -r.Exchange);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCash"), "", "", -r.Exchange);
                }

                if (fortnoxSale)
                {
                    Report.FortnoxOrderSale = Report.FortnoxOrderSale - r.Exchange;
                }
            }

            // Gratuity is posted to both accounts with opposite signs. It does not change
            // FortnoxOrderSale.
            if (r.Gratuity != (decimal)0)
            {
                AddValue(Cashier.GetSettingString("AccountPaymentCard"), r.Gratuity);
                AddValue(Cashier.GetSettingString("AccountPaymentCash"), -r.Gratuity);

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCard"), "", "", r.Gratuity);
                }

                if (!fortnoxSale)
                {
                    Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCash"), "", "", -r.Gratuity);
                }
            }

            // This runs after every order-number receipt. BalanceOnSelf receives the running
            // FortnoxOrderSale accumulated since the first such receipt in this report, not just
            // this receipt's amount.
            if (fortnoxSale)
            {
                if (Report.FortnoxOrderSale.HasValue && Report.FortnoxOrderSale > 0)
                {
                    // Called only when the running total is above zero.
                    Report.Verification.BalanceOnSelf(Cashier.GetSettingString("AccountFortnoxOrderSales"), "", "", Report.FortnoxOrderSale.Value);
                }
            }

            // The sum of all payment kinds minus change. Gratuity is left out. Cash 200, card 100
            // and change 50 give 250.
            decimal payedTotal = (r.PaymentCashAmount + r.PaymentCheckAmount + r.PaymentCoupon +
                                    r.PaymentCreditCardAmount + r.PaymentExternalGiftCard + r.PaymentIntermalGiftCard +
                                    r.PaymentPrepay + r.PaymentValueCard + r.PaymentOwn0 +
                                    r.PaymentOwn1 + r.PaymentOwn2 + r.PaymentOwn3 + r.PaymentKlarna + r.PaymentCashRefundSlip - r.Exchange);

            // payment_tot accumulates across receipts like every other key.
            AddValue("payment_tot", payedTotal);

            // ParsePayments reuses this receipt's vatList to find the output VAT account for
            // vouchers that carry VAT.
            ParsePayments(r, vatList);

            // Runs once for each receipt that has articles, and each run reads the unaccounted
            // cash exchange entries afresh.
            var cashExchangeRowsInformation = ManageCashExchangeRows();
            var cashExchangeEntries = cashExchangeRowsInformation.AccountedCashExchangeItems;

            // Storing the returned items is the only step in this class that records them as
            // accounted.
            if (accountCashExchangeRows)
            {
                // Each accounted item is mapped back to a CashExchangeEntry and stored through the
                // datastore's IDatastore<CashExchangeEntry> interface.
                cashExchangeEntries.ForEach(x => ((IDatastore<CashExchangeEntry>)Cashier.DS.CashExchangeDatastore).Store(x.MapToCashExchangeEntry()));
            }
        }

        /// <summary>
        /// The invoice counterpart of ParseArticles. It writes only inv_-prefixed statistics: no
        /// Verification rows, no payments, no return keys and no cash exchange. Debit purchases are
        /// left to ParseDebitPuchaseArticles.
        /// </summary>
        public void ParseInvoiceArticles(ReceiptEntry r)
        {
            // Debit purchase invoices are handled only by ParseDebitPuchaseArticles.
            if (r.IsDebitPurchase)
            {
                return;
            }

            List<ReceiptArticleEntry> ral = r.Articles;
            if (r.Articles.Count <= 0)
            {
                return;
            }

            // The tables are built as in ParseArticles, except that the prebuilt bkList has no
            // cash refund slip or prepayment balance entries.
            Dictionary<decimal, int> vatList = new Dictionary<decimal, int>();
            Dictionary<int, string> bkList = new Dictionary<int, string>();

            decimal temp;
            int tempAcc;
            string tempStr;

            temp = 0;
            temp = (decimal)Cashier.GetUserLegalSetting("Vat0");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat0"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat1");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat1"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat2");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat2"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat3");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat3"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat4");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat4"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat5");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat5"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat6");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat6"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("VatMarginProfit");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVatMarginProfit"));
            }

            tempAcc = 0;
            // Without account codes, bkList is prebuilt from settings. With them, the loop below
            // tags accounts from article types.
            if (!Cashier.UseAccountCodesOnArticles)
            {
                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat1");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat2");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat3");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat4");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat5");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat6");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat1");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat2");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat3");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat4");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat5");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat6");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsMarginProfit");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "marginprofitproduct");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountBuyGoodsMarginProfit");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "marginprofitproduct");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGiftcardVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "giftcard");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleCouponVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "coupon");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSalePrepayVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepay");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleDebitVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "debit");
                }
            }

            foreach (ReceiptArticleEntry ra in ral)
            {
                // Unlike ParseArticles, a plain Article maps to an empty type here, so accounts
                // first seen on such articles stay untagged.
                if (Cashier.UseAccountCodesOnArticles)
                {
                    tempStr = "";
                    switch (ra.ArticleType)
                    {
                        // Because of this empty tag, plain Article lines fall under keys like
                        // "inv__tot_count" unless their account was already tagged.
                        case ArticleTypeEnum.Article:
                            tempStr = "";
                            break;
                        case ArticleTypeEnum.NegativeMarginProfitArticle:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.MarginProfitArticle:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.Coupon:
                            tempStr = "coupon";
                            break;
                        case ArticleTypeEnum.Debit:
                            tempStr = "debit";
                            break;
                        case ArticleTypeEnum.GiftCard:
                            tempStr = "giftcard";
                            break;

                        case ArticleTypeEnum.Goods:
                            tempStr = "product";
                            break;
                        case ArticleTypeEnum.GoodsMarginProfit:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.Prepay:
                            tempStr = "prepay";
                            break;
                        case ArticleTypeEnum.Service:
                            tempStr = "service";
                            break;
                        case ArticleTypeEnum.ValueCard:
                            tempStr = "valuecard";
                            break;
                        case ArticleTypeEnum.CashRefundSlip:
                            tempStr = "cashrefundslip";
                            break;
                        case ArticleTypeEnum.NoArticle:
                            tempStr = "";
                            break;
                        default:
                            tempStr = "";
                            break;
                    }

                    if (!bkList.ContainsKey(ra.Account) && tempStr != "")
                    {
                        bkList.Add(ra.Account, tempStr);
                    }
                }

                string strTypeId = "";

                if (bkList.ContainsKey(ra.Account))
                {
                    strTypeId = bkList[ra.Account];
                }

                string strVatId = ra.Vat.ToString();

                if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                {
                    strVatId = ra.MarginProfitTax.ToString();

                    // Invoice counts add Quantity without a sign, whether or not the article is
                    // returned.
                    AddValue(string.Format("inv_{0}_tot_count", strTypeId), ra.Quantity);
                    AddValue(string.Format("inv_{0}_m{1}_count", strTypeId, strVatId), ra.Quantity);
                    AddValue(string.Format("inv_{0}_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("inv_{0}_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_{0}_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));

                    AddValue(string.Format("inv_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("inv_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));

                    AddValue(string.Format("inv_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("inv_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_{0}_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("inv_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                    AddValue(string.Format("inv_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));
                }
                else if (ra.ArticleType == ArticleTypeEnum.BuyGoodsMarginProfit)
                {
                    // Bought margin goods on invoices feed only the inv_buy_ totals, with no VAT.
                    AddValue(string.Format("inv_buy_tot_count", strTypeId), ra.Quantity);
                    AddValue(string.Format("inv_buy_tot_gross", strTypeId), ra.NetPriceSum);
                    AddValue(string.Format("inv_buy_tot_net", strTypeId), ra.NetPriceSum);
                    AddValue(string.Format("inv_buy_tot_vat", strTypeId), Decimal.Zero);
                }
                else
                {
                    AddValue(string.Format("inv_{0}_tot_count", strTypeId), ra.Quantity);
                    AddValue(string.Format("inv_{0}_{1}_count", strTypeId, strVatId), ra.Quantity);
                    AddValue(string.Format("inv_{0}_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("inv_{0}_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_{0}_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                    AddValue(string.Format("inv_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("inv_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                    AddValue(string.Format("inv_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("inv_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_{0}_tot_vat", strTypeId), Math.Round(ra.totVat, 2));
                    AddValue(string.Format("inv_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                    AddValue(string.Format("inv_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                    AddValue(string.Format("inv_tot_vat", strTypeId), Math.Round(ra.totVat, 2));
                }

                // Only non-returned articles feed inv_sale_; returned invoice articles have no
                // separate bucket.
                if (!ra.ReturnedArticle)
                {
                    if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                    {
                        AddValue(string.Format("inv_sale_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("inv_sale_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("inv_sale_{0}_tot_count", strTypeId), ra.Quantity);
                        AddValue(string.Format("inv_sale_{0}_m{1}_count", strTypeId, strVatId), ra.Quantity);
                        AddValue(string.Format("inv_sale_{0}_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("inv_sale_{0}_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_{0}_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("inv_sale_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("inv_sale_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_{0}_tot_vat", strTypeId), Math.Round(ra.MarginProfitTaxSum, 2));

                        AddValue(string.Format("inv_sale_m{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.MarginProfitTaxSum, 2));
                        AddValue(string.Format("inv_sale_m{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_m{1}_vat", strTypeId, strVatId), Math.Round(ra.MarginProfitTaxSum, 2));
                    }
                    else if (ra.ArticleType != ArticleTypeEnum.BuyGoodsMarginProfit)
                    {
                        AddValue(string.Format("inv_sale_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("inv_sale_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_tot_vat", strTypeId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("inv_sale_{0}_tot_count", strTypeId), ra.Quantity);
                        AddValue(string.Format("inv_sale_{0}_{1}_count", strTypeId, strVatId), ra.Quantity);
                        AddValue(string.Format("inv_sale_{0}_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("inv_sale_{0}_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_{0}_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("inv_sale_{0}_tot_gross", strTypeId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("inv_sale_{0}_tot_net", strTypeId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_{0}_tot_vat", strTypeId), Math.Round(ra.totVat, 2));

                        AddValue(string.Format("inv_sale_{1}_gross", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                        AddValue(string.Format("inv_sale_{1}_net", strTypeId, strVatId), Math.Round(ra.PriceSumIncVat, 2));
                        AddValue(string.Format("inv_sale_{1}_vat", strTypeId, strVatId), Math.Round(ra.totVat, 2));
                    }
                }
            }

            // Invoice discounts are always counted as sales, with no check on the first article's
            // return flag.
            decimal sumDiscArt = Math.Round(r.Articles.Sum(x => x.DiscountSum), 2);
            decimal sumDiscArtVat = Math.Round(r.Articles.Sum(x => x.totArtDiscVat), 2);

            // This count includes Hidden discounts, which ParseArticles leaves out.
            AddValue("inv_sale_discount_tot_count", (decimal)r.Discount.GroupBy(x => x.Id).Count());
            AddValue("inv_sale_discount_tot_gross", (sumDiscArt - sumDiscArtVat));
            AddValue("inv_sale_discount_tot_net", sumDiscArt);
            AddValue("inv_sale_discount_tot_vat", sumDiscArtVat);
        }

        /// <summary>
        /// Books a debit purchase invoice into Verification and Items only. It writes no report
        /// statistics and books no payments. It runs only when the invoice is a debit purchase and
        /// DbSettings.IncludeDebitPurchase is on.
        /// </summary>
        public void ParseDebitPuchaseArticles(ReceiptEntry r)
        {
            // Either condition failing returns before anything is booked.
            if (!r.IsDebitPurchase || !DbSettings.IncludeDebitPurchase)
            {
                return;
            }

            // The invoice's TotalNetPrice is posted to the debit payment account before the
            // order-number check and before the empty-articles check, so it is booked in every
            // case.
            AddValue(Cashier.GetSettingString("AccountPaymentDebit"), r.TotalNetPrice);
            Report.Verification.Add(Cashier.GetSettingString("AccountPaymentDebit"), "", "", r.TotalNetPrice);

            // From here on, the article handling follows ParseArticles: order-number invoices skip
            // most Verification rows.
            bool fortnoxSale = r.FortnoxOrderNumber > 0;

            if (fortnoxSale)
            {
                if (!Report.FortnoxOrderSale.HasValue)
                {
                    Report.FortnoxOrderSale = 0.00M;
                }
            }

            // An invoice without articles keeps only the debit payment row posted above.
            List<ReceiptArticleEntry> ral = r.Articles;
            if (r.Articles.Count <= 0)
            {
                return;
            }

            Dictionary<decimal, int> vatList = new Dictionary<decimal, int>();
            Dictionary<int, string> bkList = new Dictionary<int, string>();

            decimal temp;
            int tempAcc;
            string tempStr;

            temp = 0;
            temp = (decimal)Cashier.GetUserLegalSetting("Vat0");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat0"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat1");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat1"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat2");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat2"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat3");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat3"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat4");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat4"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat5");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat5"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("Vat6");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVat6"));
            }

            temp = (decimal)Cashier.GetUserLegalSetting("VatMarginProfit");
            if (temp != (decimal)0 && !vatList.ContainsKey(temp))
            {
                vatList.Add(temp, (int)Cashier.GetUserLegalSetting("AccountOutputVatMarginProfit"));
            }

            tempAcc = 0;
            // The prebuilt account tags are the same set that ParseArticles uses, including the
            // cash refund slip and prepayment balance accounts.
            if (!Cashier.UseAccountCodesOnArticles)
            {
                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat1");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat2");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat3");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat4");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat5");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleServiceVat6");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "service");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat1");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat2");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat3");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat4");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat5");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsVat6");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "product");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGoodsMarginProfit");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "marginprofitproduct");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountBuyGoodsMarginProfit");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "marginprofitproduct");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleGiftcardVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "giftcard");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleCouponVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "coupon");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSalePrepayVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepay");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleDebitVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "debit");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountSaleCashRefundSlipVat0");
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "cashrefundslip");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceExVat", 2421);
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepaymentbalance");
                }

                tempAcc = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceVat", 2422);
                if (tempAcc != 0 && !bkList.ContainsKey(tempAcc))
                {
                    bkList.Add(tempAcc, "prepaymentbalancevat");
                }
            }

            foreach (ReceiptArticleEntry ra in ral)
            {
                if (Cashier.UseAccountCodesOnArticles)
                {
                    tempStr = "";
                    switch (ra.ArticleType)
                    {
                        case ArticleTypeEnum.Article:
                            tempStr = "product";
                            break;
                        case ArticleTypeEnum.NegativeMarginProfitArticle:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.MarginProfitArticle:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.Coupon:
                            tempStr = "coupon";
                            break;
                        case ArticleTypeEnum.Debit:
                            tempStr = "debit";
                            break;
                        case ArticleTypeEnum.GiftCard:
                            tempStr = "giftcard";
                            break;

                        case ArticleTypeEnum.Goods:
                            tempStr = "product";
                            break;
                        case ArticleTypeEnum.GoodsMarginProfit:
                            tempStr = "marginprofitproduct";
                            break;
                        case ArticleTypeEnum.Prepay:
                            tempStr = "prepay";
                            break;
                        case ArticleTypeEnum.Service:
                            tempStr = "service";
                            break;
                        case ArticleTypeEnum.ValueCard:
                            tempStr = "valuecard";
                            break;
                        case ArticleTypeEnum.CashRefundSlip:
                            tempStr = "cashrefundslip";
                            break;
                        case ArticleTypeEnum.NoArticle:
                            tempStr = "";
                            break;
                        default:
                            tempStr = "";
                            break;
                    }

                    if (!bkList.ContainsKey(ra.Account) && tempStr != "")
                    {
                        bkList.Add(ra.Account, tempStr);
                    }
                }

                // Same defaults as in ParseArticles. Voucher types get balance rows only when both
                // balance accounts are non-zero.
                int accountPrepaymentBalanceExVat = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceExVat", 2421);
                int accountPrepaymentBalanceVat = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceVat", 2422);

                // The credit to the payment account and the debit to the balance accounts net to
                // zero for each voucher line, as in ParseArticles.
                if (accountPrepaymentBalanceExVat != 0 && accountPrepaymentBalanceVat != 0)
                {
                    switch (ra.ArticleType)
                    {
                        case ArticleTypeEnum.GiftCard:
                            AddValue(Cashier.GetSettingString("AccountPaymentInternalGiftcard"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentInternalGiftcard"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.Prepay:
                            AddValue(Cashier.GetSettingString("AccountPaymentPrepay"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentPrepay"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.CashRefundSlip:
                            AddValue(Cashier.GetSettingString("AccountPaymentCashRefundSlip"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCashRefundSlip"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.Coupon:
                            AddValue(Cashier.GetSettingString("AccountPaymentCoupon"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentCoupon"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.ValueCard:
                            AddValue(Cashier.GetSettingString("AccountPaymentValueCard"), -Math.Round(ra.PriceSumIncVat, 2));
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(Cashier.GetSettingString("AccountPaymentValueCard"), "", "", -Math.Round(ra.PriceSumIncVat, 2));
                            }
                            break;
                        case ArticleTypeEnum.Debit:
                            break;
                        default:
                            break;
                    }

                    switch (ra.ArticleType)
                    {
                        case ArticleTypeEnum.Prepay:
                        case ArticleTypeEnum.GiftCard:
                        case ArticleTypeEnum.Coupon:
                        case ArticleTypeEnum.ValueCard:
                        case ArticleTypeEnum.CashRefundSlip:
                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(accountPrepaymentBalanceExVat.ToString(), "", "", Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                            }

                            if (!fortnoxSale)
                            {
                                Report.Verification.Add(accountPrepaymentBalanceVat.ToString(), "", "", Math.Round(ra.totVat, 2));
                            }

                            AddValue(accountPrepaymentBalanceExVat.ToString(), Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2));
                            AddValue(accountPrepaymentBalanceVat.ToString(), Math.Round(ra.totVat, 2));
                            break;
                        default:
                            break;
                    }
                }

                // Margin articles book output VAT through the margin rate account and the rest to
                // the article account, with Items unrounded and Verification rounded.
                if (ra.ArticleType == ArticleTypeEnum.GoodsMarginProfit || ra.ArticleType == ArticleTypeEnum.NegativeMarginProfitArticle)
                {
                    decimal vatRateMargin = (decimal)Cashier.GetUserLegalSetting("VatMarginProfit");

                    // Need to add output vat for kit 9,
                    // as part 2 of marginprofit 9 will have 0% vat and skip
                    // outputvat altogether
                    if (vatList.ContainsKey(vatRateMargin))
                    {
                        AddValue(vatList[vatRateMargin].ToString(), -ra.MarginProfitTaxSum);
                    }

                    AddValue(ra.Account.ToString(), -(ra.PriceSumIncVat - ra.MarginProfitTaxSum));

                    if (Cashier.UseAccountCodesOnArticles)
                    {
                        if (!fortnoxSale && vatList.ContainsKey(vatRateMargin))
                        {
                            Report.Verification.Add(vatList[vatRateMargin], "", "", Math.Round(-ra.MarginProfitTaxSum, 2));
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, Math.Round(-(ra.PriceSumIncVat - ra.MarginProfitTaxSum), 2));
                        }

                        if (!Report.UsedArticleAccountNumbers.Contains(ra.Account.ToString()))
                        {
                            Report.UsedArticleAccountNumbers.Add(ra.Account.ToString());
                        }
                    }
                    else
                    {
                        if (!fortnoxSale && vatList.ContainsKey(vatRateMargin))
                        {
                            Report.Verification.Add(vatList[vatRateMargin], "", "", Math.Round(-ra.MarginProfitTaxSum, 2));
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, Math.Round(-(ra.PriceSumIncVat - ra.MarginProfitTaxSum), 2));
                        }
                    }
                }
                else
                {
                    // Ordinary articles credit the output VAT account for their rate, when
                    // configured, and the article account with the ex-VAT amount.
                    if (vatList.ContainsKey(ra.Vat))
                    {
                        AddValue(vatList[ra.Vat].ToString(), Math.Round(-ra.totVat, 2));
                    }

                    AddValue(ra.Account.ToString(), -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));

                    if (Cashier.UseAccountCodesOnArticles)
                    {
                        if (vatList.ContainsKey(ra.Vat) && !fortnoxSale)
                        {
                            Report.Verification.Add(vatList[ra.Vat], "", "", Math.Round(-ra.totVat, 2));
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));
                        }

                        if (!Report.UsedArticleAccountNumbers.Contains(ra.Account.ToString()))
                        {
                            Report.UsedArticleAccountNumbers.Add(ra.Account.ToString());
                        }
                    }
                    else
                    {
                        if (vatList.ContainsKey(ra.Vat) && !fortnoxSale)
                        {
                            Report.Verification.Add(vatList[ra.Vat], "", "", Math.Round(-ra.totVat, 2));
                        }

                        if (!fortnoxSale)
                        {
                            Report.Verification.Add(ra.Account, ra.CostCenter, ra.Project, -(Math.Round(ra.PriceSumIncVat, 2) - Math.Round(ra.totVat, 2)));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the VAT of voucher payments made with VAT (payments with VatRate &gt; 0). In the
        /// rate bucket it reverses the amount and its VAT, the same amount is added to the "0"
        /// bucket, and the VAT is booked to the output VAT account and off the prepayment balance
        /// VAT account. Each such payment is counted as one singlefunctionvoucher.
        /// </summary>
        public void ParsePayments(ReceiptEntry e, Dictionary<decimal, int> vatList)
        {
            // sale decides whether the sale_ or return_ keys are written below.
            bool sale = true;
            // Used as the type id in the voucher keys, e.g. singlefunctionvoucher_tot_count.
            string debitStr = "singlefunctionvoucher";

            // As with discounts, the first article's return flag classifies the whole receipt.
            ReceiptArticleEntry ra = e.Articles.FirstOrDefault();
            if (ra != null && ra.ReturnedArticle)
            {
                sale = false;
            }

            // Same defaults as elsewhere. Only the VAT balance account is used in this method.
            int accountPrepaymentBalanceExVat = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceExVat", 2421);
            int accountPrepaymentBalanceVat = (int)Cashier.GetUserLegalSetting("AccountPrepaymentBalanceVat", 2422);

            //Debit
            foreach(var ra2 in e.Payments.Where(x => x.VatRate > 0))
            {
                // Example with Amount 125, UsedVatAmount 25 and rate 25: "25_gross" gets -125 + 25
                // = -100, "25_net" -125 and "25_vat" -25, while "0_gross" and "0_net" get +125.
                // tot_gross rises by 25 and tot_vat falls by 25.
                string strVatId = ra2.VatRate.ToString();

                // Counted once per payment, not per article.
                AddValue(string.Format("{0}_tot_count", debitStr), 1);
                AddValue(string.Format("{1}_gross", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                AddValue(string.Format("{1}_net", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                AddValue(string.Format("{1}_vat", debitStr, strVatId), -Math.Round(ra2.UsedVatAmount, 2));

                // The second write to the same gross key adds back the VAT, so the rate bucket
                // loses only the ex-VAT part of the amount.
                AddValue(string.Format("{1}_gross", debitStr, strVatId), Math.Round(ra2.UsedVatAmount, 2));

                AddValue(string.Format("{0}_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                AddValue(string.Format("{0}_tot_net", debitStr), Decimal.Zero);
                AddValue(string.Format("{0}_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));
                AddValue(string.Format("tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                AddValue(string.Format("tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));

                // The full voucher amount lands in the zero-rate bucket, which GetJournalString
                // always lists.
                AddValue(string.Format("{1}_gross", debitStr, "0"), Math.Round(ra2.Amount, 2));
                AddValue(string.Format("{1}_net", debitStr, "0"), Math.Round(ra2.Amount, 2));
                AddValue(string.Format("{1}_vat", debitStr, "0"), 0);

                // The noprepay_ keys get the same moves, keeping them consistent with the figures
                // ParseArticles wrote.
                AddValue(string.Format("noprepay_{0}_tot_count", debitStr), 1);
                AddValue(string.Format("noprepay_{1}_gross", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                AddValue(string.Format("noprepay_{1}_net", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                AddValue(string.Format("noprepay_{1}_vat", debitStr, strVatId), -Math.Round(ra2.UsedVatAmount, 2));

                AddValue(string.Format("noprepay_{1}_gross", debitStr, strVatId), Math.Round(ra2.UsedVatAmount, 2));

                AddValue(string.Format("noprepay_{0}_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                AddValue(string.Format("noprepay_{0}_tot_net", debitStr), Decimal.Zero);
                AddValue(string.Format("noprepay_{0}_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));
                AddValue(string.Format("noprepay_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                AddValue(string.Format("noprepay_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));

                AddValue(string.Format("noprepay_{1}_gross", debitStr, "0"), Math.Round(ra2.Amount, 2));
                AddValue(string.Format("noprepay_{1}_net", debitStr, "0"), Math.Round(ra2.Amount, 2));
                AddValue(string.Format("noprepay_{1}_vat", debitStr, "0"), 0);

                // Exactly one of the sale_ and return_ sets is adjusted, chosen by the first
                // article.
                if (sale)
                {
                    AddValue(string.Format("sale_{0}_tot_count", debitStr), 1);
                    AddValue(string.Format("sale_{1}_gross", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("sale_{1}_net", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("sale_{1}_vat", debitStr, strVatId), -Math.Round(ra2.UsedVatAmount, 2));

                    AddValue(string.Format("sale_{1}_gross", debitStr, strVatId), Math.Round(ra2.UsedVatAmount, 2));

                    AddValue(string.Format("sale_{0}_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("sale_{0}_tot_net", debitStr), Decimal.Zero);
                    AddValue(string.Format("sale_{0}_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("sale_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("sale_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));

                    AddValue(string.Format("sale_{1}_gross", debitStr, "0"), Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("sale_{1}_net", debitStr, "0"), Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("sale_{1}_vat", debitStr, "0"), 0);
                }
                else
                {
                    // Return keys get the same signs as sale keys; only the prefix changes.
                    AddValue(string.Format("return_{0}_tot_count", debitStr), 1);
                    AddValue(string.Format("return_{1}_gross", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("return_{1}_net", debitStr, strVatId), -Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("return_{1}_vat", debitStr, strVatId), -Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("return_{1}_gross", debitStr, strVatId), Math.Round(ra2.UsedVatAmount, 2));

                    AddValue(string.Format("return_{0}_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("return_{0}_tot_net", debitStr), Decimal.Zero);
                    AddValue(string.Format("return_{0}_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("return_tot_gross", debitStr), Math.Round(ra2.UsedVatAmount, 2));
                    AddValue(string.Format("return_tot_vat", debitStr), -Math.Round(ra2.UsedVatAmount, 2));

                    AddValue(string.Format("return_{1}_gross", debitStr, "0"), Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("return_{1}_net", debitStr, "0"), Math.Round(ra2.Amount, 2));
                    AddValue(string.Format("return_{1}_vat", debitStr, "0"), 0);
                }
                // vatList is indexed directly, so a payment whose VatRate is not a configured
                // non-zero rate throws KeyNotFoundException. The output VAT account receives
                // +UsedVatAmount.
                AddValue(vatList[ra2.VatRate].ToString(), Math.Round(ra2.UsedVatAmount, 2));
                // Added whether or not the receipt has an order number.
                Report.Verification.Add(vatList[ra2.VatRate], "", "", Math.Round(ra2.UsedVatAmount, 2));
                if (Cashier.UseAccountCodesOnArticles)
                {
                    if (!Report.UsedArticleAccountNumbers.Contains(vatList[ra2.VatRate].ToString()))
                    {
                        Report.UsedArticleAccountNumbers.Add(vatList[ra2.VatRate].ToString());
                    }
                }

                // The same VAT amount is taken off the prepayment balance VAT account, so this
                // pair of rows nets to zero.
                AddValue(accountPrepaymentBalanceVat.ToString(), -Math.Round(ra2.UsedVatAmount, 2));
                Report.Verification.Add(accountPrepaymentBalanceVat, "", "", -Math.Round(ra2.UsedVatAmount, 2));
                if (Cashier.UseAccountCodesOnArticles)
                {
                    if (!Report.UsedArticleAccountNumbers.Contains(accountPrepaymentBalanceVat.ToString()))
                    {
                        Report.UsedArticleAccountNumbers.Add(accountPrepaymentBalanceVat.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Only when CashExchangeAccountTracking is on: maps every unaccounted cash exchange entry,
        /// posts it according to its subtype, and collects the AccountingDone result. When tracking
        /// is off, it returns an empty list and posts nothing.
        /// </summary>
        private CashExchangeRowsInformation ManageCashExchangeRows()
        {
            string keyCashFloatInAccount = "CashFloatInAccount";
            // The integer values are used only as on/off tests. Posting uses the string value of
            // the same setting key.
            var accountCashFloatInAccount = Cashier.GetSetting<int>("CashFloatInAccount", 0);
            string keyCashOutAccount = "CashOutAccount";
            var accountCashOutAccount = Cashier.GetSetting<int>("CashOutAccount", 0);
            string keyAccountPaymentCash = "AccountPaymentCash";
            var accountPaymentCash = Cashier.GetSetting<int>("AccountPaymentCash", 0);

            // A missing setting counts as off.
            bool doAccount = Cashier.GetSetting<bool>("CashExchangeAccountTracking", false);
            var accountedCashExchangeItems = new List<AccountedCashExchangeItem>();

            if (doAccount)
            {
                // Each entry is turned into a subtype of CashExchangeItem. Subtypes not matched
                // below are neither posted nor returned.
                var cashExchangeEntries = Cashier.DS.CashExchangeDatastore.GetAllUnaccounted()
                    .Select(x => Modules.CashExchange.CashExchangeItem.MapFromCashExchangeEntry(x));

                foreach (var item in cashExchangeEntries)
                {
                    // A cash-in item debits the float account and credits the cash-out account.
                    // Amount 500 posts +500 and -500.
                    if (item is Modules.CashExchange.UnaccountedCashExchangeInItem cashExchangeIn)
                    {
                        if (accountCashFloatInAccount != 0)
                        {
                            AddValue(Cashier.GetSettingString(keyCashFloatInAccount), cashExchangeIn.Amount);
                            Report.Verification.Add(Cashier.GetSettingString(keyCashFloatInAccount), "", "", cashExchangeIn.Amount);
                        }

                        if (accountCashOutAccount != 0)
                        {
                            AddValue(Cashier.GetSettingString(keyCashOutAccount), -cashExchangeIn.Amount);
                            Report.Verification.Add(Cashier.GetSettingString(keyCashOutAccount), "", "", -cashExchangeIn.Amount);
                        }

                        // The item is marked done even if one or both accounts were 0 and nothing
                        // was posted.
                        accountedCashExchangeItems.Add(cashExchangeIn.AccountingDone());
                    }

                    // Cash moved to the float debits the float account and credits the cash
                    // payment account.
                    if (item is Modules.CashExchange.UnaccountedCashExchangeCashToFloatItem item2)
                    {
                        if (accountCashFloatInAccount != 0)
                        {
                            AddValue(Cashier.GetSettingString(keyCashFloatInAccount), item2.Amount);
                            Report.Verification.Add(Cashier.GetSettingString(keyCashFloatInAccount), "", "", item2.Amount);
                        }

                        if (accountPaymentCash != 0)
                        {
                            AddValue(Cashier.GetSettingString(keyAccountPaymentCash), -item2.Amount);
                            Report.Verification.Add(Cashier.GetSettingString(keyAccountPaymentCash), "", "", -item2.Amount);
                        }

                        accountedCashExchangeItems.Add(item2.AccountingDone());
                    }

                    // An out item uses the same accounts and signs as a cash-in item.
                    if (item is Modules.CashExchange.UnaccountedCashExchangeOutItem cashExchangeOut)
                    {
                        if (accountCashFloatInAccount != 0)
                        {
                            AddValue(Cashier.GetSettingString(keyCashFloatInAccount), cashExchangeOut.Amount);
                            Report.Verification.Add(Cashier.GetSettingString(keyCashFloatInAccount), "", "", cashExchangeOut.Amount);
                        }

                        if (accountCashOutAccount != 0)
                        {
                            AddValue(Cashier.GetSettingString(keyCashOutAccount), -cashExchangeOut.Amount);
                            Report.Verification.Add(Cashier.GetSettingString(keyCashOutAccount), "", "", -cashExchangeOut.Amount);
                        }

                        accountedCashExchangeItems.Add(cashExchangeOut.AccountingDone());
                    }
                }
            }

            // The list holds one accounted item for each matched entry, in datastore order.
            return new CashExchangeRowsInformation(accountedCashExchangeItems);
        }

        /// <summary>
        /// Passes straight through to the ReportEntry.
        /// </summary>
        public void Dump()
        {
            Report.Dump();
        }

        /// <summary>
        /// Adds one configured VAT rate to the journal rate list, keyed by its text and labelled
        /// with a percent sign: "25" becomes key "25" with label "25%".
        /// </summary>
        static void AddVat(string settingName, SortedDictionary<string, string> vatList)
        {
            string vatStr = Cashier.GetSettingString(settingName);

            // "0" is already in the list with its own label, so it is skipped.
            if (vatStr == "0")
            {
                return;
            }

            if (!vatList.ContainsKey(vatStr))
            {
                // A rate configured twice is added only once.
                vatList.Add(vatStr, string.Format("{0}%", vatStr));
            }
        }
    }
}
