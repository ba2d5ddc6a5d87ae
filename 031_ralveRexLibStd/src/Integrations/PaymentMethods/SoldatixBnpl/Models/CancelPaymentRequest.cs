/*
 * Carries the id of the booked payment to cancel; the constructor stores it without any
 * validation.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class CancelPaymentRequest
    {
        public CancelPaymentRequest(string bookedPaymentId)
        {
            BookedPaymentId = bookedPaymentId;
        }

        public string BookedPaymentId { get; }
    }
}
