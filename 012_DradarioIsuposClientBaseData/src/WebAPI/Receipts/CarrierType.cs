/*
 * Receipt delivery channel: email, which is zero, or SMS.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum CarrierType
    {
        Email,
        SMS
    }
}
