/*
 * Holds what BaseDatastore needs to open one ESENT database: the file name, the system, log and
 * data directories, the instance name, and the tables keyed by name. Circular logging and path
 * creation default to true, and version pages default to 1024. The constructor starts with an
 * empty table dictionary.
 */
using System.Collections.Generic;
using Microsoft.Isam.Esent.Interop;

namespace Dradario.Isupos.Client.EsentDatastore
{
    public class DatabaseDefinition
    {
        public string Name { get; set; }
        public string SystemPath { get; set; }
        public string LogfilePath { get; set; }
        public string DatafilePath { get; set; }
        public Dictionary<string, TableDefinition> Tables { get; set; }
        public string InstanceName { get; set; }

        protected bool _circularLog = true;
        protected bool _createpathIfNotExist = true;
        protected int _maxVerPages = 1024;

        public DatabaseDefinition()
        {
            this.Tables = new Dictionary<string, TableDefinition>();
        }

        public bool CreatePathIfNotExist { get { return _createpathIfNotExist; } set { _createpathIfNotExist = value; } }
        public bool CircularLog { get { return _circularLog; } set { _circularLog = value; } }
        public int MaxVerPages { get { return _maxVerPages; } set { _maxVerPages = value; } }
    }
}
