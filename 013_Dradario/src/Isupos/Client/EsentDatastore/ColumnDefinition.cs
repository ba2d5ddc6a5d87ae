/*
 * Pairs an ESENT column name with the definition that CreateTable uses to add the column.
 */
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore
{
    public class ColumnDefinition
    {
        public string Name { get; set; }
        public JET_COLUMNDEF Definition { get; set; }
        public JET_COLUMNID Id { get; set; }
    }
}
