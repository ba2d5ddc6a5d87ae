/*
 * Drawer states: Invalid after connecting, Impossible when a status read fails.
 */
namespace LorbeDor.StarPrint.Models
{
    public enum CashDrawerStatus
    {
        Invalid,
        Impossible,
        Open,
        Close
    }
}
