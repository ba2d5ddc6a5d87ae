/*
 * Describes the accounting voucher attached to an end-of-day report: a header with date, texts,
 * project and cost center, and a list of rows that each post an amount to an account number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace ralveRex.Lib.Std.Data.ApiModels.EndOfDayReports
{
    namespace EodVouchers
    {
        public class EodVoucher
        {
            public string PrintTitle { get; set; }
            public int PrintOrder { get; set; }
            public DateTime VoucherDate { get; set; }
            [StringLength(1000)]
            public string VoucherText { get; set; }
            [StringLength(100)]
            public string VoucherTextShort { get; set; }
            [StringLength(128)]
            public string Project { get; set; }
            [StringLength(128)]
            public string CostCenter { get; set; }
            public List<EodVoucherRow> Rows { get; set; }
        }
        public class EodVoucherRow
        {
            public string AccountDescription { get; set; }
            public int AccountNumber { get; set; }
            /// <summary>
            /// Both amounts are nullable, so a row can carry only a debit or only a credit, and
            /// null stays distinct from 0 in the JSON.
            /// </summary>
            public decimal? DebitAmount { get; set; }
            public decimal? CreditAmount { get; set; }
            public string TransactionText { get; set; }
            /// <summary>
            /// Row-level cost center and project allow 256 characters, while the header's allow
            /// only 128.
            /// </summary>
            [StringLength(256)]
            public string CostCenter { get; set; }
            [StringLength(256)]
            public string Project { get; set; }
        }
    }
}
