/*
 * One part of an article set, with a price, a quantity, a list of article numbers and a type.
 * TotalPrice is computed on each read, for example 2.50 × 3 = 7.50.
 */
using FenviFen.Article;
using System;
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Modules.ArticleSet
{
    public class ArticleSetPartEntry : IArticleSetPart
    {
        public decimal Price { get; set; }
        public decimal Quantity { get; set; }
        public List<string> ArticleNumbers { get; set; }
        public ArticleSetPartType Type { get; set; }
        public decimal TotalPrice
        {
            get
            {
                return this.Price * this.Quantity;
            }
        }

        public ArticleSetPartEntry()
        {
            // The list starts empty, so callers can add numbers without a null check.
            this.ArticleNumbers = new List<string>();
        }
    }
}
