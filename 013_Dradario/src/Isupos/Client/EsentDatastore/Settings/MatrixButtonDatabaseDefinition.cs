/*
 * Describes an ESENT database file with two tables, MatrixButtonSettings and Settings, by filling
 * in the inherited DatabaseDefinition properties and its Tables dictionary in the constructor.
 * Both tables pair an auto-incrementing integer Id with a long binary Data column, and Settings
 * adds a Unicode text Key column. Datastore code looks these entries up by dictionary key and
 * opens tables and indexes by the stored Name, so the two can differ (key "Id" versus index name
 * "ux_id").
 */
namespace Dradario.Isupos.Client.EsentDatastore.Settings
{
    using Microsoft.Isam.Esent.Interop;

    /// <inheritdoc />
    public class MatrixButtonDatabaseDefinition : DatabaseDefinition
    {
        /// <summary>
        /// Initializes a new instance of the MatrixButtonDatabaseDefinition class.
        /// </summary>
        public MatrixButtonDatabaseDefinition()
        {
            Name = "Settings.1.edb";
            SystemPath = Datastore.DataPath + @"./Data/Settings/1/sys/";
            LogfilePath = Datastore.DataPath + @"./Data/Settings/1/log/";
            DatafilePath = Datastore.DataPath + @"./Data/Settings/1/";
            InstanceName = "MatrixButtonInstance";
            // Circular logging lets ESENT reuse its log files instead of keeping every one, so the
            // log folder does not keep growing.
            CircularLog = true;
            CreatePathIfNotExist = true;
            MaxVerPages = 512;

            TableDefinition TableDef = new TableDefinition("MatrixButtonSettings");

            // ESENT fills this Id itself on insert, so callers never set it when adding a row.
            TableDef.Columns.Add(
                "Id",
                new()
                {
                    Name = "Id",
                    Definition = new()
                    {
                        coltyp = JET_coltyp.Long,
                        grbit = ColumndefGrbit.ColumnAutoincrement
                    }
                });

            TableDef.Columns.Add(
                "Data",
                new()
                {
                    Name = "Data",
                    Definition = new()
                    {
                        coltyp = JET_coltyp.LongBinary
                    }
                });

            // The key string follows ESENT's format: a leading + for ascending order, a null
            // ending each column name, and a second null closing the list.
            TableDef.Indexes.Add(
                "Id",
                new()
                {
                    Name = "ux_id",
                    Definition = "+Id\0\0",
                    GRbit = CreateIndexGrbit.IndexUnique
                });

            Tables.Add("MatrixButtonSettings", TableDef);

            TableDefinition SettingsTableDef = new TableDefinition("Settings");

            SettingsTableDef.Columns.Add(
                "Id",
                new()
                {
                    Name = "Id",
                    Definition = new()
                    {
                        coltyp = JET_coltyp.Long,
                        grbit = ColumndefGrbit.ColumnAutoincrement
                    }
                });

            SettingsTableDef.Columns.Add(
                "Key",
                new()
                {
                    Name = "Key",
                    Definition = new()
                    {
                        coltyp = JET_coltyp.Text,
                        cp = JET_CP.Unicode
                    }
                });

            SettingsTableDef.Columns.Add(
                "Data",
                new()
                {
                    Name = "Data",
                    Definition = new()
                    {
                        coltyp = JET_coltyp.LongBinary
                    }
                });

            SettingsTableDef.Indexes.Add(
                "Id",
                new()
                {
                    Name = "ux_id",
                    Definition = "+Id\0\0",
                    GRbit = CreateIndexGrbit.IndexUnique
                });

            // This index is not unique, so several rows may share one Key, but IndexDisallowNull
            // makes an insert or update with a null Key fail.
            SettingsTableDef.Indexes.Add(
                "Key",
                new()
                {
                    Name = "ix_Key",
                    Definition = "+Key\0\0",
                    GRbit = CreateIndexGrbit.IndexDisallowNull
                });

            Tables.Add("Settings", SettingsTableDef);
        }
    }

}
