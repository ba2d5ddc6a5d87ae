using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    /// <summary>
    /// Defines an enum to hold all the possible transactions type that MPOS platform provides in sendTransaction() method as argument.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum TransactionType
    {
        /// <summary>
        /// Indicates a payment transaction.
        /// </summary>
        [EnumMember(Value = "SALE_ONLINE")]
        SaleOnline = 1,
        /// <summary>
        /// Indicates a sale transaction where the user is not connected to Issuer.
        /// </summary>
        [EnumMember(Value = "SALE_OFFLINE")]
        SaleOffline = 2,
        /// <summary>
        /// Indicates a non-financial transaction where a Pre-Authorization must be complete by a PrauthorizationCompletion.
        /// </summary>
        [EnumMember(Value = "PREAUTHORIZATION")]
        Preauthorization = 3,
        /// <summary>
        /// Indicates a financial transaction where Preauthorization first must be made to collect the money from user's card.
        /// </summary>
        [EnumMember(Value = "PREAUTHORIZATION_COMPLETION")]
        PreauthorizationCompletion = 4,
        /// <summary>
        /// Indicates the critical incrementing of the amount in a PreauthoriztionCompletion.
        /// </summary>
        [EnumMember(Value = "PREAUTHORIZATION_INCREMENT")]
        PreauthorizationIncrement = 5,
        /// <summary>
        /// Indicates a refund transaction where the user is connected to Issuer.
        /// </summary>
        [EnumMember(Value = "RETURN_ONLINE")]
        ReturnOnline = 6,
        /// <summary>
        /// Indicates a refund transaction where the user is not connected to Issuer.
        /// </summary>
        [EnumMember(Value = "RETURN_OFFLINE")]
        ReturnOffline = 7,
        /// <summary>
        /// Indicates a Mail Order/Telephone Order transaction.
        /// </summary>
        [EnumMember(Value = "MOTO_SALE")]
        MotoSale = 8,
        /// <summary>
        /// Indicates a transaction for closing the batch.
        /// </summary>
        [EnumMember(Value = "CLOSE_BATCH")]
        CloseBatch = 9,
        /// <summary>
        /// Indicates a transaction for subtotal batch.
        /// </summary>
        [EnumMember(Value = "SUBTOTAL_BATCH")]
        SubtotalBatch = 10,
        /// <summary>
        /// Indicates a handshake session .
        /// </summary>
        [EnumMember(Value = "HANDSHAKE")]
        Handshake = 11,
        /// <summary>
        /// Indicates an un-defined transaction.
        /// </summary>
        [EnumMember(Value = "UNDEFINED")]
        Undefined = 12,
        /// <summary>
        /// Indicates a referral return transaction.
        /// </summary>
        [EnumMember(Value = "REFERRAL_RETURN")]
        ReferralReturn = 13
    }
}
