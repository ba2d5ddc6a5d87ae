/*
 * Rounding amount on a receipt with an optional bookkeeping account.
 */
using FenviFen;

namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class Rounding
    {
        public decimal Amount { get; set; }
        public int? BookkeepingAccount { get; set; }
    }
}
