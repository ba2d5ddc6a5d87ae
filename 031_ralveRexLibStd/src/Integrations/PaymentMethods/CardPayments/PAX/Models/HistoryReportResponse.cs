using System;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models
{
    /// <summary>
    /// One entry of the transaction history report. Every field is optional. TransTypeEnum starts
    /// at 1, so 0 names no type and an unset type is null. On the wire the type is the plain text
    /// SALE, REFUND or REVERSAL.
    /// </summary>
    [DataContract]
    public class HistoryReportResponse :  IEquatable<HistoryReportResponse>, IValidatableObject
    {

        /// <summary>
        /// Gets or Sets TransType
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TransTypeEnum
        {
            
            /// <summary>
            /// Enum SALE for "SALE"
            /// </summary>
            [EnumMember(Value = "SALE")]
            SALE = 1,
            
            /// <summary>
            /// Enum REFUND for "REFUND"
            /// </summary>
            [EnumMember(Value = "REFUND")]
            REFUND = 2,
            
            /// <summary>
            /// Enum REVERSAL for "REVERSAL"
            /// </summary>
            [EnumMember(Value = "REVERSAL")]
            REVERSAL = 3        }
        /// <summary>
        /// Gets or Sets TransType
        /// </summary>
        [DataMember(Name="transType", EmitDefaultValue=false)]
        public TransTypeEnum? TransType { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="HistoryReportResponse" /> class.
        /// </summary>
        /// <param name="transType">TransType.</param>
        /// <param name="totalAmountTrans">TotalAmountTrans.</param>
        /// <param name="transApproved">TransApproved.</param>
        /// <param name="transDateTime">TransDateTime.</param>
        /// <param name="cardPan">CardPan.</param>
        /// <param name="retrievalReferenceNumber">RetrievalReferenceNumber.</param>
        /// <param name="receiptNumber">ralveRex ID .</param>
        public HistoryReportResponse(TransTypeEnum? transType = default(TransTypeEnum?), int? totalAmountTrans = default(int?), bool? transApproved = default(bool?), string transDateTime = default(string), string cardPan = default(string), string retrievalReferenceNumber = default(string), int? receiptNumber = default(int?))
        {
            // Every argument defaults to null, and null properties are omitted from the JSON.
            // TransDateTime is kept as the text given and is never parsed.
            this.TransType = transType;
            this.TotalAmountTrans = totalAmountTrans;
            this.TransApproved = transApproved;
            this.TransDateTime = transDateTime;
            this.CardPan = cardPan;
            this.RetrievalReferenceNumber = retrievalReferenceNumber;
            this.ReceiptNumber = receiptNumber;
        }
        
        /// <summary>
        /// Gets or Sets TotalAmountTrans
        /// </summary>
        [DataMember(Name="totalAmountTrans", EmitDefaultValue=false)]
        public int? TotalAmountTrans { get; set; }
        /// <summary>
        /// Gets or Sets TransApproved
        /// </summary>
        [DataMember(Name="transApproved", EmitDefaultValue=false)]
        public bool? TransApproved { get; set; }
        /// <summary>
        /// Gets or Sets TransDateTime
        /// </summary>
        [DataMember(Name="transDateTime", EmitDefaultValue=false)]
        public string TransDateTime { get; set; }
        /// <summary>
        /// Gets or Sets CardPan
        /// </summary>
        [DataMember(Name="cardPan", EmitDefaultValue=false)]
        public string CardPan { get; set; }
        /// <summary>
        /// Gets or Sets RetrievalReferenceNumber
        /// </summary>
        [DataMember(Name="retrievalReferenceNumber", EmitDefaultValue=false)]
        public string RetrievalReferenceNumber { get; set; }
        /// <summary>
        /// ralveRex ID 
        /// </summary>
        /// <value>ralveRex ID </value>
        [DataMember(Name="receiptNumber", EmitDefaultValue=false)]
        public int? ReceiptNumber { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Prints every field as stored, CardPan and RetrievalReferenceNumber included. Null
            // fields print as an empty value, and TransApproved prints as True or False.
            var sb = new StringBuilder();
            sb.Append("class HistoryReportResponse {\n");
            sb.Append("  TransType: ").Append(TransType).Append("\n");
            sb.Append("  TotalAmountTrans: ").Append(TotalAmountTrans).Append("\n");
            sb.Append("  TransApproved: ").Append(TransApproved).Append("\n");
            sb.Append("  TransDateTime: ").Append(TransDateTime).Append("\n");
            sb.Append("  CardPan: ").Append(CardPan).Append("\n");
            sb.Append("  RetrievalReferenceNumber: ").Append(RetrievalReferenceNumber).Append("\n");
            sb.Append("  ReceiptNumber: ").Append(ReceiptNumber).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Only [DataMember] properties are written, under their camelCase names, and null ones
            // are left out.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as HistoryReportResponse);
        }

        /// <summary>
        /// Returns true if HistoryReportResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of HistoryReportResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(HistoryReportResponse input)
        {
            if (input == null)
                return false;

            // Strings are compared ordinally and case-sensitively. Because TransDateTime is plain
            // text, two different spellings of the same moment make entries unequal.
            return 
                (
                    this.TransType == input.TransType ||
                    (this.TransType != null &&
                    this.TransType.Equals(input.TransType))
                ) && 
                (
                    this.TotalAmountTrans == input.TotalAmountTrans ||
                    (this.TotalAmountTrans != null &&
                    this.TotalAmountTrans.Equals(input.TotalAmountTrans))
                ) && 
                (
                    this.TransApproved == input.TransApproved ||
                    (this.TransApproved != null &&
                    this.TransApproved.Equals(input.TransApproved))
                ) && 
                (
                    this.TransDateTime == input.TransDateTime ||
                    (this.TransDateTime != null &&
                    this.TransDateTime.Equals(input.TransDateTime))
                ) && 
                (
                    this.CardPan == input.CardPan ||
                    (this.CardPan != null &&
                    this.CardPan.Equals(input.CardPan))
                ) && 
                (
                    this.RetrievalReferenceNumber == input.RetrievalReferenceNumber ||
                    (this.RetrievalReferenceNumber != null &&
                    this.RetrievalReferenceNumber.Equals(input.RetrievalReferenceNumber))
                ) && 
                (
                    this.ReceiptNumber == input.ReceiptNumber ||
                    (this.ReceiptNumber != null &&
                    this.ReceiptNumber.Equals(input.ReceiptNumber))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Same scheme as the other models: seed 41, then times 59 plus each non-null field's
            // hash. With only TotalAmountTrans = 500 set, the hash is 41 * 59 + 500 = 2919. With
            // all seven fields set, the products pass int range, so wrapping is needed even under
            // checked arithmetic.
            unchecked // Overflow is fine, just wrap
            {
                int hashCode = 41;
                if (this.TransType != null)
                    hashCode = hashCode * 59 + this.TransType.GetHashCode();
                if (this.TotalAmountTrans != null)
                    hashCode = hashCode * 59 + this.TotalAmountTrans.GetHashCode();
                if (this.TransApproved != null)
                    hashCode = hashCode * 59 + this.TransApproved.GetHashCode();
                if (this.TransDateTime != null)
                    hashCode = hashCode * 59 + this.TransDateTime.GetHashCode();
                if (this.CardPan != null)
                    hashCode = hashCode * 59 + this.CardPan.GetHashCode();
                if (this.RetrievalReferenceNumber != null)
                    hashCode = hashCode * 59 + this.RetrievalReferenceNumber.GetHashCode();
                if (this.ReceiptNumber != null)
                    hashCode = hashCode * 59 + this.ReceiptNumber.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Yields no results, so validation always passes.
            yield break;
        }
    }
}
