// Stand-in for ESENT's managed API (Esent.Interop): instance, session, table, transaction and update objects.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Isam.Esent.Interop
{
    /// <summary>Settings of an instance.</summary>
    public class InstanceParameters
    {
        public string SystemDirectory { get; set; }
        public string LogFileDirectory { get; set; }
        public bool CreatePathIfNotExist { get; set; }
        public bool CircularLog { get; set; }
        public int MaxVerPages { get; set; }
    }

    /// <summary>An engine instance: the databases attached through it stay loaded until <see cref="Term"/>.</summary>
    public class Instance : IDisposable
    {
        internal readonly List<Database> Databases = new List<Database>();
        internal bool Initialized;

        public Instance(string name)
        {
            Name = name;
            Parameters = new InstanceParameters();
        }

        public string Name { get; private set; }

        public InstanceParameters Parameters { get; private set; }

        public void Init()
        {
            if (Parameters.CreatePathIfNotExist)
            {
                foreach (var directory in new[] { Parameters.SystemDirectory, Parameters.LogFileDirectory })
                {
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                }
            }

            Initialized = true;
        }

        /// <summary>Detaches the databases; each is written compactly to its file once no instance holds it.</summary>
        public void Term()
        {
            lock (Engine.Sync)
            {
                Engine.Detach(this);
                Initialized = false;
            }
        }

        public void Dispose()
        {
            Term();
        }
    }

    /// <summary>A session: the cursors it opened and its open transactions.</summary>
    public class Session : IDisposable
    {
        internal readonly Instance Instance;
        internal readonly List<Cursor> Cursors = new List<Cursor>();

        /// <summary>Per open transaction level, how to undo each change (newest last); each undo returns its own change record.</summary>
        private readonly List<List<KeyValuePair<Database, Func<byte[]>>>> undo = new List<List<KeyValuePair<Database, Func<byte[]>>>>();

        /// <summary>Change records waiting for the outermost commit, per database, in order.</summary>
        private readonly Dictionary<Database, List<byte[]>> pending = new Dictionary<Database, List<byte[]>>();

        public Session(Instance instance)
        {
            if (instance == null || !instance.Initialized)
            {
                throw new EsentErrorException(JET_err.NotInitialized);
            }

            Instance = instance;
        }

        internal void Record(Database database, byte[] change, Func<byte[]> undoChange)
        {
            if (undo.Count == 0)
            {
                database.Append(new[] { change });
                return;
            }

            undo[undo.Count - 1].Add(new KeyValuePair<Database, Func<byte[]>>(database, undoChange));
            AddPending(database, change);
        }

        private void AddPending(Database database, byte[] change)
        {
            List<byte[]> list;
            if (!pending.TryGetValue(database, out list))
            {
                pending[database] = list = new List<byte[]>();
            }

            list.Add(change);
        }

        internal void Begin()
        {
            lock (Engine.Sync)
            {
                undo.Add(new List<KeyValuePair<Database, Func<byte[]>>>());
            }
        }

        internal void Commit()
        {
            lock (Engine.Sync)
            {
                if (undo.Count == 0)
                {
                    throw new EsentErrorException(JET_err.NotInTransaction);
                }

                var top = undo[undo.Count - 1];
                undo.RemoveAt(undo.Count - 1);
                if (undo.Count > 0)
                {
                    undo[undo.Count - 1].AddRange(top);
                    return;
                }

                foreach (var changes in pending)
                {
                    changes.Key.Append(changes.Value);
                }

                pending.Clear();
            }
        }

        internal void Rollback()
        {
            lock (Engine.Sync)
            {
                if (undo.Count == 0)
                {
                    throw new EsentErrorException(JET_err.NotInTransaction);
                }

                var top = undo[undo.Count - 1];
                undo.RemoveAt(undo.Count - 1);
                if (undo.Count == 0)
                {
                    pending.Clear();
                }

                for (int i = top.Count - 1; i >= 0; i--)
                {
                    byte[] change = top[i].Value();
                    if (undo.Count == 0)
                    {
                        // Written at once: another session may have committed over the undone change.
                        top[i].Key.Append(new[] { change });
                    }
                    else
                    {
                        AddPending(top[i].Key, change);
                    }
                }
            }
        }

        public void Dispose()
        {
            while (undo.Count > 0)
            {
                Rollback();
            }

            lock (Engine.Sync)
            {
                foreach (var cursor in Cursors.ToArray())
                {
                    cursor.Close();
                }
            }
        }
    }

    /// <summary>A cursor on a table, closed when disposed.</summary>
    public class Table : IDisposable
    {
        private readonly JET_TABLEID tableid;

        public Table(Session session, JET_DBID dbid, string name, OpenTableGrbit grbit)
        {
            lock (Engine.Sync)
            {
                // The grbit argument is ignored in this stub, whereas ManagedEsent passes it on to
                // JetOpenTable.
                tableid = new JET_TABLEID(new Cursor(session, dbid.Database, dbid.Database.GetTable(name)));
            }
        }

        public static implicit operator JET_TABLEID(Table table)
        {
            return table.tableid;
        }

        public void Dispose()
        {
            lock (Engine.Sync)
            {
                tableid.Cursor.Close();
            }
        }
    }

    /// <summary>A transaction of a session: rolled back when disposed without <see cref="Commit"/>.</summary>
    public class Transaction : IDisposable
    {
        private readonly Session session;
        private bool open;

        public Transaction(Session session)
        {
            this.session = session;
            session.Begin();
            open = true;
        }

        public void Commit(CommitTransactionGrbit grbit)
        {
            // The grbit argument is ignored in this stub, whereas ManagedEsent passes it on to
            // JetCommitTransaction.
            session.Commit();
            open = false;
        }

        public void Dispose()
        {
            if (open)
            {
                open = false;
                session.Rollback();
            }
        }
    }

    /// <summary>An insert or replace prepared on a cursor: written by <see cref="Save"/>, dropped when disposed without it.</summary>
    public class Update : IDisposable
    {
        private readonly JET_TABLEID tableid;
        private bool open;

        public Update(Session session, JET_TABLEID tableid, JET_prep prep)
        {
            this.tableid = tableid;
            lock (Engine.Sync)
            {
                // The session argument is ignored in this stub, which prepares the update on the
                // cursor alone; ManagedEsent passes the session with the table to
                // JetPrepareUpdate.
                tableid.Cursor.Prepare(prep);
            }

            open = true;
        }

        public void Save()
        {
            lock (Engine.Sync)
            {
                tableid.Cursor.SaveUpdate();
            }

            open = false;
        }

        public void Dispose()
        {
            if (open)
            {
                open = false;
                lock (Engine.Sync)
                {
                    tableid.Cursor.CancelUpdate();
                }
            }
        }
    }
}
