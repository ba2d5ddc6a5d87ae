/*
 * Describes the reports ESENT database as data: its file name, three folders, instance settings,
 * and five tables built from column and index definitions held by the DatabaseDefinition base
 * type. The constructor only fills properties and dictionaries and makes no ESENT call, so
 * whatever consumes the definition creates or opens the tables from it. Every table has an
 * auto-increment Long Id under a primary index and a Unicode Text Legal column with its own index.
 * Every table except NextReportNumber also has a LongBinary Data column for a payload. Dictionary
 * keys are the names other code looks definitions up by, while each definition's Name is the name
 * ESENT sees.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.Reports
{
    /// <summary>
    /// Esent database definition
    /// Keeps table and column definitions
    /// </summary>
    public class ReportDatabaseDefinition : DatabaseDefinition
    {
        /// <summary>
        /// Sets the storage properties first, then builds each table, and registers all five in
        /// Tables at the very end. A table becomes part of the definition only through that final
        /// Tables.Add.
        /// </summary>
        public ReportDatabaseDefinition()
        {
            // The name, the three paths and InstanceName all differ from those of the settings
            // database. The two databases therefore keep separate files, folders and instance
            // names.
            Name = "Reports.edb";
            // Each path is Datastore.DataPath with a relative segment appended by plain string
            // concatenation. System files, log files and the data file each get their own folder
            // under Data/Reports.
            SystemPath = Datastore.DataPath + @"./Data/Reports/sys/";
            LogfilePath = Datastore.DataPath + @"./Data/Reports/log/";
            DatafilePath = Datastore.DataPath + @"./Data/Reports/";

            InstanceName = "ReportsInstance";
            // These flags are only stored on the definition here; the code that sets up the
            // instance and paths reads them from it.
            CircularLog = true;
            CreatePathIfNotExist = true;
            // This is the same MaxVerPages value that SettingsDatabaseDefinition uses.
            MaxVerPages = 512;

            // Report rows can be found by the auto-numbered Id, by ReportNumber or by Legal,
            // because those are the three indexed columns.
            var reports = new TableDefinition("Report");
            // Define table columns
            reports.Columns.Add("Id", new ColumnDefinition()
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // JET_coltyp.Text holds at most 255 bytes, which with the Unicode code page is 127
            // characters. Legal values are therefore limited to that length, unlike the LongText
            // Key column of the settings database.
            reports.Columns.Add("Legal", new ColumnDefinition()
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // ReportNumber is a plain Long kept apart from the auto-increment Id. Its index below
            // has no IndexUnique flag, so the table itself allows two reports with the same
            // number.
            reports.Columns.Add("ReportNumber", new ColumnDefinition()
            {
                Name = "ReportNumber",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long
                }
            });
            // LongBinary holds the payload as bytes of any length. It has no index, so rows are
            // located only through the other columns.
            reports.Columns.Add("Data", new ColumnDefinition()
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.LongBinary
                }
            });

            // Define table indexes 
            reports.Indexes.Add("Id", new IndexDefinition()
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            // Index strings use ESENT's key format: a leading '+' for ascending order, the column
            // name, and a double null ending the column list. The primary Id index above is stored
            // under the dictionary key "Id" but is named "ux_id" in ESENT, which is why callers
            // read index names through lookups such as Indexes["Key"].Name.
            reports.Indexes.Add("ReportNumber", new IndexDefinition()
            {
                Name = "ix_ReportNumber",
                Definition = "+ReportNumber\0\0"
            });
            // The Legal index is not unique, so many reports can share one Legal value and be read
            // back together through it.
            reports.Indexes.Add("Legal", new IndexDefinition()
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });


            // NextReportNumber pairs a NextNumber Long with a Legal value and has no Data column.
            // Its Legal index carries no IndexUnique flag, so nothing at the schema level stops
            // two rows with the same Legal value.
            var nextNumber = new TableDefinition("NextReportNumber");
            // Define table columns
            nextNumber.Columns.Add("Id", new ColumnDefinition()
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // NextNumber has no index of its own, so a row is reached through Id or Legal and its
            // NextNumber is then read from that row.
            nextNumber.Columns.Add("NextNumber", new ColumnDefinition()
            {
                Name = "NextNumber",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long
                }
            });
            nextNumber.Columns.Add("Legal", new ColumnDefinition()
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // Define table indexes 
            nextNumber.Indexes.Add("Id", new IndexDefinition()
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            nextNumber.Indexes.Add("Legal", new IndexDefinition()
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });

            // Journal rows hold a time and a binary payload, and they can be read in time order
            // through the JournalTime index.
            var journal = new TableDefinition("Journal");
            journal.Columns.Add("Id", new ColumnDefinition()
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            journal.Columns.Add("Legal", new ColumnDefinition()
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // JET_coltyp.DateTime stores ESENT's 8-byte floating-point date value, so the
            // ascending JournalTime index orders rows chronologically.
            journal.Columns.Add("JournalTime", new ColumnDefinition()
            {
                Name = "JournalTime",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.DateTime
                }
            });
            journal.Columns.Add("Data", new ColumnDefinition()
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.LongBinary
                }
            });
            // Define table indexes 
            journal.Indexes.Add("Id", new IndexDefinition()
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            journal.Indexes.Add("JournalTime", new IndexDefinition()
            {
                Name = "ix_JournalTime",
                Definition = "+JournalTime\0\0"
            });
            journal.Indexes.Add("Legal", new IndexDefinition()
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });

            // JournalV2Event adds a numeric Context and an EventName to each event row. It indexes
            // Context, Timestamp and Legal, but not EventName.
            var journalV2Event = new TableDefinition("JournalV2Event");
            journalV2Event.Columns.Add("Id", new ColumnDefinition()
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            journalV2Event.Columns.Add("Legal", new ColumnDefinition()
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // Context is a Long with a non-unique index, so many events sharing one Context value
            // can be read back together.
            journalV2Event.Columns.Add("Context", new ColumnDefinition()
            {
                Name = "Context",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long
                }
            });
            journalV2Event.Columns.Add("Timestamp", new ColumnDefinition()
            {
                Name = "Timestamp",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.DateTime
                }
            });
            journalV2Event.Columns.Add("EventName", new ColumnDefinition()
            {
                Name = "EventName",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            journalV2Event.Columns.Add("Data", new ColumnDefinition()
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.LongBinary
                }
            });
            // Define table indexes 
            journalV2Event.Indexes.Add("Id", new IndexDefinition()
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            journalV2Event.Indexes.Add("Context", new IndexDefinition()
            {
                Name = "ix_Context",
                Definition = "+Context\0\0"
            });
            journalV2Event.Indexes.Add("Timestamp", new IndexDefinition()
            {
                Name = "ix_Timestamp",
                Definition = "+Timestamp\0\0"
            });
            journalV2Event.Indexes.Add("Legal", new IndexDefinition()
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });

            // JournalV2Transaction has the most columns: TransactionType, ReceiptNumber,
            // Timestamp, Signature and KeyVersion, along with Id, Legal and Data. Its secondary
            // indexes cover Timestamp, Signature, Legal and ReceiptNumber.
            var journalV2Transaction = new TableDefinition("JournalV2Transaction");
            journalV2Transaction.Columns.Add("Id", new ColumnDefinition()
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            journalV2Transaction.Columns.Add("TransactionType", new ColumnDefinition()
            {
                Name = "TransactionType",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // The index on ReceiptNumber has no IndexUnique flag, so equal receipt numbers can
            // coexist in this table.
            journalV2Transaction.Columns.Add("ReceiptNumber", new ColumnDefinition()
            {
                Name = "ReceiptNumber",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Long
                }
            });
            journalV2Transaction.Columns.Add("Legal", new ColumnDefinition()
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            journalV2Transaction.Columns.Add("Timestamp", new ColumnDefinition()
            {
                Name = "Timestamp",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.DateTime
                }
            });
            // Signature and KeyVersion are Unicode Text columns, so each is limited to 127
            // characters. Only Signature gets an index.
            journalV2Transaction.Columns.Add("Signature", new ColumnDefinition()
            {
                Name = "Signature",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            journalV2Transaction.Columns.Add("KeyVersion", new ColumnDefinition()
            {
                Name = "KeyVersion",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            journalV2Transaction.Columns.Add("Data", new ColumnDefinition()
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF()
                {
                    coltyp = JET_coltyp.LongBinary
                }
            });
            // Define table indexes 
            journalV2Transaction.Indexes.Add("Id", new IndexDefinition()
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            journalV2Transaction.Indexes.Add("Timestamp", new IndexDefinition()
            {
                Name = "ix_Timestamp",
                Definition = "+Timestamp\0\0"
            });
            journalV2Transaction.Indexes.Add("Signature", new IndexDefinition()
            {
                Name = "ix_Signature",
                Definition = "+Signature\0\0"
            });
            journalV2Transaction.Indexes.Add("Legal", new IndexDefinition()
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            journalV2Transaction.Indexes.Add("ReceiptNumber", new IndexDefinition()
            {
                Name = "ix_ReceiptNumber",
                Definition = "+ReceiptNumber\0\0"
            });

            // Add table to definition
            Tables.Add("Report", reports);
            // The table dictionary keys match the names passed to each TableDefinition
            // constructor.
            Tables.Add("NextReportNumber", nextNumber);
            Tables.Add("Journal", journal);
            Tables.Add("JournalV2Event", journalV2Event);
            Tables.Add("JournalV2Transaction", journalV2Transaction);
        }
    }
}
