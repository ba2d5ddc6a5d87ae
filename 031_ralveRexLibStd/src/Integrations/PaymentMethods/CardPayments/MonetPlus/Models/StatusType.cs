/*
 * Terminal states that StatusTextBuilder turns into display text; NotSet is the zero member, so
 * default(StatusType) equals NotSet.
 */
namespace ralveRex.Lib.Std.Integrations.PaymentMethods.CardPayments.MonetPlus.Models
{
    public enum StatusType
    {
        NotSet,

        WaitForCard,

        WaitForPin,

        Connecting,

        Connected,

        Disconnected,

        Sending,
        Receiving,
        Finished,

        WaitForUserInput
    }
}
