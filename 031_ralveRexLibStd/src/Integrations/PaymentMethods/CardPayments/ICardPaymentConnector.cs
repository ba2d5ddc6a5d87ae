/*
 * Card terminal contract; Cancel is passed by ref so an implementation can hand a cancel action
 * back to its caller.
 */
using System;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments
{
    public interface ICardPaymentConnector
    {
        void Sale(decimal amount, decimal cashback, decimal tip, ref Action Cancel);
        void Refund(decimal amount, decimal tip, ref Action Cancel);
        void MalfunctionReversal();
    }
}
