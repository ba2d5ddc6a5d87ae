/*
 * A serializable article group record holding a parent group id, a name and a description, each a
 * plain get/set property over a protected field. It implements ISerializable by hand:
 * GetObjectData writes the three fields under their field names, and the matching constructor
 * reads them back with GetValue, so the key strings in both places must stay identical.
 * GetObjectData adds only these three values.
 */
using System;
using System.Runtime.Serialization;
using Dradario.Isupos.Client.Base.Data.Common;


namespace Dradario.Isupos.Client.Base.Data.Article
{
    [Serializable]
    public class ArticleGroupEntry : DataEntry, ISerializable
    {
        protected int _parentDatastoreId;
        protected string _name;
        protected string _description;
        
        public ArticleGroupEntry()
        {
        }

        /// <summary>
        /// ParentId is backed by _parentDatastoreId, and that field name, not the property name, is
        /// the serialization key.
        /// </summary>
        public int ParentId
        {
            get
            {
                return _parentDatastoreId;
            }
            set
            {
                _parentDatastoreId = value;
            }
        }
        
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        
        //
        // Serialization
        //
        public ArticleGroupEntry(SerializationInfo info, StreamingContext ctxt)
        {
            // GetValue throws a SerializationException when a name is absent, so a stream read by
            // this constructor must contain all three keys.
            _parentDatastoreId = (int)info.GetValue("_parentDatastoreId", typeof(int));
            _name = (string)info.GetValue("_name", typeof(string));
            _description = (string)info.GetValue("_description", typeof(string));
        }
        
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("_parentDatastoreId", _parentDatastoreId);
            info.AddValue("_name", _name);
            info.AddValue("_description", _description);
        }
    }
}
