/*
 * Payment or refund; marked Serializable, with Payment as zero.
 */
using System;


namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    [Serializable]
    public enum TransactionType
    {
        Payment,
        Refund,
    }
}
