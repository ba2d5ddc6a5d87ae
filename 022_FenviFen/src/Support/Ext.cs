namespace FenviFen.Support
{
    /// <summary>
    /// Imported with "using static" by the receipt datastore, which calls none of its members.
    /// </summary>
    public static class Ext
    {
    }
}
