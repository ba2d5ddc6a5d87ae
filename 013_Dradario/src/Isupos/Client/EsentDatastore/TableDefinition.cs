/*
 * Describes one table for CreateTable: its name, its columns and indexes keyed by name, and the
 * initial page count and density passed to JetCreateTable. Initial pages default to 1 and density
 * defaults to 0. Constructors that take no dictionaries create empty ones. Constructors that do
 * take dictionaries store the caller's instances directly, so later changes by the caller show up
 * here.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.EsentDatastore
{
    public class TableDefinition
    {
        protected int _initalPages = 1;
        protected int _density;

        public string Name { get; set; }
        public Dictionary<string, ColumnDefinition> Columns { get; set; }
        public Dictionary<string, IndexDefinition> Indexes { get; set; }

        public TableDefinition()
        {
            this.Columns = new Dictionary<string, ColumnDefinition>();
            this.Indexes = new Dictionary<string, IndexDefinition>();
        }

        public TableDefinition(string Name)
        {
            this.Name = Name;
            this.Columns = new Dictionary<string, ColumnDefinition>();
            this.Indexes = new Dictionary<string, IndexDefinition>();
        }

        /// <summary>
        /// A null dictionary passed here is stored as null, and CreateTable then throws when it
        /// enumerates it.
        /// </summary>
        public TableDefinition(string Name, Dictionary<string, ColumnDefinition> Columns)
        {
            this.Name = Name;
            this.Columns = Columns;
            this.Indexes = new Dictionary<string, IndexDefinition>();
        }

        public TableDefinition(string Name, Dictionary<string, ColumnDefinition> Columns, Dictionary<string, IndexDefinition> Indexes)
        {
            this.Name = Name;
            this.Columns = Columns;
            this.Indexes = Indexes;
        }

        public int InitalPages { get { return _initalPages; } set { _initalPages = value; } }
        public int Density { get { return this._density; } set { _density = value; } }
    }
}
