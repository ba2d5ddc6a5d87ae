/*
 * Matches Swish's CancelationReason member for member, but converting between the two types needs
 * a cast.
 */
namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
    public enum CancelationReason
    {
        None,
        Canceled,
        ChangeToPhoneNumber,
        ChangeToQrCode
    }
}
