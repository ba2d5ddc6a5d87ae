// Stand-in for ESENT's managed API (Esent.Interop): handles, column definitions and option flags.
using System;

namespace Microsoft.Isam.Esent.Interop
{
    /// <summary>An open database of a session.</summary>
    public struct JET_DBID
    {
        internal Database Database;
    }

    /// <summary>A cursor on a table.</summary>
    public struct JET_TABLEID
    {
        internal Cursor Cursor;

        internal JET_TABLEID(Cursor cursor)
        {
            Cursor = cursor;
        }
    }

    /// <summary>A column of a table.</summary>
    public struct JET_COLUMNID
    {
        internal int Value;

        public override string ToString()
        {
            return "JET_COLUMNID(" + Value + ")";
        }
    }

    /// <summary>An index of a table.</summary>
    public struct JET_INDEXID
    {
        internal string Table;
        internal string Name;
    }

    /// <summary>The type and options of a column.</summary>
    public class JET_COLUMNDEF
    {
        public JET_coltyp coltyp { get; set; }
        public JET_CP cp { get; set; }
        public int cbMax { get; set; }
        public ColumndefGrbit grbit { get; set; }
        public JET_COLUMNID columnid { get; internal set; }
    }

    public enum JET_coltyp
    {
        Nil = 0,
        Bit = 1,
        UnsignedByte = 2,
        Short = 3,
        Long = 4,
        Currency = 5,
        IEEESingle = 6,
        IEEEDouble = 7,
        DateTime = 8,
        Binary = 9,
        Text = 10,
        LongBinary = 11,
        LongText = 12,
    }

    /// <summary>Code page of a text column.</summary>
    public enum JET_CP
    {
        None = 0,
        Unicode = 1200,
        ASCII = 1252,
    }

    [Flags]
    public enum ColumndefGrbit
    {
        None = 0,
        /// <summary>
        /// Only the names match ManagedEsent here: there ColumnNotNULL is 0x4 and
        /// ColumnAutoincrement is 0x10, not 0x1 and 0x2.
        /// </summary>
        ColumnNotNULL = 0x1,
        ColumnAutoincrement = 0x2,
    }

    [Flags]
    public enum CreateIndexGrbit
    {
        None = 0,
        IndexUnique = 0x1,
        IndexPrimary = 0x2,
        IndexDisallowNull = 0x4,
    }

    public enum JET_prep
    {
        Insert,
        /// <summary>
        /// In ManagedEsent Replace is 2 and Cancel is 3, not 1 and 2 as in this stub.
        /// </summary>
        Replace,
        Cancel,
    }

    public enum JET_IdxInfo
    {
        IndexId,
    }

    [Flags]
    public enum SeekGrbit
    {
        SeekEQ = 0x1,
        SeekGE = 0x8,
    }

    [Flags]
    public enum MakeKeyGrbit
    {
        None = 0,
        NewKey = 0x1,
    }

    [Flags]
    public enum SetIndexRangeGrbit
    {
        None = 0,
        RangeInclusive = 0x1,
        RangeUpperLimit = 0x2,
    }

    [Flags]
    public enum RetrieveColumnGrbit
    {
        None = 0,
        RetrieveCopy = 0x1,
    }

    [Flags]
    public enum DupCursorGrbit
    {
        None = 0,
    }

    [Flags]
    public enum OpenTableGrbit
    {
        None = 0,
    }

    [Flags]
    public enum OpenDatabaseGrbit
    {
        None = 0,
    }

    [Flags]
    public enum AttachDatabaseGrbit
    {
        None = 0,
    }

    [Flags]
    public enum CreateDatabaseGrbit
    {
        None = 0,
        /// <summary>
        /// OverwriteExisting is 0x200 in ManagedEsent but 0x1 in this stub.
        /// </summary>
        OverwriteExisting = 0x1,
    }

    [Flags]
    public enum CommitTransactionGrbit
    {
        None = 0,
    }
}
