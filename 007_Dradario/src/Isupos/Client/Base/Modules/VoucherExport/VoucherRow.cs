/*
 * One voucher line: an account with a debit or a credit amount, the other left null by GetVoucher,
 * plus optional text, cost center and project.
 */
namespace Dradario.Isupos.Client.Base.Modules.VoucherExport
{
    public class VoucherRow
    {
        public int AccountNumber { get; set; }
        public decimal? DebitAmount { get; set; }
        public decimal? CreditAmount { get; set; }
        public string TransactionText { get; set; }
        public string CostCenter { get; set; }
        public string Project { get; set; }
    }
}
