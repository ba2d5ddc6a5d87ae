using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    /// <summary>
    /// Defines an enum type to represent the card's input type to eCommerce.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum CardInputType
    {
        /// <summary>
        /// Magnetic card Input type.
        /// </summary>
        [EnumMember(Value = "MAGNETIC")]
        Magnetic = 1,

        /// <summary>
        /// Magnetic Fallback card input type.
        /// </summary>
        [EnumMember(Value = "MAGNETIC_FALLBACK")]
        MagneticFallback = 2,

        /// <summary>
        /// Contact card input type.
        /// </summary>
        [EnumMember(Value = "CONTACT")]
        Contact = 3,

        /// <summary>
        /// Contactless card input type.
        /// </summary>
        [EnumMember(Value = "CLESS")]
        Contactless = 4,

        /// <summary>
        /// Contactless Magnetic card input type.
        /// </summary>
        [EnumMember(Value = "CLESS_MAGSTRIPE")]
        ContactlessMagstripe = 5,

        /// <summary>
        /// Referral card input type.
        /// </summary>
        [EnumMember(Value = "REFERRAL")]
        Referral = 9999
    }
}
