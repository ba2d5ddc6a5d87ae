// Stand-in for ESENT's managed API (Esent.Interop): the Api calls the program makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;

namespace Microsoft.Isam.Esent.Interop
{
    public static class Api
    {
        private static Cursor C(JET_TABLEID tableid)
        {
            if (tableid.Cursor == null)
            {
                throw new EsentErrorException(JET_err.InvalidParameter, "no such cursor");
            }

            return tableid.Cursor;
        }

        // Databases

        public static void JetCreateDatabase(Session session, string database, string connect, out JET_DBID dbid, CreateDatabaseGrbit grbit)
        {
            lock (Engine.Sync)
            {
                dbid = new JET_DBID { Database = Engine.Create(session.Instance, database, (grbit & CreateDatabaseGrbit.OverwriteExisting) != 0) };
            }
        }

        /// <summary>
        /// The grbit is not passed on, so AttachDatabaseGrbit.ReadOnly has no effect in this stub;
        /// ESENT refuses updates to a database attached read-only.
        /// </summary>
        public static void JetAttachDatabase(Session session, string database, AttachDatabaseGrbit grbit)
        {
            lock (Engine.Sync)
            {
                Engine.Attach(session.Instance, database);
            }
        }

        /// <summary>
        /// The grbit is not used here, so OpenDatabaseGrbit.ReadOnly does not stop updates in this
        /// stub; ESENT refuses updates through a database opened read-only.
        /// </summary>
        public static void JetOpenDatabase(Session session, string database, string connect, out JET_DBID dbid, OpenDatabaseGrbit grbit)
        {
            lock (Engine.Sync)
            {
                dbid = new JET_DBID { Database = Engine.Find(session.Instance, database) };
            }
        }

        // Schema (applied and written at once, also inside a transaction)

        public static bool TryOpenTable(Session session, JET_DBID dbid, string tablename, OpenTableGrbit grbit, out JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                TableData table;
                if (!dbid.Database.Tables.TryGetValue(tablename, out table))
                {
                    tableid = default(JET_TABLEID);
                    return false;
                }

                // The grbit never reaches the cursor, so OpenTableGrbit.ReadOnly does not stop
                // updates through it in this stub; ESENT refuses updates through a table opened
                // read-only.
                tableid = new JET_TABLEID(new Cursor(session, dbid.Database, table));
                return true;
            }
        }

