/*
 * Reference from a receipt to an order, with an Index and a string origin.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public class OrderReference
    {
        public int Index { get; set; }
        public string OrderNumber { get; set; }
        public string Origin { get; set; }
    }
}
