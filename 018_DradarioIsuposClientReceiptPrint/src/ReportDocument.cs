/*
 * Turns the day-report totals into printed receipt lines. Callers fill Fields, VatList, the card
 * accounts and the header properties, then Print builds the layout with GetRepDoc and draws it on
 * the named printer. Amounts are read from Fields by key through Value, and v1 and v2 format them,
 * turning a missing key into zero. GetRepDoc places all text in a four-column grid, which the
 * print handler converts to millimetres across a fixed width. Payment rows are found by key
 * pattern, so every field shaped payment_..._tot except payment_tot gets its own row without a
 * list of kinds.
 */
using Translation = Dradario.Bribera.Translation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;

namespace Dradario.Isupos.Client.ReceiptPrinting
{
    /// <summary>
    /// The X or Z day report as a printable document: the report's totals (Fields, keyed as the
    /// report generator writes them, e.g. "25_gross" or "payment_cash_tot"), the VAT rates and card
    /// accounts they are split on, and the article groups of a SalesReport. Laid out as RepDoc lines
    /// of four columns and printed on the receipt printer.
    /// </summary>
    public class ReportDocument
    {
        /// <summary>Country legal of the program ("SE", "NO", ...), set once at start.</summary>
        public static string Legal { get; set; }

        /// <summary>
        /// Every collection starts empty rather than null, so GetRepDoc and PaymentName can
        /// enumerate them before any data is set.
        /// </summary>
        public ReportDocument(string printerName, string documentName)
        {
            PrinterName = printerName;
            DocumentName = documentName;
            Fields = new Dictionary<string, decimal>();
            VatList = new SortedDictionary<string, string>();
            CardPaymentInfos = new List<CardPaymentReportInfo>();
            SalesReport = new SalesReport();
        }

        public string PrinterName { get; set; }
        public string DocumentName { get; set; }

        public bool IsXReport { get; set; }
        /// <summary>Without a licence the document holds no report (GetEndOfDayReport gives null).</summary>
        public bool IsLicenced { get; set; }
        public string CompanyName { get; set; }
        public string OrganizationNumber { get; set; }
        public string RegisterId { get; set; }
        public string CashierId { get; set; }
        public int? ReportNumber { get; set; }
        public DateTime? ReportTime { get; set; }
        public int? FromReceipt { get; set; }
        public int? ToReceipt { get; set; }
        public int? FromInvoice { get; set; }
        public int? ToInvoice { get; set; }
        public bool HasInvoices { get; set; }

        public Dictionary<string, decimal> Fields { get; set; }
        /// <summary>VAT rate key as written in the fields ("25") to its printed title.</summary>
        public SortedDictionary<string, string> VatList { get; set; }
        public List<CardPaymentReportInfo> CardPaymentInfos { get; set; }

        public string PaymentCheckAliasName { get; set; }
        public string PaymentOwn0AliasName { get; set; }
        public string PaymentOwn1AliasName { get; set; }
        public string PaymentOwn2AliasName { get; set; }
        public string PaymentOwn3AliasName { get; set; }

        public SalesReport SalesReport { get; set; }
        /// <summary>
        /// These read through SalesReport on each call, so they follow whichever SalesReport is
        /// assigned at that moment.
        /// </summary>
        public SalesGroupCollection GroupCollection { get { return SalesReport.GroupCollection; } }
        public Summary ReportSummary { get { return SalesReport.ReportSummary; } }
        public SalesGroupCollection InvoiceGroupCollection { get { return SalesReport.InvoiceGroupCollection; } }
        public Summary InvoiceReportSummary { get { return SalesReport.InvoiceReportSummary; } }
        public SalesGroupCollection InvoiceGroupCollection2 { get { return SalesReport.InvoiceGroupCollection2; } }
        public Summary InvoiceReportSummary2 { get { return SalesReport.InvoiceReportSummary2; } }

        private decimal Value(string format, object[] args)
        {
            // With no arguments the format is used as the key itself and never goes through
            // string.Format; e.g. ("{0}_gross", ["25"]) looks up "25_gross".
            string key = args == null || args.Length == 0 ? format : string.Format(format, args);
            decimal d;
            // A missing key counts as zero, so a report without some kind of total prints 0.00
            // instead of failing.
            return Fields.TryGetValue(key, out d) ? d : decimal.Zero;
        }

