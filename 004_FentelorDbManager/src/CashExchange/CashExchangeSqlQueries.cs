/*
 * Groups the SQL text for the CashExchanges table by statement kind: insert, update by Id, the
 * highest Id, and unaccounted rows for one Legal.
 */
namespace Fentelor.DbManager.CashExchange
{
    internal static class CashExchangeSqlQueries
    {
        public static class Insert
        {
            public static string CashExchange
            {
                get
                {
                    return @"
INSERT INTO CashExchanges 
(
    Id,
    Legal,
    Accounted,
    DateOfTransactionUtc,
    Data
)
VALUES
(   
    @Id,
    @Legal,
    @Accounted,
    @DateOfTransactionUtc,
    @Data
)
";
                }
            }
        }

        public static class Update
        {
            public static string OneCashExchangeOnId
            {
                get
                {
                    // The row must match both Id and Legal. If the same Id exists under a
                    // different Legal, nothing is updated.
                    return @"
UPDATE 
    CashExchanges
SET    
    Legal = @Legal,
    Accounted = @Accounted,
    DateOfTransactionUtc = @DateOfTransactionUtc,
    Data = @Data
WHERE
    Id = @Id
    AND
    Legal = @Legal
";
                }
            }
        }

        public static class Select
        {
            public static string MaxIdOnCashExchange
            {
                get
                {
                    // On an empty table, max returns NULL instead of a number.
                    return "SELECT max(Id) FROM CashExchanges";
                }
            }

            public static string AllUnaccounted
            {
                get
                {
                    // Returns Id and Data for the rows of the given Legal that are not yet marked
                    // accounted.
                    return @"
SELECT
    Id, Data
FROM 
    CashExchanges
WHERE
    Legal = @Legal
    AND
    Accounted = false
";
                }
            }
        }
    }
}
