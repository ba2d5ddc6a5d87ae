/*
 * Stores matrix button entries and settings entries in an ESENT database. Each object is
 * serialized with BinaryFormatter into a Data column next to an integer Id column. Button entries
 * are read through an in-memory list that is filled from the MatrixButtonSettings table on first
 * use; adds, updates and deletes write to the table first and then patch that list under one lock.
 * Settings are read and written straight against the Settings table, by Key or by Id, with no
 * cache. Every method that touches a table opens its own session, attaches and opens the database,
 * and disposes the session before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Settings;
using log4net;
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.Settings {
  /// <summary>
  /// Serves two tables from one class; only the button table is cached, so settings changes are
  /// always visible on the next read, while button reads never return to the table once the cache
  /// is loaded.
  /// </summary>
  public class MatrixButtonDatastore : BaseDatastore, IMatrixButtonDatastore, IDatastore<MatrixButtonEntry> {
    private static readonly ILog log =
      LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Holds every button row read at first load plus entries added since. It is replaced once by
    /// LoadCache and then patched by UpdateEntry, AddEntry and Delete, and it is only touched
    /// inside a lock on ThatDavyJonesBloak.
    /// </summary>
    private List<MatrixButtonEntry> buttonCache = new List<MatrixButtonEntry>();
    /// <summary>
    /// Guards both buttonCache and buttonCacheLoaded, so a reader never sees the flag set before
    /// the list is in place.
    /// </summary>
    private readonly object ThatDavyJonesBloak = new object();
    /// <summary>
    /// Set to true once and never cleared, so later calls never reread the table even if another
    /// process changes it.
    /// </summary>
    private bool buttonCacheLoaded;

    public MatrixButtonDatastore(DatabaseDefinition Definition)
      : base(Definition) {}

    /// <summary>
    /// The cache is read from the database once, on the first call, whether or not the table has
    /// rows.
    /// </summary>
    private void LoadCache() {
      // The table scan runs while the lock is held, so concurrent first callers wait for one load
      // instead of each scanning the table.
      lock (ThatDavyJonesBloak) {
        if (!buttonCacheLoaded) {
          buttonCache = _getMatrixButtonEntryList();
          buttonCacheLoaded = true;
        }
      }
    }


    /// <summary>
    /// Reads the row the cursor is already on, so the caller must have positioned it with a seek or
    /// move. DatastoreId is taken from the Id column and overwrites whatever Id was inside the
    /// serialized blob.
    /// </summary>
    private MatrixButtonEntry LoadData(TableDefinition tableDef, Session session, Table table) {
      IDictionary<string, JET_COLUMNID> columnDict =
        Api.GetColumnDictionary(session, table);

      var idColumn = columnDict[tableDef.Columns["Id"].Name];
      var dataColumn = columnDict[tableDef.Columns["Data"].Name];
      var Id = Api.RetrieveColumnAsInt32(session, table, idColumn).Value;
      var stream = new System.IO.MemoryStream(Api.RetrieveColumn(session, table, dataColumn));
      var formatter = new BinaryFormatter();
      var retVal = (MatrixButtonEntry) formatter.Deserialize(stream);
      stream.Close();
      retVal.DatastoreId = Id;
      return retVal;
    }

    /// <summary>
    /// Returns the cached object itself rather than a copy, or null when no cached entry has that
    /// Id; changes made by the caller show up in the cache.
    /// </summary>
    public MatrixButtonEntry GetMatrixButtonEntry(int datastoreId) {
      MatrixButtonEntry matrixButtonEntry = null;
      LoadCache();
      lock (ThatDavyJonesBloak) {
        matrixButtonEntry = buttonCache.FirstOrDefault(e => e.DatastoreId == datastoreId);
      }

      return matrixButtonEntry;
    }

    /// <summary>
    /// Reads one row by Id directly from the table, bypassing the cache, and returns null when the
    /// seek finds no row.
    /// </summary>
    private MatrixButtonEntry _getMatrixButtonEntry(int datastoreId) {
      MatrixButtonEntry matrixButtonEntry = null;
      using (var session = new Session(Instance)) {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        TableDefinition tableDef = _definition.Tables["MatrixButtonSettings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None)) {
          // The index must be set before MakeKey, because the key is built for the current index
          // and SeekEQ matches it exactly.
          Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Id"].Name);
          Api.MakeKey(session, table, datastoreId, MakeKeyGrbit.NewKey);
          if (Api.TrySeek(session, table, SeekGrbit.SeekEQ)) {
            matrixButtonEntry = LoadData(tableDef, session, table);
          }
        }
      }
      return matrixButtonEntry;
    }

    public List<MatrixButtonEntry> GetMatrixButtonEntryList() {
      LoadCache();
      lock (ThatDavyJonesBloak) {
        // ToList makes a new list, so callers can add or remove items without changing the cache,
        // though the entries inside are the same objects.
        return (buttonCache ?? new List<MatrixButtonEntry>()).ToList();
      }
    }

    private List<MatrixButtonEntry> _getMatrixButtonEntryList() {
      List<MatrixButtonEntry> retVal = new List<MatrixButtonEntry>();
      using (Session session = new Session(Instance)) {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["MatrixButtonSettings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None)) {
          // Positioning before the first row lets the first TryMoveNext land on row one; an empty
          // table yields an empty list.
          Api.MoveBeforeFirst(session, table);
          while (Api.TryMoveNext(session, table)) {
            MatrixButtonEntry entry = LoadData(tableDef, session, table);
            retVal.Add(entry);
          }
        }
      }
      return retVal;
    }

    public MatrixButtonEntry NewMatrixButtonEntry() {
      return new MatrixButtonEntry();
    }

    /// <summary>
    /// A positive DatastoreId means the entry already has a row. For example, an entry with Id 0 is
    /// inserted and receives its Id, and storing it again with Id 5 replaces row 5.
    /// </summary>
    public void Store(MatrixButtonEntry entry) {
      if (entry.DatastoreId > 0)
        UpdateEntry(entry);
      else
        AddEntry(entry);
    }

    /// <summary>
    /// Finds the row by DatastoreId and replaces only its Data blob. If no row matches, nothing is
    /// written, but the cache patch below is still attempted.
    /// </summary>
    protected void UpdateEntry(MatrixButtonEntry entry) {
      using (Session session = new Session(Instance)) {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["MatrixButtonSettings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None)) {
          IDictionary<string, JET_COLUMNID> columnDict =
            Api.GetColumnDictionary(session, table);
          var idColumn = columnDict[tableDef.Columns["Id"].Name];
          var dataColumn = columnDict[tableDef.Columns["Data"].Name];
          Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Id"].Name);
          Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
          if (Api.TrySeek(session, table, SeekGrbit.SeekEQ)) {
            // If anything throws before Commit, disposing the Update cancels the prepared replace
            // and disposing the Transaction rolls it back.
            using (Transaction transaction = new Transaction(session))
            using (var update = new Update(session, table, JET_prep.Replace)) {
              var stream = new System.IO.MemoryStream();
              var formatter = new BinaryFormatter();
              formatter.Serialize(stream, entry);
              Api.SetColumn(session, table, dataColumn, stream.ToArray());
              update.Save();
              transaction.Commit(CommitTransactionGrbit.None);
            }
          }
        }
      }
      lock (ThatDavyJonesBloak) {
        // FindIndex returns -1 when no cached entry has this Id, including when the cache is not
        // loaded yet; the indexer then throws, and the error is logged while the cache stays
        // unchanged.
        try {
          // update however much you can
          buttonCache[buttonCache.FindIndex(e => e.DatastoreId == entry.DatastoreId)] =
            entry;
        } catch (Exception e) {
          log.Error("Unable to update button cache", e);
        }
      }
    }

    /// <summary>
    /// Inserts a new row and gives the entry its Id before serializing, so the stored blob carries
    /// its own DatastoreId.
    /// </summary>
    protected void AddEntry(MatrixButtonEntry entry) {
      using (Session session = new Session(Instance)) {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["MatrixButtonSettings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None)) {
          IDictionary<string, JET_COLUMNID> columnDict =
            Api.GetColumnDictionary(session, table);
          var idColumn = columnDict[tableDef.Columns["Id"].Name];
          var dataColumn = columnDict[tableDef.Columns["Data"].Name];
          using (var transaction = new Transaction(session))
          using (var update = new Update(session, table, JET_prep.Insert)) {
            // RetrieveCopy reads the pending insert's copy buffer, which is how the Id that the
            // new row will get is known before Save.
            var Id = Api.RetrieveColumnAsInt32(session, table, idColumn,
                RetrieveColumnGrbit.RetrieveCopy).Value;
            entry.DatastoreId = Id;
            var stream = new System.IO.MemoryStream();
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, entry);
            Api.SetColumn(session, table, dataColumn, stream.ToArray());
            update.Save();
            transaction.Commit(CommitTransactionGrbit.None);
          }
        }
      }
      lock (ThatDavyJonesBloak) {
        // If the cache is not loaded, the first load will read this row from the table anyway;
        // appending here too would list it twice.
        if (buttonCacheLoaded)
          buttonCache.Add(entry);
      }
    }
    /// <summary>
    /// Removes the row with the entry's Id if one exists, then removes it from the cache.
    /// </summary>
    public void Delete(MatrixButtonEntry entry) {
      using (Session session = new Session(Instance)) {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["MatrixButtonSettings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None)) {
          Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Id"].Name);
          Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
          if (Api.TrySeek(session, table, SeekGrbit.SeekEQ)) {
            Api.JetDelete(session, table);
          }
        }
        
      }
      lock (ThatDavyJonesBloak) {
        try {
          // When the Id is not cached, FindIndex gives -1 and RemoveAt throws; this is logged
          // rather than passed to the caller, so the row deletion still stands.
          buttonCache.RemoveAt(buttonCache.FindIndex(e => e.DatastoreId == entry.DatastoreId));
        } catch (Exception e) {
          log.Error("Unable to delete button from cache.", e);
        }
      }
    }


    /// <summary>
    /// Works like LoadData, but a blob that cannot be deserialized is logged and replaced by an
    /// entry with the given key and a null Value, so one bad row does not fail the read.
    /// DatastoreId is still set from the row, so a later SetSetting replaces that row instead of
    /// adding another.
    /// </summary>
    private SettingsEntry LoadSettingData(TableDefinition tableDef, Session session, Table table, string key)
    {
      SettingsEntry retVal = null;
      IDictionary<string, JET_COLUMNID> columnDict =
          Api.GetColumnDictionary(session, table);
      var idColumn = columnDict[tableDef.Columns["Id"].Name];
      var dataColumn = columnDict[tableDef.Columns["Data"].Name];

      var Id = Api.RetrieveColumnAsInt32(session, table, idColumn).Value;
      var data = Api.RetrieveColumn(session, table, dataColumn);
      try
      {
        var stream = new System.IO.MemoryStream(data);
        var formatter = new BinaryFormatter();
        retVal = (SettingsEntry)formatter.Deserialize(stream);
        stream.Close();
      }
      catch (Exception e)
      {
        log.Fatal("Unserializable settings. Key: " + key, e);
        retVal = new SettingsEntry { Key = key, Value = null };
      }
      retVal.DatastoreId = Id;
      return retVal;
    }

    /// <summary>
    /// Looks the key up on the Key index. When no row matches, it builds an entry with a null Value
    /// and passes it to SetSetting, so reading an unknown key adds a row and the returned entry
    /// carries the Id that insert assigned.
    /// </summary>
    public SettingsEntry GetSetting(string key)
    {
      SettingsEntry retVal = null;
      using (var session = new Session(Instance))
      {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["Settings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None))
        {
          Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Key"].Name);
          // The key is encoded as Unicode to match how the Key column is written in
          // UpdateSettingsEntry and AddSettingsEntry; a different encoding would never seek equal.
          Api.MakeKey(session, table, key, Encoding.Unicode, MakeKeyGrbit.NewKey);
          if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
          {
            retVal = LoadSettingData(tableDef, session, table, key);
          }
        }
      }
      if (retVal == null)
      {
        retVal = new SettingsEntry();
        retVal.Key = key;
        retVal.Value = null;
        SetSetting(retVal);
      }
      return retVal;
    }
    

    /// <summary>
    /// Uses the same rule as Store: a positive DatastoreId replaces the existing row, and anything
    /// else inserts.
    /// </summary>
    public void SetSetting(SettingsEntry entry)
    {
      if(entry.DatastoreId > 0)
        UpdateSettingsEntry(entry);
      else
        AddSettingsEntry(entry);
    }

    /// <summary>
    /// Entries without a positive DatastoreId have never been stored and are ignored, even though
    /// Delete itself finds the row by Key.
    /// </summary>
    public void DeleteSetting(SettingsEntry setting)
    {
      if (setting.DatastoreId > 0)
      {
        Delete(setting);
      }
    }


    /// <summary>
    /// Finds the row by Key, not by DatastoreId, and deletes it when found; no cache needs
    /// updating.
    /// </summary>
    public void Delete(SettingsEntry entry)
    {
      string key = entry.Key;

      using (Session session = new Session(Instance))
      {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["Settings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None))
        {
          Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Key"].Name);
          Api.MakeKey(session, table, key, Encoding.Unicode, MakeKeyGrbit.NewKey);
          if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
          {
            Api.JetDelete(session, table);
          }
        }
      }

    }


    /// <summary>
    /// Finds the row by Id and rewrites both Key and Data, so changing an entry's Key renames its
    /// row. If no row has that Id, nothing is written.
    /// </summary>
    protected void UpdateSettingsEntry(SettingsEntry entry)
    {
      using (Session session = new Session(Instance))
      {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["Settings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None))
        {
          IDictionary<string, JET_COLUMNID> columnDict =
            Api.GetColumnDictionary(session, table);
          var idColumn = columnDict[tableDef.Columns["Id"].Name];
          var keyColumn = columnDict[tableDef.Columns["Key"].Name];
          var dataColumn = columnDict[tableDef.Columns["Data"].Name];
          Api.JetSetCurrentIndex(session, table, tableDef.Indexes["Id"].Name);
          Api.MakeKey(session, table, entry.DatastoreId, MakeKeyGrbit.NewKey);
          if (Api.TrySeek(session, table, SeekGrbit.SeekEQ))
          {
            using (Transaction transaction = new Transaction(session))
            using (var update = new Update(session, table, JET_prep.Replace))
            {
              Api.SetColumn(session, table, keyColumn, entry.Key, System.Text.Encoding.Unicode);
              var stream = new System.IO.MemoryStream();
              var formatter = new BinaryFormatter();
              formatter.Serialize(stream, entry);
              Api.SetColumn(session, table, dataColumn, stream.ToArray());
              update.Save();
              transaction.Commit(CommitTransactionGrbit.None);
            }
          }
        }
      }
    }

    /// <summary>
    /// Follows the same insert pattern as AddEntry, but also writes the Key column so GetSetting
    /// and Delete can seek by Key.
    /// </summary>
    protected void AddSettingsEntry(SettingsEntry entry)
    {
      using (Session session = new Session(Instance))
      {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["Settings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None))
        {
          IDictionary<string, JET_COLUMNID> columnDict =
            Api.GetColumnDictionary(session, table);
          var idColumn = columnDict[tableDef.Columns["Id"].Name];
          var keyColumn = columnDict[tableDef.Columns["Key"].Name];
          var dataColumn = columnDict[tableDef.Columns["Data"].Name];
          using (var transaction = new Transaction(session))
          using (var update = new Update(session, table, JET_prep.Insert))
          {
            var Id = Api.RetrieveColumnAsInt32(session, table, idColumn, RetrieveColumnGrbit.RetrieveCopy).Value;
            entry.DatastoreId = Id;
            Api.SetColumn(session, table, keyColumn, entry.Key, System.Text.Encoding.Unicode);
            var stream = new System.IO.MemoryStream();
            var formatter = new BinaryFormatter();
            formatter.Serialize(stream, entry);
            Api.SetColumn(session, table, dataColumn, stream.ToArray());
            update.Save();
            transaction.Commit(CommitTransactionGrbit.None);

          }

        }
        
      }
    }

    /// <summary>
    /// Returns the keys in the table's scan order. Keys starting with an underscore are left out
    /// unless IncludeTheLot is true.
    /// </summary>
    public List<string> GetSettingsList(bool IncludeTheLot = false)
    {
      var retVal = new List<string>();
      using (Session session = new Session(Instance))
      {
        Api.JetAttachDatabase(session, DatabaseFullname, AttachDatabaseGrbit.None);
        JET_DBID dbid;
        Api.JetOpenDatabase(session, DatabaseFullname, null, out dbid, OpenDatabaseGrbit.None);
        var tableDef = _definition.Tables["Settings"];
        using (var table = new Table(session, dbid, tableDef.Name, OpenTableGrbit.None))
        {
          var columDict = Api.GetColumnDictionary(session, table);
          var keyColumn = columDict[tableDef.Columns["Key"].Name];
          Api.MoveBeforeFirst(session, table);
          while (Api.TryMoveNext(session, table)){
            var key = Api.RetrieveColumnAsString(session, table, keyColumn);
            // For example, with keys "_x" and "Printer", the default call returns only "Printer",
            // while passing true returns both.
            if (!key.StartsWith("_") | IncludeTheLot) retVal.Add(key);
          }
        }
      }
      return retVal;
    }

  }
}
