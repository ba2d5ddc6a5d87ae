using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    /// <summary>
    /// Defines an enum to hold all the possible status type values that MPOS platform provides as response object and in events.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum StatusType
    {
        /// <summary>
        /// Indicates for status not set.
        /// </summary>
        [EnumMember(Value = "NotSet")]
        NotSet =1,
        /// <summary>
        /// Indicates for actively waiting for card for a certain amount of time.
        /// </summary>
        [EnumMember(Value = "WaitForCard")]
        WaitForCard =2,
        /// <summary>
        /// Indicates an active session of waiting for user to provide pin number through card reader..
        /// </summary>
        [EnumMember(Value = "WaitForPin")]
        WaitForPin =3,
        /// <summary>
        /// Indicates an active session where eCommerce is not connected with the stablished connection.
        /// </summary>
        [EnumMember(Value = "Connecting")]
        Connecting =4,
        /// <summary>
        /// Indicates an active session that eCommerce is connected with the stablished connection.
        /// </summary>
        [EnumMember(Value = "Connected")]
        Connected = 5,
        /// <summary>
        /// Indicates an active session where the connection is ended i.e from another thread.
        /// </summary>
        [EnumMember(Value = "Disconnected")]
        Disconnected = 6,
        /// <summary>
        /// Indicates that data has been sent.
        /// </summary>
        [EnumMember(Value = "Sending")]
        Sending = 7,
        /// <summary>
        /// Indicates that data has been received.
        /// </summary>
        [EnumMember(Value = "Receiving")]
        Receiving = 8,
        /// <summary>
        /// Indicates finished a payment session.
        /// </summary>
        [EnumMember(Value = "Finished")]
        Finished = 9,
        /// <summary>
        /// Indicates MPOS platform at idle state.
        /// </summary>
        [EnumMember(Value = "Idle")]
        Idle = 10,
        /// <summary>
        /// Indicates waiting for userInput i.e. during Disconnecting payments session and need customer response.
        /// </summary>
        [EnumMember(Value = "WaitForUserInput")]
        WaitForUserInput = 11
    }
}
