/*
 * Adds the found card and a member number to the shared result.
 */
namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CashCardResult : Result
    {
        public CashCardEntry Card { get; set; }
        public string MemberNumber { get; set; }
    }
}
