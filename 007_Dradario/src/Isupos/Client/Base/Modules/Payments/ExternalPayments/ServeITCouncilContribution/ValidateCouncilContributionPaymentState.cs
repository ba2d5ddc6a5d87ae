/*
 * Five validation outcomes, one of them Valid. NotEnabled is 0, so an unset result reads as
 * NotEnabled.
 */
namespace Dradario.Isupos.Client.Base.Modules.Payments.ExternalPayments.ServeITCouncilContribution
{
    public enum ValidateCouncilContributionPaymentState
    {
        NotEnabled,
        CustomerNotSet,
        InvalidAge,
        Valid,
        UnderMinimumAmount
    }
}