        /// <summary>An amount field as text with two decimals; a missing field reads 0.00.</summary>
        public string v1(string format, params object[] args)
        {
            // Invariant culture keeps the decimal point a dot whatever the till's culture; 1234.5
            // prints as 1234.50.
            return Value(format, args).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>A count field as text, without trailing zero decimals.</summary>
        public string v2(string format, params object[] args)
        {
            // Up to three decimals with trailing zeros dropped: 7 prints as 7 and 2.500 as 2.5.
            return Value(format, args).ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The printed layout: heading, company, report number and receipt range, then sales per
        /// VAT rate, payments per kind and the grand totals.
        /// </summary>
        public RepDoc GetRepDoc()
        {
            Font title = new Font("Arial", 12, FontStyle.Bold);
            Font normal = new Font("Arial", 8);
            Font bold = new Font("Arial", 8, FontStyle.Bold);
            StringFormat left = new StringFormat() { Alignment = StringAlignment.Near };
            StringFormat right = new StringFormat() { Alignment = StringAlignment.Far };
            RepDoc doc = new RepDoc();

            // Column 0 with a span of 4 covers the full width; true is passed on the last column
            // of each printed line, as in Row.
            doc.AddCol(new RepCol(Translation.Manager.Tr(IsXReport ? "X-Dagrapport" : "Z-Dagrapport"), title, 0, 4, left), true);
            if (!IsLicenced)
            {
                doc.AddCol(new RepCol(Translation.Manager.Tr("DEMO - ej giltig rapport"), bold, 0, 4, left), true);
            }
            doc.AddCol(new RepCol(CompanyName ?? "", normal, 0, 4, left), true);
            doc.AddCol(new RepCol(OrganizationNumber ?? "", normal, 0, 4, left), true);
            if (ReportNumber.HasValue)
            {
                Row(doc, Translation.Manager.Tr("Löpnummer"), ReportNumber.Value.ToString(), normal, left, right);
            }
            // Without a ReportTime, the time of printing is shown.
            Row(doc, Translation.Manager.Tr("Datum"), string.Format("{0:yyyy-MM-dd HH:mm}", ReportTime ?? DateTime.Now), normal, left, right);
            // A null receipt number formats as empty text, so with no numbers set the row reads "
            // - ".
            Row(doc, Translation.Manager.Tr("Kvitton"), string.Format("{0} - {1}", FromReceipt, ToReceipt), normal, left, right);
            if (HasInvoices)
            {
                Row(doc, Translation.Manager.Tr("Fakturor"), string.Format("{0} - {1}", FromInvoice, ToInvoice), normal, left, right);
            }
            doc.AddLine(new RepCol(Color.Black, 0.2f));

            doc.AddCol(new RepCol(Translation.Manager.Tr("Moms"), bold, 0, 1, left));
            doc.AddCol(new RepCol(Translation.Manager.Tr("Ex moms"), bold, 1, 1, right));
            doc.AddCol(new RepCol(Translation.Manager.Tr("Moms"), bold, 2, 1, right));
            doc.AddCol(new RepCol(Translation.Manager.Tr("Inkl moms"), bold, 3, 1, right), true);
            // VatList is sorted, so the rates print in the string order of their keys; a rate with
            // no _gross field is skipped, so unused rates get no row.
            foreach (var vat in VatList)
            {
                if (!Fields.ContainsKey(vat.Key + "_gross")) continue;
                doc.AddCol(new RepCol(vat.Value, normal, 0, 1, left));
                doc.AddCol(new RepCol(v1("{0}_gross", vat.Key), normal, 1, 1, right));
                doc.AddCol(new RepCol(v1("{0}_vat", vat.Key), normal, 2, 1, right));
                doc.AddCol(new RepCol(v1("{0}_net", vat.Key), normal, 3, 1, right), true);
            }
            doc.AddCol(new RepCol(Translation.Manager.Tr("Totalt"), bold, 0, 1, left));
            doc.AddCol(new RepCol(v1("tot_gross"), bold, 1, 1, right));
            doc.AddCol(new RepCol(v1("tot_vat"), bold, 2, 1, right));
            doc.AddCol(new RepCol(v1("tot_net"), bold, 3, 1, right), true);
            doc.AddLine(new RepCol(Color.Black, 0.2f));

            // Only the totals per kind are listed here; the overall payment_tot is printed after
            // them in bold. Sorting makes the order independent of the dictionary's.
            foreach (string key in Fields.Keys.Where(k => k.StartsWith("payment_") && k.EndsWith("_tot") && k != "payment_tot").OrderBy(k => k))
            {
                // This strips the 8-character "payment_" prefix and the 4-character "_tot" suffix:
                // "payment_card-3_tot" has length 18, giving Substring(8, 6) = "card-3". For
                // "payment_tot" (11 characters) the length would be -1, which is why the filter
                // excludes it.
                Row(doc, PaymentName(key.Substring(8, key.Length - 12)), v1(key), normal, left, right);
            }
            Row(doc, Translation.Manager.Tr("Betalningar totalt"), v1("payment_tot"), bold, left, right);
            doc.AddLine(new RepCol(Color.Black, 0.2f));

            // Counts go through v2 so they print without decimals, amounts through v1 with two.
            Row(doc, Translation.Manager.Tr("Växelkassa"), v1("float"), normal, left, right);
            Row(doc, Translation.Manager.Tr("Lådöppningar"), v2("drawer_open_count"), normal, left, right);
            Row(doc, Translation.Manager.Tr("Kvittokopior"), v2("receipt_copies_count"), normal, left, right);
            Row(doc, Translation.Manager.Tr("Försäljning (Grand total)"), v1("grand_sales"), normal, left, right);
            Row(doc, Translation.Manager.Tr("Retur (Grand total)"), v1("grand_return"), normal, left, right);
            Row(doc, Translation.Manager.Tr("Netto (Grand total)"), v1("grand_netto"), normal, left, right);
            return doc;
        }

        private string PaymentName(string kind)
        {
            // A card kind is "card-" plus its account, so a configured card account prints under
            // its own name; e.g. account 3 matches "card-3".
            var card = CardPaymentInfos.FirstOrDefault(c => "card-" + c.Account == kind);
            if (card != null) return card.Name;
            switch (kind)
            {
                case "cash": return Translation.Manager.Tr("Kontant");
                // Without an alias the raw kind is printed, just as for any kind not listed.
                case "check": return PaymentCheckAliasName ?? kind;
                case "own0": return PaymentOwn0AliasName ?? kind;
                case "own1": return PaymentOwn1AliasName ?? kind;
                case "own2": return PaymentOwn2AliasName ?? kind;
                case "own3": return PaymentOwn3AliasName ?? kind;
                default: return kind;
            }
        }

        private static void Row(RepDoc doc, string label, string value, Font font, StringFormat left, StringFormat right)
        {
            // Both over the whole width, the label from the left and the value from the right, so
            // a long value (a date and time) stays on its row.
            doc.AddCol(new RepCol(label, font, 0, 4, left));
            doc.AddCol(new RepCol(value, font, 0, 4, right), true);
        }

        public void Print()
        {
            RepDoc doc = GetRepDoc();
            PrintDocument pd = new PrintDocument();
            // The target is chosen by name; the document's name is what the print queue shows.
            pd.PrinterSettings.PrinterName = PrinterName;
            pd.DocumentName = DocumentName;
            // StandardPrintController prints without the progress dialog that PrintDocument shows
            // by default.
            pd.PrintController = new StandardPrintController();
            // The handler leaves HasMorePages false, so the whole document is drawn as one page,
            // however long.
            pd.PrintPage += (s, e) =>
            {
                // Laid out in millimetres as a receipt is: four equal columns over the receipt
                // printer's 72 mm print width; a column spans ColWith of them.
                e.Graphics.PageUnit = GraphicsUnit.Millimeter;
                e.Graphics.PageScale = 1f;
                float width = 72f;
                float colWidth = width / 4;
                float y = 0;
                // Lines stack downwards, and each line advances y by its tallest column.
                foreach (RepLine line in doc.Lines)
                {
                    float h = 0;
                    foreach (RepCol c in line.Columns)
                    {
                        if (c.IsLine)
                        {
                            // A rule is drawn 2 mm below the top of its line and takes at least 4
                            // mm of height.
                            e.Graphics.DrawLine(new Pen(c.LineColor, c.PenHeight), 0, y + 2, width, y + 2);
                            h = Math.Max(h, 4);
                            continue;
                        }
                        // x is ColNum columns of 18 mm each, and the width is ColWith columns, at
                        // least one; e.g. ColNum 2 with ColWith 1 is x 36 mm, width 18 mm. The
                        // height is one line of the font.
                        RectangleF r = new RectangleF(c.ColNum * colWidth, y, Math.Max(1, (int)c.ColWith) * colWidth, c.Font.GetHeight(e.Graphics));
                        e.Graphics.DrawString(c.Text ?? "", c.Font, Brushes.Black, r, c.Align);
                        h = Math.Max(h, r.Height);
                    }
                    y += h;
                }
            };
            // This runs the PrintPage handler above, which lays out the RepDoc built at the start
            // of Print.
            pd.Print();
        }
    }
}
