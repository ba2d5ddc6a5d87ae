/*
 * Pairs a member card number with its card type.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class AppsTransaction
    {
        public string MemberCardNumber { get; set; }
        public MemberCardType MemberCardType { get; set; }
    }
}
