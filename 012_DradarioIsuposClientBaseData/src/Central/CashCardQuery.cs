/*
 * Identifies the cash card to look up by its number.
 */
namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class CashCardQuery
    {
        public string CardNumber { get; set; }
    }
}
