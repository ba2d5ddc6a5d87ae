/*
 * Defines the settings ESENT database: its file name, its folders under Data/Settings/2, its own
 * instance name, and a single Settings table with an auto-numbered Id, a Unicode LongText Key and
 * a LongBinary Data column. SettingsDatastore uses this definition by dictionary key to open the
 * table, to seek through the ux_id and ix_Key indexes and to map column names to ids.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.Settings
{
    /// <summary>
    /// Esent database definition
    /// Keeps table and column definitions
    /// </summary>
    internal class SettingsDatabaseDefinition : DatabaseDefinition
    {
        public SettingsDatabaseDefinition()
        {
            Name = "Settings.2.edb";
            SystemPath = Datastore.DataPath + @"./Data/Settings/2/sys/";
            LogfilePath = Datastore.DataPath + @"./Data/Settings/2/log/";
            DatafilePath = Datastore.DataPath + @"./Data/Settings/2/";

            InstanceName = "SettingsInstance";
            CircularLog = true;
            CreatePathIfNotExist = true;
            MaxVerPages = 512;

            var settings = new TableDefinition("Settings");

            // Define table columns
            settings.Columns.Add("Id", new ColumnDefinition() {
                Name = "Id",
                Definition = new JET_COLUMNDEF() {
                     coltyp = JET_coltyp.Long,
                     grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // LongText lets a key exceed the 255-byte limit of Text columns. It uses the Unicode
            // code page, which matches the Encoding.Unicode the datastore passes when it writes
            // and seeks keys.
            settings.Columns.Add("Key", new ColumnDefinition() {
                Name = "Key",
                Definition = new JET_COLUMNDEF() {
                     coltyp = JET_coltyp.LongText,
                     cp = JET_CP.Unicode
                }
            });
            settings.Columns.Add("Data", new ColumnDefinition() {
                Name = "Data",
                Definition = new JET_COLUMNDEF() {
                    coltyp = JET_coltyp.LongBinary
                }
            });

            // Define table indexes 
            settings.Indexes.Add("Id", new IndexDefinition() {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            // IndexUnique makes ESENT reject a second row with the same Key. Inserting an entry
            // whose key is already stored therefore fails when its update is saved.
            settings.Indexes.Add("Key", new IndexDefinition() {
                Name = "ix_Key",
                Definition = "+Key\0\0",
                GRbit = CreateIndexGrbit.IndexUnique
            });

            // Add table to definition
            this.Tables.Add("Settings", settings);
        }
    }
}
