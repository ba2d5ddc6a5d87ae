/*
 * States a receipt entry can take; New is zero, so an unset status reads as New.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Receipt.Order;


namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    public enum ReceiptEntryStatus {
        New,
        Working,
        TransactionComplete,
        Hold,
        TransactionFailure
    }
}
