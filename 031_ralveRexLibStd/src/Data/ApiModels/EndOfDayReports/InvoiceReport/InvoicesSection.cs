/*
 * Groups the invoice side of the report. InvoicesSection holds a list of InvoiceReportPart, and
 * each part has a titled list of report rows with their total row, then a titled list of VAT rows
 * with their total row, plus a print order value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport
{
    public class InvoiceReportPart
    {
        [StringLength(64)]
        public string ReportRowsTitle { get; set; }
        public List<InvoiceReportRow> InvoiceReportRows { get; set; }
        public InvoiceReportTotalRow InvoiceReportTotalRow { get; set; }
        [StringLength(64)]
        public string VatRowsTitle { get; set; }
        public List<InvoiceVatRow> InvoiceVatRows { get; set; }
        public InvoiceVatTotalRow InvoiceVatTotalRow { get; set; }
        public int PrintOrder { get; set; }
    }
    public class InvoicesSection
    {
        public List<InvoiceReportPart> InvoiceReportParts { get; set; }
    }
}
