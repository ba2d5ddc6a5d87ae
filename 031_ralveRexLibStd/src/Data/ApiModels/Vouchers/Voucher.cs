/*
 * Maps an accounting voucher and its rows to JSON with Newtonsoft. Every property has an explicit
 * JsonProperty name equal to its C# name, so renaming a property in code leaves its JSON key
 * unchanged. Unlike EodVoucher, this voucher carries an Id, number series fields and a
 * modification time, and it has no print fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ralveRex.Lib.Std.Data.ApiModels.Vouchers
{
    public class Voucher
    {
        [JsonProperty("Id")]
        public string Id { get; set; }
        [JsonProperty("VoucherDate")]
        public DateTime VoucherDate { get; set; }
        [JsonProperty("VoucherText")]
        public string VoucherText { get; set; }
        [JsonProperty("Rows")]
        public List<VoucherRow> Rows { get; set; }
        [JsonProperty("NumberAndNumberSeries")]
        public string NumberAndNumberSeries { get; set; }
        [JsonProperty("NumberSeries")]
        public string NumberSeries { get; set; }
        [JsonProperty("ModifiedUtc")]
        public DateTime ModifiedUtc { get; set; }
    }

    public class VoucherRow
    {


        [JsonProperty("AccountNumber")]
        public int AccountNumber { get; set; }

        [JsonProperty("AccountDescription")]
        public string AccountDescription { get; set; }

        /// <summary>
        /// Debit and credit are nullable, so a row can set one side and leave the other absent
        /// instead of 0.
        /// </summary>
        [JsonProperty("DebitAmount")]
        public decimal? DebitAmount { get; set; }

        [JsonProperty("CreditAmount")]
        public decimal? CreditAmount { get; set; }

        [JsonProperty("TransactionText")]
        public string TransactionText { get; set; }

        /// <summary>
        /// Three separate cost center ids take the place of the single CostCenter string that
        /// EodVoucherRow uses.
        /// </summary>
        [JsonProperty("CostCenterItemId1")]
        public string CostCenterItemId1 { get; set; }
        [JsonProperty("CostCenterItemId2")]
        public string CostCenterItemId2 { get; set; }
        [JsonProperty("CostCenterItemId3")]
        public string CostCenterItemId3 { get; set; }

        /// <summary>
        /// VAT is given both as an id and as a combined code-and-percent string; the code does not
        /// keep the two in step.
        /// </summary>
        [JsonProperty("VatCodeId")]
        public string VatCodeId { get; set; }

        [JsonProperty("VatCodeAndPercent")]
        public string VatCodeAndPercent { get; set; }

        [JsonProperty("ProjectId")]
        public string ProjectId { get; set; }
    }
}
