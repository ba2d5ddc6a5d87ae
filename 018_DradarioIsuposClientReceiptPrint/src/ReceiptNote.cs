/*
 * Holds a note's text with an integer AfterArticle value.
 */
namespace Dradario.Isupos.Client.ReceiptPrinting
{
    public class ReceiptNote
	{
		public int AfterArticle { get; set; }
		
		public string Note { get; set; }
		
		public ReceiptNote()
		{
		}
	}
}
