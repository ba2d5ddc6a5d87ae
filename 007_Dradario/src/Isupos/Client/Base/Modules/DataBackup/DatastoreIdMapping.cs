/*
 * Tracks a record's original datastore id and an optional replacement. DatastoreId returns the
 * replacement once Update has been called and the original until then; OrginalId always returns
 * the original.
 */
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dradario.Isupos.Client.Base.Modules.DataBackup
{
    public class DatastoreIdMapping 
    {
        private int orginalDatastoreId;
        private int? newDatastoreId;

        public DatastoreIdMapping(int datastoreId)
        {
            this.orginalDatastoreId = datastoreId;
            this.newDatastoreId = null;
        }

        public int OrginalId => this.orginalDatastoreId;

        /// <summary>
        /// Returns the same instance so calls can be chained. A second call overwrites the first
        /// replacement.
        /// </summary>
        public DatastoreIdMapping Update(int datastoreId)
        {
            this.newDatastoreId = datastoreId;
            return this;
        }

        public int DatastoreId => !this.newDatastoreId.HasValue ? this.orginalDatastoreId : this.newDatastoreId.Value;
    }
}
