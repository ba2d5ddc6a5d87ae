/*
 * Models an end-of-day register report as one object graph for JSON. EndOfDayReport carries the
 * register's ClientDetails, the company, the date, a sequence number and the receipt and invoice
 * number ranges. It then holds the receipts, invoices, grand total and summary sections and an
 * accounting voucher. EndOfDayReportResult wraps one report with a Voucher and an Id on top of the
 * Result status fields, and EndOfDayReportsResult holds a page of those. The length and Required
 * limits take effect only when a DataAnnotations validator is run over the object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.EodVouchers;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.InvoiceReport;
using ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports.ReceiptReport;
using ralveRex.Lib.Std.Data.ApiModels.Vouchers;
using ralveRex.Lib.Std.Data.Common.Country;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports
{
    public class ClientDetails
    {
        [Required]
        [StringLength(128)]
        public string ClientId { get; set; }

        [Required]
        public string ClientSerialNumber { get; set; }

        /// <summary>
        /// Register numbers are capped at 16 characters, tighter than the 128 allowed for the two
        /// ids.
        /// </summary>
        [StringLength(16)]
        [Required]
        public string RegisterNumber { get; set; }

        [StringLength(128)]
        public string RegisterId { get; set; }
    }

    public class EndOfDayReport
    {
        /// <summary>
        /// Serialized under the JSON key "Id", so readers of the JSON see Id rather than Guid.
        /// </summary>
        [JsonProperty("Id")]
        public string Guid { get; set; }
        /// <summary>
        /// Written and read as the enum's name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public LegalCountry LegalCountry { get; set; }

        /// <summary>
        /// Validation fails when this is null; the limits inside ClientDetails are checked only by
        /// a validator that descends into nested objects.
        /// </summary>
        [Required]
        public ClientDetails CashRegister { get; set; }
        public string CompanyName { get; set; }
        public string CorporateIdentityNumber { get; set; }
        public DateTime ReportDate { get; set; }
        public string CreatedBy { get; set; }
        public int ReportSequenceNumber { get; set; }
        [StringLength(64)]
        public string FromReceiptNumber { get; set; }
        [StringLength(64)]
        public string ToReceiptNumber { get; set; }
        [StringLength(64)]
        public string FromInvoiceNumber { get; set; }
        [StringLength(64)]
        public string ToInvoiceNumber { get; set; }
        public ReceiptsSection ReceiptsSection { get; set; }
        public InvoicesSection InvoicesSection { get; set; }
        public GrandTotalSection GrandTotalSection { get; set; }
        public SummarySection SummarySection { get; set; }
        public EodVoucher EodVoucher { get; set; }
    }

    public class EndOfDayReportResult : Result
    {
        public EndOfDayReport EndOfDayReport { get; set; }
        public Voucher Voucher { get; set; }
        public string Id { get; set; }
    }

    public class EndOfDayReportsResult : PagedResult<EndOfDayReportResult>
    {
        /// <summary>
        /// PagedResult leaves list and ExtraInformation null, so this sets both to empty lists that
        /// can be added to at once; Page, Total and PageSize stay 0.
        /// </summary>
        public EndOfDayReportsResult()
        {
            list = new List<EndOfDayReportResult>();
            ExtraInformation = new List<string>();
        }
    }

    
    
    public class SummarySection
    {
        [StringLength(64)]
        public string Title { get; set; }
        public int TotalInvoices { get; set; }
        public decimal CashFloatTotal { get; set; }
        public decimal CashFloatChange { get; set; }
        public int CashFloatChangeCount { get; set; }
        public decimal TotalRounding { get; set; }
        public int CashDrawerOpenCount { get; set; }
        public int CanceledReceiptsCount { get; set; }
        public int PrintOrder { get; set; }
        [Required]
        public int TotalReceipts { get; set; }
        /// <summary>
        /// Nullable, so a report can leave out the printed, emailed and SMS breakdown, which is
        /// different from a count of 0.
        /// </summary>
        public int? TotalPrintedReceipts { get; set; }
        public int? TotalEmailedReceipts { get; set; }
        public int? TotalSmsedReceipts { get; set; }
        [Required]
        public int PrintedReceiptCopiesCount { get; set; }
        public decimal PrintedReceiptCopiesTotalValue { get; set; }
        public decimal TotalSaleIncludingRefunds { get; set; }

    }
}
