/*
 * Builds the PAX start-transaction body so that Newtonsoft and DataContractSerializer write the
 * same camelCase names. Every field is nullable, and DataContractSerializer omits the nulls. With
 * default Newtonsoft settings only Uti and Language are dropped when null, while TransType and the
 * three amounts are written as null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models
{
    /// <summary>
    /// Body of a start-transaction request to the terminal. Amounts are in minor units (öre); a
    /// reversal carries no amounts and names the transaction to undo by Uti.
    /// </summary>
    [DataContract]
    public class TransactionRequest
    {
        /// <summary>
        /// The converter on the enum makes Newtonsoft write the name, such as "SALE", instead of
        /// the number 1, and EnumMember gives DataContractSerializer the same text. The member
        /// numbers never reach the JSON.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum TransTypeEnum
        {
            [EnumMember(Value = "SALE")]
            SALE = 1,

            [EnumMember(Value = "REFUND")]
            REFUND = 2,

            [EnumMember(Value = "REVERSAL")]
            REVERSAL = 3
        }

        [DataMember(Name = "transType", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "transType")]
        public TransTypeEnum? TransType { get; set; }

        [DataMember(Name = "amountTrans", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "amountTrans")]
        public int? AmountTrans { get; set; }

        [DataMember(Name = "amountGratuity", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "amountGratuity")]
        public int? AmountGratuity { get; set; }

        [DataMember(Name = "amountCashback", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "amountCashback")]
        public int? AmountCashback { get; set; }

        [DataMember(Name = "uti", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "uti", NullValueHandling = NullValueHandling.Ignore)]
        public string Uti { get; set; }

        [DataMember(Name = "language", EmitDefaultValue = false)]
        [JsonProperty(PropertyName = "language", NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }
    }
}
