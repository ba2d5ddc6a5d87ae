/*
 * Wraps one booked payment returned by the status lookup. The private fields carry JsonProperty
 * names so Newtonsoft.Json can fill them with the raw service text. The public properties are
 * JsonIgnore and convert that text on every read. PaymentType, OrderReferenceType and State become
 * enums through Enum.TryParse and throw ArgumentException when the text is not a member name, so
 * bad data surfaces when a property is read, not when the JSON is parsed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.SoldatixBnpl.Models
{
    public class PaymentDetailsResponse : BaseResponse
    {
        public PaymentDetailsResponse(bool success, int errorCode, List<string> extraInformation, BookedPayment bookedPayment)
            : base(success, errorCode, extraInformation)
        {
            // Null when the connector turned an exception into this response.
            BookedPayment = bookedPayment;
        }

        public BookedPayment BookedPayment { get; }
    }

    public class BookedPayment
    {
        #region Members

        /// <summary>
        /// Matched by member name in ConvertToStates, so renaming a member changes which service
        /// text is accepted.
        /// </summary>
        public enum States
        {
            Pending,
            Cancelled,
            Done,
            Started
        }

        public enum OrderReferenceTypes
        {
            NBPLInvoice,
            Vipps
        }

        public enum PaymentTypes
        {
            NamedPayment,
            CashPayment,
            BankCardPayment,
            AppsCardPayment,
            AppsDebitCardPayment,
            Invoice,
            ExternalPayment,
            Change,
            Swish,
            ResursBank,
            SoldatixBNPL
        }

        /// <summary>
        /// JSON members that are absent leave these fields at their defaults: null strings, 0 for
        /// Amount and DateTime.MinValue for the times.
        /// </summary>
        [JsonProperty("Id")] private readonly string _id;
        [JsonProperty("PaymentType")] private readonly string _paymentType;
        [JsonProperty("OrderReference")] private readonly string _orderReference;
        [JsonProperty("OrderReferenceType")] private readonly string _orderReferenceType;
        [JsonProperty("State")] private readonly string _state;
        [JsonProperty("Amount")] private readonly decimal _amount;
        [JsonProperty("CurrencyCode")] private readonly string _currencyCode;
        [JsonProperty("AggregatedOrderId")] private readonly string _aggregatedOrderId;
        [JsonProperty("CreatedTime")] private readonly DateTime _createdTime;
        [JsonProperty("ModifiedTime")] private readonly DateTime _modifiedTime;

        #endregion

        #region Public Interface

        [JsonIgnore] public string Id => _id;
        /// <summary>
        /// The conversion runs on every access, so reading this property repeats the parse and can
        /// throw each time.
        /// </summary>
        [JsonIgnore] public PaymentTypes PaymentType => ConvertToPaymentTypes(_paymentType);
        [JsonIgnore] public string OrderReference => _orderReference;
        [JsonIgnore] public OrderReferenceTypes OrderReferenceType => ConvertToOrderReferenceTypes(_orderReferenceType);
        [JsonIgnore] public States State => ConvertToStates(_state);
        [JsonIgnore] public decimal Amount => _amount;
        [JsonIgnore] public string CurrencyCode => _currencyCode;
        [JsonIgnore] public string AggregatedOrderId => _aggregatedOrderId;
        [JsonIgnore] public DateTime CreatedTime => _createdTime;
        [JsonIgnore] public DateTime ModifiedTime => _modifiedTime;

        #endregion

        #region Private Methods

        /// <summary>
        /// Enum.TryParse is case-sensitive here, so "Invoice" parses and "invoice" throws. Null or
        /// empty text also throws. A digit string such as "3" parses to the member with that value,
        /// AppsCardPayment.
        /// </summary>
        private PaymentTypes ConvertToPaymentTypes(string paymentType)
        {
            if (!Enum.TryParse(paymentType, out PaymentTypes result))
                throw new ArgumentException($"A {paymentType} is unknown/unsupported type of {nameof(PaymentTypes)}", nameof(paymentType));
            return result;
        }

        private OrderReferenceTypes ConvertToOrderReferenceTypes(string orderReferenceType)
        {
            if (!Enum.TryParse(orderReferenceType, out OrderReferenceTypes result))
                throw new ArgumentException($"A {orderReferenceType} is unknown/unsupported type of {nameof(OrderReferenceTypes)}", nameof(orderReferenceType));
            return result;
        }

        /// <summary>
        /// Same rule as the other converters: "Done" gives States.Done, while "done" or null throws
        /// ArgumentException naming the state parameter.
        /// </summary>
        private States ConvertToStates(string state)
        {
            if (!Enum.TryParse(state, out States result))
                throw new ArgumentException($"A {state} is unknown/unsupported type of {nameof(States)}", nameof(state));
            return result;

        }
        #endregion
    }
}
