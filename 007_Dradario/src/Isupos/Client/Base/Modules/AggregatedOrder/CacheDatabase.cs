/*
 * Keeps a local SQLite cache of aggregated-order locks, each one an Id paired with an UpdateToken,
 * in a file under the common application data folder. The constructor runs migrations before any
 * query can happen, and the query methods then each open their own short-lived connection to that
 * same file. Every query method catches all exceptions and logs them as fatal instead of throwing.
 * Readers therefore get an empty or partial list, or null, on failure, and cannot tell a failed
 * lookup from a missing lock.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;
using Dradario.Isupos.Client.Base.Data.WebAPI.AggregatedOrders;
using Dradario.Isupos.Client.Base.Data.SQLTools;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.AggregatedOrder
{
    /// <summary>
    /// Local cache for locks on aggregated orders
    /// </summary>
    public class CacheDatabase
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string FolderPath;
        /// <summary>
        /// Rebuilt on each access from FolderPath. For example, a folder of C:\Data gives
        /// "URI=file:C:\Data\cache\laoc.dat", so the database file sits in a cache subfolder.
        /// </summary>
        private string DbPath { get { return "URI=file:" + FolderPath + "\\cache\\laoc.dat"; } }


        /// <summary>
        /// Constructor
        /// sets up the cache database by running its migrations
        /// </summary>
        public CacheDatabase()
        {
            // FolderPath has to be set before SetupDatabase runs, because the migrator receives
            // DbPath, which is built from FolderPath.
            FolderPath = Cashier.CommonAppDataPath;
            SetupDatabase();
        }


        /// <summary>
        /// Run migrations.
        /// </summary>
        private void SetupDatabase()
        {
            // The migrator gets the same connection string the query methods use, so the tables
            // they query are set up on the same file.
            var migrator = new MigrationManager(DbPath);
            migrator.DoMigrations();
        }


        /// <summary>
        /// Returns one lock per row, and NULL columns become null properties. If an error occurs
        /// partway through reading, the rows added so far are still returned, so a failure can look
        /// like a shorter list.
        /// </summary>
        public ICollection<AggregatedOrderLock> AllLocks()
        {
            List<AggregatedOrderLock> ret = new List<AggregatedOrderLock>();
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = "SELECT Id, UpdateToken FROM LockedAggregatedOrders";
                        command.Prepare();
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Column ordinals are looked up by name, so the mapping does not
                                // depend on the column order in the SELECT.
                                AggregatedOrderLock adToken = new AggregatedOrderLock
                                {
                                    Id = reader.IsDBNull(reader.GetOrdinal("Id")) ? null : reader.GetString(reader.GetOrdinal("Id")),
                                    UpdateToken = reader.IsDBNull(reader.GetOrdinal("UpdateToken")) ? null : reader.GetString(reader.GetOrdinal("UpdateToken"))
                                };
                                ret.Add(adToken);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal("Unable to get OrderLock data from cache", e);
            }

            return ret;
        }

        /// <summary>
        /// Deletes the row whose Id matches. No matching row is not an error. Failures are only
        /// logged, so the caller cannot know whether the lock was removed.
        /// </summary>
        public void RemoveLock(string orderId)
        {
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        command.CommandText = "DELETE FROM LockedAggregatedOrders WHERE Id = @id ";
                        command.Parameters.AddWithValue("@id", orderId);
                        command.Prepare();
                        // ExecuteScalar is used only to run the DELETE, and its result is
                        // discarded.
                        command.ExecuteScalar();
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal("Unable to delete OrderLock data from cache. Id: " + orderId, e);
            }
        }

        /// <summary>
        /// Stores the lock and then reads it back over the same connection. The returned object
        /// shows what is actually in the table, and it is null if any step failed.
        /// </summary>
        public AggregatedOrderLock UpsertLock(AggregatedOrderLock orderLock)
        {
            AggregatedOrderLock ret = null;
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    using (SQLiteCommand commandGet = new SQLiteCommand(connection))
                    {
                        // SQLite's ON CONFLICT(Id) upsert needs a unique or primary-key constraint
                        // on Id. When a row already exists, only its UpdateToken is overwritten,
                        // so at most one row per Id remains.
                        command.CommandText = "INSERT INTO LockedAggregatedOrders (Id, UpdateToken) VALUES (@Id, @UpdateToken) ON CONFLICT(Id) DO UPDATE SET UpdateToken = @UpdateToken WHERE Id = @Id";
                        command.Parameters.AddWithValue("@id", orderLock.Id);
                        command.Parameters.AddWithValue("@UpdateToken", orderLock.UpdateToken);
                        command.Prepare();
                        command.ExecuteScalar();

                        // The read-back runs after the upsert, so it sees either the inserted row
                        // or the updated one.
                        commandGet.CommandText = "SELECT Id, UpdateToken FROM LockedAggregatedOrders WHERE Id = @id LIMIT 1";

                        commandGet.Parameters.AddWithValue("@id", orderLock.Id);
                        commandGet.Prepare();
                        using (var reader = commandGet.ExecuteReader())
                        {
                            // LIMIT 1 means this loop runs at most once, leaving ret null when no
                            // row matches.
                            while (reader.Read())
                            {
                                ret = new AggregatedOrderLock
                                {
                                    Id = reader.IsDBNull(reader.GetOrdinal("Id")) ? null : reader.GetString(reader.GetOrdinal("Id")),
                                    UpdateToken = reader.IsDBNull(reader.GetOrdinal("UpdateToken")) ? null : reader.GetString(reader.GetOrdinal("UpdateToken"))
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal("Unable to upsert OrderLock data from cache. Id: " + orderLock.Id, e);
            }
            return ret;
        }

        /// <summary>
        /// Looks up a single lock by order Id and returns null both when no row matches and when
        /// the query fails.
        /// </summary>
        public AggregatedOrderLock GetLock(string orderId)
        {
            AggregatedOrderLock ret = null;
            try
            {
                using (SQLiteConnection connection = new SQLiteConnection(DbPath))
                {
                    connection.Open(true);
                    using (SQLiteCommand command = new SQLiteCommand(connection))
                    {
                        // Ids are passed as parameters rather than concatenated into the SQL text,
                        // so quote characters in an Id are matched literally.
                        command.CommandText = "SELECT Id, UpdateToken FROM LockedAggregatedOrders WHERE Id = @id LIMIT 1";
                        command.Parameters.AddWithValue("@id", orderId);
                        command.Prepare();
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ret = new AggregatedOrderLock
                                {
                                    Id = reader.IsDBNull(reader.GetOrdinal("Id")) ? null : reader.GetString(reader.GetOrdinal("Id")),
                                    UpdateToken = reader.IsDBNull(reader.GetOrdinal("UpdateToken")) ? null : reader.GetString(reader.GetOrdinal("UpdateToken"))
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                log.Fatal("Unable to get OrderLock data from cache. Id: " + orderId, e);
            }
            return ret;
        }
    }

}
