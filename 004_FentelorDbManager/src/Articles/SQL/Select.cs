/*
 * Holds SQL text for reading the Articles, Barcodes and ImageFiles tables. Each property builds
 * and returns a new string.
 */
namespace Fentelor.DbManager.Articles.SQL
{
    public class Select
    {
        public static string ArticleEntry
        {
            get
            {
                // Reads every article's Id and its Data column, without any filter or ordering.
                return @"
SELECT 
    Id,
    Data
FROM 
    Articles
";
            }
        }

        public static string ArticleListEntry
        {
            get
            {
                return @"
SELECT
    Id,
    ArticleNumber, 
    Barcode, 
    Name, 
    GroupName, 
    PriceIncVat, 
    Vat, 
    IsActive, 
    IsOpenArticle, 
    IsQuickButton, 
    ArticleType, 
    TicketType, 
    AttributeCombo, 
    ProductModel, 
    ConnectedCompany, 
    DisplayOrder, 
    Color, 
    SalesAccount,
    GoodsType,
    GroupGuid, 
    Files,
    GoodsType
FROM 
    Articles
";
            }
        }

        public static string Barcodes
        {
            get
            {
                return @"
SELECT 
    ArticleNumber,
    Barcode
FROM
    Barcodes
";
            }
        }

        public static string SalesACcounts
        {
            get
            {
                // Lists each distinct sales account used by active articles, sorted.
                return "SELECT DISTINCT(SalesAccount) FROM Articles WHERE IsActive = 1 ORDER BY SalesAccount ";
            }
        }

        public static string ArticleCount
        {
            get
            {
                // COUNT on a column counts only the rows where UpperArticleNumber is not null.
                return "SELECT COUNT(UpperArticleNumber) FROM Articles ";
            }
        }

        public static string ImageFiles
        {
            get
            {
                return @"
SELECT 
    Guid,
    Name,
    Description,
    CreatedTime,
    ContentType,
    LastDisplayedTime,
    IsMainFile,
    IsDownloaded,
    URL,
    LocalFileName
FROM
    ImageFiles
";
            }
        }

        public static string HighestArticleNumber
        {
            get
            {
                // The article numbers are cast to integers before MAX, so '10' ranks above '9'.
                // printf with '%i' returns the result as text.
                return "SELECT printf('%i', MAX(CAST(UpperArticleNumber AS INTEGER))) FROM Articles";
            }
        }
    }
}