        public static void JetCreateTable(Session session, JET_DBID dbid, string table, int pages, int density, out JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                var db = dbid.Database;
                if (db.Tables.ContainsKey(table))
                {
                    throw new EsentErrorException(JET_err.TableDuplicate, table);
                }

                var data = new TableData(table);
                db.Tables[table] = data;
                db.Append(new[] { Log.CreateTable(table) });
                tableid = new JET_TABLEID(new Cursor(session, db, data));
            }
        }

        /// <summary>
        /// defaultValue and defaultValueSize are not used, so a column added here gets no default
        /// value; in ESENT, records that never set such a column read back that default.
        /// </summary>
        public static void JetAddColumn(Session session, JET_TABLEID tableid, string column, JET_COLUMNDEF columndef, byte[] defaultValue, int defaultValueSize, out JET_COLUMNID columnid)
        {
            lock (Engine.Sync)
            {
                var cursor = C(tableid);
                var added = cursor.Table.AddColumn(column, columndef);
                cursor.Database.Append(new[] { Log.AddColumn(cursor.Table.Name, added) });
                columnid = new JET_COLUMNID { Value = added.Id };
            }
        }

        public static void JetCreateIndex(Session session, JET_TABLEID tableid, string indexName, CreateIndexGrbit grbit, string keyDescription, int keyDescriptionLength, int density)
        {
            lock (Engine.Sync)
            {
                var cursor = C(tableid);
                var index = cursor.Table.CreateIndex(indexName, grbit, keyDescription.Substring(0, Math.Min(keyDescriptionLength, keyDescription.Length)), density);
                cursor.Database.Append(new[] { Log.CreateIndex(cursor.Table.Name, index) });
            }
        }

        public static void JetGetTableColumnInfo(Session session, JET_TABLEID tableid, string columnName, out JET_COLUMNDEF columndef)
        {
            lock (Engine.Sync)
            {
                ColumnData column;
                if (!C(tableid).Table.Columns.TryGetValue(columnName, out column))
                {
                    throw new EsentErrorException(JET_err.ColumnNotFound, columnName);
                }

                columndef = new JET_COLUMNDEF
                {
                    coltyp = column.Coltyp,
                    cp = column.Cp,
                    cbMax = column.CbMax,
                    grbit = column.Grbit,
                    columnid = new JET_COLUMNID { Value = column.Id },
                };
            }
        }

        public static void JetGetIndexInfo(Session session, JET_DBID dbid, string tablename, string indexname, out JET_INDEXID result, JET_IdxInfo infoLevel)
        {
            lock (Engine.Sync)
            {
                var index = dbid.Database.GetTable(tablename).GetIndex(indexname);
                result = new JET_INDEXID { Table = tablename, Name = index.Name };
            }
        }

        public static IDictionary<string, JET_COLUMNID> GetColumnDictionary(Session session, JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                return C(tableid).Table.Columns.Values.ToDictionary(c => c.Name, c => new JET_COLUMNID { Value = c.Id }, StringComparer.OrdinalIgnoreCase);
            }
        }

        // Cursors

        public static void JetCloseTable(Session session, JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                C(tableid).Close();
            }
        }

        public static void JetDupCursor(Session session, JET_TABLEID tableid, out JET_TABLEID newTableid, DupCursorGrbit grbit)
        {
            lock (Engine.Sync)
            {
                var cursor = C(tableid);
                newTableid = new JET_TABLEID(new Cursor(session, cursor.Database, cursor.Table));
            }
        }

        /// <summary>Switches to the named index (the primary one for null) and moves to its first record.</summary>
        public static void JetSetCurrentIndex(Session session, JET_TABLEID tableid, string index)
        {
            lock (Engine.Sync)
            {
                C(tableid).SetIndex(index);
            }
        }

        public static void MakeKey(Session session, JET_TABLEID tableid, int data, MakeKeyGrbit grbit)
        {
            lock (Engine.Sync)
            {
                C(tableid).MakeKey(BitConverter.GetBytes(data), grbit);
            }
        }

        public static void MakeKey(Session session, JET_TABLEID tableid, DateTime data, MakeKeyGrbit grbit)
        {
            lock (Engine.Sync)
            {
                C(tableid).MakeKey(BitConverter.GetBytes(data.ToOADate()), grbit);
            }
        }

        /// <summary>A null string makes a null key segment, which finds the records whose column is null.</summary>
        public static void MakeKey(Session session, JET_TABLEID tableid, string data, Encoding encoding, MakeKeyGrbit grbit)
        {
            lock (Engine.Sync)
            {
                C(tableid).MakeKey(data == null ? null : encoding.GetBytes(data), grbit);
            }
        }

        /// <summary>Moves to the first index entry equal to (SeekEQ) or at least (SeekGE) the key made; the key is used up.</summary>
        public static bool TrySeek(Session session, JET_TABLEID tableid, SeekGrbit grbit)
        {
            lock (Engine.Sync)
            {
                return C(tableid).Seek(grbit);
            }
        }

        /// <summary>Makes the key made the limit of the records the cursor moves over.</summary>
        public static bool TrySetIndexRange(Session session, JET_TABLEID tableid, SetIndexRangeGrbit grbit)
        {
            lock (Engine.Sync)
            {
                return C(tableid).SetIndexRange(grbit);
            }
        }

        public static void JetSetIndexRange(Session session, JET_TABLEID tableid, SetIndexRangeGrbit grbit)
        {
            if (!TrySetIndexRange(session, tableid, grbit))
            {
                throw new EsentErrorException(JET_err.NoCurrentRecord);
            }
        }

        public static bool TryMoveFirst(Session session, JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                return C(tableid).MoveFirst();
            }
        }

        public static bool TryMoveNext(Session session, JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                return C(tableid).MoveNext();
            }
        }

        public static void MoveBeforeFirst(Session session, JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                C(tableid).MoveBeforeFirst();
            }
        }

        /// <summary>Bookmarks of the records that lie in the index ranges of all the cursors given, from their current records on.</summary>
        public static IEnumerable<byte[]> IntersectIndexes(Session session, params JET_TABLEID[] tableids)
        {
            lock (Engine.Sync)
            {
                HashSet<long> rows = null;
                foreach (var tableid in tableids)
                {
                    var these = new HashSet<long>(C(tableid).RowsInRange());
                    if (rows == null)
                    {
                        rows = these;
                    }
                    else
                    {
                        rows.IntersectWith(these);
                    }
                }

                return (rows ?? new HashSet<long>()).OrderBy(r => r).Select(r => BitConverter.GetBytes(r)).ToList();
            }
        }

        public static void JetGotoBookmark(Session session, JET_TABLEID tableid, byte[] bookmark, int bookmarkSize)
        {
            if (bookmark == null || bookmarkSize != 8)
            {
                throw new EsentErrorException(JET_err.InvalidParameter, "bookmark");
            }

            lock (Engine.Sync)
            {
                C(tableid).GotoRow(BitConverter.ToInt64(bookmark, 0));
            }
        }

        public static void JetDelete(Session session, JET_TABLEID tableid)
        {
            lock (Engine.Sync)
            {
                C(tableid).Delete();
            }
        }

        // Columns

        public static byte[] RetrieveColumn(Session session, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return Retrieve(tableid, columnid, RetrieveColumnGrbit.None);
        }

        private static byte[] Retrieve(JET_TABLEID tableid, JET_COLUMNID columnid, RetrieveColumnGrbit grbit)
        {
            lock (Engine.Sync)
            {
                var value = C(tableid).Retrieve(columnid, grbit);
                return value == null ? null : (byte[])value.Clone();
            }
        }

        private static byte[] RetrieveFixed(JET_TABLEID tableid, JET_COLUMNID columnid, RetrieveColumnGrbit grbit, int size)
        {
            var value = Retrieve(tableid, columnid, grbit);
            if (value != null && value.Length != size)
            {
                throw new EsentErrorException(JET_err.InvalidBufferSize, "column holds " + value.Length + " bytes, not " + size);
            }

            return value;
        }

        public static int? RetrieveColumnAsInt32(Session session, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return RetrieveColumnAsInt32(session, tableid, columnid, RetrieveColumnGrbit.None);
        }

        public static int? RetrieveColumnAsInt32(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, RetrieveColumnGrbit grbit)
        {
            var value = RetrieveFixed(tableid, columnid, grbit, 4);
            return value == null ? (int?)null : BitConverter.ToInt32(value, 0);
        }

        public static DateTime? RetrieveColumnAsDateTime(Session session, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            var value = RetrieveFixed(tableid, columnid, RetrieveColumnGrbit.None, 8);
            return value == null ? (DateTime?)null : DateTime.FromOADate(BitConverter.ToDouble(value, 0));
        }

        public static string RetrieveColumnAsString(Session session, JET_TABLEID tableid, JET_COLUMNID columnid)
        {
            return RetrieveColumnAsString(session, tableid, columnid, Encoding.Unicode);
        }

        public static string RetrieveColumnAsString(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, Encoding encoding)
        {
            var value = Retrieve(tableid, columnid, RetrieveColumnGrbit.None);
            return value == null ? null : encoding.GetString(value);
        }

        private static void Set(JET_TABLEID tableid, JET_COLUMNID columnid, byte[] value)
        {
            lock (Engine.Sync)
            {
                C(tableid).Set(columnid, value);
            }
        }

        public static void SetColumn(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, int data)
        {
            Set(tableid, columnid, BitConverter.GetBytes(data));
        }

        /// <summary>Kept as the date's OLE Automation number, as a DateTime column holds it.</summary>
        public static void SetColumn(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, DateTime data)
        {
            Set(tableid, columnid, BitConverter.GetBytes(data.ToOADate()));
        }

        public static void SetColumn(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, string data, Encoding encoding)
        {
            Set(tableid, columnid, data == null ? null : encoding.GetBytes(data));
        }

        public static void SetColumn(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, byte[] data)
        {
            Set(tableid, columnid, data == null ? null : (byte[])data.Clone());
        }

        public static void SerializeObjectToColumn(Session session, JET_TABLEID tableid, JET_COLUMNID columnid, object value)
        {
            if (value == null)
            {
                Set(tableid, columnid, null);
                return;
            }

            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                Set(tableid, columnid, stream.ToArray());
            }
        }
    }
}
