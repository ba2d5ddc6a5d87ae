/*
 * Defines the user database: the file User.edb under DataPath's Data/User directory, separate sys
 * and log subdirectories, the instance UserInstance, and 512 version pages instead of the default
 * 1024. It holds one table, User, with an auto-incremented long Id, a Unicode text Username, and a
 * long binary Data column. The table has a primary index on Id and a unique index on Username.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.User
{
    /// <summary>
    /// Datastore definition for users.
    /// </summary>
    /// <remarks>
    /// Columns:
    /// Id
    /// Username
    /// Data
    /// </remarks>
    public class UserDatabaseDefinition : DatabaseDefinition
    {
        public UserDatabaseDefinition()
        {
            Name = "User.edb";
            // DataPath is prepended as given, so a DataPath of "C:\App\" yields
            // "C:\App\./Data/User/sys/".
            SystemPath = Datastore.DataPath + "./Data/User/sys/";
            LogfilePath = Datastore.DataPath + "./Data/User/log/";
            DatafilePath = Datastore.DataPath + "./Data/User/";
            InstanceName = "UserInstance";
            CircularLog = true;
            CreatePathIfNotExist = true;
            MaxVerPages = 512;
            
            var userTable = new TableDefinition("User");

            userTable.Columns.Add("Id", new ColumnDefinition { 
                Name = "Id", 
                Definition = new JET_COLUMNDEF{ 
                    coltyp  = JET_coltyp.Long, 
                    grbit   = ColumndefGrbit.ColumnAutoincrement 
                } 
            });

            // cbMax counts bytes, so with Unicode text this column holds at most 25 characters.
            userTable.Columns.Add("Username", new ColumnDefinition { 
                Name = "Username", 
                Definition = new JET_COLUMNDEF{ 
                    coltyp = JET_coltyp.Text, 
                    cbMax = 50,
                    cp = JET_CP.Unicode
                } 
            });

            userTable.Columns.Add("Data", new ColumnDefinition { 
                Name = "Data", 
                Definition = new JET_COLUMNDEF{ 
                    coltyp = JET_coltyp.LongBinary 
                } 
            });

            // The dictionary key "Id" differs from the index name "ux_id"; CreateTable creates and
            // looks up the index by Name, here an ascending key on Id.
            userTable.Indexes.Add("Id", new IndexDefinition { 
                Name = "ux_id", 
                Definition = "+Id\0\0", 
                GRbit = CreateIndexGrbit.IndexPrimary 
            });

            // Being unique, this index makes ESENT reject a second row with the same Username.
            userTable.Indexes.Add("Username", new IndexDefinition { 
              Name = "ix_Username", 
              Definition = "+Username\0\0",
              GRbit = CreateIndexGrbit.IndexUnique 
            });
           
            this.Tables.Add("User", userTable);
        }
    }
}
