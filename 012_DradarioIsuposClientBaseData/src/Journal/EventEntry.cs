/*
 * A journal record for an event, stored through custom ISerializable handling. GetObjectData
 * writes the eight properties declared here under fixed names, and the special constructor reads
 * them back by name. The reader walks whatever entries the stream holds. Missing names leave
 * properties at their defaults, and unknown names are ignored. Only EventType is guarded: a value
 * that cannot be cast falls back to ApplicationStart instead of failing the load.
 */
using Dradario.Isupos.Client.Base.Data.Common;
using Dradario.Isupos.Client.Base.Data.Reports;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Dradario.Isupos.Client.Base.Data.Journal
{
    [Serializable]
    public class EventEntry : DataEntry, ISerializable
    {
        public JournalContext Context { get; set; }
        public DateTime Timestamp { get; set; }
        public string Legal { get; set; }
        public string Username { get; set; }

        public LorbeDorEventType EventType { get; set; }
        public string TransactionID { get; set; }
        public string EventText { get; set; }
        public ReportData ReportData { get; set; }


        public EventEntry() : base()
        {

        }

        #region Serialize Deserialize
        //Used for Deserialize from file
        //Serializable, see https://msdn.microsoft.com/sv-se/library/4abshz27(v=vs.110).aspx

        public EventEntry(SerializationInfo info, StreamingContext ctxt) :base()
        {
            // Enumerating the entries, instead of calling GetValue for each name, lets data with
            // fewer or extra entries load without a SerializationException for a missing name.
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                switch (enumerator.Name)
                {
                    case "Context":
                        Context = (JournalContext)enumerator.Value;
                        break;
                    case "Timestamp":
                        Timestamp = (DateTime)enumerator.Value;
                        break;
                    case "Legal":
                        Legal = (string)enumerator.Value;
                        break;
                    case "Username":
                        Username = (string)enumerator.Value;
                        break;
                    case "EventType":
                        try
                        {
                            // If the stored value cannot be cast to LorbeDorEventType, the catch
                            // below records the entry as ApplicationStart rather than aborting
                            // deserialization.
                            EventType = (LorbeDorEventType)enumerator.Value;
                        }
                        catch (Exception) {
                            EventType = LorbeDorEventType.ApplicationStart;
                        }
                        break;
                    case "TransactionID":
                        TransactionID = (string)enumerator.Value;
                        break;
                    case "EventText":
                        EventText = (string)enumerator.Value;
                        break;
                    case "ReportData":
                        ReportData = (ReportData)enumerator.Value;
                        break;
                    // Unrecognised names fall through here and are dropped without error.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// These names must match the case labels in the constructor exactly; renaming one on
        /// either side silently loses that value on load.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Context", Context);
            info.AddValue("Timestamp", Timestamp);
            info.AddValue("Legal", Legal);
            info.AddValue("Username", Username);
            info.AddValue("EventType", EventType);
            info.AddValue("TransactionID", TransactionID);
            info.AddValue("EventText", EventText);
            info.AddValue("ReportData", ReportData);
        }
        #endregion

    }
}
