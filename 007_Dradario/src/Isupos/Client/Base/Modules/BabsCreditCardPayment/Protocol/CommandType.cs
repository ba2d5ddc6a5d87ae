/*
 * Twenty-one message kinds, numbered 0 to 20 by declaration order. The nine plain commands come
 * first, then the members ending in Event or Result. Inserting a member renumbers every member
 * after it.
 */
namespace Dradario.Isupos.Client.Base.Modules.BabsCreditCardPayment.Protocol
{
    public enum CommandType
    {
        Initialize,
        Terminate,
        StatusQuery,
        Pay,
        Refund,
        CardData,
        CardReferense,
        CustomerReceipt,
        MerchantReceipt,
        DisplayEvent,
        StatusChangeEvent,
        InfoEvent,
        ResultEvent,
        TerminatedEvent,
        ReferalEvent,
        PaymentCodeEvent,
        CommandFailedEvent,
        ExceptionEvent,
        CustomerReceiptResult,
        MerchantReceiptResult,
        BatchReceiptResult
    }
}
