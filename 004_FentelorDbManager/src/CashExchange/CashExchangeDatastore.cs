/*
 * Saves cash exchange entries in the SQLite CashExchanges table. Each row holds the Legal,
 * Accounted and transaction-date columns, plus the whole entry binary-serialized in Data. Store
 * treats DatastoreId 0 as never saved: it inserts with Id = current maximum + 1, and otherwise
 * rewrites the row with that Id. GetAllUnaccounted deserializes the rows chosen for the current
 * cashier's Legal value and copies each row Id back into the entry. Every operation opens and
 * disposes its own connection to DbPath, which is why Connect and Disconnect have nothing to do.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;
using Dradario.Isupos.Client.Base;
using Dradario.Isupos.Client.Base.Data.CashExchange;
using Dradario.Isupos.Client.Base.Data.SQLTools;
using Fentelor.DbManager.Extensions;
using log4net;

namespace Fentelor.DbManager.CashExchange
{
    public class CashExchangeDatastore : SQLiteDatastore, ICashExchangeDatastore
    {
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// dbPath is a full SQLite connection string, such as the "URI=file:..." value that
        /// Datastore builds.
        /// </summary>
        public CashExchangeDatastore(string dbPath) => DbPath = dbPath;
        public List<CashExchangeEntry> GetAllUnaccounted()
        {
            var ret = new List<CashExchangeEntry>();

            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);
                using (var cmd = new SQLiteCommand(con))
                {
                    cmd.CommandText = CashExchangeSqlQueries.Select.AllUnaccounted;
                    // The rows are filtered by the Legal value of the logged-in cashier, read at
                    // call time.
                    cmd.Parameters.AddWithValue("@Legal", Cashier.CurrentUserLegal);

                    var reader = cmd.ExecuteReader();
                    if (reader.HasRows)
                    {
                        var serializer = new BinarySerializer();
                        while (reader.Read())
                        {
                            // The query must return Id as column 0 and the serialized entry as
                            // column 1. Both the cast to byte[] and GetInt32 depend on that order.
                            var data = (byte[]) reader.GetValue(1);
                            var rec = serializer.Deserialize<CashExchangeEntry>(data);
                            // The Id is set after deserializing, so a later Store of this object
                            // updates the same row and does not insert a duplicate.
                            rec.DatastoreId = reader.GetInt32(0);
                            ret.Add(rec);
                        }
                    }
                }
            }

            return ret;
        }

        [Obsolete("Not used for sqlite datastore")]
        public void Connect()
        {
        }

        [Obsolete("Not used for sqlite datastore")]
        public void Disconnect()
        {
        }

        private void UpdateEntry(CashExchangeEntry entry, Func<System.Runtime.Serialization.ISerializable, byte[]> serialize)
        {
            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);
                using (var t = con.BeginTransaction())
                {
                    using (var cmd = new SQLiteCommand(con))
                    {
                        // The row is matched on DatastoreId. Every indexed column and the blob are
                        // rewritten, so they stay in step with the serialized entry.
                        cmd.CommandText = CashExchangeSqlQueries.Update.OneCashExchangeOnId;
                        cmd.Parameters.AddWithValue("@Id", entry.DatastoreId);
                        cmd.Parameters.AddWithValue("@Legal", entry.Legal);
                        cmd.Parameters.AddWithValue("@Accounted", entry.Accounted);
                        cmd.Parameters.AddWithValue("@DateOfTransactionUtc", entry.DateOfTransactionUtc.ToSqliteUtcString());
                        cmd.Parameters.AddWithValue("@Data", serialize.Invoke(entry));
                        cmd.ExecuteNonQuery();
                    }

                    t.Commit();
                }
            }
        }

        private void InsertNew(CashExchangeEntry entry, Func<System.Runtime.Serialization.ISerializable, byte[]> serialize)
        {
            using (var con = new SQLiteConnection(DbPath))
            {
                con.Open(true);
                using (var t = con.BeginTransaction())
                {
                    int maxId;
                    using (var cmd = new SQLiteCommand(con))
                    {
                        // Reading the maximum and inserting inside one transaction on one
                        // connection makes both steps see the same table state.
                        cmd.CommandText = CashExchangeSqlQueries.Select.MaxIdOnCashExchange;
                        var o = cmd.ExecuteScalar();

                        maxId = 0;
                        try
                        {
                            // MAX over an empty table returns DBNull, so the first entry gets Id
                            // 1. A value beyond Int32 range makes Convert throw OverflowException.
                            // It is logged and rethrown, and the transaction is disposed without a
                            // commit.
                            maxId = o.GetType() == typeof(DBNull) ? 0 : Convert.ToInt32(o);
                        }
                        catch (OverflowException)
                        {
                            _log.FatalFormat("Max Id reached of {0}", "CashExchangeEntry");
                            throw;
                        }
                    }

                    // Example: if the largest Id is 41, the entry is stored as 42, and DatastoreId
                    // is set to 42 before the insert runs.
                    var newId = maxId + 1;
                    entry.DatastoreId = newId;

                    using (var cmd = new SQLiteCommand(con))
                    {
                        cmd.CommandText = CashExchangeSqlQueries.Insert.CashExchange;
                        cmd.Parameters.AddWithValue("@Id", newId);
                        cmd.Parameters.AddWithValue("@Legal", entry.Legal);
                        cmd.Parameters.AddWithValue("@Accounted", entry.Accounted);
                        cmd.Parameters.AddWithValue("@DateOfTransactionUtc", entry.DateOfTransactionUtc.ToSqliteUtcString());
                        cmd.Parameters.AddWithValue("@Data", serialize.Invoke(entry));
                        cmd.ExecuteNonQuery();
                    }

                    t.Commit();
                }
            }
        }

        public void Store(CashExchangeEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException("entry");

            try
            {
                var serializer = new BinarySerializer();

                // Zero marks an entry that has never been stored. Any other value is taken as an
                // existing row Id.
                if (entry.DatastoreId == 0)
                {
                    InsertNew(entry, serializer.Serialize);
                }
                else
                {
                    UpdateEntry(entry, serializer.Serialize);
                }
            }
            catch (Exception)
            {
                // Any failure from serializing, inserting or updating is logged and then rethrown,
                // so the caller still sees the original exception.
                _log.FatalFormat("Could not save {0}", "CashExchangeEntry");
                throw;
            }
        }

        public void Delete(CashExchangeEntry entry)
        {
        }
    }
}
