/*
 * Holds the outcome of a Soldatix Bnpl transaction: a success flag, an error text and, as the
 * payment result, the booked payment entry together with its States value.
 */
using Dradario.Isupos.Client.Base.Data.Receipt;
using static ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models.BookedPayment;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.SoldatixBnpl
{
    public class BnplTransactionResult
    {
        public bool Success { get; set; }
        public BnplPaymentResult PaymentResult { get; set; }
        public string Error { get; set; }
    }

    public class BnplPaymentResult
    {
        public SoldatixBnplPaymentEntry Payment { get; set; }
        public States State { get; set; }
    }
}
