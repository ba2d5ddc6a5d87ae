/*
 * Holds SQL text that writes articles, barcodes and image file records. Articles and image files
 * use SQLite's INSERT ... ON CONFLICT DO UPDATE, so one statement handles both new and existing
 * rows. That form needs a unique index on the conflict column.
 */
namespace Fentelor.DbManager.Articles.SQL
{
    public class Upsert
    {
        public static string ArticleEntry
        {
            get
            {
                // Rows are matched on UpperArticleNumber. A new number inserts a row, and a known
                // number overwrites every column with the parameters. The one exception is
                // UpdateTimeApps: IFNULL keeps the stored value when the parameter is null. Every
                // named parameter has to be bound, including the upper-cased key columns.
                return @"
INSERT INTO Articles
(
    UpperArticleNumber, 
    UpperName,
    UpperGroupName,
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
    GroupGuid, 
    UpdatedTimeLocal, 
    UpdateTimeApps,
    SalesAccount,
    GoodsType,
    Files, 
    Data
)
VALUES
(   
    @UpperArticleNumber,
    @UpperName,
    @UpperGroupName,
    @ArticleNumber,    
    @Barcode, 
    @Name, 
    @GroupName,
    @PriceIncVat, 
    @Vat, 
    @IsActive, 
    @IsOpenArticle, 
    @IsQuickButton, 
    @ArticleType, 
    @TicketType, 
    @AttributeCombo, 
    @ProductModel, 
    @ConnectedCompany, 
    @DisplayOrder,     
    @Color, 
    @GroupGuid, 
    @UpdatedTimeLocal,
    @UpdateTimeApps,
    @SalesAccount,
    @GoodsType,
    @Files, 
    @Data
)
ON CONFLICT(UpperArticleNumber)
DO UPDATE 
SET    
    UpperName = @UpperName,
    UpperGroupName = @UpperGroupName,
    ArticleNumber = @ArticleNumber,
    Barcode = @Barcode,
    Name = @Name,
    GroupName = @GroupName,
    PriceIncVat = @PriceIncVat,
    Vat = @Vat,
    IsActive = @IsActive,
    IsOpenArticle = @IsOpenArticle,
    IsQuickButton = @IsQuickButton,
    ArticleType = @ArticleType,
    TicketType = @TicketType,
    AttributeCombo = @AttributeCombo,
    ProductModel = @ProductModel,
    ConnectedCompany = @ConnectedCompany,
    DisplayOrder = @DisplayOrder,    
    Color = @Color,
    GroupGuid = @GroupGuid,
    UpdatedTimeLocal = @UpdatedTimeLocal,  
    UpdateTimeApps = IFNULL(@UpdateTimeApps, UpdateTimeApps),
    SalesAccount = @SalesAccount,
    GoodsType = @GoodsType,
    Files = @Files,
    Data = @Data
WHERE
    UpperArticleNumber = @UpperArticleNumber
";
            }
        }

        public static string Barcode
        {
            get
            {
                // This is a plain insert with no conflict clause, so a repeated article and
                // barcode pair either adds another row or fails, depending on the table's
                // constraints.
                return @"
INSERT INTO Barcodes 
(
    ArticleNumber, 
    Barcode
)
VALUES
(
    @ArticleNumber, 
    @Barcode
)
";
            }
        }

        public static string ImageFiles
        {
            get
            {
                // Image files are matched on Guid. A known Guid has all of its other columns
                // replaced, including the local download fields.
                return @"
INSERT INTO ImageFiles
(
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
)
VALUES
(
    @Guid,
    @Name,
    @Description,
    @CreatedTime,
    @ContentType,
    @LastDisplayedTime,
    @IsMainFile,
    @IsDownloaded,
    @URL,
    @LocalFileName
)
ON CONFLICT(Guid)
DO UPDATE SET
	Name = @Name,
	Description = @Description,
	CreatedTime = @CreatedTime,
	ContentType = @ContentType,
	LastDisplayedTime = @LastDisplayedTime,
	IsMainFile = @IsMainFile,
	IsDownloaded = @IsDownloaded,
	URL = @URL,
	LocalFileName = @LocalFileName
WHERE Guid = @Guid
";
            }
        }
    }
}
