namespace LorbeDor.Apps.Vouhcer.Printing
{
    /// <summary>
    /// SQLite column storage classes that DatabaseMigrationManager can add to a table.
    /// </summary>
    public enum DataType
    {
        INTEGER,
        REAL,
        TEXT,
        BLOB
    }
}
