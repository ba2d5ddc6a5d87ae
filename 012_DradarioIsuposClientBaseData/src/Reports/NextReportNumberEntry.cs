/*
 * Carries the next report number to use and a legal field. Custom serialization writes only those
 * two values, so the datastore id exists in memory only.
 */
using System;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Reports
{
    /// <summary>
    /// Class to handle the Next reportnumber settings from db
    /// </summary>
    [Serializable]
    public class NextReportNumberEntry : ISerializable
    {
        public int DatastoreId
        {
            get { return _datastoreId; }
            set { _datastoreId = value; }
        }
        /// <summary>
        /// NextNumber contains the next report number to use.
        /// </summary>
        public int NextNumber { get; set; }
        public string Legal { get; set; }

        /// <summary>
        /// GetObjectData never writes this value, so a deserialized entry has DatastoreId 0 until
        /// it is set again.
        /// </summary>
        [NonSerialized]
        private int _datastoreId;

        public NextReportNumberEntry()
        {
        }

        public NextReportNumberEntry(SerializationInfo info, StreamingContext ctxt)
        {
            // Walking the stored names instead of reading fixed ones means absent names keep their
            // defaults (0 and null) and unknown names are skipped, so a missing entry never
            // throws.
            var enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {

                    case "NextNumber":
                        this.NextNumber = (int)info.GetValue("NextNumber", typeof(int));
                        break;
                    case "Legal":
                        this.Legal = (String)info.GetValue("Legal", typeof(String));
                        break;
                }
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("NextNumber", this.NextNumber);
            info.AddValue("Legal", this.Legal);
        }
    }
}
