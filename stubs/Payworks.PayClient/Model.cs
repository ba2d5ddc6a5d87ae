// Stand-in for the data types of the Payworks PayClient .NET SDK (Payworks.PayClient.*): only the
// members Dradario.Isupos.PayworksLib uses. The same types travel as JSON between PayClient and
// the PayServer.
using System.Collections.Generic;

namespace Payworks.PayClient
{
    public enum Environment
    {
        Sandbox,
        Production
    }
}

namespace Payworks.PayClient.Errors
{
    public class Error
    {
        public string Type { get; set; }
        public string Message { get; set; }
        public string DeveloperMessage { get; set; }
    }
}

namespace Payworks.PayClient.Receipts
{
    public enum ReceiptLineItemKey
    {
        TradingName,
        AddressLine1,
        AddressCity,
        AddressPostalCode,
        AddressProvince,
        AddressCountry,
        TaxNumber,
        TransactionDateStamp,
        TransactionType,
        MerchantId,
        MerchantTerminalId,
        Currency,
        Amount,
        PanBrand,
        MaskedCardNumber,
        ApplicationIdentifier,
        EntryMode,
        CardHolderVerificationMethod,
        CardHolder,
        CardApplicationAuthCode,
        TransactionReferenceNumber,
        ClearingDetail,
        Identifier,
        StatusText
    }

    public class ReceiptLineItem
    {
        public ReceiptLineItemKey Key { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
    }

    public class Receipt
    {
        public List<ReceiptLineItem> MerchantDetails { get; set; } = new List<ReceiptLineItem>();
        public Dictionary<ReceiptLineItemKey, ReceiptLineItem> Data { get; set; } = new Dictionary<ReceiptLineItemKey, ReceiptLineItem>();
        public List<ReceiptLineItem> ClearingDetails { get; set; } = new List<ReceiptLineItem>();
        public ReceiptLineItem Identifier { get; set; }
        public ReceiptLineItem StatusText { get; set; }
        public bool SignatureLineRequired { get; set; }
    }
}

namespace Payworks.PayClient.Transactions
{
    using Payworks.PayClient.Receipts;

    public enum TransactionType
    {
        Charge,
        Refund
    }

    /// <summary>
    /// Where a transaction stands. Approved, Declined, Aborted and Failed are final.
    /// </summary>
    public enum TransactionState
    {
        Created,
        AwaitingCard,
        AwaitingPin,
        Processing,
        Approved,
        Declined,
        Aborted,
        Failed
    }

    public class TransactionDetails
    {
        public decimal IncludedTipAmount { get; set; }
    }

    /// <summary>What the till asks for: amount, type and whose account.</summary>
    public class TransactionParameters
    {
        public TransactionType Type { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Subject { get; set; }
        public string MerchantId { get; set; }
        public string MerchantKey { get; set; }
        public string CardReaderId { get; set; }
        public bool Tipping { get; set; }
    }

    public class Transaction
    {
        public string Identifier { get; set; }
        public TransactionType Type { get; set; }
        public TransactionState State { get; set; }
        public string[] StatusInformation { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public string Subject { get; set; }
        public TransactionDetails Details { get; set; } = new TransactionDetails();
        public Receipt CustomerReceipt { get; set; }
        public Receipt MerchantReceipt { get; set; }
        public Errors.Error Error { get; set; }

        public bool IsFinal
        {
            get { return State >= TransactionState.Approved; }
        }
    }
}
