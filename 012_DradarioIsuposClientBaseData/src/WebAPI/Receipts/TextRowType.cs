/*
 * Places a receipt text row in the header, zero, or the footer.
 */
namespace Dradario.Isupos.Client.Base.Data.WebAPI.Receipts
{
    public enum TextRowType
    {
        Header,
        Footer
    }
}
