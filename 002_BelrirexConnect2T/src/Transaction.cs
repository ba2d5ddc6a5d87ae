/*
 * Defines the base of every message class: the message types, whose names travel on the wire, the
 * read-only Type, and protected backing fields. Derived classes expose those fields as properties.
 * FromTransaction reads only the properties a derived class declares, so a base field reaches the
 * terminal only through such a property.
 */
using System.Collections.Generic;

namespace Belrirex.Connect2T
{
    /// <summary>
    /// Base of every Connect2T message. The request classes expose the fields below as properties;
    /// a message carries the properties its own class declares (see ECRMessage).
    /// </summary>
    public abstract class Transaction
    {
        /// <summary>
        /// The member name, not its number, goes on the wire through ToString and Enum.Parse, so
        /// renaming a member changes the protocol.
        /// </summary>
        public enum Types
        {
            Response,
            LogonRequest, LogonResponse,
            AuthorizeRequest, AuthorizeResponse,
            RefundRequest, RefundResponse,
            ReversalRequest, ReversalResponse,
            SettleRequest, SettleResponse,
            FinalizeRequest, FinalizeResponse,
            CancelRequest, RestartRequest,
            DialogRequest, DialogResponse,
            ReceiptRequest, ReceiptResponse,
            PrintRequest, PrintResponse,
            BonusRequest, CashAdvanceRequest, CompletionRequest, DecrementRequest, GetInformationRequest,
            GetSalesLocationsRequest, GetTransactionRequest, IncrementRequest, InitializeRequest,
            PreauthorizationRequest, ReadCardRequest, ReleasePreauthorizationRequest, ReleaseRequest,
            SaleRequest, SoftwareUpdateRequest, TransactionListRequest,
            // Network relay: the terminal asks the ECR to reach a host on its behalf (NetworkEndPoint).
            ConnectRequest, ConnectResponse, DisconnectRequest, DisconnectResponse,
            SendRequest, SendResponse, ReceiveRequest, ReceiveResponse
        }

        protected Types _Type;
        /// <summary>
        /// No setter; derived classes assign _Type in their constructors.
        /// </summary>
        public Types Type { get { return _Type; } }

        protected char? _AuthorizationOption;
        protected int? _BaseAmount;
        protected int? _Bonus;
        protected List<string> _CardDataRequest;
        protected int? _CardInsertionTimeout;
        protected string _CardholderLanguage;
        protected string _CashierId;
        protected string _CurrencyCode;
        protected List<StringMap> _CustomData;
        protected string _DialogResult;
        protected string _EchoData;
        protected char? _EnableDialog;
        protected bool? _EnableExternalNetworking;
        protected char? _EntryOption;
        protected string _ExternalReference;
        protected int? _ExtraAmount;
        protected string _InvoiceReference;
        protected string _MerchantId;
        protected List<StringMap> _MerchantInformation;
        protected string _MerchantLanguage;
        protected string _MobilePayReference;
        protected bool? _Onboard;
        protected string _OriginalExternalReference;
        protected string _OriginalInternalReference;
        protected bool? _PrintReceipt;
        protected string _ReceiptData;
        protected string _RegisterId;
        protected int? _Result;
        protected string _SalesLocationID;
        protected bool? _SendReceipt;
        /// <summary>
        /// Starts as an empty list rather than null. A property exposing it sends an empty
        /// StringList field instead of omitting the field, and that field decodes back as an empty
        /// list.
        /// </summary>
        protected List<string> _TerminalInfoRequest = new List<string>();
        protected string _Timestamp;
        protected string _Token;
        protected bool? _UseDcc;
        protected int? _VATAmount;
        protected char? _VerificationOption;
    }
}
