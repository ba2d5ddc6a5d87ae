using System;
using System.Linq;
using System.Text;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.PAX.Surplus
{
    /// <summary>
    /// Pairs a numeric terminal status with a description code; both are optional, and nothing here
    /// checks that they agree. Each description member's number is one higher than the code at the
    /// start of its wire string, so _0Transactionstarted is 1 and _16HostApproved is 17, and the
    /// wire code is (int)StatusDescription - 1. Because no member is 0,
    /// default(StatusDescriptionEnum) names no status. The nullable property is used instead, so an
    /// unset description is null. Through StringEnumConverter, JSON carries the EnumMember text
    /// with its embedded quotes, e.g. "16 \"Host Approved\"", and incoming text is mapped back
    /// through those same strings. Renaming a member or renumbering one changes the C# side only;
    /// editing an EnumMember value changes the wire format.
    /// </summary>
    [DataContract]
    public class Status :  IEquatable<Status>, IValidatableObject
    {

        /// <summary>
        /// Gets or Sets StatusDescription
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum StatusDescriptionEnum
        {
            
            /// <summary>
            /// Enum _0_Transaction_started for "0 \"Transaction started\""
            /// </summary>
            [EnumMember(Value = "0 \"Transaction started\"")]
            _0Transactionstarted = 1,
            
            /// <summary>
            /// Enum _1_Transaction_Approved for "1 \"Transaction Approved\""
            /// </summary>
            [EnumMember(Value = "1 \"Transaction Approved\"")]
            _1TransactionApproved = 2,
            
            /// <summary>
            /// Enum _2_Transaction_Declined for "2 \"Transaction Declined\""
            /// </summary>
            [EnumMember(Value = "2 \"Transaction Declined\"")]
            _2TransactionDeclined = 3,
            
            /// <summary>
            /// Enum _3_Card_type___MSR for "3 \"Card type = MSR\""
            /// </summary>
            [EnumMember(Value = "3 \"Card type = MSR\"")]
            _3CardtypeMSR = 4,
            
            /// <summary>
            /// Enum _4_MSR_Transaction_Declined for "4 \"MSR Transaction Declined\""
            /// </summary>
            [EnumMember(Value = "4 \"MSR Transaction Declined\"")]
            _4MSRTransactionDeclined = 5,
            
            /// <summary>
            /// Enum _5_Card_type___EMV for "5 \"Card type EMV\""
            /// </summary>
            [EnumMember(Value = "5 \"Card type EMV\"")]
            _5CardtypeEMV = 6,
            
            /// <summary>
            /// Enum _6_Card_type___CTLS for "6 \"Card type CTLS\""
            /// </summary>
            [EnumMember(Value = "6 \"Card type CTLS\"")]
            _6CardtypeCTLS = 7,
            
            /// <summary>
            /// Enum _7_CTLS_Transaction_Declined for "7 \"CTLS Transaction Declined\""
            /// </summary>
            [EnumMember(Value = "7 \"CTLS Transaction Declined\"")]
            _7CTLSTransactionDeclined = 8,
            
            /// <summary>
            /// Enum _8_Card_type___manual for "8 \"Card type = manual\""
            /// </summary>
            [EnumMember(Value = "8 \"Card type = manual\"")]
            _8Cardtypemanual = 9,
            
            /// <summary>
            /// Enum _9_Transaction_Cancelled for "9 \"Transaction Cancelled\""
            /// </summary>
            [EnumMember(Value = "9 \"Transaction Cancelled\"")]
            _9TransactionCancelled = 10,
            
            /// <summary>
            /// Enum _10_Transaction_Referred for "10 \"Transaction Referred\""
            /// </summary>
            [EnumMember(Value = "10 \"Transaction Referred\"")]
            _10TransactionReferred = 11,
            
            /// <summary>
            /// Enum _11_Transaction_Finished for "11 \"Transaction Finished\""
            /// </summary>
            [EnumMember(Value = "11 \"Transaction Finished\"")]
            _11TransactionFinished = 12,
            
            /// <summary>
            /// Enum _12_GetCard_Screen_Displayed for "12 \"GetCard Screen Displayed\""
            /// </summary>
            [EnumMember(Value = "12 \"GetCard Screen Displayed\"")]
            _12GetCardScreenDisplayed = 13,
            
            /// <summary>
            /// Enum _13_Manual_Pan_Screen_Displayed for "13 \"Manual Pan Screen Displayed\""
            /// </summary>
            [EnumMember(Value = "13 \"Manual Pan Screen Displayed\"")]
            _13ManualPanScreenDisplayed = 14,
            
            /// <summary>
            /// Enum _14_Pin_Requested_Offline_ for "14 \"Pin Requested(Offline)\""
            /// </summary>
            [EnumMember(Value = "14 \"Pin Requested(Offline)\"")]
            _14PinRequestedOffline = 15,
            
            /// <summary>
            /// Enum _15_Pin_Requested_Online_ for "15 \"Pin Requested(Online)\""
            /// </summary>
            [EnumMember(Value = "15 \"Pin Requested(Online)\"")]
            _15PinRequestedOnline = 16,
            
            /// <summary>
            /// Enum _16_Host_Approved for "16 \"Host Approved\""
            /// </summary>
            [EnumMember(Value = "16 \"Host Approved\"")]
            _16HostApproved = 17,
            
            /// <summary>
            /// Enum _17_Deferred_Auth for "17 \"Deferred Auth\""
            /// </summary>
            [EnumMember(Value = "17 \"Deferred Auth\"")]
            _17DeferredAuth = 18,
            
            /// <summary>
            /// Enum _18_Reversal_Approved for "18 \"Reversal Approved\""
            /// </summary>
            [EnumMember(Value = "18 \"Reversal Approved\"")]
            _18ReversalApproved = 19,
            
            /// <summary>
            /// Enum _19_Reversal_Declined for "19 \"Reversal Declined\""
            /// </summary>
            [EnumMember(Value = "19 \"Reversal Declined\"")]
            _19ReversalDeclined = 20,
            
            /// <summary>
            /// Enum _20_Transaction_Declined for "20 \"Transaction Declined\""
            /// </summary>
            [EnumMember(Value = "20 \"Transaction Declined\"")]
            _20TransactionDeclined = 21,
            
            /// <summary>
            /// Enum _21_Card_User_Cancelled for "21 \"Card User Cancelled\""
            /// </summary>
            [EnumMember(Value = "21 \"Card User Cancelled\"")]
            _21CardUserCancelled = 22,
            
            /// <summary>
            /// Enum _22_GENAC2_Failed for "22 \"GENAC2 Failed\""
            /// </summary>
            [EnumMember(Value = "22 \"GENAC2 Failed\"")]
            _22GENAC2Failed = 23,
            
            /// <summary>
            /// Enum _23_Printer_General_Error for "23 \"Printer General Error\""
            /// </summary>
            [EnumMember(Value = "23 \"Printer General Error\"")]
            _23PrinterGeneralError = 24,
            
            /// <summary>
            /// Enum _24_Printer_Out_Of_Paper for "24 \"Printer Out Of Paper\""
            /// </summary>
            [EnumMember(Value = "24 \"Printer Out Of Paper\"")]
            _24PrinterOutOfPaper = 25,
            
            /// <summary>
            /// Enum _25_Amount_High for "25 \"Amount High\""
            /// </summary>
            [EnumMember(Value = "25 \"Amount High\"")]
            _25AmountHigh = 26,
            
            /// <summary>
            /// Enum _26_Amount_Low for "26 \"Amount Low\""
            /// </summary>
            [EnumMember(Value = "26 \"Amount Low\"")]
            _26AmountLow = 27,
            
            /// <summary>
            /// Enum _27_Card_Blocked for "27 \"Card Blocked\""
            /// </summary>
            [EnumMember(Value = "27 \"Card Blocked\"")]
            _27CardBlocked = 28,
            
            /// <summary>
            /// Enum _28_Card_Expired for "28 \"Card Expired\""
            /// </summary>
            [EnumMember(Value = "28 \"Card Expired\"")]
            _28CardExpired = 29,
            
            /// <summary>
            /// Enum _29_Card_Type_Not_Allowed for "29 \"Card Type Not Allowed\""
            /// </summary>
            [EnumMember(Value = "29 \"Card Type Not Allowed\"")]
            _29CardTypeNotAllowed = 30,
            
            /// <summary>
            /// Enum _30_Invalid_Card_Number for "30 \"Invalid Card Number\""
            /// </summary>
            [EnumMember(Value = "30 \"Invalid Card Number\"")]
            _30InvalidCardNumber = 31,
            
            /// <summary>
            /// Enum _31_Pin_Invalid_Retry for "31 \"Pin Invalid Retry\""
            /// </summary>
            [EnumMember(Value = "31 \"Pin Invalid Retry\"")]
            _31PinInvalidRetry = 32,
            
            /// <summary>
            /// Enum _32_Pin_Invalid_Last_Try for "32 \"Pin Invalid Last Try\""
            /// </summary>
            [EnumMember(Value = "32 \"Pin Invalid Last Try\"")]
            _32PinInvalidLastTry = 33,
            
            /// <summary>
            /// Enum _33_Cashback_Too_High for "33 \"Cashback Too High\""
            /// </summary>
            [EnumMember(Value = "33 \"Cashback Too High\"")]
            _33CashbackTooHigh = 34,
            
            /// <summary>
            /// Enum _34_Pin_Cvm_Required for "34 \"Pin Cvm Required\""
            /// </summary>
            [EnumMember(Value = "34 \"Pin Cvm Required\"")]
            _34PinCvmRequired = 35,
            
            /// <summary>
            /// Enum _35_Signature_Cvm_Required for "35 \"Signature Cvm Required\""
            /// </summary>
            [EnumMember(Value = "35 \"Signature Cvm Required\"")]
            _35SignatureCvmRequired = 36,
            
            /// <summary>
            /// Enum _36_Locally_Declined for "36 \"Locally Declined\""
            /// </summary>
            [EnumMember(Value = "36 \"Locally Declined\"")]
            _36LocallyDeclined = 37,
            
            /// <summary>
            /// Enum _37_Host_Declined for "37 \"Host Declined\""
            /// </summary>
            [EnumMember(Value = "37 \"Host Declined\"")]
            _37HostDeclined = 38,
            
            /// <summary>
            /// Enum _38_Issuer_Declined for "38 \"Issuer Declined\""
            /// </summary>
            [EnumMember(Value = "38 \"Issuer Declined\"")]
            _38IssuerDeclined = 39,
            
            /// <summary>
            /// Enum _39_Issuer_Unavailable for "39 \"Issuer Unavailable\""
            /// </summary>
            [EnumMember(Value = "39 \"Issuer Unavailable\"")]
            _39IssuerUnavailable = 40,
            
            /// <summary>
            /// Enum _40_Update_In_Progress_Error for "40 \"Update In Progress Error\""
            /// </summary>
            [EnumMember(Value = "40 \"Update In Progress Error\"")]
            _40UpdateInProgressError = 41,
            
            /// <summary>
            /// Enum _41_Update_Required_Error for "41 \"Update Required Error\""
            /// </summary>
            [EnumMember(Value = "41 \"Update Required Error\"")]
            _41UpdateRequiredError = 42,
            
            /// <summary>
            /// Enum _42_Reversal_Not_Possible_Error for "42 \"Reversal Not Possible Error\""
            /// </summary>
            [EnumMember(Value = "42 \"Reversal Not Possible Error\"")]
            _42ReversalNotPossibleError = 43,
            
            /// <summary>
            /// Enum _43_Transaction_Type_Not_Allowed for "43 \"Transaction Type Not Allowed\""
            /// </summary>
            [EnumMember(Value = "43 \"Transaction Type Not Allowed\"")]
            _43TransactionTypeNotAllowed = 44,
            
            /// <summary>
            /// Enum _44_Login_Failed for "44 \"Login Failed\""
            /// </summary>
            [EnumMember(Value = "44 \"Login Failed\"")]
            _44LoginFailed = 45,
            
            /// <summary>
            /// Enum _45_Chip_Unreadable for "45 \"Chip Unreadable\""
            /// </summary>
            [EnumMember(Value = "45 \"Chip Unreadable\"")]
            _45ChipUnreadable = 46,
            
            /// <summary>
            /// Enum _46_Chip_App_Unsupported_Please_Swipe for "46 \"Chip App Unsupported Please Swipe\""
            /// </summary>
            [EnumMember(Value = "46 \"Chip App Unsupported Please Swipe\"")]
            _46ChipAppUnsupportedPleaseSwipe = 47,
            
            /// <summary>
            /// Enum _47_Chip_Rid_Unsupported_Please_Swipe for "47 \"Chip Rid Unsupported Please Swipe\""
            /// </summary>
            [EnumMember(Value = "47 \"Chip Rid Unsupported Please Swipe\"")]
            _47ChipRidUnsupportedPleaseSwipe = 48,
            
            /// <summary>
            /// Enum _48_Chip_Invalid_Please_Swipe for "48 \"Chip Invalid Please Swipe\""
            /// </summary>
            [EnumMember(Value = "48 \"Chip Invalid Please Swipe\"")]
            _48ChipInvalidPleaseSwipe = 49,
            
            /// <summary>
            /// Enum _49_Chip_not_allowed_Please_swipe for "49 \"Chip not allowed Please swipe\""
            /// </summary>
            [EnumMember(Value = "49 \"Chip not allowed Please swipe\"")]
            _49ChipnotallowedPleaseswipe = 50,
            
            /// <summary>
            /// Enum _50_Chip_detected_Please_Insert for "50 \"Chip detected Please Insert\""
            /// </summary>
            [EnumMember(Value = "50 \"Chip detected Please Insert\"")]
            _50ChipdetectedPleaseInsert = 51,
            
            /// <summary>
            /// Enum _51_Chip_detected_Please_Insert_OR_Force_Fallback for "51 \"Chip detected Please Insert OR Force Fallback\""
            /// </summary>
            [EnumMember(Value = "51 \"Chip detected Please Insert OR Force Fallback\"")]
            _51ChipdetectedPleaseInsertORForceFallback = 52,
            
            /// <summary>
            /// Enum _52_Insert_Or_Swipe_Card for "52 \"Insert Or Swipe Card\""
            /// </summary>
            [EnumMember(Value = "52 \"Insert Or Swipe Card\"")]
            _52InsertOrSwipeCard = 53,
            
            /// <summary>
            /// Enum _53_Magnetic_Strip_Unreadable for "53 \"Magnetic Strip Unreadable\""
            /// </summary>
            [EnumMember(Value = "53 \"Magnetic Strip Unreadable\"")]
            _53MagneticStripUnreadable = 54,
            
            /// <summary>
            /// Enum _54_Magnetic_Stripe_Invalid for "54 \"Magnetic Stripe Invalid\""
            /// </summary>
            [EnumMember(Value = "54 \"Magnetic Stripe Invalid\"")]
            _54MagneticStripeInvalid = 55,
            
            /// <summary>
            /// Enum _55_Magnetic_Stripe_Not_Allowed for "55 \"Magnetic Stripe Not Allowed\""
            /// </summary>
            [EnumMember(Value = "55 \"Magnetic Stripe Not Allowed\"")]
            _55MagneticStripeNotAllowed = 56,
            
            /// <summary>
            /// Enum _56_Manual_Input_Invalid for "56 \"Manual Input Invalid\""
            /// </summary>
            [EnumMember(Value = "56 \"Manual Input Invalid\"")]
            _56ManualInputInvalid = 57,
            
            /// <summary>
            /// Enum _57_Manual_Input_Invalid_Length for "57 \"Manual Input Invalid Length\""
            /// </summary>
            [EnumMember(Value = "57 \"Manual Input Invalid Length\"")]
            _57ManualInputInvalidLength = 58,
            
            /// <summary>
            /// Enum _58_Manual_Input_Invalid_Date for "58 \"Manual Input Invalid Date\""
            /// </summary>
            [EnumMember(Value = "58 \"Manual Input Invalid Date\"")]
            _58ManualInputInvalidDate = 59,
            
            /// <summary>
            /// Enum _59_Cashback_Only_Allowed_Online for "59 \"Cashback Only Allowed Online\""
            /// </summary>
            [EnumMember(Value = "59 \"Cashback Only Allowed Online\"")]
            _59CashbackOnlyAllowedOnline = 60,
            
            /// <summary>
            /// Enum _60_Transaction_Only_Allowed_Online for "60 \"Transaction Only Allowed Online\""
            /// </summary>
            [EnumMember(Value = "60 \"Transaction Only Allowed Online\"")]
            _60TransactionOnlyAllowedOnline = 61,
            
            /// <summary>
            /// Enum _61_Approval_Code_Invalid for "61 \"Approval Code Invalid\""
            /// </summary>
            [EnumMember(Value = "61 \"Approval Code Invalid\"")]
            _61ApprovalCodeInvalid = 62,
            
            /// <summary>
            /// Enum _62_Password_Invalid for "62 \"Password Invalid\""
            /// </summary>
            [EnumMember(Value = "62 \"Password Invalid\"")]
            _62PasswordInvalid = 63,
            
            /// <summary>
            /// Enum _63_Close_Batch_Required for "63 \"Close Batch Required\""
            /// </summary>
            [EnumMember(Value = "63 \"Close Batch Required\"")]
            _63CloseBatchRequired = 64,
            
            /// <summary>
            /// Enum _64_Close_Batch_Not_Required for "64 \"Close Batch Not Required\""
            /// </summary>
            [EnumMember(Value = "64 \"Close Batch Not Required\"")]
            _64CloseBatchNotRequired = 65,
            
            /// <summary>
            /// Enum _65_Technical_Error for "65 \"Technical Error\""
            /// </summary>
            [EnumMember(Value = "65 \"Technical Error\"")]
            _65TechnicalError = 66,
            
            /// <summary>
            /// Enum _66_Hardware_Error for "66 \"Hardware Error\""
            /// </summary>
            [EnumMember(Value = "66 \"Hardware Error\"")]
            _66HardwareError = 67
        }

        /// <summary>
        /// Gets or Sets StatusDescription
        /// </summary>
        [DataMember(Name="statusDescription", EmitDefaultValue=false)]
        public StatusDescriptionEnum? StatusDescription { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="Status" /> class.
        /// </summary>
        /// <param name="statusValue">StatusValue.</param>
        /// <param name="statusDescription">StatusDescription.</param>
        public Status(int? statusValue = default(int?), StatusDescriptionEnum? statusDescription = default(StatusDescriptionEnum?))
        {
            // Both arguments default to null. With EmitDefaultValue=false a null property is left
            // out of the JSON, but a StatusValue of 0 is still written, because the default of
            // int? is null, not 0.
            this.StatusValue = statusValue;
            this.StatusDescription = statusDescription;
        }
        
        /// <summary>
        /// Gets or Sets StatusValue
        /// </summary>
        [DataMember(Name="statusValue", EmitDefaultValue=false)]
        public int? StatusValue { get; set; }


        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null property appends nothing, so its line ends right after the colon. The
            // description prints as the C# member name, e.g. "_16HostApproved", not as the quoted
            // wire string that ToJson emits.
            var sb = new StringBuilder();
            sb.Append("class Status {\n");
            sb.Append("  StatusValue: ").Append(StatusValue).Append("\n");
            sb.Append("  StatusDescription: ").Append(StatusDescription).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Under [DataContract] only the [DataMember] properties are written, using their
            // camelCase names, and null ones are skipped. Enums are written as their EnumMember
            // strings.
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }

        /// <summary>
        /// Returns true if objects are equal
        /// </summary>
        /// <param name="input">Object to be compared</param>
        /// <returns>Boolean</returns>
        public override bool Equals(object input)
        {
            // Anything that is not a Status, null included, becomes null here and compares
            // unequal.
            return this.Equals(input as Status);
        }

        /// <summary>
        /// Returns true if Status instances are equal
        /// </summary>
        /// <param name="input">Instance of Status to be compared</param>
        /// <returns>Boolean</returns>
        public bool Equals(Status input)
        {
            // The == and != operators are not overloaded, so they still compare references; value
            // comparison goes through Equals.
            if (input == null)
                return false;

            // Two nulls count as equal, null against a value counts as unequal, and two values are
            // compared by value. The rule applies to each property separately, and all must match.
            return 
                (
                    this.StatusValue == input.StatusValue ||
                    (this.StatusValue != null &&
                    this.StatusValue.Equals(input.StatusValue))
                ) && 
                (
                    this.StatusDescription == input.StatusDescription ||
                    (this.StatusDescription != null &&
                    this.StatusDescription.Equals(input.StatusDescription))
                );
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Equals and GetHashCode read the same properties, so equal instances hash the same.
            // The properties are settable, so an instance changed after being added to a HashSet
            // or used as a dictionary key will no longer be found there.
            unchecked // Overflow is fine, just wrap
            {
                // Start at 41 and, for each non-null property in order, multiply by 59 and add
                // that property's hash. A null property is skipped entirely. With both properties
                // null the result is 41. With only StatusValue = 16 it is 41 * 59 + 16 = 2435.
                int hashCode = 41;
                if (this.StatusValue != null)
                    hashCode = hashCode * 59 + this.StatusValue.GetHashCode();
                if (this.StatusDescription != null)
                    hashCode = hashCode * 59 + this.StatusDescription.GetHashCode();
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
            // Yields no results, so a Validator run on this object always succeeds; neither
            // StatusValue nor the description is range-checked. Being an explicit interface
            // member, it is reachable only through an IValidatableObject reference.
            yield break;
        }
    }
}
