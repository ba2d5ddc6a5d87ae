/*
 * Keeps SettingsEntry objects in the ESENT Settings table, one row per key, with the whole entry
 * serialized into the Data column. Each public operation opens its own Session, attaches and opens
 * the database, opens the table, and then seeks on an index: the Key index for reads and the Id
 * index for updates and deletes. GetSetting creates and stores an empty entry when a key is
 * missing, so a read can also write. Store picks insert or update from the entry's DatastoreId,
 * which inserts fill with the auto-increment Id and loads copy from the row.
 */
using Microsoft.Isam.Esent.Interop;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Dradario.Isupos.Client.Base.Data.Settings;

namespace Dradario.Isupos.Client.EsentDatastore.Settings
{
    /// <summary>
    /// Provides basic access to settings store
    /// Store values with datastore id
    /// Load values with search key
    /// </summary>
    public class SettingsDatastore : BaseDatastore, ISettingsDatastore
    {
        /// <summary>
        /// The definition must contain a Settings table with Id, Key and Data columns and with Id
        /// and Key indexes under those dictionary keys, as SettingsDatabaseDefinition provides.
        /// Every method here looks these up through _definition.
        /// </summary>
        public SettingsDatastore(DatabaseDefinition Definition)
            : base(Definition)
        {
        }

        /// <summary>
        /// Load setting data from current position
        /// </summary>
        private SettingsEntry LoadSettingData(
            TableDefinition tableDef, 
            Session session, 
            Table table)
        {
            // The cursor must already be on a row. Column ids are resolved by name from the open
            // table on every call.
            var columnIds = Api.GetColumnDictionary(session, table);
            var columnIdId = columnIds[tableDef.Columns["Id"].Name];
            var columnIdData = columnIds[tableDef.Columns["Data"].Name];

            // Accessing .Value throws if Id is null. The Key column is not read here; the key
            // comes from the deserialized object.
            var currentId = Api.RetrieveColumnAsInt32(session, table, columnIdId).Value;
            // RetrieveColumn returns the raw Data bytes, which must hold a
            // BinaryFormatter-serialized SettingsEntry. The cast throws if some other type was
            // stored.
            MemoryStream stream = new MemoryStream(
                Api.RetrieveColumn(session, table, columnIdData));
            BinaryFormatter deserializer = new BinaryFormatter();
            SettingsEntry newEntry = (SettingsEntry)deserializer.Deserialize(stream);
            stream.Close();

            // The row's Id replaces whatever id was serialized, so the returned entry always
            // carries the id of the row it was read from.
            newEntry.DatastoreId = currentId;

            return newEntry;
        }

        /// <summary>
        /// Get value for given key
        /// </summary>
        public SettingsEntry GetSetting(string key)
        {
            SettingsEntry currentEntry = null;

            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, 
                    OpenDatabaseGrbit.None);

                var settingTableDefinition = _definition.Tables["Settings"];
                using (Table table = new Table(
                    session, dbid, settingTableDefinition.Name, OpenTableGrbit.None))
                {
                    // The seek uses the ix_Key index, which is reached through the dictionary key
                    // "Key".
                    Api.JetSetCurrentIndex(
                        session, 
                        table, 
                        settingTableDefinition.Indexes["Key"].Name);
                    // The key is encoded as Unicode to match the column's code page. SeekEQ
                    // matches only an exact key, and TrySeek returns false rather than throwing
                    // when no row matches.
                    Api.MakeKey(session, table, key, Encoding.Unicode, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        currentEntry = LoadSettingData(settingTableDefinition, session, table);
                    }
                }
            }

            // This check runs after the read session is disposed, so Store opens a separate
            // session for the insert.
            if (currentEntry == null)
            {
                currentEntry = new SettingsEntry();
                currentEntry.Key = key;
                currentEntry.Value = null;
                // Store sees DatastoreId 0 and inserts, and AddSettingsEntry writes the new id
                // onto this same object. For example, a first GetSetting("a") inserts a row and
                // returns an entry with Value null and a DatastoreId such as 1; the next call for
                // "a" finds that row by key.
                Store(currentEntry);
            }

