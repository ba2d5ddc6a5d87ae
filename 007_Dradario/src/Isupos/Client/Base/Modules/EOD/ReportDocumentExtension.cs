/*
 * Turns an end-of-day ReportDocument into the EndOfDayReport API model. GetEndOfDayReport takes
 * register identity from DbSettings and header values from the document. It then reads
 * string-keyed totals from the document's Fields and assembles the receipt parts, a payments part,
 * an invoice section when the document has invoices, a summary and grand totals, each tagged with
 * a PrintOrder from 1 to 15. Field keys are built by joining prefixes such as sale_, return_,
 * noprepay_ and inv_ with fixed product-type and payment codes and with the document's VAT keys.
 * Product and VAT rows appear only when their fields exist and are non-zero. Every value read
 * through v1 or v2 is converted by the ToDec or ToInt string extensions, which fall back to zero
 * when parsing fails.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Dradario.Isupos.Client.ReceiptPrinting;
using static Dradario.Isupos.Client.Base.Cashier;
using Dradario.Bribera.Translation;
using ralveRex.Lib.Std.Data.Common.Country;
using EndOfDayReport = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.EndOfDayReport;
using ClientDetails = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ClientDetails;
using SummarySection = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.SummarySection;
using ReceiptsSection = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.ReceiptsSection;
using InvoicesSection = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport.InvoicesSection;
using GrandTotalSection = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.GrandTotalSection;
using ReceiptReportPart = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.ReceiptReportPart;
using InvoiceReportPart = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport.InvoiceReportPart;
using PaymentsReportPart = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.PaymentsReportPart;
using ReceiptReportRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.ReceiptReportRow;
using ReceiptVatRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.ReceiptVatRow;
using ReceiptReportTotalRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.ReceiptReportTotalRow;
using ReceiptVatTotalRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.ReceiptVatTotalRow;
using PaymentRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.PaymentRow;
using PaymentTotalRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport.PaymentTotalRow;
using InvoiceReportRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport.InvoiceReportRow;
using InvoiceVatRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport.InvoiceVatRow;
using InvoiceVatTotalRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport.InvoiceVatTotalRow;
using InvoiceReportTotalRow = ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport.InvoiceReportTotalRow;

namespace Dradario.Isupos.Client.Base.Modules.EOD
{
    /// <summary>
    /// GetEndOfDayReport depends on the two conversion extensions below for every v1 and v2 result
    /// it uses. ToDec and ToInt are public extensions on string, so other code in scope can call
    /// them too.
    /// </summary>
    public static class ReportDocumentExtension
    {
        /// <summary>
        /// Logger named after this class, found through reflection on the current method's
        /// declaring type. ToDec and ToInt write their conversion warnings here.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Returns null for an unlicensed document, so callers must handle a null report. Otherwise
        /// it fills the header and then builds, in this order: the sales part, an optional purchase
        /// part, the payments part, sales excluding returns, returns, discounts, optional sales
        /// excluding prepayments, sales per group, the invoice parts when invoices exist, the
        /// summary and the grand totals. legalCountry is stored in the report and also chooses
        /// which drawer-open counter is read.
        /// </summary>
        public static EndOfDayReport GetEndOfDayReport(this ReportDocument me, LegalCountry legalCountry)
        {

            // Nothing below runs for an unlicensed document; no partial report is produced.
            if (!me.IsLicenced) return null;

            // Register identity comes from DbSettings rather than from the document. CreatedBy
            // joins the current user's full name with the username in parentheses, e.g. "Cashier
            // One (c1)". When DS.CurrentUser is null, the literal AUTOMATIC is stored instead.
            // SummarySection starts empty here and is filled in at the end of the method.
            EndOfDayReport report=new EndOfDayReport
            {
                CashRegister = new ClientDetails
                {
                    ClientId = DbSettings.ClientID,
                    ClientSerialNumber = DbSettings.PosSerialNumber,
                    RegisterId = DbSettings.RegisterId,
                    RegisterNumber = DbSettings.CashierNumber
                },
                CompanyName = me.CompanyName,
                CorporateIdentityNumber = me.OrganizationNumber,
                CreatedBy = DS.CurrentUser != null ? DS.CurrentUser.Fullname+" ("+DS.CurrentUser.Username+")" : "AUTOMATIC",
                LegalCountry = legalCountry,
                SummarySection = new SummarySection(),
            };
            // A missing report time falls back to the local clock at the moment the report is
            // built.
            report.ReportDate = me.ReportTime ?? DateTime.Now;
            // A missing report number is stored as -1, which marks the sequence number as absent.
            report.ReportSequenceNumber = me.ReportNumber.HasValue ? me.ReportNumber.Value : -1;

            
            // The receipts section and its parts list are always created, because the receipt
            // parts below are appended without any further check.
            report.ReceiptsSection = new ReceiptsSection
            {
                ReceiptReportParts = new List<ReceiptReportPart>()
            };
            // A comparison between nullable values is false when either side is null. The receipt
            // range is therefore set only when both bounds exist and From is not greater than To;
            // otherwise both range fields are left unassigned here.
            if (me.FromReceipt <= me.ToReceipt)
            {
                report.FromReceiptNumber = me.FromReceipt.HasValue ? me.FromReceipt.Value.ToString() : "";
                report.ToReceiptNumber = me.ToReceipt.HasValue ? me.ToReceipt.Value.ToString() : "";
            }

            // The invoices section is created only in this branch. Each invoice block further down
            // repeats the HasInvoices check, because adding to InvoicesSection.InvoiceReportParts
            // depends on the section created here.
            if (me.HasInvoices)
            {
                // Unlike the receipt range, each invoice bound is set on its own, and a missing
                // bound becomes an empty string.
                report.FromInvoiceNumber = me.FromInvoice.HasValue ? me.FromInvoice.Value.ToString() : "";
                report.ToInvoiceNumber = me.ToInvoice.HasValue ? me.ToInvoice.Value.ToString() : "";

                report.InvoicesSection = new InvoicesSection
                {
                    InvoiceReportParts = new List<InvoiceReportPart>()
                };
            }


            // PRODUCT+ + SALE-
            List<string> prodTitles = new List<string>(),
                prodVat = new List<string>(),
                vatNames = new List<string>(),
                vatTitles = new List<string>();
            // Running sum of the counts of the product rows included in the first sales part. It
            // becomes the Count of that part's total row.
            decimal TotalReceipts;

            // PAYMENT TOTAL

            List<string> pay = new List<string>();
            // pay holds payment codes and payNames their display titles. Both lists must have the
            // same length and order, because the payment loop reads both with the same index.
            List<string> payNames = new List<string>();

            // The ten product-type codes. Every loop over them runs i from 0 to 9, so this list
            // and prodTitles must each keep exactly ten entries in matching order.
            prodVat.Add("product");
            prodVat.Add("marginprofitproduct");
            prodVat.Add("service");
            prodVat.Add("giftcard");
            prodVat.Add("prepay");
            prodVat.Add("debit");
            prodVat.Add("coupon");
            prodVat.Add("valuecard");
            prodVat.Add("cashrefundslip");
            prodVat.Add("singlefunctionvoucher");

            // Titles parallel to prodVat by index; for example, index 2 pairs the service code
            // with Tjänster. They are translated once here and reused by the sales, returns,
            // no-prepay and invoice loops.
            prodTitles.Add((Manager.Tr("Produkter")));
            prodTitles.Add((Manager.Tr("Produkter (marginal)")));
            prodTitles.Add((Manager.Tr("Tjänster")));
            prodTitles.Add((Manager.Tr("Presentkort")));
            prodTitles.Add((Manager.Tr("Handpenning")));
            prodTitles.Add((Manager.Tr("Debitkort")));
            prodTitles.Add((Manager.Tr("Kupong")));
            prodTitles.Add((Manager.Tr("Värdekort")));
            prodTitles.Add((Manager.Tr("Tillgodokvitto")));
            prodTitles.Add((Manager.Tr("Förbetald moms")));

            // Keys and values are copied in the same enumeration, so vatNames[m] and vatTitles[m]
            // always come from the same VatList entry.
            foreach (string v in me.VatList.Keys)
            {
                vatNames.Add(v);
                vatTitles.Add(me.VatList[v]);
            }

            pay.Add("cash");
            pay.Add("card");
            // One card-<Account> code per card payment info is inserted right after the generic
            // card code. payNames receives the matching names at the same positions by walking
            // CardPaymentInfos in the same order. With two entries, indexes 2 and 3 hold the two
            // cards in both lists, and cardgratuity moves to index 4.
            me.CardPaymentInfos.ForEach(e => pay.Add("card-" + e.Account));
            pay.Add("cardgratuity");
            pay.Add("check");
            pay.Add("own0");
            pay.Add("own1");
            pay.Add("own2");
            pay.Add("own3");
            pay.Add("klarna");
            pay.Add("coupon");
            pay.Add("internalgiftcard");
            pay.Add("externalgiftcard");
            pay.Add("prepayed");
            pay.Add("valuecard");
            pay.Add("cashrefundslip");

            payNames.Add((Manager.Tr("Kontant")));
            payNames.Add((Manager.Tr("Kort")));
            me.CardPaymentInfos.ForEach(e => payNames.Add(e.Name));
            // The title keeps six leading spaces, which sets it apart from the card titles just
            // above it.
            payNames.Add("      " + Manager.Tr("varav extra"));
            // Check and the four own payment methods take alias names from the document instead of
            // fixed translated text.
            payNames.Add(me.PaymentCheckAliasName);
            payNames.Add(me.PaymentOwn0AliasName);
            payNames.Add(me.PaymentOwn1AliasName);
            payNames.Add(me.PaymentOwn2AliasName);
            payNames.Add(me.PaymentOwn3AliasName);
            payNames.Add("Klarna");
            payNames.Add((Manager.Tr("Kupong")));
            payNames.Add((Manager.Tr("Egna presentkort")));
            payNames.Add((Manager.Tr("Presentkort övriga")));
            payNames.Add((Manager.Tr("Handpenning")));
            payNames.Add((Manager.Tr("Värdekort")));
            payNames.Add((Manager.Tr("Tillgodokvitto")));

            // Totalsäljning
            TotalReceipts = 0;


            // Rows and VAT rows for the first sales part, which reads field keys that have no
            // prefix.
            List<ReceiptReportRow> receiptReportRows =new List<ReceiptReportRow>(); 
            List<ReceiptVatRow> receiptVatRows =new List<ReceiptVatRow>(); 

            // A product row is added when its count field or its gross field is present and
            // non-zero. A type with a zero count but a non-zero amount therefore still appears.
            // For example, a product count of 3 and a service count of 2 give two rows and a
            // TotalReceipts of 5.
            for (int i = 0; i < 10; i++)
            {
                string tot_count = string.Format("{0}_tot_count", prodVat[i]);
                string tot_gross = string.Format("{0}_tot_gross", prodVat[i]);
                
                if (
                    (me.Fields.ContainsKey(tot_count) && me.Fields[tot_count] != decimal.Zero) ||
                    (me.Fields.ContainsKey(tot_gross) && me.Fields[tot_gross] != decimal.Zero))
                {
                    // In every section, TotalExlVat is filled from the _gross key and TotalIncVat
                    // from the _net key. For singlefunctionvoucher, TotalIncVat is forced to zero
                    // instead of being read.
                    receiptReportRows.Add(new ReceiptReportRow
                    {
                        Title = prodTitles[i],
                        Count = me.v2("{0}_tot_count", prodVat[i]).ToDec(),
                        TotalExlVat = me.v1("{0}_tot_gross", prodVat[i]).ToDec(),
                        TotalVat = me.v1("{0}_tot_vat", prodVat[i]).ToDec(),
                        TotalIncVat = prodVat[i] != "singlefunctionvoucher" ? me.v1("{0}_tot_net", prodVat[i]).ToDec() : decimal.Zero,
                    });
                    // Only rows that were added contribute to the count total. A row added only
                    // because of its gross field adds its count, which may be zero.
                    TotalReceipts += me.v2("{0}_tot_count", prodVat[i]).ToDec();
                }
            }


            // Momssammanställning
            for (int m = 0; m < vatNames.Count; m++)
            {
                // Each VAT key can produce two rows: a normal one checked through {key}_gross and
                // a takeaway one through {key}takeaway_gross, with no separator before takeaway.
                // Each row appears only when its own gross field is present and non-zero.
                string tstr = string.Format("{0}_gross", vatNames[m]);
                if (me.Fields.ContainsKey(tstr) && me.Fields[tstr] != decimal.Zero)
                {
                    // The VAT name is passed as the second argument, which matches the {1}
                    // placeholder; an empty string fills the first slot.
                    receiptVatRows.Add(new ReceiptVatRow
                    {
                        Title = vatTitles[m],
                        TotalExlVat = me.v1("{1}_gross", "", vatNames[m]).ToDec(),
                        TotalVat = me.v1("{1}_vat", "", vatNames[m]).ToDec(),
                        TotalIncVat = me.v1("{1}_net", "", vatNames[m]).ToDec(),
                    });
                }
                tstr = string.Format("{0}takeaway_gross", vatNames[m]);
                if (me.Fields.ContainsKey(tstr) && me.Fields[tstr] != decimal.Zero)
                {
                    receiptVatRows.Add(new ReceiptVatRow
                    {
                        Title = vatTitles[m] + " Takeaway",
                        TotalExlVat = me.v1("{1}takeaway_gross", "", vatNames[m]).ToDec(),
                        TotalVat = me.v1("{1}takeaway_vat", "", vatNames[m]).ToDec(),
                        TotalIncVat = me.v1("{1}takeaway_net", "", vatNames[m]).ToDec(),
                    });
                }
            }

            // Print order 1. Both total rows read the same unprefixed tot_ fields, so the sales
            // total and the VAT total show identical amounts. Only the sales total carries a
            // count.
            var totalRow = new ReceiptReportPart
            {
                PrintOrder = 1,
                ReportRowsTitle = Manager.Tr("Försäljning"),
                VatRowsTitle = Manager.Tr("Moms %"),
                ReceiptReportTotalRow = new ReceiptReportTotalRow
                {
                    Title = Manager.Tr("Totalt"),
                    Count = TotalReceipts,
                    TotalExlVat = me.v1("tot_gross", "").ToDec(),
                    TotalVat = me.v1("tot_vat", "").ToDec(),
                    TotalIncVat = me.v1("tot_net", "").ToDec(),
                },
                ReceiptVatTotalRow=new ReceiptVatTotalRow
                {
                    Title = Manager.Tr("Totalt"),
                    TotalExlVat = me.v1("tot_gross", "").ToDec(),
                    TotalVat = me.v1("tot_vat", "").ToDec(),
                    TotalIncVat = me.v1("tot_net", "").ToDec(),
                },
                ReceiptReportRows = receiptReportRows,
                ReceiptVatRows = receiptVatRows,
        };

            // Receipt parts are appended in ascending print order. Optional parts are skipped
            // rather than renumbered, which leaves gaps such as 2 or 7 when they are absent.
            report.ReceiptsSection.ReceiptReportParts.Add(totalRow);

            // BUY
            if (me.Fields.ContainsKey("buy_tot_count") &&
            me.Fields["buy_tot_count"] != decimal.Zero)
            {
                // Added only when buy_tot_count is present and non-zero. The single row, titled as
                // marginal products, and the total row read the same buy_tot_ fields, so they
                // always match.
                ReceiptReportPart buyReportPart=new ReceiptReportPart
                {
                    PrintOrder = 2,
                    ReportRowsTitle = Manager.Tr("Inköp"),
                    VatRowsTitle = null,
                    ReceiptReportTotalRow = new ReceiptReportTotalRow
                    {
                        Title = Manager.Tr("Totalt"),
                        Count = me.v2("buy_tot_count", "").ToDec(),
                        TotalExlVat = me.v1("buy_tot_gross", "").ToDec(),
                        TotalVat=me.v1("buy_tot_vat", "").ToDec(),
                        TotalIncVat=me.v1("buy_tot_net", "").ToDec(),
                    },
                    ReceiptReportRows = new List<ReceiptReportRow>
                    {
                        new ReceiptReportRow
                        {
                            Title = Manager.Tr("Produkter (marginal)"),
                            Count = me.v2("buy_tot_count", "").ToDec(),
                            TotalExlVat = me.v1("buy_tot_gross", "").ToDec(),
                            TotalVat = me.v1("buy_tot_vat", "").ToDec(),
                            TotalIncVat = me.v1("buy_tot_net", "").ToDec(),
                        }
                    }
                };
                report.ReceiptsSection.ReceiptReportParts.Add(buyReportPart);
            }

            // Betalningsmetoder sammanställning
            List<PaymentRow> paymentRows=new List<PaymentRow>();
            // A payment row appears whenever its payment_{code}_tot key exists, even when the
            // stored value is zero, unlike the product rows. payNames[i] gives the title for
            // pay[i].
            for (int i = 0; i < pay.Count; i++)
            {
                if (!me.Fields.ContainsKey(string.Format("payment_{0}_tot", pay[i])))
                    continue;
                paymentRows.Add(new PaymentRow
                {
                    Title = payNames[i],
                    Total = me.v1("payment_{0}_tot", pay[i]).ToDec(),
                });
            }

            // The payments part is stored apart from ReceiptReportParts; print order 3 places it
            // between purchases and sales excluding returns. Its total reads payment_tot, the same
            // field used later for TotalSaleIncludingRefunds.
            report.ReceiptsSection.PaymentsReportPart = new PaymentsReportPart
            {
                Title = Manager.Tr("Betalningsmetoder"),
                PrintOrder = 3,
                PaymentRows = paymentRows,
                PaymentTotalRow = new PaymentTotalRow
                {
                    Title = Manager.Tr("Totalt"),
                    Total = me.v1("payment_tot").ToDec(),
                }
            };



            // Försäljningssammanställning
            decimal totalSales = 0;
            // Sales excluding returns read sale_-prefixed keys in the same shape as the first
            // part.
            List<ReceiptReportRow> salesReceiptReportRows = new List<ReceiptReportRow>();
            List<ReceiptVatRow> salesReceiptVatRow = new List<ReceiptVatRow>();

            // Unlike the first part, a row is included only when its count field is present and
            // non-zero. A type with a gross amount but a zero count is left out here.
            for (int i = 0; i < 10; i++)
            {
                string countKey = string.Format("sale_{0}_tot_count", prodVat[i]);

                if (me.Fields.ContainsKey(countKey) && me.Fields[countKey] != decimal.Zero)
                {
                    salesReceiptReportRows.Add(new ReceiptReportRow
                    {
                        Title = prodTitles[i],
                        Count = me.v2("sale_{0}_tot_count", prodVat[i]).ToDec(),
                        TotalExlVat = me.v1("sale_{0}_tot_gross", prodVat[i]).ToDec(),
                        TotalVat = me.v1("sale_{0}_tot_vat", prodVat[i]).ToDec(),
                        TotalIncVat = prodVat[i] != "singlefunctionvoucher" ? me.v1("sale_{0}_tot_net", prodVat[i]).ToDec() : decimal.Zero,
                    });
                    // Sums the counts of the included rows only. The result becomes the Count of
                    // this part's total row.
                    totalSales += me.v2("sale_{0}_tot_count", prodVat[i]).ToDec();
                }
            }

            // Momssammanställning(f)
            for (int m1 = 0; m1 < vatNames.Count; m1++)
            {
                // Same normal and takeaway VAT pattern as the first part, checked through
                // sale_{key}_gross and sale_{key}takeaway_gross.
                string tstr = string.Format("sale_{0}_gross", vatNames[m1]);

                if (me.Fields.ContainsKey(tstr) && me.Fields[tstr] != decimal.Zero)
                {
                    salesReceiptVatRow.Add(new ReceiptVatRow
                    {
                        Title = vatTitles[m1],
                        TotalExlVat = me.v1("sale_{1}_gross", "", vatNames[m1]).ToDec(),
                        TotalVat = me.v1("sale_{1}_vat", "", vatNames[m1]).ToDec(),
                        TotalIncVat = me.v1("sale_{1}_net", "", vatNames[m1]).ToDec(),
                    });
                }

                tstr = string.Format("sale_{0}takeaway_gross", vatNames[m1]);
                if (me.Fields.ContainsKey(tstr) && me.Fields[tstr] != decimal.Zero)
                {
                    salesReceiptVatRow.Add(new ReceiptVatRow
                    {
                        Title = vatTitles[m1] + " Takeaway",
                        TotalExlVat = me.v1("sale_{1}takeaway_gross", "", vatNames[m1]).ToDec(),
                        TotalVat = me.v1("sale_{1}takeaway_vat", "", vatNames[m1]).ToDec(),
                        TotalIncVat = me.v1("sale_{1}takeaway_net", "", vatNames[m1]).ToDec(),
                    });
                }
            }

            // Print order 4. This part is always added, so it appears with empty row lists when no
            // sale_ fields qualify. As in part 1, both totals read the same sale_tot_ fields.
            var salesReceiptReportPart=new ReceiptReportPart
            {
                PrintOrder = 4,
                ReportRowsTitle = Manager.Tr("Försäljning (exklusive returer)"),
                VatRowsTitle = Manager.Tr("Moms % (exklusive returer)"),
                ReceiptReportTotalRow = new ReceiptReportTotalRow
                {
                    Title = Manager.Tr("Totalt"),
                    Count = totalSales,
                    TotalExlVat = me.v1("sale_tot_gross", "").ToDec(),
                    TotalVat = me.v1("sale_tot_vat", "").ToDec(),
                    TotalIncVat = me.v1("sale_tot_net", "").ToDec(),
                },
                ReceiptVatTotalRow = new ReceiptVatTotalRow
                {
                    Title = Manager.Tr("Totalt"),
                    TotalExlVat = me.v1("sale_tot_gross", "").ToDec(),
                    TotalVat = me.v1("sale_tot_vat", "").ToDec(),
                    TotalIncVat = me.v1("sale_tot_net", "").ToDec(),
                },
                ReceiptReportRows = salesReceiptReportRows,
                ReceiptVatRows = salesReceiptVatRow
            };
            report.ReceiptsSection.ReceiptReportParts.Add(salesReceiptReportPart);


            // Retur
            decimal returnTotalReceipts = 0;

            // Returns use the count-or-gross test of the first part but collect no VAT rows.
            List <ReceiptReportRow> returnReceiptReportRows=new List<ReceiptReportRow>();
            for (int i = 0; i < 10; i++)
            {
                string countKey = string.Format("return_{0}_tot_count", prodVat[i]);
                string grossKey = string.Format("return_{0}_tot_gross", prodVat[i]);

                if (
                    (me.Fields.ContainsKey(countKey) && me.Fields[countKey] != decimal.Zero) ||
                    (me.Fields.ContainsKey(grossKey) && me.Fields[grossKey] != decimal.Zero))
                {
                    returnReceiptReportRows.Add(new ReceiptReportRow
                    {
                        Title = prodTitles[i],
                        Count = me.v2("return_{0}_tot_count", prodVat[i]).ToDec(),
                        TotalExlVat = me.v1("return_{0}_tot_gross", prodVat[i]).ToDec(),
                        TotalVat = me.v1("return_{0}_tot_vat", prodVat[i]).ToDec(),
                        TotalIncVat = prodVat[i] != "singlefunctionvoucher" ? me.v1("return_{0}_tot_net", prodVat[i]).ToDec() : decimal.Zero,
                    });
                    // Count total for the returns part, summed only over the rows that were added.
                    returnTotalReceipts += me.v2("return_{0}_tot_count", prodVat[i]).ToDec();
                }
            }

            // Print order 5, always added. VatRowsTitle and ReceiptVatRows are null rather than
            // empty, so this part carries no VAT block.
            var returnReportPart=new ReceiptReportPart
            {
                PrintOrder = 5,
                ReportRowsTitle =Manager.Tr("Returer"),
                VatRowsTitle=null,
                ReceiptReportTotalRow=new ReceiptReportTotalRow
                {
                    Title= Manager.Tr("Totalt"),
                    Count = returnTotalReceipts,
                    TotalExlVat = me.v1("return_tot_gross", "").ToDec(),
                    TotalVat = me.v1("return_tot_vat", "").ToDec(),
                    TotalIncVat = me.v1("return_tot_net", "").ToDec(),
                },
                ReceiptReportRows = returnReceiptReportRows,
                ReceiptVatRows = null,
            };

            report.ReceiptsSection.ReceiptReportParts.Add(returnReportPart);

            // Discount
            List<ReceiptReportRow> discountReceiptReportRows=new List<ReceiptReportRow>
            {
                new ReceiptReportRow
                {
                    // The sold and returned discount rows are always present, whatever their
                    // values. The marginal discount row between them is added only when its count
                    // key exists, even if that count is zero.
                    Title = Manager.Tr("Sålda"),
                    Count = me.v2("sale_discount_tot_count").ToDec(),
                    TotalExlVat = me.v1("sale_discount_tot_gross").ToDec(),
                    TotalVat = me.v1("sale_discount_tot_vat").ToDec(),
                    TotalIncVat = me.v1("sale_discount_tot_net").ToDec(),
                }
            };
            if (me.Fields.ContainsKey("sale_mdiscount_tot_count"))
            {
                // Both the excluding-VAT and including-VAT columns come from
                // sale_mdiscount_tot_net, and VAT is fixed at zero.
                discountReceiptReportRows.Add(new ReceiptReportRow
                {
                    Title = Manager.Tr("Sålda (marginal)"),
                    Count = me.v2("sale_mdiscount_tot_count").ToDec(),
                    TotalExlVat = me.v1("sale_mdiscount_tot_net").ToDec(),
                    TotalVat=0.00m,
                    TotalIncVat = me.v1("sale_mdiscount_tot_net").ToDec(),
                });
            }

            discountReceiptReportRows.Add(new ReceiptReportRow
            {
                Title = Manager.Tr("Returnerade"),
                Count = me.v2("return_discount_tot_count").ToDec(),
                TotalExlVat = me.v1("return_discount_tot_gross").ToDec(),
                TotalVat = me.v1("return_discount_tot_vat").ToDec(),
                TotalIncVat = me.v1("return_discount_tot_net").ToDec(),
            });

            // Print order 6. There is no total row, so only the individual discount rows are
            // reported.
            ReceiptReportPart discountPart=new ReceiptReportPart
            {
                PrintOrder = 6,
                ReportRowsTitle = Manager.Tr("Rabatter"),
                VatRowsTitle = null,
                ReceiptReportTotalRow = null,
                ReceiptReportRows= discountReceiptReportRows,
                ReceiptVatRows=null
            };
            report.ReceiptsSection.ReceiptReportParts.Add(discountPart);

            // Försäljning exklusive förskottsbetalningar
            if (me.Fields.ContainsKey("noprepay_tot_net") &&
                me.Fields["noprepay_tot_net"] != decimal.Zero)
            {
                // This whole block runs only when noprepay_tot_net is present and non-zero;
                // otherwise print order 7 is skipped.
                decimal totalNoPrepay = 0;

                List<ReceiptReportRow> prepayReceiptReportRows=new List<ReceiptReportRow>();
                List<ReceiptVatRow> prepayReceiptVatRows=new List<ReceiptVatRow>();

                // Same row rule as the first part (count or gross non-zero), reading noprepay_
                // keys.
                for (int i = 0; i < 10; i++)
                {
                    string countKey = string.Format("noprepay_{0}_tot_count",
                        prodVat[i]);
                    string grossKey = string.Format("noprepay_{0}_tot_gross",
                        prodVat[i]);

                    if (
                        (me.Fields.ContainsKey(countKey) &&
                         me.Fields[countKey] != decimal.Zero) ||
                        (me.Fields.ContainsKey(grossKey) &&
                         me.Fields[grossKey] != decimal.Zero))
                    {
                        prepayReceiptReportRows.Add(new ReceiptReportRow
                        {
                            Title = prodTitles[i],
                            Count = me.v2("noprepay_{0}_tot_count",
                                prodVat[i]).ToDec(),
                            TotalExlVat = me.v1("noprepay_{0}_tot_gross",
                                prodVat[i]).ToDec(),
                            TotalVat = me.v1("noprepay_{0}_tot_vat",
                                prodVat[i]).ToDec(),
                            TotalIncVat = prodVat[i] != "singlefunctionvoucher" ? me.v1(
                                "noprepay_{0}_tot_net",
                                prodVat[i]).ToDec() : decimal.Zero,
                        });
                        totalNoPrepay += me.v2("noprepay_{0}_tot_count",
                            prodVat[i]).ToDec();
                    }
                }

                // Normal and takeaway VAT rows for sales excluding prepayments, with the same
                // checks as the first part.
                for (int k = 0; k < vatNames.Count; k++)
                {
                    string str = string.Format("noprepay_{0}_gross", vatNames[k]);

                    if (me.Fields.ContainsKey(str) &&
                        me.Fields[str] != decimal.Zero)
                    {
                        prepayReceiptVatRows.Add(new ReceiptVatRow
                        {
                            Title = vatTitles[k],
                            TotalExlVat = me.v1("noprepay_{1}_gross", "", vatNames[k]).ToDec(),
                            TotalVat = me.v1("noprepay_{1}_vat", "", vatNames[k]).ToDec(),
                            TotalIncVat = me.v1("noprepay_{1}_net", "", vatNames[k]).ToDec(),
                        });
                    }

                    str = string.Format("noprepay_{0}takeaway_gross", vatNames[k]);

                    if (me.Fields.ContainsKey(str) &&
                        me.Fields[str] != decimal.Zero)
                    {
                        prepayReceiptVatRows.Add(new ReceiptVatRow
                        {
                            Title = vatTitles[k] + " Takeaway",
                            TotalExlVat = me.v1("noprepay_{1}takeaway_gross", "", vatNames[k]).ToDec(),
                            TotalVat = me.v1("noprepay_{1}takeaway_vat", "", vatNames[k]).ToDec(),
                            TotalIncVat = me.v1("noprepay_{1}takeaway_net", "", vatNames[k]).ToDec(),
                        });
                    }
                }

                // Print order 7. As in part 1, the sales total and the VAT total read identical
                // noprepay_tot_ fields.
                var prepayReportPart = new ReceiptReportPart
                {
                    PrintOrder = 7,
                    ReportRowsTitle = Manager.Tr("Försäljning (exklusive förskott)"),
                    VatRowsTitle = Manager.Tr("Moms %"),
                    ReceiptReportTotalRow = new ReceiptReportTotalRow
                    {
                        Title = Manager.Tr("Totalt"),
                        Count = totalNoPrepay,
                        TotalExlVat = me.v1("noprepay_tot_gross", "").ToDec(),
                        TotalVat=me.v1("noprepay_tot_vat", "").ToDec(),
                        TotalIncVat=me.v1("noprepay_tot_net", "").ToDec(),
                    },
                    ReceiptReportRows= prepayReceiptReportRows,
                    ReceiptVatRows = prepayReceiptVatRows,
                    ReceiptVatTotalRow=new ReceiptVatTotalRow
                    {
                        Title = Manager.Tr("Totalt"),
                        TotalExlVat = me.v1("noprepay_tot_gross", "").ToDec(),
                        TotalVat = me.v1("noprepay_tot_vat", "").ToDec(),
                        TotalIncVat = me.v1("noprepay_tot_net", "").ToDec(),
                    }
                };

                report.ReceiptsSection.ReceiptReportParts.Add(prepayReportPart);
            }

            // Försäljning per grupp
            List<ReceiptReportRow> groupReceiptReportRows=new List<ReceiptReportRow>();

            // Each group key becomes one row taken directly from its GroupSummary, with no
            // non-zero filter. A key that is empty or only whitespace is shown under the
            // translated missing-group title.
            foreach (string n in me.GroupCollection.Keys)
            {
                string title = n;
                if (title.Trim() == "")
                    title = Manager.Tr("[Grupp Saknas]");

                groupReceiptReportRows.Add(new ReceiptReportRow
                {
                    Title = title,
                    Count = me.GroupCollection[n].GroupSummary.Count,
                    TotalExlVat = me.GroupCollection[n].GroupSummary.Gross,
                    TotalVat = me.GroupCollection[n].GroupSummary.Vat,
                    TotalIncVat = me.GroupCollection[n].GroupSummary.Net,
                });
            }

            // Print order 8. The total comes from ReportSummary as given, not from summing the
            // group rows here.
            var groupPart = new ReceiptReportPart
            {
                PrintOrder = 8,
                ReportRowsTitle = Manager.Tr("Försäljning per grupp"),
                VatRowsTitle = null,
                ReceiptReportTotalRow = new ReceiptReportTotalRow
                {
                    Title = Manager.Tr("Totalt"),
                    Count = me.ReportSummary.Count,
                    TotalExlVat = me.ReportSummary.Gross,
                    TotalVat = me.ReportSummary.Vat,
                    TotalIncVat = me.ReportSummary.Net,
                },
                ReceiptReportRows= groupReceiptReportRows,
                ReceiptVatRows = null
            };
            report.ReceiptsSection.ReceiptReportParts.Add(groupPart);


            // INVOICE

            if (me.HasInvoices)
            {
                decimal InvoiceTotalReceipts = 0;
                List<InvoiceReportRow> invoiceReportRows = new List<InvoiceReportRow>();
                List<InvoiceVatRow> invoiceVatRows = new List<InvoiceVatRow>();
                // Invoice sales follow the first part's rules with inv_-prefixed keys: a row
                // appears when its count or gross is present and non-zero.
                for (int i = 0; i < 10; i++)
                {
                    string tot_count = string.Format("inv_{0}_tot_count", prodVat[i]);
                    string tot_gross = string.Format("inv_{0}_tot_gross", prodVat[i]);

                    if (
                        (me.Fields.ContainsKey(tot_count) && me.Fields[tot_count] != decimal.Zero) ||
                        (me.Fields.ContainsKey(tot_gross) && me.Fields[tot_gross] != decimal.Zero))
                    {
                        invoiceReportRows.Add(new InvoiceReportRow
                        {
                            Title = prodTitles[i],
                            Count = me.v2("inv_{0}_tot_count", prodVat[i]).ToDec(),
                            TotalExlVat = me.v1("inv_{0}_tot_gross", prodVat[i]).ToDec(),
                            TotalVat = me.v1("inv_{0}_tot_vat", prodVat[i]).ToDec(),
                            TotalIncVat = prodVat[i] != "singlefunctionvoucher" ? me.v1("inv_{0}_tot_net", prodVat[i]).ToDec() : decimal.Zero,
                        });
                        InvoiceTotalReceipts += me.v2("inv_{0}_tot_count", prodVat[i]).ToDec();
                    }
                }


                // Momssammanställning
                for (int m = 0; m < vatNames.Count; m++)
                {
                    // Normal and takeaway invoice VAT rows, checked through inv_{key}_gross and
                    // inv_{key}takeaway_gross.
                    string tstr = string.Format("inv_{0}_gross", vatNames[m]);
                    if (me.Fields.ContainsKey(tstr) && me.Fields[tstr] != decimal.Zero)
                    {
                        invoiceVatRows.Add(new InvoiceVatRow
                        {
                            Title = vatTitles[m],
                            TotalExlVat = me.v1("inv_{1}_gross", "", vatNames[m]).ToDec(),
                            TotalVat = me.v1("inv_{1}_vat", "", vatNames[m]).ToDec(),
                            TotalIncVat = me.v1("inv_{1}_net", "", vatNames[m]).ToDec(),
                        });
                    }
                    tstr = string.Format("inv_{0}takeaway_gross", vatNames[m]);
                    if (me.Fields.ContainsKey(tstr) && me.Fields[tstr] != decimal.Zero)
                    {
                        invoiceVatRows.Add(new InvoiceVatRow
                        {
                            Title = vatTitles[m] + " Takeaway",
                            TotalExlVat = me.v1("inv_{1}takeaway_gross", "", vatNames[m]).ToDec(),
                            TotalVat = me.v1("inv_{1}takeaway_vat", "", vatNames[m]).ToDec(),
                            TotalIncVat = me.v1("inv_{1}takeaway_net", "", vatNames[m]).ToDec(),
                        });
                    }
                }

                // Print order 9, the first invoice part. Its sales total and VAT total read the
                // same inv_tot_ fields.
                var invoiceTotalRow = new InvoiceReportPart
                {
                    PrintOrder = 9,
                    ReportRowsTitle = Manager.Tr("Fakturaunderlag"),
                    VatRowsTitle = Manager.Tr("Moms %"),
                    InvoiceReportTotalRow = new InvoiceReportTotalRow
                    {
                        Title = Manager.Tr("Totalt"),
                        Count = InvoiceTotalReceipts,
                        TotalExlVat = me.v1("inv_tot_gross", "").ToDec(),
                        TotalVat = me.v1("inv_tot_vat", "").ToDec(),
                        TotalIncVat = me.v1("inv_tot_net", "").ToDec(),
                    },
                    InvoiceVatTotalRow = new InvoiceVatTotalRow
                    {
                        Title = Manager.Tr("Totalt"),
                        TotalExlVat = me.v1("inv_tot_gross", "").ToDec(),
                        TotalVat = me.v1("inv_tot_vat", "").ToDec(),
                        TotalIncVat = me.v1("inv_tot_net", "").ToDec(),
                    },
                    InvoiceReportRows = invoiceReportRows,
                    InvoiceVatRows = invoiceVatRows,
                };

                report.InvoicesSection.InvoiceReportParts.Add(invoiceTotalRow);
            }


            // BUY
            if (me.HasInvoices && me.Fields.ContainsKey("inv_buy_tot_count") &&
            me.Fields["inv_buy_tot_count"] != decimal.Zero)
            {
                // Requires both invoices and a non-zero inv_buy_tot_count. The single row and the
                // total row read the same inv_buy_tot_ fields.
                var invoiceBuyRow = new InvoiceReportPart
                {
                    PrintOrder = 10,
                    ReportRowsTitle = Manager.Tr("Inköp"),
                    VatRowsTitle = null,
                    InvoiceReportTotalRow = new InvoiceReportTotalRow
                    {
                        Title = Manager.Tr("Totalt"),
                        Count = me.v2("inv_buy_tot_count", "").ToDec(),
                        TotalExlVat = me.v1("inv_buy_tot_gross", "").ToDec(),
                        TotalVat = me.v1("inv_buy_tot_vat", "").ToDec(),
                        TotalIncVat = me.v1("inv_buy_tot_net", "").ToDec(),
                    },
                    InvoiceReportRows = new List<InvoiceReportRow>
                    {
                        new InvoiceReportRow
                        {
                            Title = Manager.Tr("Produkter (marginal)"),
                            Count = me.v2("inv_buy_tot_count", "").ToDec(),
                            TotalExlVat = me.v1("inv_buy_tot_gross", "").ToDec(),
                            TotalVat = me.v1("inv_buy_tot_vat", "").ToDec(),
                            TotalIncVat = me.v1("inv_buy_tot_net", "").ToDec(),
                        }
                    },
                    InvoiceVatRows = null
                };

                report.InvoicesSection.InvoiceReportParts.Add(invoiceBuyRow);
            }

            // Fakura Försäljning per grupp
            if (me.HasInvoices)
            {
                var invoiceGroupReportRows=new List<InvoiceReportRow>();

                // Groups come from InvoiceGroupCollection2 and the total from
                // InvoiceReportSummary2. The debit parts below use the collection and summary
                // without the 2 suffix.
                foreach (string n in me.InvoiceGroupCollection2.Keys)
                {
                    string title = n;
                    if (title.Trim() == "")
                        title = Manager.Tr("[Grupp Saknas]");

                    invoiceGroupReportRows.Add(new InvoiceReportRow
                    {
                        Title = title,
                        Count = me.InvoiceGroupCollection2[n].GroupSummary.Count,
                        TotalExlVat = me.InvoiceGroupCollection2[n].GroupSummary.Gross,
                        TotalVat = me.InvoiceGroupCollection2[n].GroupSummary.Vat,
                        TotalIncVat = me.InvoiceGroupCollection2[n].GroupSummary.Net,
                    });
                }

                var invoiceGroupPart = new InvoiceReportPart
                {
                    PrintOrder = 11,
                    ReportRowsTitle = Manager.Tr("Fakturaunderlag per grupp"),
                    VatRowsTitle = null,
                    InvoiceReportTotalRow = new InvoiceReportTotalRow
                    {
                        Title = Manager.Tr("Summa"),
                        Count = me.InvoiceReportSummary2.Count,
                        TotalExlVat = me.InvoiceReportSummary2.Gross,
                        TotalVat = me.InvoiceReportSummary2.Vat,
                        TotalIncVat = me.InvoiceReportSummary2.Net
                    },
                    InvoiceReportRows= invoiceGroupReportRows,
                    InvoiceVatRows = null
                };

                report.InvoicesSection.InvoiceReportParts.Add(invoiceGroupPart);

            }

            // INVOICE DEBIT
            if (me.HasInvoices)
            {
                // Print order 12 is a total-only part with null rows. Its totals are the same
                // InvoiceReportSummary values that part 13 reuses.
                var invoiceDebitTotalRow = new InvoiceReportPart
                {
                    PrintOrder = 12,
                    ReportRowsTitle = Manager.Tr("Totalt Debitkort"),
                    VatRowsTitle = null,
                    InvoiceReportTotalRow = new InvoiceReportTotalRow
                    {
                        Title = Manager.Tr("Summa"),
                        Count = me.InvoiceReportSummary.Count,
                        TotalExlVat = me.InvoiceReportSummary.Gross,
                        TotalVat = me.InvoiceReportSummary.Vat,
                        TotalIncVat = me.InvoiceReportSummary.Net
                    },
                    InvoiceReportRows = null,
                    InvoiceVatRows = null
                };

                report.InvoicesSection.InvoiceReportParts.Add(invoiceDebitTotalRow);


                var invoiceDebitGroupReportRows=new List<InvoiceReportRow>();

                // Group rows for part 13, built like the other group loops; blank keys get the
                // missing-group title.
                foreach (string n in me.InvoiceGroupCollection.Keys)
                {
                    string title = n;
                    if (title.Trim() == "")
                        title = Manager.Tr("[Grupp Saknas]");

                    invoiceDebitGroupReportRows.Add(new InvoiceReportRow
                    {
                        Title = title,
                        Count = me.InvoiceGroupCollection[n].GroupSummary.Count,
                        TotalExlVat = me.InvoiceGroupCollection[n].GroupSummary.Gross,
                        TotalVat = me.InvoiceGroupCollection[n].GroupSummary.Vat,
                        TotalIncVat = me.InvoiceGroupCollection[n].GroupSummary.Net,
                    });
                }

                var invoiceDebitGroupReportPart = new InvoiceReportPart
                {
                    PrintOrder = 13,
                    ReportRowsTitle = Manager.Tr("Debitkort per grupp"),
                    VatRowsTitle = null,
                    InvoiceReportTotalRow = new InvoiceReportTotalRow
                    {
                        Title = Manager.Tr("Summa"),
                        Count = me.InvoiceReportSummary.Count,
                        TotalExlVat = me.InvoiceReportSummary.Gross,
                        TotalVat = me.InvoiceReportSummary.Vat,
                        TotalIncVat = me.InvoiceReportSummary.Net
                    },
                    InvoiceReportRows = invoiceDebitGroupReportRows,
                    InvoiceVatRows = null
                };

                report.InvoicesSection.InvoiceReportParts.Add(invoiceDebitGroupReportPart);
            }


            // Slutsummering
            report.SummarySection.TotalSaleIncludingRefunds = me.v1("payment_tot").ToDec();

            // Float total and float change are parsed as decimals, while the change count below
            // goes through ToInt.
            report.SummarySection.CashFloatTotal = me.v1("float").ToDec();
            report.SummarySection.CashFloatChange = me.v1("floatChange").ToDec();
            // ToInt accepts only whole numbers. A stored count with a fractional part falls back
            // to 0 with a warning.
            report.SummarySection.CashFloatChangeCount = me.v2("floatChangeCount").ToInt();

            // Rounding, receipt copies, receipt count and canceled receipts are read directly into
            // the summary without filtering.
            report.SummarySection.TotalRounding = me.v1("rounding_sum").ToDec();
            report.SummarySection.TotalPrintedReceipts = me.v2("receipt_copies_count").ToInt();
            report.SummarySection.PrintedReceiptCopiesTotalValue = me.v1("receipt_copies_tot").ToDec();
            report.SummarySection.TotalReceipts = me.v2("receipt_count").ToInt();
            // Sweden reads drawer_open_count_total; every other country reads drawer_open_count.
            if (report.LegalCountry == LegalCountry.Country_SE)
            {
                report.SummarySection.CashDrawerOpenCount = me.v2("drawer_open_count_total").ToInt();
            }
            else
            {
                report.SummarySection.CashDrawerOpenCount = me.v2("drawer_open_count").ToInt();
            }
            report.SummarySection.CanceledReceiptsCount = me.v2("canceled_receipt_count").ToInt();
            report.SummarySection.Title = Manager.Tr("Övrigt");
            // The summary takes print order 14 and the grand totals 15, after all receipt and
            // invoice parts.
            report.SummarySection.PrintOrder = 14;

            // Grand totals
            report.GrandTotalSection = new GrandTotalSection
            {
                PrintOrder = 15,
                Title = Manager.Tr("Grand Total"),
                GrandTotalSaleIncludingRefunds = me.v1("grand_sales").ToDec(),
                GrandTotalSaleExcludingRefunds = me.v1("grand_netto").ToDec(),
                GrandTotalRefunds = me.v1("grand_return").ToDec(),
            };
            // Invoice-related fields stay unset here when the document has no invoices.
            return report;
        }

        /// <summary>
        /// Commas are replaced with points before parsing with the invariant culture, so "12,50"
        /// and "12.50" both give 12.50. A string with both separators, such as "1,234.50", becomes
        /// "1.234.50" and fails to parse. Any exception, including the one raised when the string
        /// is null, is caught, logged and turned into zero, so one bad field does not stop report
        /// building.
        /// </summary>
        public static decimal ToDec(this string me)
        {
            try
            {
                return Convert.ToDecimal(me.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            catch
            {
                // The offending input is written into the warning so the field can be traced.
                log.WarnFormat("Unable to convert string [" + me + "] to decimal");
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Uses the same comma replacement and fallback as ToDec, but Convert.ToInt32 accepts only
        /// whole numbers. "3" gives 3, while "3,0" becomes "3.0" and falls back to 0 with a
        /// warning. A value outside the Int32 range throws OverflowException and also yields 0.
        /// </summary>
        public static int ToInt(this string me)
        {
            try
            {
                return Convert.ToInt32(me.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            catch
            {
                log.WarnFormat("Unable to convert string [" + me + "] to decimal");
                return 0;
            }
        }
    }
}
