using System.Collections.Generic;

namespace FenviFen.Article {
    /// <summary>
    /// Read-only view of one set part: its kind, price, quantity and a list of article numbers.
    /// </summary>
    public interface IArticleSetPart {
        ArticleSetPartType Type { get; }

        decimal Price { get; }
        decimal Quantity { get; }
        List<string> ArticleNumbers { get; }
    }
}
