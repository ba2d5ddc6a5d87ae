/*
 * Opens an ESENT database described by a DatabaseDefinition, and creates the directory, database
 * file, tables, columns and indexes that are missing. Connect resolves the data directory and then
 * calls CreateDatabase. CreateDatabase starts the instance on first use through the Instance
 * property, attaches the database, and creates the file when the attach reports FileNotFound.
 * CreateTables runs CreateTable for every defined table inside one transaction. CreateTable builds
 * a missing table in full, or adds only the missing columns and indexes to an existing one.
 * TableCreated and DatabaseCreated are raised when something new is made, and Connect must run
 * before DatabaseFullname is read.
 */
using System;
using Dradario.Isupos.Client.Base.Data.User;
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore
{
    /// <summary>
    /// Event data for TableCreated, carrying the name of a table that CreateTable has just created.
    /// </summary>
    public class TableCreatedArgs : EventArgs
    {
        private string _tableName;

        public TableCreatedArgs(string Tablename)
        {
            _tableName = Tablename;
        }

        public string Tablename { get { return _tableName; }}
    }

    /// <summary>
    /// Event data for DatabaseCreated, carrying the DatabaseFullname of a database file that
    /// CreateDatabase has just created.
    /// </summary>
    public class DatabaseCreatedArgs : EventArgs
    {
        private string _databasePath;

        public DatabaseCreatedArgs(string Path)
        {
            _databasePath = Path;
        }

        public string DatabaseFullPath { get { return _databasePath; } }
    }

    public abstract class BaseDatastore
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        protected DatabaseDefinition _definition;
        protected System.IO.DirectoryInfo _databaseDirectory;
        /// <summary>
        /// The instance is created lazily by the Instance property, and Disconnect sets it back to
        /// null so the next access builds and initializes a new one.
        /// </summary>
        private Instance _instance;

        public event EventHandler<TableCreatedArgs> TableCreated;
        public event EventHandler<DatabaseCreatedArgs> DatabaseCreated;
        public delegate UserEntry GetCurrentUserEntryHandler();
        /// <summary>
        /// Lets the owner supply the current user; CurrentUser returns null while no handler is
        /// attached.
        /// </summary>
        public event GetCurrentUserEntryHandler GetCurrentUserEntry;

        public BaseDatastore(DatabaseDefinition Definition)
        {
            _definition = Definition;
        }

        public void Connect()
        {
            // DatafilePath is treated as a directory; DatabaseFullname appends the file name
            // straight to its FullName.
            _databaseDirectory = new System.IO.DirectoryInfo(_definition.DatafilePath);

            CreateDatabase();
        }

        public virtual void Disconnect()
        {
            // Every exception from Term is swallowed, including the one raised when Disconnect
            // runs before the instance was ever created.
            try { _instance.Term(); }
            catch { }
            _instance = null;
        }

        protected Instance Instance
        {
            get
            {
                if (_instance == null)
                {
                    // ESENT reads these parameters at Init, so they must all be set before the
                    // Init call.
                    _instance = new Instance(_definition.InstanceName);

                    _instance.Parameters.SystemDirectory = _definition.SystemPath;
                    _instance.Parameters.LogFileDirectory = _definition.LogfilePath;
                    _instance.Parameters.CreatePathIfNotExist = _definition.CreatePathIfNotExist;
                    _instance.Parameters.CircularLog = _definition.CircularLog;
                    _instance.Parameters.MaxVerPages = _definition.MaxVerPages;
                    _instance.Init();
                }

                return _instance;
            }
        }

        protected void CreateDatabase(bool defrag = false)
        {
            bool created = false;

            // The data directory has to exist before ESENT can create the database file in it.
            if (!_databaseDirectory.Exists)
                _databaseDirectory.Create();

            // The first access to Instance here creates and initializes the instance.
            using (Session session = new Session(Instance))
            {
                JET_DBID databaseid;

                try
                {
                    // An ESENT error other than FileNotFound, including one thrown from
                    // CreateTables, is caught and ignored, so created stays false and no event is
                    // raised.
                    Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                    Api.JetOpenDatabase(session, DatabaseFullname, null, out databaseid, OpenDatabaseGrbit.None);

                    CreateTables(session, databaseid);
                }
                catch (EsentErrorException ex)
                {
                    if (ex.Error == JET_err.FileNotFound)
                    {
                        // JetCreateDatabase leaves the new database attached and open, so the
                        // tables can be created at once.
                        Api.JetCreateDatabase(session, DatabaseFullname, null, out databaseid, CreateDatabaseGrbit.OverwriteExisting);

                        CreateTables(session, databaseid);

                        created = true;
                    }
                }
            }

            // Raised after the session is disposed, so handlers run outside the session.
            if (created == true)
            {
                OnDatabaseCreated(new DatabaseCreatedArgs(DatabaseFullname));
            }
        }

        /// <summary>
        /// All tables are created or updated in a single transaction, committed only after every
        /// CreateTable succeeds; an exception disposes the transaction without committing it.
        /// </summary>
        protected void CreateTables(Session CurrentSession, JET_DBID DatabaseId)
        {
            using (Transaction transaction = new Transaction(CurrentSession))
            {
                foreach (TableDefinition table in this._definition.Tables.Values)
                {
                    CreateTable(CurrentSession, DatabaseId, table);
                }

                transaction.Commit(CommitTransactionGrbit.None);
            }
        }

        protected void CreateTable(Session CurrentSession, JET_DBID DatabaseId, TableDefinition NewTable)
        {
            JET_TABLEID table;

            // TryOpenTable returns false when the table does not exist, which selects the full
            // creation path.
            if (!Api.TryOpenTable(CurrentSession, DatabaseId, NewTable.Name, OpenTableGrbit.None, out table))
            {
                Api.JetCreateTable(CurrentSession, DatabaseId, NewTable.Name, NewTable.InitalPages, NewTable.Density, out table);

                foreach (ColumnDefinition column in NewTable.Columns.Values)
                {
                    JET_COLUMNID tempColId;
                    Api.JetAddColumn(CurrentSession, table, column.Name, column.Definition, null, 0, out tempColId);
                }

                foreach (IndexDefinition index in NewTable.Indexes.Values)
                {
                    Api.JetCreateIndex(CurrentSession, table, index.Name, index.GRbit, index.Definition, index.Length, index.Density);
                }

                // Raised before CreateTables commits, so handlers see a table whose creation is
                // not yet committed.
                OnTableCreated(new TableCreatedArgs(NewTable.Name));
            }
            else
            {
                // check for new columns
                foreach (ColumnDefinition column in NewTable.Columns.Values)
                {
                    // Any exception from the column lookup counts as a missing column, which is
                    // then added; columns that already exist are left as they are, even if their
                    // definition changed.
                    try
                    {
                        JET_COLUMNDEF definition;
                        Api.JetGetTableColumnInfo(CurrentSession, table, column.Name, out definition);
                    }
                    catch
                    {
                        JET_COLUMNID tempColId;
                        Api.JetAddColumn(CurrentSession, table, column.Name, column.Definition, null, 0, out tempColId);
                    }
                }

                // check for new indexes
                foreach (var index in NewTable.Indexes.Values)
                {
                    try
                    {
                        JET_INDEXID indexId;
                        // Indexes are looked up by table name and index name, so a renamed
                        // IndexDefinition.Name leads to a new index.
                        Api.JetGetIndexInfo(CurrentSession, DatabaseId, NewTable.Name, index.Name, out indexId, JET_IdxInfo.IndexId);
                    }
                    catch
                    {
                        Api.JetCreateIndex(CurrentSession, table, index.Name, index.GRbit, index.Definition, index.Length, index.Density);
                    }
                }
            }

            // Closes the table opened or created above, in both branches.
            Api.JetCloseTable(CurrentSession, table);
        }

        protected string DatabaseFullname
        {
            // For example, a FullName ending in a separator such as "C:\App\Data\User\" plus
            // "User.edb" gives "C:\App\Data\User\User.edb".
            get { return _databaseDirectory.FullName + _definition.Name; }
        }

        /// <summary>
        /// Copying the delegate to a local variable keeps a handler that unsubscribes between the
        /// check and the call from causing a null invocation.
        /// </summary>
        protected void OnTableCreated(TableCreatedArgs e)
        {
            EventHandler<TableCreatedArgs> handler = TableCreated;
            if (handler != null) { handler(this, e); }
        }

        protected void OnDatabaseCreated(DatabaseCreatedArgs e)
        {
            EventHandler<DatabaseCreatedArgs> handler = DatabaseCreated;
            if (handler != null) { handler(this, e); }
        }

        /// <summary>
        /// Returns null when no handler is attached to GetCurrentUserEntry.
        /// </summary>
        public UserEntry CurrentUser()
        {
            return this.GetCurrentUserEntry?.Invoke();
        }
    }
}
