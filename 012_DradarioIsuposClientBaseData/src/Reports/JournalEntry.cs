/*
 * Holds one timestamped journal line with event text, information and a legal field, and
 * serializes these four values by name through ISerializable. Reading accepts data that has no
 * legal value.
 */
using System;
using System.Runtime.Serialization;
using Dradario.Isupos.Client.Base.Data.Common;

namespace Dradario.Isupos.Client.Base.Data.Reports
{
    [Serializable]
    public class JournalEntry : DataEntry, ISerializable
    {
        public JournalEntry()
        {
        }


        public DateTime EntryTime { get; set; }
        public string Event { get; set; }
        public string Information { get; set; }
        public string Legal { get; set; }

        /// <summary>
        /// Joins time, event and information with single spaces, leaving Legal out; the time uses
        /// the current culture's default format.
        /// </summary>
        public override string ToString()
        {
            var str = String.Format("{0} {1} {2}", this.EntryTime, this.Event, this.Information);
            return str;
        }

        public JournalEntry(SerializationInfo info, StreamingContext ctxt)
        {
            this.EntryTime = (DateTime)info.GetValue("EntryTime", typeof(DateTime));
            this.Event = (String)info.GetValue("Event", typeof(String));
            this.Information = (String)info.GetValue("Information", typeof(String));

            // GetValue throws when a name is absent, so without this catch, data written with no
            // "Legal" entry could not be read at all. Such entries get an empty string instead.
            try
            {
                this.Legal = (String)info.GetValue("Legal", typeof(String));
            }
            catch
            {
                Legal = "";
            }
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EntryTime", this.EntryTime);
            info.AddValue("Event", this.Event);
            info.AddValue("Information", this.Information);
            info.AddValue("Legal", this.Legal);
        }
    }
}
