/*
 * Carries the outcome of a call: a success flag, a message text and the amount of credit left.
 */
namespace Dradario.Isupos.Client.Base
{
    public class SendDebitPurchaseToCentralResult
    {
        public bool IsOk { get; set; }
        public string Message { get; set; }
        public decimal CreditLeft { get; set; }
    }
}
