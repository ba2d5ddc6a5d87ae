/*
 * Describes the layout of one ESENT database for receipts and invoices by filling in the members
 * inherited from DatabaseDefinition. It first sets the file name, the sys, log and data folders,
 * the instance name and engine settings, then builds nine TableDefinition objects with their
 * columns and indexes and adds each to Tables. Everything happens in the constructor, and nothing
 * here opens or creates the database. The Article, PausedArticle and InvoiceArticle tables each
 * have an indexed Long column (ReceiptId or InvoiceId) that refers to another table's Id. Three
 * tables with the same layout hold a NextNumber value per Legal value.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore.Receipt
{
    /// <summary>
    /// Declares no members of its own; every setting is written to inherited members while the
    /// object is constructed.
    /// </summary>
    public class ReceiptDatabaseDefinition : DatabaseDefinition
    {
        public ReceiptDatabaseDefinition()
        {            
            // Only a file name with no folder; the folder is given separately in DatafilePath.
            Name = "Receipt.edb";
            // The relative segment is appended straight after DataPath, so DataPath needs a
            // trailing separator. For example, DataPath "C:\App\" gives
            // "C:\App\./Data/Receipt/sys/", where "." resolves to C:\App, so the folder is
            // C:\App\Data\Receipt\sys. The log and data folders below are built the same way.
            SystemPath = Datastore.DataPath + "./Data/Receipt/sys/";
            LogfilePath = Datastore.DataPath + "./Data/Receipt/log/";
            DatafilePath = Datastore.DataPath + "./Data/Receipt/";
            // ESENT instance names must be unique within a process, so two definitions with this
            // name cannot run an instance at the same time.
            InstanceName = "ReceiptInstance";
            // With circular logging ESENT reuses its log files and keeps only what crash recovery
            // needs. The log folder stays small, but old logs cannot be replayed to restore a
            // backup.
            CircularLog = true;     // see http://msdn.microsoft.com/en-us/library/ee413017(v=exchg.10).aspx
            CreatePathIfNotExist = true;
            // The version store holds the undo data of open transactions. If it runs out, a large
            // transaction fails with a version-store error instead of committing, so the limit
            // caps the work one transaction can hold.
            MaxVerPages = 2048;     // default is 128 -> increases memory usage

            #region Table: Receipt
            // The variable named largetable holds the Receipt table. It is registered under the
            // key "Receipt" at the end of the constructor.
            var largetable = new TableDefinition("Receipt");
            // ESENT fills an autoincrement column on insert with a value higher than any before
            // it, so callers must not set Id. A table can have at most one such column, and each
            // table here uses Id for it.
            largetable.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // Kept apart from Id and written by the caller. A Long column is a signed 32-bit
            // integer with a maximum of 2,147,483,647.
            largetable.Columns.Add("ReceiptNumber", new ColumnDefinition
            {
                Name = "ReceiptNumber",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            // An ESENT Text column holds at most 255 bytes. Unicode uses two bytes per character,
            // so a value can have at most 127 characters.
            largetable.Columns.Add("Legal", new ColumnDefinition
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            largetable.Columns.Add("PublicId", new ColumnDefinition
            {
                Name = "PublicId",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // A DateTime column stores the time as an OLE Automation date, a double, so ESENT
            // keeps no time-zone information with it.
            largetable.Columns.Add("TransactionTime", new ColumnDefinition
            {
                Name = "TransactionTime",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.DateTime,
                }
            });
            // LongBinary is a long-value column for an opaque byte blob of any size up to the
            // ESENT limit. It has no index, so it cannot be searched; rows are found through the
            // other columns.
            largetable.Columns.Add("Data", new ColumnDefinition
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.LongBinary,
                }
            });
            // An index key string lists columns, each with "+" for ascending or "-" for descending
            // and each ending in a null, and the list ends with a second null. "+Id\0\0" is
            // therefore one ascending column. The primary index is unique and sets the order in
            // which rows are stored. The collection key "Id" differs from the index Name "ux_id".
            largetable.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            // Without CreateIndexGrbit.IndexUnique this index accepts duplicates, so two Receipt
            // rows may share a ReceiptNumber. The same holds for every ix_ index in this file.
            largetable.Indexes.Add("ReceiptNumber", new IndexDefinition
            {
                Name = "ix_ReceiptNumber",
                Definition = "+ReceiptNumber\0\0"
            });
            largetable.Indexes.Add("TransactionTime", new IndexDefinition
            {
                Name = "ix_TransactionTime",
                Definition = "+TransactionTime\0\0"
            });
            // Legal is indexed as whole Text, so lookups compare the full string.
            largetable.Indexes.Add("Legal", new IndexDefinition
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            largetable.Indexes.Add("PublicId", new IndexDefinition
            {
                Name = "ix_PublicId",
                Definition = "+PublicId\0\0"
            });
            #endregion
            #region Table: Article
            // The variable named smalltable holds the Article table, registered under "Article".
            var smalltable = new TableDefinition("Article");
            smalltable.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // ESENT has no foreign keys. Nothing checks that ReceiptId matches an existing Receipt
            // Id, and deleting a Receipt does not remove its Article rows; callers must keep the
            // two tables in step. The ix_ReceiptId index makes finding the rows for one receipt a
            // seek rather than a scan.
            smalltable.Columns.Add("ReceiptId", new ColumnDefinition
            {
                Name = "ReceiptId",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            smalltable.Columns.Add("TransactionTime", new ColumnDefinition
            {
                Name = "TransactionTime",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.DateTime,
                }
            });
            smalltable.Columns.Add("Data", new ColumnDefinition
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.LongBinary,
                }
            });
            // Index names only need to be unique within one table, so each table can reuse "ux_id"
            // for its primary index.
            smalltable.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            
            smalltable.Indexes.Add("TransactionTime", new IndexDefinition
            {
                Name = "ix_TransactionTime",
                Definition = "+TransactionTime\0\0"
            });            
            smalltable.Indexes.Add("ReceiptId", new IndexDefinition
            {
                Name = "ix_ReceiptId",
                Definition = "+ReceiptId\0\0"
            });
            #endregion
            #region Table: NextReceiptNumber
            // NextReceiptNumber, NextInvoiceNumber and NextProformaNumber have identical columns
            // and indexes, so a change to one usually needs the same change in the other two.
            var numbertable = new TableDefinition("NextReceiptNumber");
            numbertable.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // The collection key is "NextId" while the column's Name is "NextNumber". Any code
            // that looks this column up must use the spelling that matches its source: the key for
            // this collection, and the Name where the column name is meant. NextInvoiceNumber and
            // NextProformaNumber repeat this.
            numbertable.Columns.Add("NextId", new ColumnDefinition
            {
                Name = "NextNumber",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            numbertable.Columns.Add("Legal", new ColumnDefinition
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            numbertable.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            // This index does not require unique values, so more than one counter row may exist
            // for the same Legal value, and a seek then lands on the first of them.
            numbertable.Indexes.Add("Legal", new IndexDefinition
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            #endregion
            #region Table : NextInvoiceNumber
            // The variable named invoice holds the NextInvoiceNumber counter table, not the
            // Invoice table, which is built later in invoice1.
            var invoice = new TableDefinition("NextInvoiceNumber");
            invoice.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            invoice.Columns.Add("NextId", new ColumnDefinition
            {
                Name = "NextNumber",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            invoice.Columns.Add("Legal", new ColumnDefinition
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            invoice.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            invoice.Indexes.Add("Legal", new IndexDefinition
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            #endregion
            #region Table : NextProformaNumber
            // Defined here but added to Tables last, after InvoiceArticle.
            var proforma = new TableDefinition("NextProformaNumber");
            proforma.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            proforma.Columns.Add("NextId", new ColumnDefinition
            {
                Name = "NextNumber",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            proforma.Columns.Add("Legal", new ColumnDefinition
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            proforma.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            proforma.Indexes.Add("Legal", new IndexDefinition
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            #endregion
            #region Table: Paused
            // Unlike Receipt, PausedReceipt has no number column and records PausedTime instead of
            // TransactionTime. Its rows get their own Id values, separate from Receipt's.
            var pausedreceipt = new TableDefinition("PausedReceipt");
            pausedreceipt.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            pausedreceipt.Columns.Add("Legal", new ColumnDefinition
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // Indexed below as ix_PausedTime, so paused rows can be read in time order.
            pausedreceipt.Columns.Add("PausedTime", new ColumnDefinition
            {
                Name = "PausedTime",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.DateTime,
                }
            });
            pausedreceipt.Columns.Add("Data", new ColumnDefinition
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.LongBinary,
                }
            });
            pausedreceipt.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            pausedreceipt.Indexes.Add("PausedTime", new IndexDefinition
            {
                Name = "ix_PausedTime",
                Definition = "+PausedTime\0\0"
            });
            pausedreceipt.Indexes.Add("Legal", new IndexDefinition
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            // PausedArticle has no time column, so it can be read only by Id or through the
            // ix_ReceiptId index.
            var pausedarticle = new TableDefinition("PausedArticle");
            pausedarticle.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // Although named ReceiptId, this column sits beside PausedReceipt, whose Id values
            // come from a separate autoincrement sequence. The same number can therefore exist in
            // both Receipt and PausedReceipt.
            pausedarticle.Columns.Add("ReceiptId", new ColumnDefinition
            {
                Name = "ReceiptId",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            pausedarticle.Columns.Add("Data", new ColumnDefinition
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.LongBinary,
                }
            });
            pausedarticle.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            pausedarticle.Indexes.Add("ReceiptId", new IndexDefinition
            {
                Name = "ix_ReceiptId",
                Definition = "+ReceiptId\0\0"
            });
            #endregion
            #region Table: Invoice
            // The variable named invoice1 holds the Invoice table, registered under "Invoice".
            var invoice1 = new TableDefinition("Invoice");
            invoice1.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            invoice1.Columns.Add("Legal", new ColumnDefinition
            {
                Name = "Legal",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Text,
                    cp = JET_CP.Unicode
                }
            });
            // Written by the caller, like ReceiptNumber. It is indexed without a uniqueness rule,
            // so duplicates are not rejected.
            invoice1.Columns.Add("InvoiceNumber", new ColumnDefinition
            {
                Name = "InvoiceNumber",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            invoice1.Columns.Add("TransactionTime", new ColumnDefinition
            {
                Name = "TransactionTime",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.DateTime,
                }
            });
            invoice1.Columns.Add("Data", new ColumnDefinition
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.LongBinary,
                }
            });
            invoice1.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });
            invoice1.Indexes.Add("InvoiceNumber", new IndexDefinition
            {
                Name = "ix_InvoiceNumber",
                Definition = "+InvoiceNumber\0\0"
            });
            invoice1.Indexes.Add("TransactionTime", new IndexDefinition
            {
                Name = "ix_TransactionTime",
                Definition = "+TransactionTime\0\0"
            });
            invoice1.Indexes.Add("Legal", new IndexDefinition
            {
                Name = "ix_Legal",
                Definition = "+Legal\0\0"
            });
            // Laid out like Article, but it points to Invoice through InvoiceId instead of
            // ReceiptId.
            var invoicearticle = new TableDefinition("InvoiceArticle");
            invoicearticle.Columns.Add("Id", new ColumnDefinition
            {
                Name = "Id",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                    grbit = ColumndefGrbit.ColumnAutoincrement
                }
            });
            // Like ReceiptId in Article, this is an unchecked Long. Rows are linked only by the
            // values the caller writes.
            invoicearticle.Columns.Add("InvoiceId", new ColumnDefinition
            {
                Name = "InvoiceId",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.Long,
                }
            });
            invoicearticle.Columns.Add("TransactionTime", new ColumnDefinition
            {
                Name = "TransactionTime",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.DateTime,
                }
            });
            invoicearticle.Columns.Add("Data", new ColumnDefinition
            {
                Name = "Data",
                Definition = new JET_COLUMNDEF
                {
                    coltyp = JET_coltyp.LongBinary,
                }
            });
            invoicearticle.Indexes.Add("Id", new IndexDefinition
            {
                Name = "ux_id",
                Definition = "+Id\0\0",
                GRbit = CreateIndexGrbit.IndexPrimary
            });

            invoicearticle.Indexes.Add("TransactionTime", new IndexDefinition
            {
                Name = "ix_TransactionTime",
                Definition = "+TransactionTime\0\0"
            });
            invoicearticle.Indexes.Add("InvoiceId", new IndexDefinition
            {
                Name = "ix_InvoiceId",
                Definition = "+InvoiceId\0\0"
            });
            #endregion
            // Each key matches the name given to its TableDefinition, so code can reach a table by
            // the same name it has in the database. Tables are added in a different order from the
            // one in which they were built.
            this.Tables.Add("Receipt", largetable);
            this.Tables.Add("Article", smalltable);
            this.Tables.Add("NextReceiptNumber", numbertable);
            this.Tables.Add("NextInvoiceNumber", invoice);
            this.Tables.Add("PausedReceipt", pausedreceipt);
            this.Tables.Add("PausedArticle", pausedarticle);
            this.Tables.Add("Invoice", invoice1);
            this.Tables.Add("InvoiceArticle", invoicearticle);
            // NextProformaNumber is added last even though it was defined before the paused and
            // invoice tables. All nine defined tables are registered.
            this.Tables.Add("NextProformaNumber", proforma);
        }
    }
}
