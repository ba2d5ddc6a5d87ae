namespace Dradario.Isupos.Client.Base
{
    /// <summary>
    /// This fields values are stored in JOURNAL field: Difference types.
    /// </summary>
    public enum JournalType
    {
        /// <summary>
        /// Values are stored in the JOURNAL field, so numbers must stay fixed.
        /// </summary>
        Legacy = 0,
        /// <summary>
        /// New journal with SAFT files
        /// </summary>
        SafT = 1,
    }
}
