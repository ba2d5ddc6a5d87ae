using System;
using System.Text;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models
{ 
    /// <summary>
    /// StatusValue is nullable, so an absent status code stays distinguishable from a code of zero.
    /// </summary>
    [DataContract]
    public class Status 
    { 
        [DataMember(Name="statusValue", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "statusValue")]
        public int? StatusValue { get; set; } 
        [DataMember(Name="statusDescription", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "statusDescription")]
        public string StatusDescription { get; set; }
        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            // Null members append nothing, leaving the label with an empty value.
            var sb = new StringBuilder();
            sb.Append("class Status {\n");
            sb.Append("  StatusValue: ").Append(StatusValue).Append("\n");
            sb.Append("  StatusDescription: ").Append(StatusDescription).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Null members come out as explicit JSON nulls here, since Newtonsoft does not read
            // EmitDefaultValue.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
