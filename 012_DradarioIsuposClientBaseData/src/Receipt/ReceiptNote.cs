/*
 * Serializable pair of a note text and an integer AfterArticle position.
 */
using System;

namespace Dradario.Isupos.Client.Base.Data.Receipt
{
    [Serializable]
    public class ReceiptNote
    {
        public int AfterArticle { get; set; }
        public string Note { get; set; }
    }
}
