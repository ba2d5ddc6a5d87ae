using System.Runtime.Serialization;
using Newtonsoft.Json;
using ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Converters;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    /// <summary>
    /// Defines an enum type to represent the card's CVM type.
    /// </summary>
    [JsonConverter(typeof(CvmTypeEnumConverter))]
    public enum CvmType
    {
        /// <summary>
        /// No CVM type.
        /// </summary>
        [EnumMember(Value = "NO")]
        No = 1,

        /// <summary>
        /// Signature CVM type.
        /// </summary>
        [EnumMember(Value = "SIGNATURE")]
        Signature = 2,

        /// <summary>
        /// Online PIN CVM type.
        /// </summary>
        [EnumMember(Value = "PIN_ONLINE")]
        PinOnline = 3,

        /// <summary>
        /// Offline PIN CVM type.
        /// </summary>
        [EnumMember(Value = "PIN_OFFLINE")]
        PinOffline = 4,

        /// <summary>
        /// Customer Device CVM type.
        /// </summary>
        [EnumMember(Value = "CUSTOMER_DEVICE")]
        CustomerDevice = 5,

        /// <summary>
        /// Consumer Device CVM type.
        /// </summary>
        [EnumMember(Value = "CONSUMER_DEVICE")]
        ConsumerDevice = 6,

        /// <summary>
        /// Unknown CVM type.
        /// </summary>
        [EnumMember(Value = "UNKNOWN")]
        Unknown = 9999
    }
}
