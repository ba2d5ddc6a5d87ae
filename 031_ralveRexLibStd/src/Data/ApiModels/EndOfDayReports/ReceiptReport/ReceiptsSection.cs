/*
 * Receipt side of the report: several receipt report parts plus a single payments part.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport
{
    public class ReceiptsSection
    {
        public List<ReceiptReportPart> ReceiptReportParts { get; set; }
        public PaymentsReportPart PaymentsReportPart { get; set; }
    }
}
