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
    /// Reply to terminal pairing: a serial number and an auth token, both optional strings and
    /// omitted from the JSON when null.
    /// </summary>
    [DataContract]
    public class PairResponse :  IEquatable<PairResponse>, IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PairResponse" /> class.
        /// </summary>
        /// <param name="serialNumber">SerialNumber.</param>
        /// <param name="authToken">AuthToken.</param>
        public PairResponse(string serialNumber = default(string), string authToken = default(string))
        {
            this.SerialNumber = serialNumber;
            this.AuthToken = authToken;
        }
        
        /// <summary>
        /// Gets or Sets SerialNumber
        /// </summary>
        [DataMember(Name="serialNumber", EmitDefaultValue=false)]
        public string SerialNumber { get; set; }
        /// <summary>
        /// Gets or Sets AuthToken
        /// </summary>
        [DataMember(Name="authToken", EmitDefaultValue=false)]
        public string AuthToken { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("class PairResponse {\n");
            // The token is printed in full, exactly as stored.
            sb.Append("  SerialNumber: ").Append(SerialNumber).Append("\n");
            sb.Append("  AuthToken: ").Append(AuthToken).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            return this.Equals(input as PairResponse);
        }

        /// <summary>
        /// Returns true if PairResponse instances are equal
        /// </summary>
        /// <param name="input">Instance of PairResponse to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(PairResponse input)
        {
            if (input == null)
                return false;

            // Ordinal, case-sensitive match on both fields; two nulls are equal.
            return 
                (
                    this.SerialNumber == input.SerialNumber ||
                    (this.SerialNumber != null &&
                    this.SerialNumber.Equals(input.SerialNumber))
                ) && 
                (
                    this.AuthToken == input.AuthToken ||
                    (this.AuthToken != null &&
                    this.AuthToken.Equals(input.AuthToken))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // With both fields null the hash is 41.
                int hashCode = 41;
                if (this.SerialNumber != null)
                    hashCode = hashCode * 59 + this.SerialNumber.GetHashCode();
                if (this.AuthToken != null)
                    hashCode = hashCode * 59 + this.AuthToken.GetHashCode();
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