            return currentEntry;
        }

        /// <summary>
        /// Store data object in datastore
        /// </summary>
        public void Store(SettingsEntry entry)
        {
            // Any id above zero counts as an existing row, while zero or a negative id inserts.
            // ESENT auto-increment values start at 1, so ids read from stored rows always take the
            // update path.
            if (entry.DatastoreId > 0)
            {
                UpdateSettingsEntry(entry);
            } else
            {
                AddSettingsEntry(entry);
            }
        }

        /// <summary>
        /// Update settings entry in database (based on datastore id)
        /// </summary>
        protected void UpdateSettingsEntry(SettingsEntry entry)
        {
            // The row is found by Id only. If no row has entry.DatastoreId, the method returns
            // without writing anything and without raising an error.
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid,
                    OpenDatabaseGrbit.None);

                var settingTableDefinition = _definition.Tables["Settings"];
                using (Table table = new Table(
                    session, dbid, settingTableDefinition.Name, OpenTableGrbit.None))
                {
                    var columnIds = Api.GetColumnDictionary(session, table);
                    var columnIdId = columnIds[settingTableDefinition.Columns["Id"].Name];
                    var columnIdKey = columnIds[settingTableDefinition.Columns["Key"].Name];
                    var columnIdData = columnIds[settingTableDefinition.Columns["Data"].Name];

                    Api.JetSetCurrentIndex(
                        session,
                        table,
                        settingTableDefinition.Indexes["Id"].Name);
                    Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        // The transaction begins after the seek. Disposing it without Commit, as
                        // happens when Save throws, rolls the replace back.
                        using (var tx = new Transaction(session))
                        {
                            using (var update = new Update(session, table, JET_prep.Replace))
                            {
                                // Key is rewritten here, so an update can change it. A key already
                                // held by another row breaks the unique ix_Key index and makes
                                // Save throw.
                                Api.SetColumn(session, table, columnIdKey, entry.Key, Encoding.Unicode);

                                // The whole entry, including Key and DatastoreId, goes into Data.
                                // The serializer used here and the BinaryFormatter in
                                // LoadSettingData therefore have to stay compatible.
                                Api.SerializeObjectToColumn(session, table, columnIdData, entry);

                                update.Save();
                            }

                            tx.Commit(CommitTransactionGrbit.None);
                        } // {end using tx}
                    }
                }
            }
        }

        /// <summary>
        /// Delete settings entry from database (based on datastore id, as Store updates by it).
        /// A missing row is not an error.
        /// </summary>
        public void Delete(SettingsEntry entry)
        {
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid,
                    OpenDatabaseGrbit.None);

                var settingTableDefinition = _definition.Tables["Settings"];
                using (Table table = new Table(
                    session, dbid, settingTableDefinition.Name, OpenTableGrbit.None))
                {
                    Api.JetSetCurrentIndex(
                        session,
                        table,
                        settingTableDefinition.Indexes["Id"].Name);
                    // An entry that was never stored has DatastoreId 0, and no auto-increment row
                    // has that id, so nothing is deleted for it.
                    Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
                    if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
                    {
                        Api.JetDelete(session, table);
                    }
                }
            }
        }

        /// <summary>
        /// Insert settings entry into database
        /// </summary>
        protected void AddSettingsEntry(SettingsEntry entry)
        {
            // The insert runs inside a transaction that is committed only after Save. Any
            // exception before Commit rolls the insert back.
            using (var session = new Session(Instance))
            {
                Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
                JET_DBID dbid;
                Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid,
                    OpenDatabaseGrbit.None);

                var settingTableDefinition = _definition.Tables["Settings"];
                using (Table table = new Table(
                    session, dbid, settingTableDefinition.Name, OpenTableGrbit.None))
                {
                    var columnIds = Api.GetColumnDictionary(session, table);
                    var columnIdId = columnIds[settingTableDefinition.Columns["Id"].Name];
                    var columnIdKey = columnIds[settingTableDefinition.Columns["Key"].Name];
                    var columnIdData = columnIds[settingTableDefinition.Columns["Data"].Name];

                    using (var tx = new Transaction(session))
                    {
                        using (var update = new Update(session, table, JET_prep.Insert))
                        {
                            // RetrieveCopy reads from the pending insert's copy buffer, where
                            // ESENT has already placed the auto-increment Id before the row is
                            // saved.
                            var autoId = Api.RetrieveColumnAsInt32(
                                session, table, columnIdId, RetrieveColumnGrbit.RetrieveCopy);
                            // DatastoreId is set before serialization, so the stored blob carries
                            // its own row id, and the caller's object receives the same id.
                            entry.DatastoreId = autoId.Value;

                            Api.SetColumn(session, table, columnIdKey,
                                entry.Key, Encoding.Unicode);

                            Api.SerializeObjectToColumn(
                                session, table, columnIdData, entry);

                            update.Save();
                        }

                        tx.Commit(CommitTransactionGrbit.None);
                    } // {end using tx}
                }
            }
        }
    }
}
