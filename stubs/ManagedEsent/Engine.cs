// Stand-in for ESENT's managed API (Esent.Interop): the storage engine behind it.
// A database is held in memory while attached and kept in its file as a log of changes:
// schema records and row records (put / delete), appended when a change is committed.
// Reading the file replays the log; the file is rewritten compactly when the last
// instance detaches the database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Isam.Esent.Interop
{
    internal static class Engine
    {
        /// <summary>One lock for every database: each call runs alone.</summary>
        internal static readonly object Sync = new object();

        private static readonly Dictionary<string, Database> Attached = new Dictionary<string, Database>(StringComparer.Ordinal);

        internal static Database Attach(Instance instance, string path)
        {
            string full = Path.GetFullPath(path);
            Database db;
            if (!Attached.TryGetValue(full, out db))
            {
                if (!File.Exists(full))
                {
                    throw new EsentErrorException(JET_err.FileNotFound, full);
                }

                db = Database.Load(full);
                Attached[full] = db;
            }

            if (db.Instances.Add(instance))
            {
                instance.Databases.Add(db);
            }

            return db;
        }

        internal static Database Create(Instance instance, string path, bool overwrite)
        {
            string full = Path.GetFullPath(path);
            if (File.Exists(full) && !overwrite)
            {
                throw new EsentErrorException(JET_err.DatabaseDuplicate, full);
            }

            var db = new Database(full);
            db.Compact();
            Attached[full] = db;
            db.Instances.Add(instance);
            instance.Databases.Add(db);
            return db;
        }

        internal static Database Find(Instance instance, string path)
        {
            Database db;
            if (!Attached.TryGetValue(Path.GetFullPath(path), out db) || !db.Instances.Contains(instance))
            {
                throw new EsentErrorException(JET_err.DatabaseNotFound, path);
            }

            return db;
        }

        internal static void Detach(Instance instance)
        {
            foreach (var db in instance.Databases)
            {
                db.Instances.Remove(instance);
                if (db.Instances.Count == 0 && Attached.TryGetValue(db.Path, out var current) && current == db)
                {
                    Attached.Remove(db.Path);
                    db.Compact();
                }
            }

            instance.Databases.Clear();
        }
    }

    internal sealed class Database
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("ESENT-STAND-IN-1");

        internal readonly string Path;
        internal readonly Dictionary<string, TableData> Tables = new Dictionary<string, TableData>(StringComparer.OrdinalIgnoreCase);
        internal readonly HashSet<Instance> Instances = new HashSet<Instance>();

        internal Database(string path)
        {
            Path = path;
        }

        internal TableData GetTable(string name)
        {
            TableData table;
            if (name == null || !Tables.TryGetValue(name, out table))
            {
                throw new EsentErrorException(JET_err.ObjectNotFound, name);
            }

            return table;
        }

        /// <summary>Writes committed change records to the end of the file.</summary>
        internal void Append(IList<byte[]> records)
        {
            if (records.Count == 0)
            {
                return;
            }

            using (var file = new FileStream(Path, FileMode.Append, FileAccess.Write, FileShare.Read))
            {
                foreach (var record in records)
                {
                    file.Write(BitConverter.GetBytes(record.Length), 0, 4);
                    file.Write(record, 0, record.Length);
                }

                file.Flush(true);
            }
        }

        /// <summary>Rewrites the file with just the records of the present state.</summary>
        internal void Compact()
        {
            var records = new List<byte[]>();
            foreach (var table in Tables.Values)
            {
                records.Add(Log.CreateTable(table.Name));
                foreach (var column in table.Columns.Values.OrderBy(c => c.Id))
                {
                    records.Add(Log.AddColumn(table.Name, column));
                }

                foreach (var index in table.Indexes)
                {
                    records.Add(Log.CreateIndex(table.Name, index));
                }

                foreach (var row in table.Rows.OrderBy(r => r.Key))
                {
                    records.Add(Log.PutRow(table.Name, row.Key, row.Value));
                }
            }

            string temp = Path + ".tmp";
            using (var file = new FileStream(temp, FileMode.Create, FileAccess.Write))
            {
                file.Write(Magic, 0, Magic.Length);
                file.Flush(true);
            }

            new Database(temp).Append(records);
            if (File.Exists(Path))
            {
                File.Delete(Path);
            }

            File.Move(temp, Path);
        }

        internal static Database Load(string path)
        {
            var db = new Database(path);
            byte[] content = File.ReadAllBytes(path);
            if (content.Length < Magic.Length || !content.Take(Magic.Length).SequenceEqual(Magic))
            {
                throw new EsentErrorException(JET_err.InvalidDatabase, path);
            }

            int position = Magic.Length;
            int count = 0;
            while (position + 4 <= content.Length)
            {
                int length = BitConverter.ToInt32(content, position);
                if (length < 0 || position + 4 + length > content.Length)
                {
                    break; // a record cut short by a stop while writing: the change was never committed
                }

                using (var reader = new BinaryReader(new MemoryStream(content, position + 4, length)))
                {
                    Log.Apply(db, reader);
                }

                position += 4 + length;
                count++;
            }

            foreach (var table in db.Tables.Values)
            {
                table.AfterLoad();
            }

            if (position != content.Length || count > 2 * db.Tables.Values.Sum(t => t.Rows.Count + t.Columns.Count + t.Indexes.Count + 1) + 100)
            {
                db.Compact();
            }

            return db;
        }
    }

    /// <summary>Change records of the database file.</summary>
    internal static class Log
    {
        private const byte OpCreateTable = 1, OpAddColumn = 2, OpCreateIndex = 3, OpPutRow = 4, OpDeleteRow = 5;

        private static byte[] Write(Action<BinaryWriter> write)
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                write(writer);
                writer.Flush();
                return stream.ToArray();
            }
        }

        internal static byte[] CreateTable(string table)
        {
            return Write(w => { w.Write(OpCreateTable); w.Write(table); });
        }

        internal static byte[] AddColumn(string table, ColumnData c)
        {
            return Write(w =>
            {
                w.Write(OpAddColumn); w.Write(table); w.Write(c.Id); w.Write(c.Name);
                w.Write((int)c.Coltyp); w.Write((int)c.Grbit); w.Write((int)c.Cp); w.Write(c.CbMax);
            });
        }

        internal static byte[] CreateIndex(string table, IndexData index)
        {
            return Write(w =>
            {
                w.Write(OpCreateIndex); w.Write(table); w.Write(index.Name);
                w.Write((int)index.Grbit); w.Write(index.KeyDefinition); w.Write(index.Density);
            });
        }

        internal static byte[] PutRow(string table, long rowId, Dictionary<int, byte[]> values)
        {
            return Write(w =>
            {
                w.Write(OpPutRow); w.Write(table); w.Write(rowId); w.Write(values.Count);
                foreach (var value in values)
                {
                    w.Write(value.Key);
                    w.Write(value.Value.Length);
                    w.Write(value.Value);
                }
            });
        }

        internal static byte[] DeleteRow(string table, long rowId)
        {
            return Write(w => { w.Write(OpDeleteRow); w.Write(table); w.Write(rowId); });
        }

        internal static void Apply(Database db, BinaryReader r)
        {
            byte op = r.ReadByte();
            string tableName = r.ReadString();
            switch (op)
            {
                case OpCreateTable:
                    db.Tables[tableName] = new TableData(tableName);
                    break;
                case OpAddColumn:
                    {
                        int id = r.ReadInt32();
                        string name = r.ReadString();
                        var def = new JET_COLUMNDEF
                        {
                            coltyp = (JET_coltyp)r.ReadInt32(),
                            grbit = (ColumndefGrbit)r.ReadInt32(),
                            cp = (JET_CP)r.ReadInt32(),
                            cbMax = r.ReadInt32(),
                        };
                        db.GetTable(tableName).AddColumn(name, def, id);
                        break;
                    }
                case OpCreateIndex:
                    {
                        string name = r.ReadString();
                        var grbit = (CreateIndexGrbit)r.ReadInt32();
                        string key = r.ReadString();
                        int density = r.ReadInt32();
                        db.GetTable(tableName).CreateIndex(name, grbit, key, density);
                        break;
                    }
                case OpPutRow:
                    {
                        long rowId = r.ReadInt64();
                        int count = r.ReadInt32();
                        var values = new Dictionary<int, byte[]>();
                        for (int i = 0; i < count; i++)
                        {
                            int column = r.ReadInt32();
                            values[column] = r.ReadBytes(r.ReadInt32());
                        }

                        var table = db.GetTable(tableName);
                        if (table.Rows.ContainsKey(rowId))
                        {
                            table.ReplaceRow(rowId, values);
                        }
                        else
                        {
                            table.InsertRow(rowId, values);
                        }

                        break;
                    }
                case OpDeleteRow:
                    {
                        long rowId = r.ReadInt64();
                        var table = db.GetTable(tableName);
                        if (table.Rows.ContainsKey(rowId))
                        {
                            table.RemoveRow(rowId);
                        }

                        break;
                    }
                default:
                    throw new EsentErrorException(JET_err.InvalidDatabase, "unknown record " + op);
            }
        }
    }

    internal sealed class ColumnData
    {
        internal int Id;
        internal string Name;
        internal JET_coltyp Coltyp;
        internal ColumndefGrbit Grbit;
        internal JET_CP Cp;
        internal int CbMax;
        internal int NextAutoincrement = 1;

        internal bool IsAutoincrement
        {
            get { return (Grbit & ColumndefGrbit.ColumnAutoincrement) != 0; }
        }

        /// <summary>The value as it sorts in an index: null, long, double, string (case ignored) or bytes.</summary>
        internal object KeyValue(byte[] value)
        {
            if (value == null)
            {
                return null;
            }

            switch (Coltyp)
            {
                case JET_coltyp.Bit:
                case JET_coltyp.UnsignedByte:
                    return value.Length == 0 ? 0L : (long)value[0];
                case JET_coltyp.Short:
                    return (long)BitConverter.ToInt16(Pad(value, 2), 0);
                case JET_coltyp.Long:
                    return (long)BitConverter.ToInt32(Pad(value, 4), 0);
                case JET_coltyp.Currency:
                    return BitConverter.ToInt64(Pad(value, 8), 0);
                case JET_coltyp.IEEESingle:
                    return (double)BitConverter.ToSingle(Pad(value, 4), 0);
                case JET_coltyp.IEEEDouble:
                case JET_coltyp.DateTime:
                    return BitConverter.ToDouble(Pad(value, 8), 0);
                // Text sorts here by ordinal comparison with case ignored, and each byte of a
                // non-Unicode column becomes one character. ESENT builds keys through locale-aware
                // normalization, so non-ASCII text can sort in a different order than in a real
                // database.
                case JET_coltyp.Text:
                case JET_coltyp.LongText:
                    if (Cp == JET_CP.Unicode)
                    {
                        return Encoding.Unicode.GetString(value);
                    }

                    return new string(value.Select(b => (char)b).ToArray());
                default:
                    return value;
            }
        }

        private static byte[] Pad(byte[] value, int length)
        {
            if (value.Length >= length)
            {
                return value;
            }

            var padded = new byte[length];
            Array.Copy(value, padded, value.Length);
            return padded;
        }
    }

    internal sealed class IndexEntry
    {
        internal readonly object[] Key;
        internal readonly long RowId;

        internal IndexEntry(object[] key, long rowId)
        {
            Key = key;
            RowId = rowId;
        }
    }

    internal sealed class IndexData
    {
        internal string Name;
        internal CreateIndexGrbit Grbit;
        internal string KeyDefinition;
        internal int Density;
        internal ColumnData[] Columns;
        internal bool[] Descending;
        internal readonly List<IndexEntry> Entries = new List<IndexEntry>();

        internal bool IsUnique
        {
            get { return (Grbit & (CreateIndexGrbit.IndexUnique | CreateIndexGrbit.IndexPrimary)) != 0; }
        }

        internal object[] KeyOf(Dictionary<int, byte[]> values)
        {
            var key = new object[Columns.Length];
            for (int i = 0; i < Columns.Length; i++)
            {
                byte[] value;
                values.TryGetValue(Columns[i].Id, out value);
                key[i] = Columns[i].KeyValue(value);
            }

            return key;
        }

        internal static int CompareValues(object a, object b)
        {
            if (a == null || b == null)
            {
                return (a == null ? 0 : 1) - (b == null ? 0 : 1);
            }

            if (a is string && b is string)
            {
                return string.Compare((string)a, (string)b, StringComparison.OrdinalIgnoreCase);
            }

            if (a is long && b is long)
            {
                return ((long)a).CompareTo((long)b);
            }

            if (a is double && b is double)
            {
                return ((double)a).CompareTo((double)b);
            }

            var x = a as byte[] ?? new byte[0];
            var y = b as byte[] ?? new byte[0];
            for (int i = 0; i < Math.Min(x.Length, y.Length); i++)
            {
                if (x[i] != y[i])
                {
                    return x[i].CompareTo(y[i]);
                }
            }

            return x.Length.CompareTo(y.Length);
        }

        /// <summary>Compares the first segments of an entry's key with a (possibly shorter) search key.</summary>
        internal int ComparePrefix(object[] entryKey, object[] searchKey)
        {
            for (int i = 0; i < Math.Min(entryKey.Length, searchKey.Length); i++)
            {
                int c = CompareValues(entryKey[i], searchKey[i]);
                if (c != 0)
                {
                    return Descending[i] ? -c : c;
                }
            }

            return 0;
        }

        internal int Compare(IndexEntry a, IndexEntry b)
        {
            int c = ComparePrefix(a.Key, b.Key);
            return c != 0 ? c : a.RowId.CompareTo(b.RowId);
        }

        /// <summary>Position of the first entry for which <paramref name="before"/> is false (entries are sorted).</summary>
        internal int FirstWhereNot(Func<IndexEntry, bool> before)
        {
            int low = 0, high = Entries.Count;
            while (low < high)
            {
                int middle = (low + high) / 2;
                if (before(Entries[middle]))
                {
                    low = middle + 1;
                }
                else
                {
                    high = middle;
                }
            }

            return low;
        }

        internal void Add(IndexEntry entry)
        {
            Entries.Insert(FirstWhereNot(e => Compare(e, entry) < 0), entry);
        }

        internal void Remove(IndexEntry entry)
        {
            int i = FirstWhereNot(e => Compare(e, entry) < 0);
            if (i < Entries.Count && Entries[i].RowId == entry.RowId)
            {
                Entries.RemoveAt(i);
            }
        }

        /// <summary>An entry of another row with the same key, where the index allows one only.</summary>
        internal bool HasDuplicate(object[] key, long rowId)
        {
            if (!IsUnique)
            {
                return false;
            }

            int i = FirstWhereNot(e => ComparePrefix(e.Key, key) < 0);
            for (; i < Entries.Count && ComparePrefix(Entries[i].Key, key) == 0; i++)
            {
                if (Entries[i].RowId != rowId)
                {
                    return true;
                }
            }

            return false;
        }
    }

    internal sealed class TableData
    {
        internal readonly string Name;
        internal readonly Dictionary<string, ColumnData> Columns = new Dictionary<string, ColumnData>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<IndexData> Indexes = new List<IndexData>();
        internal readonly Dictionary<long, Dictionary<int, byte[]>> Rows = new Dictionary<long, Dictionary<int, byte[]>>();
        internal long NextRowId = 1;
        private int nextColumnId = 1;

        /// <summary>Records in the order they were inserted, used where no primary index is set.</summary>
        internal readonly IndexData Sequential = new IndexData { Name = null, Columns = new ColumnData[0], Descending = new bool[0], KeyDefinition = "" };

        internal TableData(string name)
        {
            Name = name;
        }

        internal IndexData DefaultIndex
        {
            get { return Indexes.FirstOrDefault(i => (i.Grbit & CreateIndexGrbit.IndexPrimary) != 0) ?? Sequential; }
        }

        internal IndexData GetIndex(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return DefaultIndex;
            }

            var index = Indexes.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
            if (index == null)
            {
                throw new EsentErrorException(JET_err.IndexNotFound, name);
            }

            return index;
        }

        internal ColumnData GetColumn(JET_COLUMNID id)
        {
            var column = Columns.Values.FirstOrDefault(c => c.Id == id.Value);
            if (column == null)
            {
                throw new EsentErrorException(JET_err.ColumnNotFound, id.ToString());
            }

            return column;
        }

        internal ColumnData AddColumn(string name, JET_COLUMNDEF def, int id = 0)
        {
            if (Columns.ContainsKey(name))
            {
                throw new EsentErrorException(JET_err.ColumnDuplicate, name);
            }

            var column = new ColumnData
            {
                Id = id != 0 ? id : nextColumnId,
                Name = name,
                Coltyp = def.coltyp,
                Grbit = def.grbit,
                Cp = def.cp,
                CbMax = def.cbMax,
            };
            nextColumnId = Math.Max(nextColumnId, column.Id + 1);
            Columns[name] = column;
            return column;
        }

        internal IndexData CreateIndex(string name, CreateIndexGrbit grbit, string keyDefinition, int density)
        {
            if (Indexes.Any(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new EsentErrorException(JET_err.IndexDuplicate, name);
            }

            var segments = keyDefinition.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Length == 0)
            {
                throw new EsentErrorException(JET_err.InvalidParameter, "empty index key " + name);
            }

            var index = new IndexData
            {
                Name = name,
                Grbit = grbit,
                KeyDefinition = keyDefinition,
                Density = density,
                Columns = new ColumnData[segments.Length],
                Descending = new bool[segments.Length],
            };
            for (int i = 0; i < segments.Length; i++)
            {
                string segment = segments[i];
                index.Descending[i] = segment[0] == '-';
                string column = segment[0] == '-' || segment[0] == '+' ? segment.Substring(1) : segment;
                if (!Columns.TryGetValue(column, out index.Columns[i]))
                {
                    throw new EsentErrorException(JET_err.ColumnNotFound, column);
                }
            }

            foreach (var row in Rows)
            {
                var key = index.KeyOf(row.Value);
                if (index.HasDuplicate(key, row.Key))
                {
                    throw new EsentErrorException(JET_err.KeyDuplicate, name);
                }

                index.Add(new IndexEntry(key, row.Key));
            }

            Indexes.Add(index);
            return index;
        }

        /// <summary>The checks a record must pass before it is written.</summary>
        internal void Check(long rowId, Dictionary<int, byte[]> values)
        {
            foreach (var column in Columns.Values)
            {
                if ((column.Grbit & ColumndefGrbit.ColumnNotNULL) != 0 && !values.ContainsKey(column.Id))
                {
                    throw new EsentErrorException(JET_err.NullInvalid, column.Name);
                }
            }

            foreach (var index in Indexes)
            {
                var key = index.KeyOf(values);
                if ((index.Grbit & CreateIndexGrbit.IndexDisallowNull) != 0 && key.Any(k => k == null))
                {
                    throw new EsentErrorException(JET_err.NullKeyDisallowed, index.Name);
                }

                if (index.HasDuplicate(key, rowId))
                {
                    throw new EsentErrorException(JET_err.KeyDuplicate, index.Name);
                }
            }
        }

        internal void InsertRow(long rowId, Dictionary<int, byte[]> values)
        {
            Rows[rowId] = values;
            NextRowId = Math.Max(NextRowId, rowId + 1);
            Sequential.Add(new IndexEntry(new object[0], rowId));
            foreach (var index in Indexes)
            {
                index.Add(new IndexEntry(index.KeyOf(values), rowId));
            }
        }

        internal Dictionary<int, byte[]> RemoveRow(long rowId)
        {
            var values = Rows[rowId];
            Sequential.Remove(new IndexEntry(new object[0], rowId));
            foreach (var index in Indexes)
            {
                index.Remove(new IndexEntry(index.KeyOf(values), rowId));
            }

            Rows.Remove(rowId);
            return values;
        }

        internal Dictionary<int, byte[]> ReplaceRow(long rowId, Dictionary<int, byte[]> values)
        {
            var old = RemoveRow(rowId);
            InsertRow(rowId, values);
            return old;
        }

        /// <summary>After reading the file: autoincrement goes on from the highest value stored.</summary>
        internal void AfterLoad()
        {
            foreach (var column in Columns.Values.Where(c => c.IsAutoincrement))
            {
                foreach (var row in Rows.Values)
                {
                    byte[] value;
                    if (row.TryGetValue(column.Id, out value) && value.Length == 4)
                    {
                        column.NextAutoincrement = Math.Max(column.NextAutoincrement, BitConverter.ToInt32(value, 0) + 1);
                    }
                }
            }
        }
    }

    /// <summary>A cursor: a table, its current index, a position on it, a key being made, an index range and a pending update.</summary>
    internal sealed class Cursor
    {
        private enum Place { BeforeFirst, OnEntry, AfterLast }

        internal readonly Session Session;
        internal readonly Database Database;
        internal readonly TableData Table;
        internal IndexData Index;
        private Place place = Place.BeforeFirst;
        private IndexEntry current;
        private List<object> keyBuffer;
        private object[] rangeKey;
        private SetIndexRangeGrbit rangeGrbit;

        /// <summary>The copy buffer of a prepared insert or replace.</summary>
        internal Dictionary<int, byte[]> Copy;
        private JET_prep prepared = JET_prep.Cancel;
        private long preparedRowId;

        internal Cursor(Session session, Database database, TableData table)
        {
            Session = session;
            Database = database;
            Table = table;
            Index = table.DefaultIndex;
            session.Cursors.Add(this);
        }

        internal void Close()
        {
            Copy = null;
            prepared = JET_prep.Cancel;
            Session.Cursors.Remove(this);
        }

        internal void SetIndex(string name)
        {
            Index = Table.GetIndex(name);
            keyBuffer = null;
            rangeKey = null;
            MoveTo(0);
        }

        internal void MakeKey(byte[] data, MakeKeyGrbit grbit)
        {
            // Only the NewKey flag is read from the grbit. The limit and wildcard flags of
            // MakeKeyGrbit, such as StrLimit, SubStrLimit or FullColumnEndLimit, are ignored here,
            // whereas ESENT uses them to build a key that sorts past every value matching the
            // prefix.
            if ((grbit & MakeKeyGrbit.NewKey) != 0)
            {
                keyBuffer = new List<object>();
            }
            else if (keyBuffer == null)
            {
                throw new EsentErrorException(JET_err.KeyNotMade);
            }

            if (keyBuffer.Count >= Index.Columns.Length)
            {
                throw new EsentErrorException(JET_err.InvalidParameter, "key has more segments than index " + Index.Name);
            }

            keyBuffer.Add(Index.Columns[keyBuffer.Count].KeyValue(data));
        }

        private object[] TakeKey()
        {
            if (keyBuffer == null)
            {
                throw new EsentErrorException(JET_err.KeyNotMade);
            }

            var key = keyBuffer.ToArray();
            keyBuffer = null;
            return key;
        }

        internal bool Seek(SeekGrbit grbit)
        {
            var key = TakeKey();
            rangeKey = null;
            int i = Index.FirstWhereNot(e => Index.ComparePrefix(e.Key, key) < 0);
            if (i >= Index.Entries.Count)
            {
                return false;
            }

            // Only SeekEQ is told apart. Every other grbit, SeekLT, SeekLE and SeekGT included,
            // lands on the first entry at or after the key. ESENT instead seeks below the key for
            // SeekLT and SeekLE, and strictly above it for SeekGT.
            if ((grbit & SeekGrbit.SeekEQ) != 0 && Index.ComparePrefix(Index.Entries[i].Key, key) != 0)
            {
                return false;
            }

            place = Place.OnEntry;
            current = Index.Entries[i];
            return true;
        }

        private bool InRange(IndexEntry entry)
        {
            if (rangeKey == null)
            {
                return true;
            }

            int c = Index.ComparePrefix(entry.Key, rangeKey);
            bool inclusive = (rangeGrbit & SetIndexRangeGrbit.RangeInclusive) != 0;
            if ((rangeGrbit & SetIndexRangeGrbit.RangeUpperLimit) != 0)
            {
                return inclusive ? c <= 0 : c < 0;
            }

            return inclusive ? c >= 0 : c > 0;
        }

        /// <summary>Limits the records the cursor moves over; false when the current record is outside the limit.</summary>
        internal bool SetIndexRange(SetIndexRangeGrbit grbit)
        {
            // RangeRemove is not told apart here: it still needs a made key (otherwise KeyNotMade
            // is thrown) and then acts as a lower limit. ESENT drops the range without a key, and
            // RangeInstantDuration is not read either.
            var key = TakeKey();
            rangeKey = null;
            if (place != Place.OnEntry || !Table.Rows.ContainsKey(current.RowId))
            {
                return false;
            }

            rangeKey = key;
            rangeGrbit = grbit;
            if (!InRange(current))
            {
                rangeKey = null;
                return false;
            }

            return true;
        }

        private bool MoveTo(int i)
        {
            if (i >= Index.Entries.Count || !InRange(Index.Entries[i]))
            {
                place = Place.AfterLast;
                rangeKey = null;
                return false;
            }

            place = Place.OnEntry;
            current = Index.Entries[i];
            return true;
        }

        private int NextPosition()
        {
            switch (place)
            {
                case Place.BeforeFirst:
                    return 0;
                case Place.AfterLast:
                    return Index.Entries.Count;
                default:
                    return Index.FirstWhereNot(e => Index.Compare(e, current) <= 0);
            }
        }

        internal bool MoveNext()
        {
            return MoveTo(NextPosition());
        }

        internal bool MoveFirst()
        {
            rangeKey = null;
            return MoveTo(0);
        }

        internal void MoveBeforeFirst()
        {
            rangeKey = null;
            place = Place.BeforeFirst;
        }

        /// <summary>The records from the current one to the end of the index range.</summary>
        internal IEnumerable<long> RowsInRange()
        {
            if (place != Place.OnEntry)
            {
                yield break;
            }

            for (int i = Index.FirstWhereNot(e => Index.Compare(e, current) < 0); i < Index.Entries.Count && InRange(Index.Entries[i]); i++)
            {
                yield return Index.Entries[i].RowId;
            }
        }

        internal void GotoRow(long rowId)
        {
            Dictionary<int, byte[]> values;
            if (!Table.Rows.TryGetValue(rowId, out values))
            {
                throw new EsentErrorException(JET_err.RecordNotFound);
            }

            rangeKey = null;
            place = Place.OnEntry;
            current = new IndexEntry(Index.KeyOf(values), rowId);
        }

        internal long CurrentRowId
        {
            get
            {
                if (place != Place.OnEntry || !Table.Rows.ContainsKey(current.RowId))
                {
                    throw new EsentErrorException(JET_err.NoCurrentRecord);
                }

                return current.RowId;
            }
        }

        internal byte[] Retrieve(JET_COLUMNID column, RetrieveColumnGrbit grbit)
        {
            var values = (grbit & RetrieveColumnGrbit.RetrieveCopy) != 0 && Copy != null ? Copy : Table.Rows[CurrentRowId];
            byte[] value;
            values.TryGetValue(Table.GetColumn(column).Id, out value);
            return value;
        }

        internal void Prepare(JET_prep prep)
        {
            if (Copy != null)
            {
                throw new EsentErrorException(JET_err.AlreadyPrepared);
            }

            // Any prep other than Replace is treated as a plain insert. InsertCopy starts from an
            // empty copy instead of the current record, and ReplaceNoLock inserts a new record
            // instead of replacing the current one, unlike ESENT.
            if (prep == JET_prep.Replace)
            {
                preparedRowId = CurrentRowId;
                Copy = new Dictionary<int, byte[]>(Table.Rows[preparedRowId]);
            }
            else
            {
                preparedRowId = 0;
                Copy = new Dictionary<int, byte[]>();
                foreach (var column in Table.Columns.Values.Where(c => c.IsAutoincrement))
                {
                    Copy[column.Id] = BitConverter.GetBytes(column.NextAutoincrement++);
                }
            }

            prepared = prep;
        }

        internal void Set(JET_COLUMNID column, byte[] value)
        {
            if (Copy == null)
            {
                throw new EsentErrorException(JET_err.UpdateNotPrepared);
            }

            int id = Table.GetColumn(column).Id;
            if (value == null)
            {
                Copy.Remove(id);
            }
            else
            {
                Copy[id] = value;
            }
        }

        internal void CancelUpdate()
        {
            Copy = null;
            prepared = JET_prep.Cancel;
        }

        internal void SaveUpdate()
        {
            if (Copy == null)
            {
                throw new EsentErrorException(JET_err.UpdateNotPrepared);
            }

            var values = Copy;
            var table = Table;
            if (prepared == JET_prep.Replace)
            {
                long rowId = preparedRowId;
                if (!table.Rows.ContainsKey(rowId))
                {
                    throw new EsentErrorException(JET_err.RecordNotFound);
                }

                table.Check(rowId, values);
                var old = table.ReplaceRow(rowId, values);
                if (place == Place.OnEntry && current.RowId == rowId)
                {
                    current = new IndexEntry(Index.KeyOf(values), rowId);
                }

                Session.Record(Database, Log.PutRow(table.Name, rowId, values), () =>
                {
                    table.ReplaceRow(rowId, old);
                    return Log.PutRow(table.Name, rowId, old);
                });
            }
            else
            {
                long rowId = table.NextRowId;
                table.Check(rowId, values);
                table.InsertRow(rowId, values);
                Session.Record(Database, Log.PutRow(table.Name, rowId, values), () =>
                {
                    if (table.Rows.ContainsKey(rowId))
                    {
                        table.RemoveRow(rowId);
                    }

                    return Log.DeleteRow(table.Name, rowId);
                });
            }

            CancelUpdate();
        }

        internal void Delete()
        {
            long rowId = CurrentRowId;
            var table = Table;
            var old = table.RemoveRow(rowId);
            Session.Record(Database, Log.DeleteRow(table.Name, rowId), () =>
            {
                table.InsertRow(rowId, old);
                return Log.PutRow(table.Name, rowId, old);
            });
        }
    }
}
