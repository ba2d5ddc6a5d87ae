using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models
{
    /// <summary>
    /// Holds one transaction result from a terminal. Optional fields are nullable so a value
    /// missing from the JSON stays null rather than becoming zero or false, and EmitDefaultValue =
    /// false leaves those nulls out of DataContract output.
    /// </summary>
    [DataContract]
    public class TransactionResponse
    {
        /// <summary>
        /// Gets or Sets TransType
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TransTypeEnum
        {

            /// <summary>
            /// Enum SALE for value: SALE
            /// </summary>
            [EnumMember(Value = "SALE")]
            SALE = 1,

            /// <summary>
            /// Enum REFUND for value: REFUND
            /// </summary>
            [EnumMember(Value = "REFUND")]
            REFUND = 2,

            /// <summary>
            /// Enum REVERSAL for value: REVERSAL
            /// </summary>
            [EnumMember(Value = "REVERSAL")]
            REVERSAL = 3,

            /// <summary>
            /// Enum CASHBACK for value: CASHBACK
            /// </summary>
            [EnumMember(Value = "CASHBACK")]
            CASHBACK = 4,
        }

        /// <summary>
        /// Gets or Sets TransType
        /// </summary>
        [DataMember(Name = "transType", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "transType")]
        public TransTypeEnum? TransType { get; set; }

        /// <summary>
        /// Gets or Sets TransApproved
        /// </summary>
        [DataMember(Name = "transApproved", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "transApproved")]
        public bool? TransApproved { get; set; }

        /// <summary>
        /// Gets or Sets TransCancelled
        /// </summary>
        [DataMember(Name = "transCancelled", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "transCancelled")]
        public bool? TransCancelled { get; set; }

        /// <summary>
        /// Gets or Sets Uti
        /// </summary>
        [DataMember(Name = "uti", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "uti")]
        public string Uti { get; set; }

        /// <summary>
        /// Gets or Sets AmountTrans
        /// </summary>
        [DataMember(Name = "amountTrans", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "amountTrans")]
        public int? AmountTrans { get; set; }

        /// <summary>
        /// Gets or Sets AmountGratuity
        /// </summary>
        [DataMember(Name = "amountGratuity", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "amountGratuity")]
        public int? AmountGratuity { get; set; }

        /// <summary>
        /// Gets or Sets AmountCashback
        /// </summary>
        [DataMember(Name = "amountCashback", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "amountCashback")]
        public int? AmountCashback { get; set; }

        /// <summary>
        /// Gets or Sets CvmSigRequired
        /// </summary>
        [DataMember(Name = "cvmSigRequired", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cvmSigRequired")]
        public bool? CvmSigRequired { get; set; }

        /// <summary>
        /// Gets or Sets CvmPinVerified
        /// </summary>
        [DataMember(Name = "cvmPinVerified", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cvmPinVerified")]
        public bool? CvmPinVerified { get; set; }

        /// <summary>
        /// Gets or Sets TransCurrencyCode
        /// </summary>
        [DataMember(Name = "transCurrencyCode", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "transCurrencyCode")]
        public string TransCurrencyCode { get; set; }

        /// <summary>
        /// Gets or Sets TerminalId
        /// </summary>
        [DataMember(Name = "terminalId", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "terminalId")]
        public string TerminalId { get; set; }

        /// <summary>
        /// Gets or Sets MerchantId
        /// </summary>
        [DataMember(Name = "merchantId", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "merchantId")]
        public string MerchantId { get; set; }

        /// <summary>
        /// Gets or Sets SoftwareVersion
        /// </summary>
        [DataMember(Name = "softwareVersion", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "softwareVersion")]
        public string SoftwareVersion { get; set; }

        /// <summary>
        /// Gets or Sets ReceiptNumber
        /// </summary>
        [DataMember(Name = "receiptNumber", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "receiptNumber")]
        public int? ReceiptNumber { get; set; }

        /// <summary>
        /// Gets or Sets RetrievalReferenceNumber
        /// </summary>
        [DataMember(Name = "retrievalReferenceNumber", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "retrievalReferenceNumber")]
        public string RetrievalReferenceNumber { get; set; }

        /// <summary>
        /// Gets or Sets PaymentId
        /// </summary>
        [DataMember(Name = "paymentId", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "paymentId")]
        public string PaymentId { get; set; }

        /// <summary>
        /// Gets or Sets ShortPaymentId
        /// </summary>
        [DataMember(Name = "shortPaymentId", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "shortPaymentId")]
        public string ShortPaymentId { get; set; }

        /// <summary>
        /// Gets or Sets ResponseCode
        /// </summary>
        [DataMember(Name = "responseCode", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "responseCode")]
        public string ResponseCode { get; set; }

        /// <summary>
        /// Gets or Sets Stan
        /// </summary>
        [DataMember(Name = "stan", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "stan")]
        public string Stan { get; set; }

        /// <summary>
        /// Gets or Sets AuthorisationCode
        /// </summary>
        [DataMember(Name = "authorisationCode", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "authorisationCode")]
        public string AuthorisationCode { get; set; }

        /// <summary>
        /// Gets or Sets MerchantTokenId
        /// </summary>
        [DataMember(Name = "merchantTokenId", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "merchantTokenId")]
        public string MerchantTokenId { get; set; }

        /// <summary>
        /// Gets or Sets CardPan
        /// </summary>
        [DataMember(Name = "cardPan", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cardPan")]
        public string CardPan { get; set; }

        /// <summary>
        /// Gets or Sets CardExpiryDate
        /// </summary>
        [DataMember(Name = "cardExpiryDate", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cardExpiryDate")]
        public string CardExpiryDate { get; set; }

        /// <summary>
        /// Gets or Sets CardStartDate
        /// </summary>
        [DataMember(Name = "cardStartDate", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cardStartDate")]
        public string CardStartDate { get; set; }

        /// <summary>
        /// Gets or Sets CardScheme
        /// </summary>
        [DataMember(Name = "cardScheme", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cardScheme")]
        public string CardScheme { get; set; }

        /// <summary>
        /// Gets or Sets CardPanSequenceNumber
        /// </summary>
        [DataMember(Name = "cardPanSequenceNumber", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cardPanSequenceNumber")]
        public string CardPanSequenceNumber { get; set; }

        /// <summary>
        /// Gets or Sets CardType
        /// </summary>
        [DataMember(Name = "cardType", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "cardType")]
        public string CardType { get; set; }

        /// <summary>
        /// Gets or Sets EmvAid
        /// </summary>
        [DataMember(Name = "emvAid", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "emvAid")]
        public string EmvAid { get; set; }

        /// <summary>
        /// Gets or Sets EmvTsi
        /// </summary>
        [DataMember(Name = "emvTsi", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "emvTsi")]
        public string EmvTsi { get; set; }

        /// <summary>
        /// Gets or Sets EmvTvr
        /// </summary>
        [DataMember(Name = "emvTvr", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "emvTvr")]
        public string EmvTvr { get; set; }

        /// <summary>
        /// Gets or Sets EmvCardholderName
        /// </summary>
        [DataMember(Name = "emvCardholderName", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "emvCardholderName")]
        public string EmvCardholderName { get; set; }

        /// <summary>
        /// Gets or Sets EmvCryptogram
        /// </summary>
        [DataMember(Name = "emvCryptogram", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "emvCryptogram")]
        public string EmvCryptogram { get; set; }

        /// <summary>
        /// Gets or Sets EmvCryptogramType
        /// </summary>
        [DataMember(Name = "emvCryptogramType", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "emvCryptogramType")]
        public string EmvCryptogramType { get; set; }

        /// <summary>
        /// The JSON key "Statuses" holds a JSON string, not an array, so it is read here as text
        /// and unpacked into Statuses after deserialization. Renaming this key would leave Statuses
        /// null.
        /// </summary>
        [DataMember(Name = "Statuses", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "Statuses")]
        public string RawStatuses { get; set; }

        /// <summary>
        /// Filled only by OnDeserializedMethod; stays null when RawStatuses is null, empty or
        /// whitespace. Setting it directly does not update RawStatuses, and it is never written to
        /// JSON.
        /// </summary>
        [JsonIgnore]
        public List<Status> Statuses { get; set; } 

        /// <summary>
        /// Runs after Newtonsoft.Json has set every property, so RawStatuses is available here. It
        /// only runs on deserialization, never for objects built in code.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            // Skips blank input so an empty status string gives a null list rather than a parse
            // failure. Malformed non-blank text still throws from JsonConvert and fails the whole
            // deserialization.
            if (!string.IsNullOrWhiteSpace(RawStatuses))
            {
                // A literal JSON null inside the string deserializes to a null list.
                Statuses = JsonConvert.DeserializeObject<List<Status>>(RawStatuses);
            }
        }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            // Output for logs and debugging only. Null nullable values append nothing, so a
            // missing field shows as "Key: " with an empty value.
            sb.Append("class TransactionResponse {\n");
            sb.Append("  TransType: ").Append(TransType).Append("\n");
            sb.Append("  TransApproved: ").Append(TransApproved).Append("\n");
            sb.Append("  TransCancelled: ").Append(TransCancelled).Append("\n");
            sb.Append("  Uti: ").Append(Uti).Append("\n");
            sb.Append("  AmountTrans: ").Append(AmountTrans).Append("\n");
            sb.Append("  AmountGratuity: ").Append(AmountGratuity).Append("\n");
            sb.Append("  AmountCashback: ").Append(AmountCashback).Append("\n");
            sb.Append("  CvmSigRequired: ").Append(CvmSigRequired).Append("\n");
            sb.Append("  CvmPinVerified: ").Append(CvmPinVerified).Append("\n");
            sb.Append("  TransCurrencyCode: ").Append(TransCurrencyCode).Append("\n");
            sb.Append("  TerminalId: ").Append(TerminalId).Append("\n");
            sb.Append("  MerchantId: ").Append(MerchantId).Append("\n");
            sb.Append("  SoftwareVersion: ").Append(SoftwareVersion).Append("\n");
            sb.Append("  ReceiptNumber: ").Append(ReceiptNumber).Append("\n");
            sb.Append("  RetrievalReferenceNumber: ").Append(RetrievalReferenceNumber).Append("\n");
            sb.Append("  PaymentId: ").Append(PaymentId).Append("\n");
            sb.Append("  ShortPaymentId: ").Append(ShortPaymentId).Append("\n");
            sb.Append("  ResponseCode: ").Append(ResponseCode).Append("\n");
            sb.Append("  Stan: ").Append(Stan).Append("\n");
            sb.Append("  AuthorisationCode: ").Append(AuthorisationCode).Append("\n");
            sb.Append("  MerchantTokenId: ").Append(MerchantTokenId).Append("\n");
            // This output includes card number, expiry and cardholder name as they were received,
            // so take care where it is written.
            sb.Append("  CardPan: ").Append(CardPan).Append("\n");
            sb.Append("  CardExpiryDate: ").Append(CardExpiryDate).Append("\n");
            sb.Append("  CardStartDate: ").Append(CardStartDate).Append("\n");
            sb.Append("  CardScheme: ").Append(CardScheme).Append("\n");
            sb.Append("  CardPanSequenceNumber: ").Append(CardPanSequenceNumber).Append("\n");
            sb.Append("  CardType: ").Append(CardType).Append("\n");
            sb.Append("  EmvAid: ").Append(EmvAid).Append("\n");
            sb.Append("  EmvTsi: ").Append(EmvTsi).Append("\n");
            sb.Append("  EmvTvr: ").Append(EmvTvr).Append("\n");
            sb.Append("  EmvCardholderName: ").Append(EmvCardholderName).Append("\n");
            sb.Append("  EmvCryptogram: ").Append(EmvCryptogram).Append("\n");
            sb.Append("  EmvCryptogramType: ").Append(EmvCryptogramType).Append("\n");
            // StringBuilder.Append(object) calls List.ToString(), which prints the type name, not
            // the items.
            sb.Append("  Statuses: ").Append(Statuses).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson()
        {
            // Statuses is JsonIgnore, so only RawStatuses appears in this JSON, under the key
            // "Statuses". Null properties are written as null here, because DataContract's
            // EmitDefaultValue does not change Newtonsoft's default null handling.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
