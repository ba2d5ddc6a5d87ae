/*
 * VAT summary line for one rate, with the VAT total, the amount and an optional bookkeeping
 * account.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Vat
    {
        public decimal VatRate { get; set; }
        public decimal TotalVat { get; set; }
        public decimal TotalAmount { get; set; }
        public int? BookkeepingAccount { get; set; }
    }
}
