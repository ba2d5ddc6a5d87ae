/*
 * Asks to add an amount at a VAT rate to a card, with an optional new validity date.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CashCardIncreaseRequest
    {
        public string CardNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal VatRate { get; set; }
        public DateTime? DateValid { get; set; }
    }
}
