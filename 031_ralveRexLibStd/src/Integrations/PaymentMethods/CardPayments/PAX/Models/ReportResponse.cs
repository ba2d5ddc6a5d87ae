/*
 * Holds a report result with a report type, a flag, and per-category counts and amounts, all
 * nullable so that a field the payload leaves out stays null instead of reading as zero or false.
 * The same members carry both DataContract and Json.NET names, so either serializer maps the
 * camelCase wire fields. ToString renders a readable multi-line dump, and ToJson produces indented
 * JSON through Json.NET.
 */
using System;
using System.Text;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Models
{ 
    /// <summary>
    /// Under DataContract only members marked DataMember are serialized, so a new property without
    /// that attribute is left out of contract serialization.
    /// </summary>
    [DataContract]
    public class ReportResponse 
    { 
        [DataMember(Name="reportType", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "reportType")]
        public string ReportType { get; set; } 
        /// <summary>
        /// The C# name cannot be ReportResponse because a member may not share its enclosing type's
        /// name, so the underscore keeps the wire name "reportResponse" while compiling.
        /// </summary>
        [DataMember(Name="reportResponse", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "reportResponse")]
        public bool? _ReportResponse { get; set; }
        [DataMember(Name="saleCount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "saleCount")]
        public int? SaleCount { get; set; }
        [DataMember(Name="refundCount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "refundCount")]
        public int? RefundCount { get; set; }
        [DataMember(Name="completionCount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "completionCount")]
        public int? CompletionCount { get; set; }
        [DataMember(Name="cashbackCount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "cashbackCount")]
        public int? CashbackCount { get; set; }
        [DataMember(Name="gratuityCount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "gratuityCount")]
        public int? GratuityCount { get; set; }
        /// <summary>
        /// Amounts are whole integers, so any fractional value in a payload will not fit these
        /// properties.
        /// </summary>
        [DataMember(Name="saleAmount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "saleAmount")]
        public int? SaleAmount { get; set; }
        [DataMember(Name="refundAmount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "refundAmount")]
        public int? RefundAmount { get; set; }
        [DataMember(Name="completionAmount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "completionAmount")]
        public int? CompletionAmount { get; set; }
        [DataMember(Name="cashbackAmount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "cashbackAmount")]
        public int? CashbackAmount { get; set; }
        [DataMember(Name="gratuityAmount", EmitDefaultValue=false)]
        [JsonProperty(PropertyName = "gratuityAmount")]
        public int? GratuityAmount { get; set; }
        /// <summary>
        /// Get the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()  {
            // A null property appends nothing after its label, so a missing SaleCount prints as "
            // SaleCount: " followed by the newline, while zero prints as 0.
            var sb = new StringBuilder();
            sb.Append("class ReportResponse {\n");
            sb.Append("  ReportType: ").Append(ReportType).Append("\n");
            sb.Append("  _ReportResponse: ").Append(_ReportResponse).Append("\n");
            sb.Append("  SaleCount: ").Append(SaleCount).Append("\n");
            sb.Append("  RefundCount: ").Append(RefundCount).Append("\n");
            sb.Append("  CompletionCount: ").Append(CompletionCount).Append("\n");
            sb.Append("  CashbackCount: ").Append(CashbackCount).Append("\n");
            sb.Append("  GratuityCount: ").Append(GratuityCount).Append("\n");
            sb.Append("  SaleAmount: ").Append(SaleAmount).Append("\n");
            sb.Append("  RefundAmount: ").Append(RefundAmount).Append("\n");
            sb.Append("  CompletionAmount: ").Append(CompletionAmount).Append("\n");
            sb.Append("  CashbackAmount: ").Append(CashbackAmount).Append("\n");
            sb.Append("  GratuityAmount: ").Append(GratuityAmount).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Get the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public string ToJson() {
            // Json.NET reads EmitDefaultValue=false as ignoring default values, so null properties
            // are omitted from this output while a real 0 or false is still written.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
