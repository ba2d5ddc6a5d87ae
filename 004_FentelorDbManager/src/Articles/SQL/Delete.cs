/*
 * Returns DELETE statements for the Barcodes and ImageFiles tables with no WHERE clause, so each
 * one clears its whole table as given.
 */
namespace Fentelor.DbManager.Articles.SQL
{
    public class Delete
    {
        public static string Barcode
        {
            get
            {
                return "DELETE FROM Barcodes ";
            }
        }

        public static string ImageFiles
        {
            get
            {
                return "DELETE FROM ImageFiles ";
            }
        }
    }
}
