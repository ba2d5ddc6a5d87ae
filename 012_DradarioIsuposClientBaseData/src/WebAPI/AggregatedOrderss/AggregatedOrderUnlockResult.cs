/*
 * Result of unlocking an aggregated order, carrying its id and update token.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrderss
{
    public class AggregatedOrderUnlockResult : Result
    {
        public string Id { get; set; }
        public string UpdateToken { get; set; }
    }
}
