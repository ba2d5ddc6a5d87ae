/*
 * Mirrors InvoiceReportPart for receipts: a titled list of report rows with a total row, then a
 * titled list of VAT rows with a total row, and a print order value.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class ReceiptReportPart
    {
        [StringLength(64)]
        public string ReportRowsTitle { get; set; }
        public List<ReceiptReportRow> ReceiptReportRows { get; set; }
        public ReceiptReportTotalRow ReceiptReportTotalRow { get; set; }
        [StringLength(64)]
        public string VatRowsTitle { get; set; }
        public List<ReceiptVatRow> ReceiptVatRows { get; set; }
        public ReceiptVatTotalRow ReceiptVatTotalRow { get; set; }
        public int PrintOrder { get; set; }
    }
}
